using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Microsoft.Xna.Framework.Content;

namespace MasterOfTheSevenTeas
{
    class GuvnorMode : GameMode
    {
        //The loot targeted to win
        int targetLoot;
        //The player's starting positions
        Dictionary<PlayerIndex, Vector3> playerStartingPositions;
        //The player's starting rotations
        Dictionary<PlayerIndex, Vector3> playerStartingRotations;
        Dictionary<PlayerIndex, Color> playerColors;

        bool quickReset;

        //Used for the start of the round!
        int roundStartCountdown;

        //Neuter code in update when spawning
        bool disableExternalControl;

        public GuvnorMode(ContentManager contentManager, string gameModeXML, Random rNGIn, GraphicsDevice deviceIn, GameModeManager managerIn)
            :base(contentManager, gameModeXML, rNGIn, deviceIn, managerIn)
        {
            //Set the camera position
            currentCameraPosition = gameModeData.cameraFarPosition;
            jumpCameraPosition = false;

            //Create the starting positions for the players
            playerStartingPositions = new Dictionary<PlayerIndex, Vector3>();
            playerStartingPositions.Add(PlayerIndex.One, new Vector3(46, 0, 146));
            playerStartingPositions.Add(PlayerIndex.Two, new Vector3(46, 0, 46));
            playerStartingPositions.Add(PlayerIndex.Three, new Vector3(146, 0, 146));
            playerStartingPositions.Add(PlayerIndex.Four, new Vector3(146, 0, 46));

            //Create the starting rotations for the players
            playerStartingRotations = new Dictionary<PlayerIndex, Vector3>();
            playerStartingRotations.Add(PlayerIndex.One, new Vector3(0, 2.356f, 0));
            playerStartingRotations.Add(PlayerIndex.Two, new Vector3(0, 0.785f, 0));
            playerStartingRotations.Add(PlayerIndex.Three, new Vector3(0, -2.356f, 0));
            playerStartingRotations.Add(PlayerIndex.Four, new Vector3(0, -0.785f, 0));

            //Create the player colors
            playerColors = new Dictionary<PlayerIndex, Color>();
            playerColors.Add(PlayerIndex.One, new Color(252, 234, 15));
            playerColors.Add(PlayerIndex.Two, new Color(33, 98, 131));
            playerColors.Add(PlayerIndex.Three, new Color(84, 153, 113));
            playerColors.Add(PlayerIndex.Four, new Color(198, 74, 74));
        }

        public override void startGameMode()
        {
            //Set the camera position
            currentCameraPosition = gameModeData.cameraFarPosition;

            //Set the game mode to active
            gameModeActive = true;

            //Setup players
            setUpPlayers();

            //Set up pickups
            pickUpManager.setPickUpChances(gameModeData.specialsAvailable, gameModeData.bonusAvailable,
                gameModeData.shotsAvailable, gameModeData.specialChance, gameModeData.bonusChance, gameModeData.shotChance,
                gameModeData.healthOrLootChance, gameModeData.healthChance, gameModeData.lootChance);

            //Start the scene
            currentScene.setDrawScene(true);

            //Start the countdown
            startGameCountdown();
        }
        public override void startGameCountdown()
        {
            //Stop players controlling their characters
            disableExternalControl = true;
            // 300 update ticks before play starts; the text changes at 180, 120 and 60, so each
            // step is a third of the remaining time after "Ready!!".
            roundStartCountdown = 300;

            //Set the display text
            showDisplayText = true;
            displayText = "Ready!!";

            quickReset = false;

            //Clear the collision players
            collisionManager.clearPlayers();

            //Setup the game mode components
            setUpGameMode();

            //Reset the arena
            resetPlayers();

            //Reset the pickup manager
            pickUpManager.resetPickUpManager();

            pickUpManager.setPickupsActive(false);

            currentScene.playSceneMusic();
        }

