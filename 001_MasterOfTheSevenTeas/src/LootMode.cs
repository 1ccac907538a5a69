/*
 * Runs a loot-collecting match for up to four players. startGameMode creates a frigate for each
 * active player and then calls startGameCountdown, which places the ships at fixed corners, resets
 * pickups and starts a 300-tick countdown. updateGameMode counts that down and updates the
 * on-screen text. At zero it lifts the control lock and calls resetGameMode and then playGameMode,
 * which turn on pickups, the scene, the near camera and player control. During play each tick
 * checks whether the top loot total has passed the target from setTarget, and any dead player is
 * dropped back in from above at a random spot.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace MasterOfTheSevenTeas
{
    class LootMode : GameMode
    {
        /// <summary>
        /// Loot total a player must strictly exceed in checkForEndConditions to win; set through
        /// setTarget.
        /// </summary>
        private int targetLoot;

        /// <summary>
        /// Spawn point per player, at the four corners of the 46–146 square; every PlayerIndex key
        /// is filled in the constructor, so the lookups in setUpGameMode cannot miss.
        /// </summary>
        private Dictionary<PlayerIndex, Vector3> playerStartingPositions;
        /// <summary>
        /// Start yaw per player in radians, at ±π/4 and ±3π/4; the X and Z parts stay zero.
        /// </summary>
        private Dictionary<PlayerIndex, Vector3> playerStartingRotations;
        /// <summary>
        /// Colour of each player's "P1"–"P4" label sprite, drawn at the start position in
        /// setUpGameMode.
        /// </summary>
        private Dictionary<PlayerIndex, Color> playerColors;

        /// <summary>
        /// When true, resetGameMode repositions the players and resets pickups instead of moving
        /// the camera far; startGameCountdown sets it false.
        /// </summary>
        private bool quickReset;

        /// <summary>
        /// Ticks left before play begins: 300 at the start, with the text changing at 180, 120 and
        /// 60 and play starting at 0.
        /// </summary>
        private int roundStartCountdown;

        /// <summary>
        /// Set while the countdown runs so that any call to resetGameMode does nothing until
        /// updateGameMode clears it at zero.
        /// </summary>
        private bool disableExternalControl;

        public LootMode(ContentManager contentManager, string gameModeXML, Random rNGIn, GraphicsDevice deviceIn, GameModeManager managerIn)
            : base(contentManager, gameModeXML, rNGIn, deviceIn, managerIn)
        {
            currentCameraPosition = gameModeData.cameraFarPosition;
            // jumpCameraPosition stays false here; checkForEndConditions is where it is set true.
            jumpCameraPosition = false;

            playerStartingPositions = new Dictionary<PlayerIndex,Vector3>();
            playerStartingPositions.Add(PlayerIndex.One, new Vector3(46f, 0f, 146f));
            playerStartingPositions.Add(PlayerIndex.Two, new Vector3(46f, 0f, 46f));
            playerStartingPositions.Add(PlayerIndex.Three, new Vector3(146f, 0f, 146f));
            playerStartingPositions.Add(PlayerIndex.Four, new Vector3(146f, 0f, 46f));

            playerStartingRotations = new Dictionary<PlayerIndex, Vector3>();
            playerStartingRotations.Add(PlayerIndex.One, new Vector3(0f, 2.356f, 0f));
            playerStartingRotations.Add(PlayerIndex.Two, new Vector3(0f, 0.785f, 0f));
            playerStartingRotations.Add(PlayerIndex.Three, new Vector3(0f, -2.356f, 0f));
            playerStartingRotations.Add(PlayerIndex.Four, new Vector3(0f, -0.785f, 0f));

            playerColors = new Dictionary<PlayerIndex, Color>();
            playerColors.Add(PlayerIndex.One, new Color(252, 234, 15));
            playerColors.Add(PlayerIndex.Two, new Color(33, 98, 131));
            playerColors.Add(PlayerIndex.Three, new Color(84, 153, 113));
            playerColors.Add(PlayerIndex.Four, new Color(198, 74, 74));
            
        }

        public override void startGameMode()
        {
            //start off the cameraposition high up
            currentCameraPosition = gameModeData.cameraFarPosition;
            
            gameModeActive = true;
            // Ships are created only here and not in startGameCountdown, so a "ResetToStart"
            // restart reuses the existing players.
            setUpPlayers();


            pickUpManager.setPickUpChances(gameModeData.specialsAvailable, gameModeData.bonusAvailable,gameModeData.shotsAvailable, gameModeData.specialChance, gameModeData.bonusChance, gameModeData.shotChance, gameModeData.healthOrLootChance, gameModeData.healthChance, gameModeData.lootChance);

            currentScene.setDrawScene(true);

            startGameCountdown();
        }

        public override void startGameCountdown()
        {
            disableExternalControl = true;

            roundStartCountdown = 300;
            showDisplayText = true;
            displayText = "Ready!!";

            quickReset = false;

            // Collision registrations are cleared first; resetPlayers then registers each active
            // player again.
            collisionManager.clearPlayers();
            setUpGameMode();
            resetPlayers();

            

            pickUpManager.resetPickUpManager();
            // Pickups stay off during the countdown; playGameMode turns them back on.
            pickUpManager.setPickupsActive(false);

            currentScene.playSceneMusic();
        }

        public override void resetGameMode()
        {
            // At the end of the countdown updateGameMode clears the lock just before calling this,
            // so the body runs once there and then playGameMode follows at once. As a result the
            // camera set far below ends the same tick at the near position.
            if (!disableExternalControl)
            {
                // Hazards are stopped here; playGameMode restarts the scene through
                // currentScene.startScene.
                currentScene.stopHazards();

                if (!quickReset)
                {
                    currentCameraPosition = gameModeData.cameraFarPosition;
                }


                // The quick path puts the players back at their corners and resets pickups, and
                // leaves the camera where it is.
                if (quickReset)
                {
                    setUpGameMode();
                    resetPlayers();
                    pickUpManager.resetPickUpManager();
                    pickUpManager.setPickupsActive(false);
                }

                // Control stays off until playGameMode turns it on for every active player.
                for (int i = 0; i < shipManager.activePlayers.Count; i++)
                {
                    shipManager.activePlayers[i].setControlActive(false);
                }

                gameModeFinished = false;

                displayText = "";
                showDisplayText = false;
            }
            
        }

        public override void playGameMode()
        {
            pickUpManager.setPickupsActive(true);
            currentScene.startScene();

            //bring the camera closer so that the player can see the action
            currentCameraPosition = gameModeData.cameraNearPosition;
            

            gameModePlay = true;
            for (int i = 0; i < shipManager.activePlayers.Count; i++)
            {
                shipManager.activePlayers[i].setControlActive(true);
            }
        }

        public override void checkForEndConditions()
        {
            // Only a strictly larger total replaces the leader, so ties go to the player earlier
            // in activePlayers. With no loot at all, highestScore stays 0 and winner stays
            // PlayerIndex.One, and no one wins unless the target is negative.
            int highestScore=0;
            PlayerIndex winner = PlayerIndex.One;
            for (int i = 0; i < shipManager.activePlayers.Count; i++)
            {
                if (shipManager.activePlayers[i].currentLoot > highestScore)
                {
                    highestScore = shipManager.activePlayers[i].currentLoot;
                    winner = shipManager.activePlayers[i].playerIndex;
                }
            }

            // The comparison is strict: with a target of 100, a player holding 100 loot has not
            // yet won, and one holding 101 has.
            if (highestScore > targetLoot)
            {
                for (int i = 0; i < shipManager.activePlayers.Count; i++)
                {
                    shipManager.activePlayers[i].setControlActive(false);
                }

                //theres a winner!!!
                gameModeFinished = true;
                gameModePlay = false;

                // PlayerIndex.ToString gives the enum name, so the text reads, for example,
                // "Player Two Wins".
                displayText = "Player " + winner.ToString() + " Wins";
                string scoreDisplayText = "With " + highestScore.ToString() + " Loot!!";

                showDisplayText = true;
                List<string> menuText = new List<string>();
                List<Vector2> menuTextPositions = new List<Vector2>();

                menuText.Add(displayText);
                menuText.Add(scoreDisplayText);

                // Screen positions for the two lines, in the same order as menuText.
                menuTextPositions.Add(new Vector2(760f, 320f));
                menuTextPositions.Add(new Vector2(795f,390f));
                gameManager.setExternalMenuText(menuText, menuTextPositions);
                gameManager.showMenu(MotSTLibrary.menuScreenType.gameEndMenu);

                //raise the camera so that the player can see the sea for a bit
                currentCameraPosition = gameModeData.cameraFarPosition;
                jumpCameraPosition = true;
                //remove any sprites still on screen
                shipManager.effectsManager.clearMovingAnimatedPointSprites();
            }
        }

        public override void updateGameMode(GameTime gameTime, Random rNG)
        {
            if (gameModeActive)
            {
                // Once a winner is found gameModePlay is false, so the end menu is not raised
                // again on later ticks.
                if(gameModePlay)
                    checkForEndConditions();

                for (int i = 0; i < shipManager.activePlayers.Count; i++)
                {
                    // Dead players are dropped back in on each tick until the match is finished;
                    // after a win they are left as they are.
                    if (shipManager.activePlayers[i].dead && !gameModeFinished)
                    {
                        // The cast applies to playRadius before the ×100, and the integer division
                        // by 100 drops the fraction. For example, a playRadius of 50 gives Next(0,
                        // 5000); a roll of 3456 becomes 34, and with a sphereRadius of 5 the
                        // radius is 29.
                        float radius = rNG.Next(0,(int)currentScene.sceneData.playRadius*100)/100 - shipManager.activePlayers[i].sphereRadius;
                        // Angle in radians from 0 to 6.282 in thousandths, nearly a full turn
                        // around the centre.
                        float angle = (rNG.Next(0,6283))/1000f;

                        float xVal = (float)(radius*Math.Cos(angle));
                        float zVal = (float)(radius * Math.Sin(angle));

                        // Dropped in 500 units up, at the random polar offset around the scene
                        // centre.
                        Vector3 droppingPos = new Vector3(xVal, 500, zVal);
                        droppingPos += currentScene.sceneData.centreOfScene;
                        shipManager.dropPlayer(droppingPos, shipManager.activePlayers[i].playerIndex);
                    }
                }
                if (roundStartCountdown > 0)
                {
                    // Timeline: "Ready!!" shows for ticks 300 down to 181, then each "Starting in"
                    // number shows for 60 ticks, and play starts at 0.
                    roundStartCountdown--;
                    if (roundStartCountdown == 0)
                    {
                        // The lock is lifted first because resetGameMode ignores calls while it is
                        // set.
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

        public override void exitGameMode()
        {
        }

        private void setUpPlayers()
        {
            // Indices 0–3 map to PlayerIndex.One–Four, and a frigate is made only for the entries
            // marked active.
            for (int playerCounter = 0; playerCounter < 4; playerCounter++)
            {
                if (playersActive[(PlayerIndex)playerCounter])
                {
                    shipManager.createPlayer(MotSTLibrary.shipName.Frigate, false, (PlayerIndex)playerCounter, weaponCache,rNG, graphicsDevice);
                }
            }

            for (int i = 0; i < shipManager.activePlayers.Count; i++)
            {
                // Loot tracking is switched on before the change of -9999999 is applied, and this
                // happens once per mode start, not on countdown restarts.
                shipManager.activePlayers[i].setLootActive(true);
                shipManager.activePlayers[i].changeLoot(-9999999);
            }
        }

        private void setUpGameMode()
        {
            //drop the players in at specific positions
            for (int i = 0; i < shipManager.activePlayers.Count; i++)
            {
                shipManager.activePlayers[i].setPosition(playerStartingPositions[shipManager.activePlayers[i].playerIndex]);
                shipManager.activePlayers[i].setRotation(playerStartingRotations[shipManager.activePlayers[i].playerIndex], new Vector3(1f, 0f, 1f));
                // The label is the one-based player number, so PlayerIndex.Two (value 1) gives
                // "P2".
                shipManager.effectsManager.addNewCustomTextPointSprite(shipManager.activePlayers[i].position,
                    "P" + ((int)shipManager.activePlayers[i].playerIndex + 1).ToString(), null, playerColors[shipManager.activePlayers[i].playerIndex],
                    0.01f,32f, 256);
            }

            // The cap on live pickups comes from the mode's data.
            pickUpManager.setMaxPickUps(gameModeData.maxNumberOfPickUps);
        }

        private void resetPlayers()
        {
            for (int i = 0; i < shipManager.activePlayers.Count; i++)
            {
                // Each player is removed before being added back, so the re-add does not depend on
                // clearPlayers having run first, as it has not on the quickReset path.
                shipManager.activePlayers[i].resetPlayer(true);
                collisionManager.removePlayer(shipManager.activePlayers[i]);
                collisionManager.addPlayer(shipManager.activePlayers[i]);
                shipManager.hudManager.resetPlayerHUD(shipManager.activePlayers[i].playerIndex, true);
            }
        }

        public override void setTarget(int targetIn)
        {
            targetLoot = targetIn;
        }

        public override void onGameEvent(string eventID)
        {
            switch (eventID)
            {
                // Restarts the countdown without recreating ships; any other event ID is ignored.
                case "ResetToStart":
                    startGameCountdown();
                    break;
            }
        }
    }
}
