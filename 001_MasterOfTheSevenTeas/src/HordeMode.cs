using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MotSTLibrary;
using SkinnedModel;
using ProjectMercury;

namespace MasterOfTheSevenTeas
{
    //the horde mode is basically a deathmatch mode, where you prove your worth in the battle royale by surviving the most
    //*NOTE - the level should have a grapple blocking collision to prevent the guvnors from getting up on top of the statues!
    public class HordeMode : GameMode
    {
        //values for players starting positions and rotations
        Dictionary<PlayerIndex, Vector3> playerStartingPositions;
        Dictionary<PlayerIndex, Vector3> playerStartingRotations;

        //player colours
        Dictionary<PlayerIndex, Color> playerColors;

        //values to keep track of level progression
        bool quickReset;
        /// <summary>
        /// Counted in update frames: 300 frames gives the five second gap between waves, with the
        /// 3, 2, 1 text at 180, 120 and 60.
        /// </summary>
        int roundStartCountdown;
        /// <summary>
        /// While true, resetGameMode revives dead or sinking players instead of running the stop
        /// and reset path; it is set whenever a countdown starts and never cleared in this class.
        /// </summary>
        bool disableExternalControl;
        int currentRound;
        int shipsInRound;
        /// <summary>
        /// Ships of this wave still waiting to spawn; the wave only ends once this is zero and no
        /// AI ship is left on the water.
        /// </summary>
        int remainingShipsInRound;
        /// <summary>
        /// Passed to the ship manager with each new AI ship; it rises by 0.25 every fifth wave and
        /// has no cap.
        /// </summary>
        float lifeModifier;
        float cruiserChance;
        float destroyerChance;
        float specialShotChance;


        //constructor
        public HordeMode(ContentManager contentManager, string gameModeXML, Random rNGIn, GraphicsDevice deviceIn, GameModeManager managerIn)
            :base(contentManager, gameModeXML, rNGIn, deviceIn, managerIn)
        {
            //set the camera to a better position to fit in 4 players and fly in
            currentCameraPosition = gameModeData.cameraFarPosition;

            //jump the camera around
            jumpCameraPosition = false;

            //instantiate player start positions
            playerStartingPositions = new Dictionary<PlayerIndex, Vector3>();
            // Start points sit at the four corners of the 46 to 146 square that new AI ships also
            // spawn inside, one per controller index.
            playerStartingPositions.Add(PlayerIndex.One, new Vector3(46f, 0f, 146f));
            playerStartingPositions.Add(PlayerIndex.Two, new Vector3(46f, 0f, 46f));
            playerStartingPositions.Add(PlayerIndex.Three, new Vector3(146f, 0f, 146f));
            playerStartingPositions.Add(PlayerIndex.Four, new Vector3(146f, 0f, 46f));

            //instantiate player rotations
            playerStartingRotations = new Dictionary<PlayerIndex, Vector3>();
            // Each start heading is a multiple of about pi/4 (2.356 is 3pi/4, 0.785 is pi/4), so
            // every corner ship begins turned diagonally.
            playerStartingRotations.Add(PlayerIndex.One, new Vector3(0f, 2.356f, 0f));
            playerStartingRotations.Add(PlayerIndex.Two, new Vector3(0f, 0.785f, 0f));
            playerStartingRotations.Add(PlayerIndex.Three, new Vector3(0f, -2.356f, 0f));
            playerStartingRotations.Add(PlayerIndex.Four, new Vector3(0f, -0.785f, 0f));

            //set player colours, match this to the colour overrides in the explosion and the customshipindicator!
            playerColors = new Dictionary<PlayerIndex, Color>();
            playerColors.Add(PlayerIndex.One, new Color(252, 234, 15));
            playerColors.Add(PlayerIndex.Two, new Color(33, 98, 131));
            playerColors.Add(PlayerIndex.Three, new Color(84, 153, 113));
            playerColors.Add(PlayerIndex.Four, new Color(198, 74, 74));
        
         
        }

