using System.Collections.Generic;

using Microsoft.Xna.Framework;


namespace MotSTLibrary
{
    public class ParticleTexturesData
    {

        public List<string> particleTextureNames;

        // private constructor
        private ParticleTexturesData()
        {
            
        }

        // constructor with memory intialisation
        public ParticleTexturesData(bool createWritable)
        {
            // The flag is never read; it only separates this constructor from the private empty
            // one.
            Initialise();
        }

        // memory initilisation of in memory containers that are loaded to the standalone and shared with game data application.
        private void Initialise()
        {
            particleTextureNames = new List<string>();
        }

        // method to add the texture names
        public void addTextureName(string nameIn)
        {
            // Duplicate names are not filtered out.
            particleTextureNames.Add(nameIn);
        }

    }



    
}
