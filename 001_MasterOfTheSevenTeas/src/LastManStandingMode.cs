/*
 * Runs a last-ship-afloat match for up to four players. A round ends when exactly one active
 * player is still alive; that player gains a point, and the match ends once the top score reaches
 * roundsToWin. startGameMode creates the ships and starts a 300-update countdown. updateGameMode
 * counts it down, changing the on-screen text, and at zero calls resetGameMode and then
 * playGameMode to hand control to the players. During play it checks for the end condition each
 * update: a round win restarts the countdown, while a match win opens the game end menu. The
 * disableExternalControl flag makes resetGameMode and playGameMode do nothing while a countdown
 * runs.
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
using SkinnedModel;
using ProjectMercury;
using ProjectMercury.Emitters;
using ProjectMercury.Modifiers;
using ProjectMercury.Renderers;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    public class LastManStandingMode : GameMode
    {
        /// <summary>
        /// Spawn points for the four indexes sit on the corners of a 100-unit square centred on
        /// (96, 0, 96). Every PlayerIndex gets an entry in this table and in the two below, so a
        /// lookup by any active player's index finds a value.
        /// </summary>
        private Dictionary<PlayerIndex, Vector3> playerStartingPositions;
        private Dictionary<PlayerIndex, Vector3> playerStartingRotations;
        private Dictionary<PlayerIndex, Color> playerColors;
        /// <summary>
        /// Score a player needs to win the match, set through setTarget. It is compared with the
        /// highest score after each round, so a value of 0 or 1 ends the match on the first round
        /// win.
        /// </summary>
        public int roundsToWin;
        /// <summary>
        /// True between a round win and the next round. It tells resetGameMode to re-place ships
        /// and reset pickups, instead of only moving the camera back.
        /// </summary>
        private bool quickReset;
        /// <summary>
        /// Updates left before the next round starts; 0 means no countdown is running.
        /// </summary>
        private int roundStartCountdown;
        /// <summary>
        /// Set while a countdown runs so that outside calls to resetGameMode and playGameMode are
        /// ignored. Only updateGameMode clears it, when the countdown reaches 0.
        /// </summary>
        private bool disableExternalControl;

        public LastManStandingMode(ContentManager contentManager, string gameModeXML, Random rNGIn, GraphicsDevice deviceIn, GameModeManager managerIn)
            : base(contentManager, gameModeXML, rNGIn, deviceIn, managerIn)
        {
            this.currentCameraPosition = this.gameModeData.cameraFarPosition;
            this.jumpCameraPosition = false;
            playerStartingPositions = new Dictionary<PlayerIndex, Vector3>();
            playerStartingPositions.Add(PlayerIndex.One, new Vector3(46, 0, 146));
            playerStartingPositions.Add(PlayerIndex.Two, new Vector3(46, 0, 46));
            playerStartingPositions.Add(PlayerIndex.Three, new Vector3(146, 0, 146));
            playerStartingPositions.Add(PlayerIndex.Four, new Vector3(146, 0, 46));
            playerStartingRotations = new Dictionary<PlayerIndex, Vector3>();
            playerStartingRotations.Add(PlayerIndex.One, new Vector3(0, 2.356f, 0));
            playerStartingRotations.Add(PlayerIndex.Two, new Vector3(0, 0.785f, 0));
            playerStartingRotations.Add(PlayerIndex.Three, new Vector3(0, -2.356f, 0));
            playerStartingRotations.Add(PlayerIndex.Four, new Vector3(0, -0.785f, 0));
            playerColors = new Dictionary<PlayerIndex, Color>();
            playerColors.Add(PlayerIndex.One, new Color(252, 234, 15));
            playerColors.Add(PlayerIndex.Two, new Color(33, 98, 131));
            playerColors.Add(PlayerIndex.Three, new Color(84, 153, 113));
            playerColors.Add(PlayerIndex.Four, new Color(198, 74, 74));
        }

        public override void startGameMode()
        {
            this.currentCameraPosition = this.gameModeData.cameraFarPosition;
            this.gameModeActive = true;
            // Ships must exist before startGameCountdown, which positions, resets and registers
            // every active player.
            this.setUpPlayers();
            this.pickUpManager.setPickUpChances(this.gameModeData.specialsAvailable, this.gameModeData.bonusAvailable, this.gameModeData.shotsAvailable, this.gameModeData.specialChance, this.gameModeData.bonusChance, this.gameModeData.shotChance, this.gameModeData.healthOrLootChance, this.gameModeData.healthChance, this.gameModeData.lootChance);
            this.currentScene.setDrawScene(true);
            this.startGameCountdown();
        }

        public override void startGameCountdown()
        {
            this.disableExternalControl = true;
            this.roundStartCountdown = 300;
            this.showDisplayText = true;
            this.displayText = "Ready!!";
            // A fresh start resets scores through resetPlayers(true) and places ships here. When
            // the countdown ends, resetGameMode therefore takes its non-quick path.
            this.quickReset = false;
            // Collision registration is emptied first and then refilled by resetPlayers, one entry
            // per active player.
            this.collisionManager.clearPlayers();
            this.setUpGameMode();
            this.resetPlayers(true);
            this.pickUpManager.resetPickUpManager();
            // Pickups stay off until playGameMode turns them on at the end of the countdown.
            this.pickUpManager.setPickupsActive(false);
            this.currentScene.playSceneMusic();
        }

        public override void resetGameMode()
        {
            // Calls made during a countdown are ignored; updateGameMode clears the flag just
            // before calling this at countdown end.
            if (!this.disableExternalControl)
            {
                this.currentScene.stopHazards();
                // On a full start the ships were already placed by startGameCountdown, so only the
                // far camera is restored. On a quick reset between rounds, ships go through
                // resetPlayers(false) rather than the score-resetting path, and are moved back to
                // their spawn points.
                if (!this.quickReset)
                {
                    this.currentCameraPosition = this.gameModeData.cameraFarPosition;
                }
                if (this.quickReset)
                {
                    this.resetPlayers(false);
                }
                if (this.quickReset)
                {
                    this.setUpGameMode();
                    this.pickUpManager.resetPickUpManager();
                    this.pickUpManager.setPickupsActive(false);
                }
                // Control stays off here; playGameMode, called right after at countdown end, turns
                // it back on.
                for (int i = 0; i < this.shipManager.activePlayers.Count; i++)
                {
                    this.shipManager.activePlayers[i].setControlActive(false);
                }
                this.gameModeFinished = false;
                this.displayText = "";
                this.showDisplayText = false;
            }
        }

        public override void playGameMode()
        {
            if (!this.disableExternalControl)
            {
                this.pickUpManager.setPickupsActive(true);
                this.currentScene.startScene();
                this.currentCameraPosition = this.gameModeData.cameraNearPosition;
                this.gameModePlay = true;
                for (int i = 0; i < this.shipManager.activePlayers.Count; i++)
                {
                    this.shipManager.activePlayers[i].setControlActive(true);
                }
            }
        }

        public override void checkForEndConditions()
        {
            // Only a count of exactly 1 ends the round; with 0 or with 2 or more ships alive,
            // nothing changes on this update.
            int currentLivingPlayers = 0;
            for (int i = 0; i < this.shipManager.activePlayers.Count; i++)
            {
                if (!this.shipManager.activePlayers[i].dead)
                {
                    currentLivingPlayers++;
                }
            }
            if (currentLivingPlayers == 1)
            {
                // Starts as the first player, but the loop below replaces it with the single
                // living one.
                Player roundWinner = this.shipManager.activePlayers[0];
                PlayerIndex winner = PlayerIndex.One;
                int highestScore = 0;
                this.collisionManager.clearPlayers();
                for (int i = 0; i < this.shipManager.activePlayers.Count; i++)
                {
                    this.shipManager.activePlayers[i].setControlActive(false);
                    if (!this.shipManager.activePlayers[i].dead)
                    {
                        roundWinner = this.shipManager.activePlayers[i];
                    }
                }
                roundWinner.changeScore(1);
                // Scans for the top score after the point has been added. The strict > keeps the
                // earliest player in the list on a tie. Because the round winner now has at least
                // 1 point, highestScore ends at 1 or more.
                for (int i = 0; i < this.shipManager.activePlayers.Count; i++)
                {
                    if (this.shipManager.activePlayers[i].score > highestScore)
                    {
                        winner = this.shipManager.activePlayers[i].playerIndex;
                        highestScore = this.shipManager.activePlayers[i].score;
                    }
                }
                this.gameModeFinished = true;
                this.gameModePlay = false;
                // Example: with roundsToWin 3, scores of 2 and 1 give highestScore 2, so another
                // round follows; scores of 3 and 1 end the match.
                if (this.roundsToWin > highestScore)
                {
                    // Starts a new countdown. The round-win text stays up for 120 updates until
                    // the countdown text replaces it at 180, and at 0 resetGameMode takes the
                    // quick path.
                    this.quickReset = true;
                    this.disableExternalControl = true;
                    this.roundStartCountdown = 300;
                    this.displayText = "Player " + roundWinner.playerIndex.ToString() + " Wins this Round!!";
                    this.showDisplayText = true;
                    this.shipManager.effectsManager.clearMovingAnimatedPointSprites();
                }
                else
                {
                    this.quickReset = false;
                    // winner is a PlayerIndex, so the text uses the enum name, as in "Player Two
                    // Wins!!". No countdown is set in this branch, so no further round starts on
                    // its own.
                    this.displayText = "Player " + winner + " Wins!!";
                    this.showDisplayText = true;

                    List<string> menuStrings = new List<string>();
                    List<Vector2> menuStringsPositions = new List<Vector2>();
                    menuStrings.Add(this.displayText);
                    // Screen position handed to the game end menu along with the winner text.
                    menuStringsPositions.Add(new Vector2(760, 350));
                    this.gameManager.setExternalMenuText(menuStrings, menuStringsPositions);

                    this.gameManager.showMenu(menuScreenType.gameEndMenu);
                    this.currentCameraPosition = this.gameModeData.cameraFarPosition;
                    this.jumpCameraPosition = true;
                    this.shipManager.effectsManager.clearMovingAnimatedPointSprites();
                }
            }
        }

        private void setUpPlayers()
        {
            // Indexes 0 to 3 are cast to PlayerIndex, and only those marked in playersActive get a
            // ship.
            for (int i = 0; i < 4; i++)
            {
                if (this.playersActive[(PlayerIndex)i])
                {
                    this.shipManager.createPlayer(shipName.Frigate, false, (PlayerIndex)i, this.weaponCache, this.rNG, this.graphicsDevice);
                    /*Need to hardcode this base ship as it needs a valid ship to start up*/
                }
            }
        }

        private void setUpGameMode()
        {
            for (int i = 0; i < this.shipManager.activePlayers.Count; i++)
            {
                // Places each active ship on its index's spawn point and rotation and floats a
                // coloured label over it. The label is the index plus one, so PlayerIndex.Two
                // shows "P2".
                this.shipManager.activePlayers[i].setPosition(this.playerStartingPositions[this.shipManager.activePlayers[i].playerIndex]);
                this.shipManager.activePlayers[i].setRotation(this.playerStartingRotations[this.shipManager.activePlayers[i].playerIndex], new Vector3(1, 0, 1));
                this.shipManager.effectsManager.addNewCustomTextPointSprite(this.shipManager.activePlayers[i].position, ("P" + ((int)this.shipManager.activePlayers[i].playerIndex + 1)), null, this.playerColors[this.shipManager.activePlayers[i].playerIndex], 0.01f, 32f, 256);
            }
            this.pickUpManager.setMaxPickUps(this.gameModeData.maxNumberOfPickUps);
        }

        private void resetPlayers(bool resetScore)
        {
            // resetScore is passed straight through to each player's resetPlayer. Each player is
            // also added back to collision handling and has its HUD reset.
            for(int i=0; i<this.shipManager.activePlayers.Count; i++)
            {
                if (resetScore)
                {
                    this.shipManager.activePlayers[i].resetPlayer(true);
                }
                else
                {
                    this.shipManager.activePlayers[i].resetPlayer(false);
                }
                this.collisionManager.addPlayer(this.shipManager.activePlayers[i]);
                this.shipManager.hudManager.resetPlayerHUD(this.shipManager.activePlayers[i].playerIndex, false);
            }
        }

        public override void updateGameMode(GameTime gameTime, Random rNG)
        {
            // Nothing runs until startGameMode sets gameModeActive.
            if (this.gameModeActive)
            {
                if (this.gameModePlay)
                {
                    // checkForEndConditions clears gameModePlay when a round ends, so each round's
                    // result is recorded once.
                    this.checkForEndConditions();
                }
                // The opening text shows for the first 120 updates; "Next Round in 3/2/1" follows
                // at 180, 120 and 60. At 0 the flag is cleared before resetGameMode and
                // playGameMode are called, so their guards let them run.
                if (this.roundStartCountdown > 0)
                {
                    this.roundStartCountdown--;
                    if (this.roundStartCountdown == 0)
                    {
                        this.disableExternalControl = false;
                        this.resetGameMode();
                        this.playGameMode();
                    }
                    else if (this.roundStartCountdown == 180)
                    {
                        this.displayText = "Next Round in 3";
                    }
                    else if (this.roundStartCountdown == 120)
                    {
                        this.displayText = "Next Round in 2";
                    }
                    else if (this.roundStartCountdown == 60)
                    {
                        this.displayText = "Next Round in 1";
                    }
                }
            }
        }

        public override void exitGameMode() { }

        public override void setTarget(int targetIn)
        {
            this.roundsToWin = targetIn;
        }

        public override void onGameEvent(string eventID)
        {
            // Only "ResetToStart" is handled: it restarts the match with scores reset. Any other
            // ID is ignored.
            switch (eventID)
            {
                case "ResetToStart":
                    this.startGameCountdown();
                    break;
            }
        }
    }
}
