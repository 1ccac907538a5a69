/*
 * Game mode whose only running logic is watching for a single survivor. Starting it sets the
 * pick-up chances from the mode data, and each update while active counts the living players in
 * shipManager.activePlayers. When exactly one remains, it removes the players from collision
 * handling, gives every player control again and marks the mode finished and no longer playing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MotSTLibrary;
using System;

namespace MasterOfTheSevenTeas
{
    public class MenuMode : GameMode
    {
        public MenuMode(ContentManager contentManager, string gameModeXML, Random rNGIn, GraphicsDevice deviceIn, GameModeManager managerIn)
            : base(contentManager, gameModeXML, rNGIn, deviceIn, managerIn)
        {
            // The camera starts at the far position from the mode's loaded data.
            currentCameraPosition = gameModeData.cameraFarPosition;
        }

        public override void startGameMode()
        {
            gameModeActive = true;

            setUpPlayers();

            pickUpManager.setPickUpChances(gameModeData.specialsAvailable, gameModeData.bonusAvailable, gameModeData.shotsAvailable, gameModeData.specialChance, gameModeData.bonusChance, gameModeData.shotChance, gameModeData.healthOrLootChance, gameModeData.healthChance, gameModeData.lootChance);

            setUpGameMode();
        }

        public override void resetGameMode()
        {
            setUpGameMode();
            resetPlayers();
            gameModeFinished = false;
        }

        public override void playGameMode()
        {
        }

        public override void checkForEndConditions()
        {
            int activePlayerCount = 0;

            for (int p = 0; p < shipManager.activePlayers.Count; p++)
            {
                if (!shipManager.activePlayers[p].dead)
                {
                    activePlayerCount++;
                }
            }

            // Only a count of exactly one ends the mode; zero living players, or two or more,
            // leave it running.
            if (activePlayerCount == 1)
            {
                collisionManager.clearPlayers();
                for (int p = 0; p < shipManager.activePlayers.Count; p++)
                {
                    // Dead players also get control back, since the loop covers every entry in
                    // activePlayers.
                    shipManager.activePlayers[p].setControlActive(true);
                }

                gameModeFinished = true;
                gameModePlay = false;
            }
        }

        void setUpPlayers()
        {

        }

        void setUpGameMode()
        {

        }

        void resetPlayers()
        {
            
        }

        public override void updateGameMode(GameTime gameTime, Random rNG)
        {
            if (gameModeActive)
            {
                checkForEndConditions();
            }
        }

        public override void exitGameMode()
        {
           
        }

        public Vector3 getCurrentCameraPosition()
        {
            return currentCameraPosition;
        }
    }
}
