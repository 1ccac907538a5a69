/*
 * Holds the same asset, transform and collision fields as FloatingObjectData plus two sound names;
 * with no setter, each field is assigned directly and stays null or zero until then.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace MotSTLibrary
{
     public class GuvnorData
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
        public string launchingSoundName;
        public string collectedSoundName;

        /// <summary>
        /// Code outside the class must use the bool constructor.
        /// </summary>
        private GuvnorData() { }

        public GuvnorData(bool createWritable)
        {
            Initialize();
        }

        public void Initialize()
        {


        }

    }
}
