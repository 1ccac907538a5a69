/*
 * Keeps one active game mode object and passes the game loop's calls through to it. Construction
 * starts in MenuMode built from the "MenuModeXML" asset, and changeMode closes the running mode
 * before building the next one from a GameModeEnum value. Each new mode gets the same Random, the
 * same GraphicsDevice and this manager. Queries such as gameActive or currentCameraPosition read
 * straight from whichever mode is current. Menu requests go to a MenuManager that is only present
 * after setMenuManager has been called.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Content;
using MotSTLibrary;




namespace MasterOfTheSevenTeas
{
    public class GameModeManager
    {
        /// <summary>
        /// Shared random source given to every mode this manager builds; updateGame takes its own
        /// Random and passes that one on instead.
        /// </summary>
        private Random rng = null;
        private GraphicsDevice graphicsDevice;
        /// <summary>
        /// Last value given to changeMode, kept even when it matches none of the mode cases.
        /// </summary>
        private int currentGameMode;
        /// <summary>
        /// Created in Initialize and replaced only by changeMode, so every forwarding method below
        /// works on whichever mode was built last.
        /// </summary>
        private GameMode gameMode;
        private MenuManager menuManager;

        /// <summary>
        /// Set to PlayerIndex.One in Initialize and changed afterwards only through
        /// setPrimaryPlayer or direct assignment, since the field is public.
        /// </summary>
        public PlayerIndex primaryPlayer;
        /// <summary>
        /// Filled only by useDisplayString, so it holds the last text a mode asked to show until a
        /// later call replaces it.
        /// </summary>
        public String currentDisplayString;        

        public GameModeManager(ContentManager contentManager, Random rngIn, GraphicsDevice graphicsDevice)
        {
            Initialize(contentManager, rngIn, graphicsDevice);
        }

        private void Initialize(ContentManager contentManager, Random rngIn, GraphicsDevice graphicsDevice)
        {
            rng = rngIn;
            this.graphicsDevice = graphicsDevice;
            primaryPlayer = PlayerIndex.One;
            //all other game mode managers will be created in a function of their own
            gameMode = new MenuMode(contentManager, "MenuModeXML", rng, this.graphicsDevice, this);
        }

        /// <summary>
        /// The int is compared against GameModeEnum values cast to int, which number from zero, so
        /// changeMode(1, content) builds a GuvnorMode from "GuvnorModeXML". For
        /// GAME_MODE_MULTIPLAYER or any unmatched value, no new object is made and gameMode keeps
        /// the object that was just closed.
        /// </summary>
        public void changeMode(int mode, ContentManager contentManager)
        {
            currentGameMode = mode;

            // The outgoing mode gets onGameModeClose before its reference is replaced.
            if (gameMode != null)
            {
                gameMode.onGameModeClose();
            }

            switch (currentGameMode)
            {
                case (int)GameModeEnum.GAME_MODE_ARMADA:
                    gameMode = new HordeMode(contentManager, "ArmadaModeXML", rng, graphicsDevice, this);
                    break;
                case (int)GameModeEnum.GAME_MODE_GUVNOR:
                    gameMode = new GuvnorMode(contentManager, "GuvnorModeXML", rng, graphicsDevice, this);
                    break;
                case (int)GameModeEnum.GAME_MODE_LAST_MAN:
                    gameMode = new LastManStandingMode(contentManager, "LastManStandingModeXML", rng, graphicsDevice, this);
                    break;
                case (int)GameModeEnum.GAME_MODE_LOOT:
                    gameMode = new LootMode(contentManager, "LootModeXML", rng, graphicsDevice, this);
                    break;
                case (int)GameModeEnum.GAME_MODE_SINGLE_PLAYER:
                    gameMode = new SinglePlayerMode(contentManager, "SinglePlayerModeXML", rng, graphicsDevice, this);
                    break;
                case (int)GameModeEnum.GAME_MODE_MULTIPLAYER:
                    break;
                default:
                    break;
            }           
        }

        /// <summary>
        /// Forwards to the current mode object only, so once changeMode replaces that object, the
        /// new mode needs these managers set again.
        /// </summary>
        public void setManagers(ShipManager shipManager, PickUpManager pickupManager, WeaponCache weaponCache, CollisionManager collisionManager)
        {
            gameMode.setManagers(shipManager, pickupManager, weaponCache, collisionManager);
        }

        public void setScene(Scene scene)
        {
            gameMode.setCurrentScene(scene);
        }

        /// <summary>
        /// Uses the Random passed in here, not the stored rng.
        /// </summary>
        public void updateGame(GameTime gameTime, Random randIn)
        {
            gameMode.updateGameMode(gameTime, randIn);
        }

        public Vector3 currentCameraPosition()
        {
            return gameMode.getCurrentCameraPosition();
        }

        public void startGame()
        {
            gameMode.startGameMode();
        }

        public void resetGame()
        {
            gameMode.resetGameMode();
        }

        public void playGame()
        {
            gameMode.playGameMode();
        }

        public Boolean gameActive()
        {
            return gameMode.gameModeActive;
        }

        public Boolean gamePlaying()
        {
            return gameMode.gameModePlay;
        }

        public Boolean gameFinished()
        {
            return gameMode.gameModeFinished;
        }

        public void setTarget(int targetIn)
        {
            gameMode.setTarget(targetIn);
        }

        public void setGameModeActivePlayers(Dictionary<PlayerIndex, Boolean> playersIn)
        {        
            gameMode.setPlayersIn(playersIn);
        }

        /// <summary>
        /// When the mode wants text shown, this copies the text into currentDisplayString and
        /// returns true; otherwise it returns false and leaves the previous string in place.
        /// </summary>
        public Boolean useDisplayString()
        {
            if (gameMode.showDisplayText)
            {
                currentDisplayString = gameMode.displayText;
                return true;
            }
            else
            {
                return false;
            }
        }

        public Boolean checkGameReadyToBeginLoading()
        {
            return gameMode.hasMinimumPlayers;
        }

        public void setMenuManager(MenuManager menuManagerIn)
        {
            menuManager = menuManagerIn;
        }

        /// <summary>
        /// Requires setMenuManager first, because menuManager is null until then; the same holds
        /// for setExternalMenuText, changeGameScene and clearSurface.
        /// </summary>
        public void showMenu(menuScreenType menuToShow)
        {
            menuManager.transitionMenuOnFromPlayState(menuToShow);
        }

        public void setExternalMenuText(List<String> textIn, List<Vector2> positionsIn)
        {
            menuManager.setExternalMenuText(textIn, positionsIn);
        }

        public void startGameCountdown()
        {
            gameMode.startGameCountdown();
        }

        /// <summary>
        /// Closes the mode and then tells it to exit; gameMode is not replaced here, so later
        /// forwarding calls still reach the same object.
        /// </summary>
        public void onExitGameMode()
        {
            gameMode.onGameModeClose();
            gameMode.exitGameMode();
        }

        public void onGameEvent(String eventID)
        {
            gameMode.onGameEvent(eventID);
        }

        public void changeGameScene(String sceneID)
        {
            menuManager.changeGameScene(sceneID);
        }

        public String getGameModeSceneID()
        {
            return gameMode.returnRequiredSceneID();
        }

        public void setGameModeSceneID(String sceneIDIn)
        {
            gameMode.setRequiredSceneID(sceneIDIn);
        }

        public void stopGameMode()
        {
            gameMode.stopGameMode();
        }

        public bool getGameModeJumpCamera()
        {
            return gameMode.getJumpCameraPosition();
        }

        public void setGameModeJumpCamera(bool jumpCameraIn)
        {
            gameMode.setJumpCameraPosition(jumpCameraIn);
        }

        public void clearSurface()
        {
            menuManager.clearSurface();
        }

        public void setPrimaryPlayer(PlayerIndex playerIn)
        {
            primaryPlayer = playerIn;
        }
    }

    public enum GameModeEnum { GAME_MODE_ARMADA, GAME_MODE_GUVNOR, GAME_MODE_LAST_MAN, GAME_MODE_LOOT, GAME_MODE_SINGLE_PLAYER, GAME_MODE_MULTIPLAYER }
}
