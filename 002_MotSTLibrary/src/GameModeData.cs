using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace MotSTLibrary
{
    //mark types of game
    //Single player gives 1 player against AI, multi player gives 2 players (no AI), multiplayer plus gives 2-4 players no AI
    public enum gameType { singlePlayer, multiPlayer, multiPlayerPlus }

    /// <summary>
    /// The chance fields are plain ints with no shared total enforced here.
    /// </summary>
    public class GameModeData
    {
        //store the near an far chase camera targets
        public Vector3 cameraNearPosition, cameraFarPosition;
        //pickups aree enabled or disabled in the game mode, not diabled in chaos or any wave so that its more fun for the player, but may not make it as the game is designed for this scenario.
        public bool pickupsEnabled;
        //game mode can have ships disabled for souly demosntraing the game scene
        public bool shipsEnabled;
        //maxnuber of pickups in this game mode
        public int maxNumberOfPickUps;
        /// <summary>
        /// maxNumberOfPlayers and minimumPlayers are not checked against each other or against
        /// gameType.
        /// </summary>
        public int maxNumberOfPlayers;
        //the special weapons available in this game mode
        public List<PickUpType> specialsAvailable;
        //the bonus weapons available in this game mode
        public List<PickUpType> bonusAvailable;
        //the basic weapons available in this game mode
        public List<PickUpType> shotsAvailable;

        public int specialChance, bonusChance, shotChance, healthOrLootChance, healthChance, lootChance;

        public int minimumPlayers;

        public GameModeData() { }
    }
}
