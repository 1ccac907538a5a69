using System.Collections.Generic;

using Microsoft.Xna.Framework;

namespace MotSTLibrary
{
    public enum modifierVisualType { anchor, anchorStill, outBoard, outBoardStill }

    //structure to hold the data for one type of ship effect to be placed in a list
    //list of strings to hold texture names to be applied to ship effect
    //list of strings to hold normal map names to be applied to ship effect
    //list of strings to hold animation names to be applied to ship effect
    //list of srings to hold child mesh names that the effects model is comprised of      
    //string to hold the model name for the ship effect
    //vector3 to hold scale of the ship effect
    //vector3 to hold rotation of the ship effect
    public struct shipModifierContent
    {
        //position is determined by the randomised number between 0,360 x sin theta from the center of the canister iterated until not colliding with other canisters
        public Vector3 position, scale, rotation;
        public List<string> textureNames;
        public string modelName;
        public List<string> normalMapNames;
        public List<string> meshNames, animationNames;
        public string soundName;
        public Vector3 offsetPosition;
        public modifierVisualType modifierType;
    }
    
    public class ShipSpeedModifierData
    {

        //list to store weapon data in
        public List<shipModifierContent> shipSpeedModifierData;

        //private constructor
        private ShipSpeedModifierData()
        {

        }

        //memory intiaizer
        public ShipSpeedModifierData(bool createWritable)
        {
            Initialize();
        }

        //memory creation for cache objects created above i.e lists
        public void Initialize()
        {
            // Calling Initialize again discards every entry added so far.
            shipSpeedModifierData = new List<shipModifierContent>();

        }

        //method to add ship effect data to the ship effect class so that it can be accessed by the xml writer object
        public void addShipEffectData(List<string> textureNamesIn, List<string> normalMapNamesIn, List<string> animationNamesIn, List<string> meshNamesIn, string modelNameIn,
            Vector3 scaleIn, Vector3 rotationIn, string soundNameIn, Vector3 offsetPositionIn)
        {
            // modifierType and position keep their default values, which means anchor and zero.
            shipModifierContent shipSpeedContent = new shipModifierContent();

            shipSpeedContent.textureNames = textureNamesIn;
            shipSpeedContent.normalMapNames = normalMapNamesIn;

            shipSpeedContent.meshNames = meshNamesIn;
            shipSpeedContent.animationNames = animationNamesIn;
            shipSpeedContent.modelName = modelNameIn;

            shipSpeedContent.scale = scaleIn;
            shipSpeedContent.rotation = rotationIn;
            shipSpeedContent.soundName = soundNameIn;
            shipSpeedContent.offsetPosition = offsetPositionIn;
            shipSpeedModifierData.Add(shipSpeedContent);
        }
    }
}