        public override void startGameMode()
        {            
            //set the camera to a better position to fit in 4 players and fly in
            currentCameraPosition = gameModeData.cameraFarPosition;

            gameModeActive = true;
  
            //setup players for this game mode
            setUpPlayers();

            //set up pickups
            pickUpManager.setPickUpChances(gameModeData.specialsAvailable, gameModeData.bonusAvailable, gameModeData.shotsAvailable,
                gameModeData.specialChance, gameModeData.bonusChance, gameModeData.shotChance,
                gameModeData.healthOrLootChance, gameModeData.healthChance, gameModeData.lootChance);

            //draw scene
            currentScene.setDrawScene(true);

            //create ships in dock ready to be released
            shipManager.createAIShipDock(weaponCache, rNG, graphicsDevice);

            // Every path into a fresh game, including the ResetToStart event, goes through this
            // countdown, which resets wave numbers and chances.
            startGameCountdown();
        }

        public override void startGameCountdown()
        {
            disableExternalControl = true;

            //setup round countdown
            roundStartCountdown = 300;

            //set menu text
            showDisplayText = true;
            displayText = "Ready!!";

            quickReset = false;

            //make sure player are not in collision manager, as they are getting reset in game
            collisionManager.clearPlayers();

            //setup the next round
            setUpGameMode();

            //place player back on starting point and do not reset score
            resetPlayers(true);

            //reset pickup manager so no pickups are out there, but do not make active
            pickUpManager.resetPickUpManager();            
            pickUpManager.setPickupsActive(false);

            //set round numbers
            currentRound = 1;
            // Wave n holds n ships, so wave 1 has a single ship.
            shipsInRound = currentRound;
            remainingShipsInRound = currentRound;

            //change ship parameters
            lifeModifier = 0.25f;
            cruiserChance = 0f;
            destroyerChance = 0f;
            // The ship type chances start at zero, so early waves are all galleons; only one in
            // ten ships carries a special shot.
            specialShotChance = 0.1f;

            //start scene hazards
            currentScene.startScene();

            gameModeFinished = false;

            //make sure all ships are fully dead, should really have a ship manager clean up thing that does this
            shipManager.clearShips();
        }

        public override void resetGameMode()
        {
            //if external control is not disabled, then check for start countdown to
            //to reset the game
            if (!disableExternalControl)
            {
               //turn off environmental hazards
                currentScene.stopHazards();

                //reset camera position
                if (!quickReset)
                {
                    currentCameraPosition = gameModeData.cameraFarPosition;
                }

                //place player back on starting point and do not reset score
                if (quickReset)
                {
                    resetPlayers(false);
                }

                //setup the next round
                if (quickReset)
                {
                    setUpGameMode();

                    //reset pickup manager so no pickups are out there, but do not make active
                    pickUpManager.resetPickUpManager();
                    pickUpManager.setPickupsActive(false);
                }

                //disable player control
                for (int i = 0; i < shipManager.activePlayers.Count; i++)
                {
                    shipManager.activePlayers[i].setControlActive(false);
                }

                gameModeFinished = false;

                //hide menu text
                displayText = "";
                showDisplayText = false;
            }
            //otherwise, load a new round after the countdown is over
            else
            {
                //reset all players
                for (int i = 0; i < shipManager.activePlayers.Count; i++)
                {
                    // Only dead or sinking players are reset here, so survivors keep their health
                    // and position into the next wave.
                    if (shipManager.activePlayers[i].dead || shipManager.activePlayers[i].isSinking)
                    {
                        //move players back to start
                        shipManager.activePlayers[i].resetPlayer(false);
                        shipManager.hudManager.resetPlayerHUD(shipManager.activePlayers[i].playerIndex, false);
                        // The start point is the player's own, by playerIndex, as in setUpGameMode.
                        shipManager.activePlayers[i].setPosition(playerStartingPositions[shipManager.activePlayers[i].playerIndex]);
                        shipManager.activePlayers[i].setRotation(playerStartingRotations[shipManager.activePlayers[i].playerIndex], new Vector3(1f, 0f, 1f));
                        // Dead players were taken out of collision when the wave ended, so they
                        // must be added back here.
                        collisionManager.addPlayer(shipManager.activePlayers[i]);
                    }
                }

                showDisplayText = false;
            }
        }

        public override void playGameMode()
        {            
            //start the pickup manager
            pickUpManager.setPickupsActive(true);

            //set the camera back to level size using the round start timer for the transition
            currentCameraPosition = gameModeData.cameraNearPosition;

            //give player control
            gameModePlay = true;

            //give player control
            for (int i = 0; i < shipManager.activePlayers.Count; i++)
            {
                shipManager.activePlayers[i].setControlActive(true);
            }

            //create some ai ships to battle it out
            while (remainingShipsInRound > 0 && shipManager.activeShips.Count < 4)
            {
                addNewAIShip();
                remainingShipsInRound--;
            }

            gameModeFinished = false;
        }

