using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;


namespace MotSTLibrary
{
    //structure to hold the data for one type of ship effect to be placed in a list
    //list of strings to hold texture names to be applied to ship effect
    //list of strings to hold normal map names to be applied to ship effect
    //list of strings to hold animation names to be applied to ship effect
    //list of srings to hold child mesh names that the effects model is comprised of      
    //string to hold the model name for the ship effect
    //vector3 to hold scale of the ship effect
    //vector3 to hold rotation of the ship effect
    public struct ShipEffectData
    {
        public List<string> textureNames, normalMapNames;
        public string modelName;
        public List<string> meshNames, animationNames;
        public string soundName;
        public Vector3 scale, rotation;

        public shipEffect shipEffectType;
        public Vector3 offsetPosition;
        public float value;
        /// <summary>
        /// The units for duration and interval are not set here; addShipEffectData leaves these
        /// fields, together with value, offset and the removal fields, at their defaults.
        /// </summary>
        public int duration, interval; //the amount of time the effect lasts, the time between applications of the effects fields
        public bool isRemovable;
        public int removeTarget;
    }

    public class ShipEffectCacheData
    {
        //list to store weapon data in
        public List<ShipEffectData> effectData;

        //private constructor
        private ShipEffectCacheData()
        {
            
        }

        //memory intiaizer
        public ShipEffectCacheData(bool createWritable)
        {
            Initialize();
        }

        //memory creation for cache objects created above i.e lists
        public void Initialize()
        {
            effectData = new List<ShipEffectData>();
           
        }

        //method to add ship effect data to the ship effect class so that it can be accessed by the xml writer object
        public void addShipEffectData(List<string> textureNamesIn, List<string> normalMapNamesIn, List<string> animationNamesIn, List<string> meshNamesIn, string modelNameIn,
            Vector3 scaleIn, Vector3 rotationIn, string soundNameIn)
        {
            // The struct is filled in before Add, since the list stores a copy.
            ShipEffectData tempEffectData = new ShipEffectData();
            tempEffectData.textureNames = textureNamesIn;
            tempEffectData.normalMapNames = normalMapNamesIn;

            tempEffectData.meshNames = meshNamesIn;
            tempEffectData.animationNames = animationNamesIn;
            tempEffectData.modelName = modelNameIn;

            tempEffectData.scale = scaleIn;
            tempEffectData.rotation = rotationIn;
            tempEffectData.soundName = soundNameIn;
            
            effectData.Add(tempEffectData);
        }
    }
}
