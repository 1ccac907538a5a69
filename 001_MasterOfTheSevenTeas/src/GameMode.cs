/*
 * Base class for a game mode: it loads the mode's settings from content, keeps references to the
 * shared ship, pick-up, weapon and collision managers, and exposes lifecycle hooks that subclasses
 * override. The owner builds it with a random generator, graphics device and manager. It then
 * injects the managers through setManagers, hands over the scene with setCurrentScene and drives
 * the mode through the start, update, reset and exit calls. Most hooks are empty here. The base
 * keeps the shared state that callers read: the active, finished and play flags, the camera
 * position and the on-screen text.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using MotSTLibrary;


namespace MasterOfTheSevenTeas
{
    public class GameMode
    {
        public Scene currentScene;

        /// <summary>
        /// Loaded in the base constructor, so it is already set when a subclass constructor body
        /// runs and reads from it.
        /// </summary>
        protected GameModeData gameModeData;

        public bool gameModeActive;
        public bool gameModeFinished;
        public bool gameModePlay;

        public ShipManager shipManager;
        public PickUpManager pickUpManager;

        public CollisionManager collisionManager;

        public WeaponCache weaponCache;

        public System.Random rNG;
        public GraphicsDevice graphicsDevice;

        public Vector3 currentCameraPosition;

        public bool jumpCameraPosition;

        public GameModeManager gameManager;

        /// <summary>
        /// Maps each controller to whether that player joined; only entries set to true count
        /// toward the minimum.
        /// </summary>
        public Dictionary<PlayerIndex, bool> playersActive;

        public string displayText;
        public bool showDisplayText;

        public bool hasMinimumPlayers;

        /// <summary>
        /// Empty by default; a subclass or setRequiredSceneID supplies the scene this mode needs.
        /// </summary>
        protected string requiredSceneID = "";

        public GameMode(ContentManager contentManager, string gameModeXML, System.Random rNGIn, GraphicsDevice deviceIn, GameModeManager managerIn)
        {
            Initialise(contentManager, gameModeXML, rNGIn, deviceIn, managerIn);
        }

        private void Initialise(ContentManager contentManager, string gameModeXML,  System.Random rNGIn, GraphicsDevice deviceIn, GameModeManager managerIn)
        {
            gameModeData = contentManager.Load<GameModeData>(gameModeXML);

            rNG = rNGIn;
            graphicsDevice = deviceIn;
            gameManager = managerIn;
        }

        public virtual void checkForEndConditions()
        {
           
        }

        public virtual void resetGameMode()
        {

        }

        public virtual void startGameMode()
        {
        }

        public virtual void startGameCountdown()
        {
        }

        public virtual void playGameMode()
        {
        }

        public virtual void setCurrentScene(Scene currentSceneIn)
        {
            currentScene = currentSceneIn;
            // The managers stay null until setManagers has been called, so each one only receives
            // the scene once it is set.
            if (shipManager != null)
            {
                shipManager.setCurrentScene(currentSceneIn);
            }
            if (pickUpManager != null)
            {
                pickUpManager.setCurrentScene(currentSceneIn);
            }
        }

        public virtual void updateGameMode(GameTime gameTime, System.Random rNG)
        {
        }

        /// <summary>
        /// The base only stores these references; any subclass method that uses the managers needs
        /// this call to have run first.
        /// </summary>
        public void setManagers(ShipManager shipMangerIn, PickUpManager pickUpManagerIn, WeaponCache weaponCacheIn, CollisionManager collisionManagerIn)
        {
            shipManager = shipMangerIn;
            pickUpManager = pickUpManagerIn;
            weaponCache = weaponCacheIn;
            collisionManager = collisionManagerIn;
        }

        public virtual void exitGameMode()
        {

        }

        public Vector3 getCurrentCameraPosition()
        {
            return currentCameraPosition;
        }

        public virtual void setTarget(int targetIn)
        {

        }

        /// <summary>
        /// Counts the entries set to true and compares the count with minimumPlayers from the mode
        /// data. For example, two joined players against a minimum of two set hasMinimumPlayers to
        /// true, and one player sets it to false. An empty dictionary counts as zero players.
        /// </summary>
        public virtual void setPlayersIn(Dictionary<PlayerIndex,bool> playersIn)
        {
            playersActive = playersIn;


            int numberActivePlayers = 0;
            foreach (KeyValuePair <PlayerIndex, bool> currentPlayer in playersActive)
            {
                if(currentPlayer.Value)
                {
                    numberActivePlayers++;
                }
            }
            if(numberActivePlayers < gameModeData.minimumPlayers)
            {
                hasMinimumPlayers = false;
                
            }
            else
            {
                hasMinimumPlayers = true;
            }
        }

        public virtual void onGameModeClose()
        {
        }

        public virtual void onGameEvent(string eventID)
        {
        }

        public virtual string returnRequiredSceneID()
        {
           return requiredSceneID;
        }

        public virtual void setRequiredSceneID(string sceneIDIn)
        {
            requiredSceneID = sceneIDIn;
        }
        /// <summary>
        /// Clears only the active flag; the play and finished flags keep their values.
        /// </summary>
        public virtual void stopGameMode()
        {
            gameModeActive = false;
        }

        public virtual bool getJumpCameraPosition()
        {
            return jumpCameraPosition;
        }

        public virtual void setJumpCameraPosition(bool jumpCameraIn)
        {
            jumpCameraPosition = jumpCameraIn;
        }

    }
}
