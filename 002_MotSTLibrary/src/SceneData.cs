using System.Collections.Generic;

using Microsoft.Xna.Framework;

namespace MotSTLibrary
{
    public class SceneData
    {
        //variable outlines for variables to hold scene data
        public Vector3 lightDirection;
        public float ambientLight;
        public Vector4 surfaceColor;    //x,y,z = rgb values        w = alpha (transparency) values
        public float surfaceColorSaturation;
        public bool transparentSurface;
        public Vector3 lightPosition;
        public Vector3 lightTarget;
        public Vector3 centreOfScene;
        public float playRadius;
        /// <summary>
        /// Each entry here lines up by index with sceneModelNames, sceneMeshNames, sceneScales,
        /// sceneRotations, sceneTranslations and sceneNormalMapNames, because addAsset appends to
        /// all of them together.
        /// </summary>
        public List<List <string>> sceneTextureNames;  //texture names for texturing
        public List<List<string>> sceneNormalMapNames; //normal map names
        public List<string> sceneModelNames;                    //models for modelng
        public List<string> containerTextureNames;
        public List<string> containerNormalMapNames;
        public string containerModelName;                       
        public List<string> containerMeshNames;
        public float containerAlpha;
        public List<Vector3> sceneScales;
        public List<Vector3> sceneRotations;
        public List<Vector3> sceneTranslations;
        public Vector3 containerScale;
        public Vector3 containerRotation;
        public Vector3 containerTranslation;
        public List<List<string>> sceneMeshNames;
        public List<List<string>> sceneMeshTechniques;
        public string sceneMusicName;
        public List<HazardData> hazards;
        /// <summary>
        /// floatingObjects is not created by Initialize, so it stays null until something assigns
        /// it.
        /// </summary>
        public List<FloatingObjectData> floatingObjects;

        // private constructor, new object will need to be created for the application to access the class
        private SceneData() { }

        /// <summary>
        /// The flag is never read; any value builds the same empty, ready-to-fill lists.
        /// </summary>
        public SceneData(bool createWritable)
        {
            Initialize();
        }

        //intialize the lists described above in memory ready to hold data
        private void Initialize()
        {
            sceneMeshNames = new List<List<string>>();
            sceneModelNames = new List<string>();
            sceneRotations = new List<Vector3>();
            sceneScales = new List<Vector3>();
            sceneTextureNames = new List<List<string>>();
            sceneNormalMapNames = new List<List<string>>();
            sceneTranslations = new List<Vector3>();
            containerMeshNames = new List<string>();
            containerTextureNames = new List<string>();
            containerNormalMapNames = new List<string>();
            hazards = new List<HazardData>();
        }


        //method to acces data intoo scene writer class
        public void addAsset(List<string> meshNames, List<string> textureNames,string modelName, Vector3 rotation, Vector3 scale, Vector3 translation, 
            bool isContainer, List<string> normalMapNames)
        {
            //if the asset is a container do not upload but equals to the locally stored container
            if (isContainer)
            {
                // A container replaces the previous one rather than being appended, so only the
                // last container passed in is kept. The lists are stored by reference, not copied,
                // so later changes by the caller show up here.
                containerModelName = modelName;
                containerTextureNames = textureNames;
                containerNormalMapNames = normalMapNames;
                containerTranslation = translation;
                containerRotation = rotation;
                containerScale = scale;
                containerMeshNames = meshNames;
            }
            //else add the assets to the lists as passed into arguments
            else
            {
                // All seven lists grow by one together, which keeps every scene asset at the same
                // index across them.
                sceneMeshNames.Add(meshNames);
                sceneModelNames.Add(modelName);
                sceneRotations.Add(rotation);
                sceneScales.Add(scale);
                sceneTextureNames.Add(textureNames);
                sceneTranslations.Add(translation);
                sceneNormalMapNames.Add(normalMapNames);
            }
        }

        //call the hazard class setter for the hazard object to be able to set itself
        public void addHazard(List<string> textureNamesIn, List<string> normalMapNamesIn,
            List<string> pointSpriteTextureNames, List<string> meshNamesIn,string modelNameIn, string hazardTypeIn, Vector3 scaleIn, 
            Vector3 rotationIn, int lifetimeIn, float collisionSphereRadiusIn, int damageIn)
        {
            // Each call makes a new hazard and appends it, so adding the same values twice gives
            // two entries.
            HazardData hazardData = new HazardData(true);
            hazardData.setHazardData(textureNamesIn, normalMapNamesIn, pointSpriteTextureNames, meshNamesIn,modelNameIn, 
                hazardTypeIn, scaleIn, rotationIn, lifetimeIn, collisionSphereRadiusIn, damageIn);
            hazards.Add(hazardData);
        }

        public void setLightDirection(Vector3 lightDirectionIn)
        {
            lightDirection = lightDirectionIn;
        }
    }
}