        public override void checkForEndConditions()
        {
            int currentLivingPlayers = 0;
            for (int i = 0; i < shipManager.activePlayers.Count; i++)
            {
                // Players that are sinking but not yet marked dead still count as alive, so defeat
                // waits until the last ship has fully gone down.
                if (!shipManager.activePlayers[i].dead)
                    currentLivingPlayers++;
            }

            //if no players left alive, then reset the game
            if (currentLivingPlayers == 0)
            {
                collisionManager.clearPlayers();

                //send ai ships back to dock
                shipManager.returnAllAIShipsToDock();

                gameModeFinished = true;
                gameModePlay = false;

                quickReset = false;

                //set menu text
                displayText = "You have been defeated";
                showDisplayText = true;

                //push some text to the ingame main menu
                List<string> text = new List<string>();
                List<Vector2> textPositions = new List<Vector2>();

                //add text to gameover
                text.Add(displayText);
                textPositions.Add(new Vector2(660f, 350f));

                //add wave number
                displayText = "Waves Completed : " + (currentRound - 1);
                text.Add(displayText);
                textPositions.Add(new Vector2(710f, 400f));


                //pass extra text to the game manager so that it can be put in the transition off menu screen later
                gameManager.setExternalMenuText(text, textPositions);

                //popup the game end menu
                gameManager.showMenu(menuScreenType.gameEndMenu);

                //set the camera to a better position to fit in 4 players and fly in
                currentCameraPosition = gameModeData.cameraFarPosition;

                //position the camera instantly so we don't have to watch the camera fly over to the next position
                jumpCameraPosition = true;

                //clear any ship effects that are half way on their journey
                shipManager.effectsManager.clearMovingAnimatedPointSprites();
            }
            else if (shipManager.activeShips.Count == 0 && remainingShipsInRound == 0)
            {
                gameModeFinished = true;
                gameModePlay = false;

                quickReset = true;

                // Starts the same 300 frame countdown as a new game, but with quickReset true the
                // players keep their kills.
                disableExternalControl = true;

                //setup round countdown
                roundStartCountdown = 300;

                //set menu text
                displayText = "Wave " + currentRound + " completed!";
                showDisplayText = true;

                currentRound++;

                shipsInRound = currentRound;
                remainingShipsInRound = shipsInRound;

                //change difficulty
                if (currentRound % 5 == 0)
                {
                    lifeModifier += 0.25f;

                    // The check is made before adding, so the value can go one step past 0.5 (0.4
                    // becomes 0.5, and float error may allow 0.6).
                    if (cruiserChance < 0.5f)
                        cruiserChance+=0.1f;
                }

                if (currentRound % 10 == 0)
                {
                    if (destroyerChance < 0.5f)
                        destroyerChance+=0.1f;
                }

                if (currentRound % 8 == 0)
                {
                    // Same check before adding, so the special shot chance can reach about 0.7 or
                    // 0.8, starting from 0.1.
                    if (specialShotChance < 0.7f)
                        specialShotChance += 0.1f;
                }

                //clear any ship effects that are half way on their journey
                shipManager.effectsManager.clearMovingAnimatedPointSprites();
            }
            else if (shipManager.activeShips.Count < 4 && remainingShipsInRound > 0)
            {
                addNewAIShip();
                remainingShipsInRound--;
            }
        }

        //setup the current active players
        private void setUpPlayers()
        {
            //set players active for this level, add them to collision manager and reset them
            for (int i = 0; i < 4; i++)
            {
                // playersActive must hold all four indices, or the lookup throws.
                if (playersActive[(PlayerIndex)i])
                {
                    //add player to ship manager
                    shipManager.createPlayer(shipName.Frigate, false, (PlayerIndex)i, weaponCache, rNG, graphicsDevice);
                }
            }
        }

        //setup the next round layout
        private void setUpGameMode()
        {
            //organise players and their starting points
            for (int i = 0; i < shipManager.activePlayers.Count; i++)
            {
                shipManager.activePlayers[i].setPosition(playerStartingPositions[shipManager.activePlayers[i].playerIndex]);
                shipManager.activePlayers[i].setRotation(playerStartingRotations[shipManager.activePlayers[i].playerIndex], new Vector3(1f, 0f, 1f));

                //add some player coloured pointsprite text for the players' names
                shipManager.effectsManager.addNewCustomTextPointSprite(shipManager.activePlayers[i].position,
                    "P" + ((int)shipManager.activePlayers[i].playerIndex + 1), null, playerColors[shipManager.activePlayers[i].playerIndex], 0.01f, 32f, 256);
            }

            pickUpManager.setMaxPickUps(gameModeData.maxNumberOfPickUps);
        }

