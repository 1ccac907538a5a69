using System.Collections.Generic;


namespace MotSTLibrary
{
    /// <summary>
    /// With only a private constructor, an instance can be created only by reflection, for example
    /// by a deserializer.
    /// </summary>
    public class GameData
    {
        //list of scene IDs and file locations for loading scene assets and components
        public List<string> sceneIDs, shipDataLocations;

        private GameData() { }

    }
}
