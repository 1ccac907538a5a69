using System.Collections.Generic;

using Microsoft.Xna.Framework;

namespace MotSTLibrary
{

    //hazard class for recole and attribute handling for hazard items as able projectiles to pu in the paths of players
    public class HazardData
    {
        // lists to contain data required by the gasmcontent manager class
        public List<string> textureNames;
        /// <summary>
        /// soundNames, animationNames, pointSpriteTextureNames and lifetimeRange are never set by
        /// setHazardData.
        /// </summary>
        public List<string> normalMapNames;
        public List<string> pointSpriteTextureNames;
        public string modelName;                    // model for modeling
        public List<string> meshNames;

        public string hazardType;
        public Vector3 scale;
        public Vector3 rotation;
        public int lifetime;
        public int lifetimeRange;
        public float collisionSphereRadius;
        public int damage;
        public List<string> soundNames;
        public List<string> animationNames;

        private HazardData() { }

        public HazardData(bool createWritable)
        {
            // Initialize is empty, so the lists stay null until setHazardData is called.
            Initialize();
        }

        public void Initialize()
        {
            
        }

        //call the hazard class setter for the hazard object to be able to set itself
        public void setHazardData(List<string> textureNamesIn, List<string> normalMapNamesIn,
            List<string> pointSpriteTextureNames, List<string> meshNamesIn, 
            string modelNameIn, string hazardTypeIn, Vector3 scaleIn, Vector3 rotationIn, int lifetimeIn, float collisionSphereRadiusIn, int damageIn)
        {
            // The incoming lists are stored by reference.
            textureNames = textureNamesIn;
            normalMapNames = normalMapNamesIn;

            meshNames = meshNamesIn;
         
            modelName = modelNameIn;
            hazardType = hazardTypeIn;
            scale = scaleIn;
            rotation = rotationIn;
            lifetime = lifetimeIn;
            collisionSphereRadius = collisionSphereRadiusIn;
            damage = damageIn;
        }
	}
}