        private void resetPlayers(bool resetScore)
        {
            //reset players
            for (int i = 0; i < shipManager.activePlayers.Count; i++)
            {
                //if quick reset, keep the kill count
                if (resetScore)
                {
                    shipManager.activePlayers[i].resetPlayer(true);
                }
                else
                {
                    shipManager.activePlayers[i].resetPlayer(false);
                }
                collisionManager.addPlayer(shipManager.activePlayers[i]);
                shipManager.hudManager.resetPlayerHUD(shipManager.activePlayers[i].playerIndex, false);
            }
        }
        public override void updateGameMode(GameTime gameTime, Random rNG)
        {
            if (gameModeActive)
            {
                if (gameModePlay)
                {
                    // End checks and HUD writes run only in live play, so the countdown and the
                    // menu screens cannot end a wave.
                    checkForEndConditions();
                    writeScoresToHUD();
                }

                //if round countdown is on, then we are in the reset mode
                if (roundStartCountdown > 0)
                {
                    //cout down
                    roundStartCountdown--;

                    //reset the level
                    if (roundStartCountdown == 0)
                    {
                        // resetGameMode runs before playGameMode so that revived players are back
                        // in place before control is switched on.
                        resetGameMode();
                        playGameMode();
                    }
                    else if (roundStartCountdown == 180)
                    {
                        displayText = "Next Wave in 3";
                    }
                    else if (roundStartCountdown == 120)
                    {
                        displayText = "Next Wave in 2";
                    }
                    else if (roundStartCountdown == 60)
                    {
                        displayText = "Next Wave in 1";
                    }                    
                }
            }
        }

        public override void exitGameMode()
        {
            //this clears up the ai ships in dock from load crashes, should probably make a clean up ship manager
            shipManager.clearAIShipDock();
        }

        public override void setTarget(int targetIn)
        {
        }

        //write the player stats to the players huds
        private void writeScoresToHUD()
        {
            for (int i = 0; i < shipManager.activePlayers.Count; i++)
            {
                shipManager.hudManager.showCustomLoot(shipManager.activePlayers[i].playerIndex, shipManager.activePlayers[i].kills, "Kills:", "");
            }
        }

        private void addNewAIShip()
        {
            // Next(0, 100)/100 gives 0.00 to 0.99 in steps of 0.01, so a chance of 0 never hits
            // and 0.5 hits half the time.
            float newNum = rNG.Next(0, 100) / 100f;
            shipName shipName;
            if (newNum < cruiserChance)
                shipName = MotSTLibrary.shipName.Cruiser;
            else
            {
                // The destroyer roll is made only after the cruiser roll fails, so with both at
                // 0.5 about 25 percent of ships are SWIFT.
                newNum = rNG.Next(0, 100) / 100f;
                if (newNum < destroyerChance)
                    shipName = MotSTLibrary.shipName.Destroyer;
                else
                    shipName = MotSTLibrary.shipName.Frigate;
            }

            newNum = rNG.Next(0, 100) / 100f;
            WeaponLabel specialWeapon;
            if (newNum < specialShotChance)
            {
                newNum = rNG.Next(0, 100) / 100f;//special shots
                // Split for the special shot: 40 percent BAIT, 35 percent COPROMITE and 25 percent
                // NINJA.
                if (newNum < 0.4f)
                {
                    specialWeapon = WeaponLabel.KrakenBait;
                }
                else if (newNum < 0.75f)
                {
                    specialWeapon = WeaponLabel.Seagull;
                }
                else
                {
                    specialWeapon = WeaponLabel.Ninja;
                }
            }
            else
                specialWeapon = WeaponLabel.CannonBall;

            shipManager.addNewAIShip(shipName, lifeModifier,
                new Vector3(rNG.Next(46, 146), 150, rNG.Next(46, 146)),
                specialWeapon, -1, -1f, "");
        }

        //used to handle game mode events
        public override void onGameEvent(string eventID)
        {
            switch (eventID)
            {
                case ("ResetToStart"):
                    {
                        startGameCountdown();
                        break;
                    }
            }
        }
    }
}
