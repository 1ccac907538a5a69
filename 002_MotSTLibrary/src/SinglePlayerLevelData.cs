using System.Collections.Generic;

namespace MotSTLibrary
{
    /// <summary>
    /// The four lists are read in parallel: index i of each one describes the same ship type in the
    /// wave.
    /// </summary>
    public struct waveData
    {
        //the ship types that make up the wave
        public List<shipName> waveShipTypes;
        //the number of ships of each type within the wave
        public List<int> waveShipNumbers;
        //the weapons given to each ship type within the wave
        public List<shipWeapons> waveShipWeapons;
        //the life modifiers for each ship type within the wave
        public List<float> waveShipLifeModifiers;
        //the total number of ships within the wave
        public int totalNumberOfShips;
    }

    /// <summary>
    /// levelWaves holds numberOfWaves entries; the count is stored separately and nothing here
    /// keeps the two in step.
    /// </summary>
    public struct levelData
    {
        //difficulty is increased by 50% on top of the previous level each level
        public int difficulty;
        //data class to say how many ships of which type make up each wavs within the level
        public List<waveData> levelWaves;
        //the number of waves within the level
        public int numberOfWaves;
        //boss data base class
        public bossData boss;
    }

    public class SinglePlayerLevelData
    {
        //list of levelData structs for all levels within the single player game
        public List<levelData> levels;

        //hidden constructor so that the class cannot be accessed
        private SinglePlayerLevelData() { }

        public SinglePlayerLevelData(bool writeEnabled)
        {
            // Levels are stored in list order.
            levels = new List<levelData>();
        }
    }
}
