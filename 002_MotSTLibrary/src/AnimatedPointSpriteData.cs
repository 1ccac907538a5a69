using System.Collections.Generic;


namespace MotSTLibrary
{
    public class AnimatedPointSpriteData
    {
        // list of list of texture names to be iterated through for each animation in up to 2dimesions
        public List<List<string>> animatedPointSpriteTextureNames;
        //ID of the list stored to retrieve for specific animations
        public List<string> IDs;

        // private constructor as users shouldnt be able to store point sprite data from cache and only read the file
        private AnimatedPointSpriteData() 
        {
            
        }

        public AnimatedPointSpriteData(bool createWritable)
        {
            Initialise();
        }

        // memory initilisation
        private void Initialise()
        {
            animatedPointSpriteTextureNames = new List<List<string>>();
            IDs = new List<string>();
        }

        // method to add the texture names
        public void addTextureName(List<string> namesIn, string IDIn)
        {
            // Both lists are appended together so that the indices stay aligned. Duplicate IDs are
            // not rejected.
            animatedPointSpriteTextureNames.Add(namesIn);
            IDs.Add(IDIn);
        }
    }
}