        public override void resetGameMode()
        {
            // Does nothing while the start countdown is running; the countdown clears this flag on
            // its last tick before it calls here.
            if (disableExternalControl == false)
            {
                currentScene.stopHazards();

                //Set the camera position
                if (quickReset == false)
                {
                    currentCameraPosition = gameModeData.cameraFarPosition;
                }

                //Set up the game mode
                if (quickReset == true)
                {
                    setUpGameMode();

                    //Reset the arena
                    resetPlayers();

                    //Reset the pickup manager
                    pickUpManager.resetPickUpManager();

                    pickUpManager.setPickupsActive(false);
                }

                //Deactivate player control
                for (int i = 0; i < shipManager.activePlayers.Count; i++)
                {
                    shipManager.activePlayers[i].setControlActive(false);
                }

                //Early reset
                gameModeFinished = false;

                displayText = "";
                showDisplayText = false;
            }
        }

        public override void playGameMode()
        {
            //Set up pickups
            pickUpManager.setPickupsActive(true);

            //Set the scene to draw
            currentScene.startScene();

            //Set the camera position
            currentCameraPosition = gameModeData.cameraNearPosition;

            //Set the game mode to active
            gameModePlay = true;

            //Activate player controls
            for (int i = 0; i < shipManager.activePlayers.Count; i++)
            {
                shipManager.activePlayers[i].setControlActive(true);
            }
        }

        //Checks the end conditions
        public override void checkForEndConditions()
        {
            //Check for a player's total loot
            int tempLoot = 0;
            PlayerIndex tempIndex = PlayerIndex.One;
            for (int i = 0; i < shipManager.activePlayers.Count; i++)
            {
                // Starts at 0, so with nobody holding loot the winner stays Player One but the
                // target check below fails.
                if (shipManager.activePlayers[i].currentLoot > tempLoot)
                {
                    tempLoot = shipManager.activePlayers[i].currentLoot;
                    tempIndex = shipManager.activePlayers[i].playerIndex;
                }
            }

            //If the loot is greater than the target
            if (tempLoot > targetLoot)
            {
                //Deactivate player controls
                for (int i = 0; i < shipManager.activePlayers.Count; i++)
                {
                    shipManager.activePlayers[i].setControlActive(false);
                    shipManager.activePlayers[i].shipEffectManager.pauseCurrentEffect(true);
                }

                //Set the game mode to be finished
                gameModeFinished = true;
                gameModePlay = false;
                displayText = "Player " + tempIndex + " Wins";
                string tempText = "With " + tempLoot + " Loot!";
                showDisplayText = true;

                List<string> tempStrings = new List<string>();
                List<Vector2> tempPositions = new List<Vector2>();

                tempStrings.Add(displayText);
                tempStrings.Add(tempText);
                tempPositions.Add(new Vector2(760, 320));
                tempPositions.Add(new Vector2(795, 390));

                //Open the game finish screen
                gameManager.setExternalMenuText(tempStrings, tempPositions);
                gameManager.showMenu(MotSTLibrary.menuScreenType.gameEndMenu);

                //Return to the start menu camera position
                currentCameraPosition = gameModeData.cameraFarPosition;
                jumpCameraPosition = true;

                //Clear some point sprites
                shipManager.effectsManager.clearMovingAnimatedPointSprites();
            }
        }

