/*
 * Runs the single-player campaign: levels made of several enemy waves and a closing boss wave,
 * played across scenes in a shuffled order. The constructor loads level data and shuffles the
 * scene names. startGameMode creates the player and starts a countdown. updateGameMode ticks that
 * countdown and, during play, calls checkForEndConditions. That method spawns AI ships, detects
 * wave completion, level completion and defeat, and prepares the next round. A level change goes
 * through the game manager and resumes in continueAfterSceneChange when the 'SceneChangeComplete'
 * event arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    class SinglePlayerMode : GameMode
    {
        /// <summary>
        /// Start point applied to the player by setUpGameMode each time the mode is set up; Y stays
        /// at 0.
        /// </summary>
        Vector3 playerStartingPosition = new Vector3(96, 0, 96);

        /// <summary>
        /// Read by resetGameMode. It is false after startGameCountdown and after defeat. It is true
        /// after a wave or level change, when players are reset without clearing their score.
        /// </summary>
        bool quickReset;

        /// <summary>
        /// Counted down once per updateGameMode call. A value of 300 gives five slices of 60
        /// updates: two with the current text, then 'in 3', 'in 2' and 'in 1'.
        /// </summary>
        int roundStartCountdown;

        /// <summary>
        /// While set, resetGameMode only hides the display text instead of resetting scene, players
        /// and pick-ups.
        /// </summary>
        bool disableExternalControl;

        int currentRound;
        int shipsInRound;
        /// <summary>
        /// Ships of the current round not yet spawned; a regular wave ends only when this reaches
        /// zero and no AI ships remain active.
        /// </summary>
        int remainingShipsInRound;

        /// <summary>
        /// Multiplier applied to the life, rate of fire and damage of every spawned AI ship; set
        /// through setTarget.
        /// </summary>
        float difficultyModifier;

        SinglePlayerLevelData levelData;
        /// <summary>
        /// currentLevel is the difficulty number, starting at 1; currentLevelIndex is the position
        /// in levelData.levels of the level picked at random for that difficulty.
        /// </summary>
        int currentLevelIndex;
        int currentLevel;

        /// <summary>
        /// Parallel lists. waveShipsActive holds how many ships of each type are still to spawn,
        /// and waveShipIndexes holds that type's index in the wave data. The two stay aligned as
        /// exhausted types are removed.
        /// </summary>
        List<int> waveShipsActive;
        List<int> waveShipIndexes;

        bool bossWave;
        bool bossShipActive;
        Ship bossShip;
        /// <summary>
        /// Minions currently alive; raised on each spawn and lowered by the 'Minion' game event.
        /// </summary>
        int minionsActive;
        bool bossKilled;
        string coundownString;

        /// <summary>
        /// Holds off checkForEndConditions between requesting a new scene and receiving the
        /// 'SceneChangeComplete' event.
        /// </summary>
        bool sceneChanging;

        /// <summary>
        /// Shuffled list of the seven scene names; entry 0 is the first scene, and entry n is
        /// requested after level n is won.
        /// </summary>
        List<string> sceneIDsOrder;
        

        public SinglePlayerMode(ContentManager contentManager, string gameModeXML, System.Random rNGIn, GraphicsDevice deviceIn, GameModeManager managerIn) : base(contentManager, gameModeXML, rNGIn, deviceIn, managerIn)
        {
            currentCameraPosition = gameModeData.cameraFarPosition;
            jumpCameraPosition = true;

            // generateSceneOrder draws from rNG, which the base constructor has already set.
            levelData = contentManager.Load<SinglePlayerLevelData>("singlePlayerXML");
            generateSceneOrder();

            //0 is primary scene 
            requiredSceneID = sceneIDsOrder[0];

        }

        /// <summary>
        /// The player ship must exist before startGameCountdown runs, because its setUpGameMode
        /// positions activePlayers[0].
        /// </summary>
        public override void startGameMode()
        {
            currentCameraPosition = gameModeData.cameraFarPosition;
            gameModeActive = true;
            setUpPlayers();
            pickUpManager.setPickUpChances(gameModeData.specialsAvailable, gameModeData.bonusAvailable, gameModeData.shotsAvailable, gameModeData.specialChance, gameModeData.bonusChance, gameModeData.shotChance, gameModeData.healthOrLootChance, gameModeData.healthChance, gameModeData.lootChance);
            currentScene.setDrawScene(true);

            shipManager.createAIShipDock(weaponCache, rNG, graphicsDevice);
           
            startGameCountdown();
        }

        /// <summary>
        /// Starts a fresh run at level 1, round 0 with a 300-update countdown. Player control is
        /// held off until the countdown ends.
        /// </summary>
        public override void startGameCountdown()
        {
            disableExternalControl = true;
            roundStartCountdown = 300;

            showDisplayText = true;
            displayText = "Ready!!";

            quickReset = false;
            

            //Prepare ships & game
            collisionManager.clearPlayers();
            // Players are removed from collision above and re-added by resetPlayers(true), which
            // also clears their score.
            setUpGameMode();
            resetPlayers(true);
            pickUpManager.resetPickUpManager();
            pickUpManager.setPickupsActive(false);

            //Set defaults
            bossShipActive = false;
            bossShip = null;
            minionsActive = 0;
            bossWave = false;
            bossKilled = false;

            currentRound = 0;
            currentLevel = 1;
            // Needs at least one level of difficulty 1 in levelData for the lookup to succeed.
            currentLevelIndex = getNewLevelIndex(currentLevel);
            shipsInRound = levelData.levels[currentLevelIndex].levelWaves[currentRound].totalNumberOfShips;
            remainingShipsInRound = shipsInRound;

            waveShipsActive = new List<int>();
            waveShipIndexes = new List<int>();

            // Copies the per-type counts so spawning can decrement them without touching the
            // loaded level data.
            for (int i = 0; i < levelData.levels[currentLevelIndex].levelWaves[currentRound].waveShipNumbers.Count; i++)
            {
                waveShipsActive.Add(levelData.levels[currentLevelIndex].levelWaves[currentRound].waveShipNumbers[i]);
                waveShipIndexes.Add(i);
            }
            coundownString = "Next Wave";
            currentScene.startScene();
            shipManager.clearShips();
        }

        /// <summary>
        /// Called when the countdown ends. Unless this is a quick reset, the camera goes back to
        /// the far view. Only a quick reset resets players without score and repositions them. In
        /// every case player control stays off until playGameMode runs.
        /// </summary>
        public override void resetGameMode()
        {
            if (!disableExternalControl)
            {
                currentScene.stopHazards();

                if (!quickReset)
                {
                    currentCameraPosition = gameModeData.cameraFarPosition;
                }

                if (quickReset)
                {
                    resetPlayers(false);
                }
             
                if (quickReset)
                {
                    setUpGameMode();
                    pickUpManager.resetPickUpManager();
                    pickUpManager.setPickupsActive(false);
                }

                for (int i = 0; i < shipManager.activePlayers.Count; i++)
                {
                    shipManager.activePlayers[i].setControlActive(false);
                }

                gameModeFinished = false;
                displayText = "";
                showDisplayText = false;

            }
            else
            {
                showDisplayText = false;
            }

          
        }

        /// <summary>
        /// Runs right after resetGameMode at the end of the countdown: it enables pick-ups, moves
        /// to the near camera and returns control to every player.
        /// </summary>
        public override void playGameMode()
        {
            pickUpManager.setPickupsActive(true);
            currentCameraPosition = gameModeData.cameraNearPosition;
            gameModePlay = true;
            for (int i = 0; i < shipManager.activePlayers.Count; i++)
            {
                shipManager.activePlayers[i].setControlActive(true);
            }
            gameModeFinished = false;
        }

        /// <summary>
        /// Only one branch runs per call, in this order: defeat when no player is alive, then wave
        /// or level completion, then spawning, then the level-complete message while the boss
        /// sinks. As a result, each update adds at most one wave ship, or one boss plus one minion.
        /// </summary>
        public override void checkForEndConditions()
        {
            int activeShips = 0;

            //Check for player defeat (all have used lives)
            for (int i = 0; i < shipManager.activePlayers.Count; i++)
            {
                if (!shipManager.activePlayers[i].dead)
                {
                    activeShips++;
                }
            }

            if (activeShips == 0)
            {


                //Player defeat

                collisionManager.clearPlayers();
                shipManager.returnAllAIShipsToDock();

                gameModeFinished = true;
                gameModePlay = false;

                quickReset = false;

                displayText = "You have been defeated";
                showDisplayText = true;
                List<string> menuText = new List<string>();
                List<Vector2> menuTextPosition = new List<Vector2>();
                menuText.Add(displayText);
                menuTextPosition.Add(new Vector2(660, 350));

                // Example: a defeat during level 3 after finishing two of its waves shows 'Levels
                // Completed : 2' and 'Waves Completed : 2', since currentRound counts the finished
                // waves of the current level.
                displayText = "Levels Completed : " + (currentLevel - 1);
                menuText.Add(displayText);
                menuTextPosition.Add(new Vector2(710, 400));


                displayText = "Waves Completed : " + (currentRound);
                menuText.Add(displayText);
                menuTextPosition.Add(new Vector2(700, 450));

                // displayText is left holding the last line; all three lines go to the game
                // manager with fixed screen positions.
                gameManager.setExternalMenuText(menuText, menuTextPosition);

                //Return to normal menus from play
                gameManager.showMenu(menuScreenType.gameEndMenu);

                currentCameraPosition = gameModeData.cameraFarPosition;
                jumpCameraPosition = true;

                currentScene.stopHazards();

                // Player control is switched off, and currentLevel is then set to 0 so the
                // 'ResetToStart' event can restart from the first scene.
                for (int i = 0; i < shipManager.activePlayers.Count; i++)
                {
                    shipManager.activePlayers[i].setControlActive(false);
                }
                //set level back to 0 for next play
                currentLevel = 0;
            }
            else if ((shipManager.activeShips.Count == 0 && remainingShipsInRound == 0) || (bossWave && bossKilled))
            {

                //Everyone should be dead here
                
                if (bossWave)
                {
                    //End at last level
                    if (currentLevel == 7)
                    {
                        // Victory after the boss of level 7 is killed; no new countdown is
                        // started, so the mode stays finished.
                        gameModeFinished = true;
                        gameModePlay = false;

                        //Open victory menu
                        gameManager.showMenu(menuScreenType.victoryMenu);
                    }
                    else
                    {
                        //Level won
                        shipManager.returnAllAIShipsToDock();
                        // Level won: AI ships return to the dock and the next scene is requested,
                        // while sceneChanging pauses end checks until continueAfterSceneChange.
                        // Example: finishing level 1 requests sceneIDsOrder[1].
                        minionsActive = 0;
                        currentCameraPosition = gameModeData.cameraFarPosition;
                        jumpCameraPosition = true;
                        shipManager.stopAllPlayerVibrations();
                        sceneChanging = true;
                        gameManager.changeGameScene(sceneIDsOrder[currentLevel]);

                    }

                }
                else
                {
                    //Wave complete
                    gameModeFinished = true;
                    gameModePlay = false;

                    // Arms a quick reset and a 300-update countdown, so the next round starts
                    // through resetGameMode and playGameMode once the countdown reaches zero.
                    quickReset = true;
                    disableExternalControl = true;

                    roundStartCountdown = 300;

                    displayText = "Wave " + (currentRound + 1) + " completed!";
                    showDisplayText = true;

                    

                    // After the last regular wave, index numberOfWaves - 1, the next round is the
                    // boss wave. Example: with 3 waves, finishing index 2 gives a boss wave
                    // totalling maxMinions + 1 ships, so the boss itself is counted. That round
                    // reads only the boss data, because currentRound then equals numberOfWaves.
                    if (currentRound == levelData.levels[currentLevelIndex].numberOfWaves-1)
                    {
                        bossWave = true;
                        shipsInRound = levelData.levels[currentLevelIndex].boss.maxMinions+1;
                        remainingShipsInRound = shipsInRound;

                        currentRound++;
                        coundownString = "Boss Wave";

                    }
                    else
                    {
                        currentRound++;
                        // Loads the next wave's total and rebuilds the per-type counts in the same
                        // way as startGameCountdown.
                        shipsInRound = levelData.levels[currentLevelIndex].levelWaves[currentRound].totalNumberOfShips;
                        remainingShipsInRound = shipsInRound;

                        waveShipsActive = new List<int>();
                        waveShipIndexes = new List<int>();

                        for (int i = 0; i < levelData.levels[currentLevelIndex].levelWaves[currentRound].waveShipNumbers.Count; i++)
                        {
                            waveShipsActive.Add(levelData.levels[currentLevelIndex].levelWaves[currentRound].waveShipNumbers[i]);
                            waveShipIndexes.Add(i);
                        }

                        coundownString = "Next Wave";
                    }

                }
            }
            else if (shipManager.activeShips.Count < 4 && remainingShipsInRound > 0)
            {

                // This spawning branch runs only while fewer than four AI ships are active and
                // ships remain in the round.
                if(bossWave)
                {
                    // The same message is also set by the last branch below once spawning has
                    // stopped; the showDisplayText check keeps it from being set twice.
                    if (bossShipActive && bossShip.isSinking && !showDisplayText)
                    {
                        displayText = "Level " + currentLevel + " completed!";
                        showDisplayText = true;
                    }

                    if (!bossShipActive)
                    {
                        //add a boss
                        addNewAIShip(levelData.levels[currentLevelIndex].boss.bossShipType, levelData.levels[currentLevelIndex].boss.bossWeapon.weaponType, 
                            levelData.levels[currentLevelIndex].boss.bossLifeModifier, levelData.levels[currentLevelIndex].boss.bossWeapon.rateOfFireIncrease, levelData.levels[currentLevelIndex].boss.bossWeapon.damageIncrease, "Boss");
                        // The boss is taken as the last entry of activeShips right after the add.
                        // It spawns once per boss wave and counts against remainingShipsInRound.
                        bossShipActive = true;
                        bossShip = shipManager.activeShips[shipManager.activeShips.Count - 1];
                        remainingShipsInRound--;
                    }

                    // A minion can be added in the same call while below the on-screen limit.
                    // Killed minions lower minionsActive through onGameEvent, which lets more
                    // spawn until remainingShipsInRound runs out.
                    if (minionsActive < levelData.levels[currentLevelIndex].boss.maxMinionsOnScreen)
                    {
                        addNewAIShip(levelData.levels[currentLevelIndex].boss.minionShipType, levelData.levels[currentLevelIndex].boss.minionWeapon.weaponType,
                            levelData.levels[currentLevelIndex].boss.minionLifeModifier, levelData.levels[currentLevelIndex].boss.minionWeapon.rateOfFireIncrease, levelData.levels[currentLevelIndex].boss.minionWeapon.damageIncrease, "Minion");
                        minionsActive++;
                        remainingShipsInRound--;
                    }

                }
                else
                {
                    //create random ship
                    int shipRef = rNG.Next(0, waveShipsActive.Count);

                    // Picks a random remaining type; waveShipIndexes maps the list position back
                    // to that type's index for ship type, weapon and life modifier.
                    addNewAIShip(levelData.levels[currentLevelIndex].levelWaves[currentRound].waveShipTypes[waveShipIndexes[shipRef]],
                        levelData.levels[currentLevelIndex].levelWaves[currentRound].waveShipWeapons[waveShipIndexes[shipRef]].weaponType, levelData.levels[currentLevelIndex].levelWaves[currentRound].waveShipLifeModifiers[waveShipIndexes[shipRef]],
                        levelData.levels[currentLevelIndex].levelWaves[currentRound].waveShipWeapons[waveShipIndexes[shipRef]].rateOfFireIncrease, levelData.levels[currentLevelIndex].levelWaves[currentRound].waveShipWeapons[waveShipIndexes[shipRef]].damageIncrease, "");

                    waveShipsActive[shipRef]--;

                    // Exhausted types are removed from both lists together. Example: counts [2, 1]
                    // with indexes [0, 1]; drawing position 1 drops its count to 0, leaving counts
                    // [2] with indexes [0].
                    if (waveShipsActive[shipRef] == 0)
                    {
                        waveShipIndexes.RemoveAt(shipRef);
                        waveShipsActive.RemoveAt(shipRef);
                    }

                    remainingShipsInRound--;
                }

            }
            else if (bossWave && bossShipActive && bossShip.isSinking && !showDisplayText)
            {
                displayText = "Level " + currentLevel + " completed!";
                showDisplayText = true;
            }
        }

        /// <summary>
        /// Creates the single player ship for the primary controller; setUpGameMode relies on it
        /// being activePlayers[0].
        /// </summary>
        private void setUpPlayers()
        {
            shipManager.createPlayer(shipName.Frigate, false, gameManager.primaryPlayer, weaponCache, rNG, graphicsDevice);

        }

        /// <summary>
        /// Needs at least one active player; it also applies the pick-up cap from the mode data.
        /// </summary>
        private void setUpGameMode()
        {
            shipManager.activePlayers[0].setPosition(playerStartingPosition);
            shipManager.activePlayers[0].setRotation(new Vector3(1, rNG.Next(0, 6), 1), new Vector3(1, 0, 1));

            pickUpManager.setMaxPickUps(gameModeData.maxNumberOfPickUps);


        }

        /// <summary>
        /// Resets every player, keeping the score when resetScore is false, then re-registers each
        /// one with the collision manager and resets its HUD.
        /// </summary>
        private void resetPlayers(bool resetScore)
        {

            for (int i = 0; i < shipManager.activePlayers.Count; i++)
            {
                if (resetScore)
                {
                    shipManager.activePlayers[i].resetPlayer(true);
                }
                else
                {
                    shipManager.activePlayers[i].resetPlayer(false);
                }

                collisionManager.addPlayer(shipManager.activePlayers[i]);
                shipManager.hudManager.resetPlayerHUD(shipManager.activePlayers[i].playerIndex,false);

            }


        }

        /// <summary>
        /// Runs once per update while the mode is active. End checks come before the countdown tick
        /// and only run during play with no scene change pending.
        /// </summary>
        public override void updateGameMode(GameTime gameTime, System.Random rNG)
        {
            if (gameModeActive)
            {

                if (gameModePlay)
                {
                    if(!sceneChanging)
                    {
                        checkForEndConditions();
                    }
                }

                if (roundStartCountdown > 0)
                {
                    roundStartCountdown--;

                    if (roundStartCountdown == 0)
                    {
                        // At zero, the reset runs before play starts, so control is enabled only
                        // after the reset.
                        resetGameMode();
                        playGameMode();
                    }
                    else if(roundStartCountdown == 180)
                    {
                        displayText = coundownString + " in 3";
                    }
                    else if (roundStartCountdown == 120)
                    {
                        displayText = coundownString + " in 2";
                    }
                    else if (roundStartCountdown == 60)
                    {
                        displayText = coundownString + " in 1";
                    }
                }
            }
        }

        public override void exitGameMode()
        {
            //Returns the still active AI ships in the play area, as well as those in the modes dock, to the main dock.

            shipManager.clearAIShipDock();


        }

        /// <summary>
        /// Turns a percentage into a multiplier: 150 gives 1.5 and 100 gives 1.0.
        /// </summary>
        public override void setTarget(int targetIn)
        {
            difficultyModifier = (targetIn / 100.0f);
        }

        /// <summary>
        /// Scales life and damage by the difficulty multiplier and truncates the scaled rate of
        /// fire to int: for example, 1.5 × 3 = 4.5 becomes 4. Ships spawn at height 150, with X and
        /// Z each drawn from 46 to 145, since Random.Next excludes its upper bound.
        /// </summary>
        private void addNewAIShip(shipName shipType, WeaponLabel weaponType, float lifeModifier, int rOFModifier, float damageModifier, string typeID)
        {
            shipManager.addNewAIShip(shipType, difficultyModifier * lifeModifier, new Vector3(rNG.Next(46, 146), 150, rNG.Next(46, 146)),
                weaponType, (int)(difficultyModifier * rOFModifier), difficultyModifier * damageModifier, typeID);
        }

        /// <summary>
        /// Collects every level whose difficulty equals the argument and picks one of them at
        /// random, so several levels can share a difficulty. At least one must match; with none,
        /// the list is empty and indexing it throws.
        /// </summary>
        private int getNewLevelIndex(int levelDifficulty)
        {
            List<int> usableLevels = new List<int>();

            //Iterate levels list for valid indexes
            for(int i = 0; i< levelData.levels.Count; i++)
            {
                if(levelData.levels[i].difficulty == levelDifficulty)
                {
                    usableLevels.Add(i);
                }
            }
            int usableIndex = usableLevels[rNG.Next(0, usableLevels.Count)];

            return usableIndex;
        }

        /// <summary>
        /// 'Boss' and 'Minion' are the same strings given as typeID to boss and minion ships;
        /// unrecognised IDs fall through the switch and change nothing.
        /// </summary>
        public override void onGameEvent(string eventID)
        {
            switch(eventID)
            {
                case "Boss": bossKilled = true;
                    break;
                case "Minion": minionsActive--;
                    break;
                case "SceneChangeComplete": continueAfterSceneChange();
                    break;
                // Restart after defeat: currentLevel is 0 here, so sceneIDsOrder[0] is requested,
                // and continueAfterSceneChange then raises the level to 1.
                case "ResetToStart": collisionManager.clearPlayers();
                    setUpGameMode();
                    resetPlayers(true);
                    pickUpManager.resetPickUpManager();
                    pickUpManager.setPickupsActive(false);
                    sceneChanging = true;
                    gameManager.changeGameScene(sceneIDsOrder[currentLevel]);
                    break;
            }
        }

        /// <summary>
        /// Runs once the new scene is loaded. It moves to the next level, rebuilds the round-0 wave
        /// state and starts a 300-update countdown with a quick reset. 'in 3' shows from the start
        /// of the countdown rather than from update 180.
        /// </summary>
        private void continueAfterSceneChange()
        {
           
            currentLevel++;
            currentLevelIndex = getNewLevelIndex(currentLevel);
            currentRound = 0;
            bossWave = false;
            bossKilled = false;
            bossShipActive = false;
            bossShip = null;
            minionsActive = 0;

            shipsInRound = levelData.levels[currentLevelIndex].levelWaves[currentRound].totalNumberOfShips;
            remainingShipsInRound = shipsInRound;

            waveShipsActive = new List<int>();
            waveShipIndexes = new List<int>();

            for (int i = 0; i < levelData.levels[currentLevelIndex].levelWaves[currentRound].waveShipNumbers.Count; i++)
            {
                waveShipsActive.Add(levelData.levels[currentLevelIndex].levelWaves[currentRound].waveShipNumbers[i]);
                waveShipIndexes.Add(i);
            }


            gameModeFinished = true;
            gameModePlay = false;

            quickReset = true;
            disableExternalControl = true;

            roundStartCountdown = 300;
            sceneChanging = false;
            coundownString = "Next Wave";
            displayText = coundownString + " in 3";
            showDisplayText = true;

            currentScene.startScene();

            // The new scene can have a different centre and play radius, so players outside it are
            // moved inside.
            checkPlayersAreInMoveArea();
        }

        /// <summary>
        /// Draws names at random without replacement until none remain, giving each of the seven
        /// scenes exactly once in a random order.
        /// </summary>
        private void generateSceneOrder()
        {
            //Cut scene order ; 1) English   2) Russian   3) Japanese   4) South Africa   5) Picnic   6) Italian   7) Chinese 
            List<string> sceneOrderRef = new List<string>();
            sceneOrderRef.Add("English");
            sceneOrderRef.Add("Russian");
            sceneOrderRef.Add("Japanese");
            sceneOrderRef.Add("South African");
            sceneOrderRef.Add("Picnic");
            sceneOrderRef.Add("Italian");
            sceneOrderRef.Add("Chinese");

            //Rnd order
            sceneIDsOrder = new List<string>();

            while(sceneOrderRef.Count>0)
            {
                int refInt = rNG.Next(0, sceneOrderRef.Count);
                sceneIDsOrder.Add(sceneOrderRef[refInt]);
                sceneOrderRef.RemoveAt(refInt);
            }

        }

        /// <summary>
        /// Left empty, so the required scene stays sceneIDsOrder[0] as set in the constructor.
        /// </summary>
        public override void setRequiredSceneID(string sceneIDIn)
        {
            
        }

        /// <summary>
        /// Tests each player's X/Z position against the scene's play radius around its centre; a
        /// player outside is moved to 2 units inside that radius, keeping its height.
        /// </summary>
        private void checkPlayersAreInMoveArea()
        {
            for (int i = 0; i < shipManager.activePlayers.Count; i++)
            {
                //Check if player current in play area
                if(!HelperFunctions.checkPointInRadiusOfTarget(new Vector2(shipManager.activePlayers[i].position.X, shipManager.activePlayers[i].position.Z),
                    new Vector2(currentScene.sceneData.centreOfScene.X, currentScene.sceneData.centreOfScene.Z), currentScene.sceneData.playRadius))
                {
                    //Work out new position is new play area
                    Vector2 difference = new Vector2(currentScene.sceneData.centreOfScene.X - shipManager.activePlayers[i].position.X,
                        currentScene.sceneData.centreOfScene.Z - shipManager.activePlayers[i].position.Z);
                    float resultantHeading = HelperFunctions.getHeading(difference);
                    // Places the player just inside the radius, using the heading from the player
                    // toward the centre, measured from the scene's centre.
                    Vector2 newPosition = HelperFunctions.getVelocity(resultantHeading, currentScene.sceneData.playRadius - 2.0f);
                    shipManager.activePlayers[i].position = new Vector3(newPosition.X + currentScene.sceneData.centreOfScene.X, shipManager.activePlayers[i].position.Y, newPosition.Y + currentScene.sceneData.centreOfScene.Z);
                }
            }
        }
    }
}
