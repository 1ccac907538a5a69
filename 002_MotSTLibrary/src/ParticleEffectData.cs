/*
 * Holds particle effect XML paths, identifiers and per-effect texture name lists; the constructor
 * allocates none of these lists.
 */
using System.Collections.Generic;


namespace MotSTLibrary
{
    public enum particleEffectIdentifier { smoke, heavySmoke}
    public class ParticleEffectData
    {

        public List<string> particleEffectXMLPaths;
       
        public List<particleEffectIdentifier> particleIDs;

        public List<List<string>> particleEffectTextureNames;


        public ParticleEffectData()
        {
        }
    }
}
