/*
 * Carries the asset names, transform and collision radius for one floating object; the bool
 * constructor leaves every field at its default, and setFloatingObjectData then fills most of them
 * in one call.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MotSTLibrary
{

    public class FloatingObjectData
    {
        // lists to contain data required by the gasmcontent manager class
        public List<string> textureNames;
        public List<string> normalMapNames;
        public string modelName;                    // model for modeling
        public List<string> meshNames;

        public string floatingObjectType;
        public Vector3 scale;
        public Vector3 rotation;
        public Vector3 startPosition;
        public float collisionSphereRadius;

        /// <summary>
        /// Code outside the class has to create instances through the bool constructor, since this
        /// parameterless one is private.
        /// </summary>
        private FloatingObjectData() { }

        public FloatingObjectData(bool createWritable)
        {
            Initialize();
        }

        public void Initialize()
        {
            

        }

        //setter for the floating object to be able to set itself
        public void setFloatingObjectData(List<string> textureNamesIn, List<string> normalMapNamesIn,
            List<string> pointSpriteTextureNames, List<string> meshNamesIn, string modelNameIn, string floatingObjectTypeIn, Vector3 scaleIn,
            Vector3 rotationIn,  float collisionSphereRadiusIn)
        {
            // The lists are stored by reference, so later changes the caller makes to them show up
            // in this object.
            textureNames = textureNamesIn;
            normalMapNames = normalMapNamesIn;

            meshNames = meshNamesIn;

            modelName = modelNameIn;
            
            floatingObjectType = floatingObjectTypeIn;
            scale = scaleIn;
            rotation = rotationIn;
           
            collisionSphereRadius = collisionSphereRadiusIn;

        }
    }
}