        //Update the game mode
        public override void updateGameMode(GameTime gameTime, Random rNG)
        {
            if (gameModeActive == true)
            {
                if (gameModePlay == true)
                {
                    checkForEndConditions();
                }

                for (int i = 0; i < shipManager.activePlayers.Count; i++)
                {
                    if (shipManager.activePlayers[i].dead == true && gameModeFinished == false)
                    {
                        //Drop the player back into the scene
                        float tempDist = (rNG.Next(0, (int)currentScene.sceneData.playRadius * 100) / 100f) - shipManager.activePlayers[i].sphereRadius;
                        // 6283 thousandths is about 2π, so any direction round the centre is
                        // possible.
                        float tempANG = (rNG.Next(0, 6283)) / 1000f;
                        float xPos = (float)(tempDist * Math.Cos(tempANG));
                        float yPos = (float)(tempDist * Math.Sin(tempANG));

                        // Drops from 500 units up, with the random X/Z offset measured from the
                        // scene centre.
                        Vector3 tempPosition = new Vector3(xPos, 500, yPos);
                        tempPosition = tempPosition + currentScene.sceneData.centreOfScene;

                        //Drop the player
                        shipManager.dropPlayer(tempPosition, shipManager.activePlayers[i].playerIndex);
                    }
                }

                if (roundStartCountdown > 0)
                {
                    roundStartCountdown--;

                    if (roundStartCountdown == 0)
                    {
                        disableExternalControl = false;

                        resetGameMode();

                        playGameMode();
                    }
                    else if (roundStartCountdown == 180)
                    {
                        displayText = "Starting in 3";
                    }
                    else if (roundStartCountdown == 120)
                    {
                        displayText = "Starting in 2";
                    }
                    else if (roundStartCountdown == 60)
                    {
                        displayText = "Starting in 1";
                    }
                }
            }
        }

        //Closes any open content in the game
        public override void exitGameMode()
        {
        }

        //Handles the set up of the players in the deathmatch
        private void setUpPlayers()
        {
            //Create the players - AS SPECIFIED IN PLAYERSACTIVE - 
            for (int i = 0; i < 4; i++)
            {
                // playersActive must hold all four indices or the lookup throws.
                if (playersActive[((PlayerIndex)i)] == true)
                {
                    shipManager.createPlayer(MotSTLibrary.shipName.Frigate, false, (PlayerIndex)i, weaponCache, rNG, graphicsDevice);
                }
            }

            //Set the loot active
            for (int i = 0; i < shipManager.activePlayers.Count; i++)
            {
                shipManager.activePlayers[i].setLootActive(true);

                // A large negative change, meant to clear any loot carried over.
                shipManager.activePlayers[i].changeLoot(-9999999);
            }
        }

        //Handles the set up of the arena in the deathmatch
        private void setUpGameMode()
        {
            //Set the spawn point & rotation for the players
            for (int i = 0; i < shipManager.activePlayers.Count; i++)
            {
                shipManager.activePlayers[i].setPosition(playerStartingPositions[shipManager.activePlayers[i].playerIndex]);
                shipManager.activePlayers[i].setRotation(playerStartingRotations[shipManager.activePlayers[i].playerIndex], new Vector3(1, 0, 1));

                //Add the text sprites
                shipManager.effectsManager.addNewCustomTextPointSprite(shipManager.activePlayers[i].position, "P" + ((int)(shipManager.activePlayers[i].playerIndex) + 1), null, playerColors[shipManager.activePlayers[i].playerIndex], 0.01f, 32.0f, 256); 
            }

            //Set the max pickups
            pickUpManager.setMaxPickUps(gameModeData.maxNumberOfPickUps);

            //Set the manager guvnor
            shipManager.setGuvnor();
        }

        //Resets the players back to spawn positions
        private void resetPlayers()
        {
            //Reset the players and re-add them to the collision manager
            for (int i = 0; i < shipManager.activePlayers.Count; i++)
            {
                shipManager.activePlayers[i].resetPlayer(true);
                // Removing first stops a player from being in the collision manager twice.
                collisionManager.removePlayer(shipManager.activePlayers[i]);
                collisionManager.addPlayer(shipManager.activePlayers[i]);
                shipManager.hudManager.resetPlayerHUD(shipManager.activePlayers[i].playerIndex, true);
            }
        }

        //Set the target
        public override void setTarget(int targetIn)
        {
            targetLoot = targetIn;
        }

        public override void onGameModeClose()
        {
            shipManager.deactivateGuvnor();
        }

        public override void onGameEvent(string eventID)
        {
            switch (eventID)
            {
                // Restarts the whole countdown, including setting players up again.
                case "ResetToStart":
                    startGameCountdown();
                    break;
            }
        }
    }
}
