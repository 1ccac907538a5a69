using System.Collections.Generic;


namespace MotSTLibrary
{
     public class BonusPointSpriteData
    {

        // list of texture names for the bonus point sprites
        public List<string> bonusPointSpriteTextureNames;

        //list of levelups that the bonus sprites are tied to
        public List<PickUpType> bonusPointSpriteTypes;

        // private constructor
        private BonusPointSpriteData()
        {
            
        }

        // instatiator of object
        public BonusPointSpriteData(bool createWritable)
        {
            Initialise();
        }

        // memory initilisation
        private void Initialise()
        {
            bonusPointSpriteTextureNames = new List<string>();
            bonusPointSpriteTypes = new List<PickUpType>();
        }

        // method to add the texture names and the types data to store in memory
        public void addTextureName(string nameIn, PickUpType typeIn)
        {
            // Both lists are appended together, keeping each name at the same index as its type.
            bonusPointSpriteTextureNames.Add(nameIn);
            bonusPointSpriteTypes.Add(typeIn);
        }
    }
}
