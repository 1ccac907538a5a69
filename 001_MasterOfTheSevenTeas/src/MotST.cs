using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using ProjectMercury.Renderers;
using MotSTLibrary;
using SkinnedModel;

namespace MasterOfTheSevenTeas
{
    /// <summary>
    /// This is the main type for your game.
    /// </summary>
    public class MotST : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Loading covers manager setup; Menu and Play choose which branch Update runs.
        /// </summary>
        enum gameState { Menu_State, Loading_State, Play_State };

        GraphicsDeviceManager graphics;   //XNA Graphics Device Manager                  
        SpriteBatch spriteBatch;

        //Game specific data
        GameData gameData;

        //Custom class that loads content on a separate thread
        public Loader contentLoader;

        //Loading screen textures
        Texture2D loadingScreenTexture;
        Texture2D loadingFinishedTexture;
        Texture2D loadingPressStart;

        //Current Game State
        gameState currentGameState = gameState.Loading_State;

        public Scene currentScene;

        //"master" effect file
        Effect effect;
        
        //Cache specific data
        SurfaceManager surfaceManager;
        SoundManager soundManager;

        public PickUpManager pickupManager;
        public WeaponCache weaponCache;
        public ShipEffectCache shipEffectCache;
        public ShipManager shipManager;
        public CollisionManager collisionManager;
        public EffectsManager effectsManager;
        public GameModeManager gameModeManager;
        public AIManager aIManager;

        //MenuManager
        public MenuManager menuManager;

        //temp font for displaying stuff with
        public SpriteFont tempFont;

        //matrices required to draw scene
        Matrix viewMatrix;
        Matrix projectionMatrix;

        //vectors for position of camera
        Vector3 cameraPosition;
        Vector3 cameraTarget;

        //reflection matrix for water effect in ocean
        Matrix reflectionMatrix;

        //render target that scene gets rendered to and then applied to all objects
        RenderTarget2D shadowRenderTarget;

        RenderTarget2D reflectionRenderTarget;
        RenderTarget2D refractionRenderTarget;

        public Random RNG;

        /// <summary>
        /// Chooses the draw path: true shows the loading and menu sprites, false renders the 3D
        /// scene.
        /// </summary>
        bool loading = true;

        //bool to control camera motion
        bool cameraMoving = false;

        Vector3 cameraStep;
        Vector3 cameraMoveTarget;

        //bool to lock button presses from menu system (so you don't issue 2 button presses for 1 button press)
        bool buttonLock = false;
        /// <summary>
        /// Updates left before buttonLock is released.
        /// </summary>
        int buttonCounter = 0;

        Matrix spriteBatchScale;

        //menu music has been started from the press start screen
        bool musicStarted = false;

        //a scene change is in progress
        bool isSceneChanging = false;

        //press start screen is still showing
        bool showPressStart = true;

        /// <summary>
        /// Game Constructor
        /// </summary>
        public MotST()
        {
            //manage the current graphics device
            graphics = new GraphicsDeviceManager(this);

            graphics.PreferMultiSampling = true;
            graphics.PreferredBackBufferWidth = 1920;
            graphics.PreferredBackBufferHeight = 1080;
            // Start full screen at 1920x1080, the size every sprite layout assumes.
            graphics.IsFullScreen = true;


            //set the root directory for "Game Content"
            Content.RootDirectory = "Content";
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            this.RNG = new Random();

            contentLoader = new Loader();

            //create camera View Matrix
            cameraPosition = new Vector3(96, 75, 350);
            cameraTarget = new Vector3(96, 0, 96);
            viewMatrix = Matrix.CreateLookAt(cameraPosition, cameraTarget, Vector3.Up);

            //create camera projection matrix
            projectionMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), (float)graphics.PreferredBackBufferWidth / (float)graphics.PreferredBackBufferHeight, 0.1f, 6500.0f);

            soundManager = new SoundManager();
            
            // Sprites are authored for 1920x1080 and scaled to the real viewport. A 1280x720
            // viewport gives a scale of about 0.667 on both axes.
            spriteBatchScale = Matrix.CreateScale(GraphicsDevice.Viewport.Width / 1920f, GraphicsDevice.Viewport.Height / 1080f, 1);

            //call initialize on all the game components (this is used for things that are not specifically tied to specific sections (eg. mainmenu, clientmenu, ingame), like... input/effects)
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            loading = true;

            //Load initial loading screen content
            this.loadInitialContent();
        }

        /// <summary>
        /// Function to load the textures for the loading screen
        /// </summary>
        private void loadLoadingScreenContent()
        {
            loadingScreenTexture = Content.Load<Texture2D>("loadingMenu");
            loadingFinishedTexture = Content.Load<Texture2D>("menuBackground");
            loadingPressStart = Content.Load<Texture2D>("./Menus/pressStartMenuBackground");
        }

        /// <summary>
        /// Function to load up initial content for loading screen and the game managers
        /// </summary>
        private void loadInitialContent()
        {
            // The state stays Loading until every manager below exists. Only at the end is it
            // switched to Menu.
            currentGameState = gameState.Loading_State;

            //Create the sprite batch
            spriteBatch = new SpriteBatch(GraphicsDevice);

            //Load loading screen content
            this.loadLoadingScreenContent();

            //Load game data
            gameData = Content.Load<GameData>("Gamedata");

            //"Master" effect file
            effect = Content.Load<Effect>("effects");

            //create all managers so they can start loading thread content
            surfaceManager = new SurfaceManager();
            collisionManager = new CollisionManager();

            menuManager = new MenuManager(contentLoader, effect, Content.ServiceProvider, Content.RootDirectory, soundManager, this);
            menuManager.loadMenuContent();
            // Player One controls the menus until someone presses Start.
            menuManager.setControllingPlayer(PlayerIndex.One);

            effectsManager = new EffectsManager(Content.ServiceProvider, Content.RootDirectory, contentLoader, GraphicsDevice, graphics);
            collisionManager.setEffectsManager(effectsManager);
            
            weaponCache = new WeaponCache(contentLoader, effect, Content.ServiceProvider, Content.RootDirectory, soundManager);
            weaponCache.loadWeaponContent();

            shipEffectCache = new ShipEffectCache(contentLoader, effect, Content.ServiceProvider, Content.RootDirectory, soundManager);
            shipEffectCache.loadShipEffectContent();

            PresentationParameters pp = GraphicsDevice.PresentationParameters;
            // The shadow map is twice the back buffer on each side for finer shadows. A 1920x1080
            // buffer gives a 3840x2160 target.
            shadowRenderTarget = new RenderTarget2D(GraphicsDevice, pp.BackBufferWidth * 2, pp.BackBufferHeight * 2, false, pp.BackBufferFormat, pp.DepthStencilFormat);

            reflectionRenderTarget = new RenderTarget2D(GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight, false, pp.BackBufferFormat, pp.DepthStencilFormat);
            refractionRenderTarget = new RenderTarget2D(GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight, false, pp.BackBufferFormat, pp.DepthStencilFormat);

            //create pickup manager
            pickupManager = new PickUpManager(contentLoader, effect, Content.ServiceProvider, Content.RootDirectory, collisionManager, soundManager);

            //create ship manager
            shipManager = new ShipManager(contentLoader, effect, surfaceManager, Content.ServiceProvider,
            Content.RootDirectory, gameData.shipDataLocations, collisionManager, effectsManager, soundManager);

            //Create AI manager
            aIManager = new AIManager(shipManager, pickupManager);
            // The AI manager needs both ship and pickup managers, so it is created after them and
            // then given back to the managers that use it.
            weaponCache.setAIManager(aIManager);
            shipManager.setAIManager(aIManager);

            //Create GameModeManager
            gameModeManager = new GameModeManager(Content, RNG, GraphicsDevice);
            gameModeManager.setMenuManager(menuManager);
            shipManager.setGameModeManager(gameModeManager);

            //Load font
            tempFont = Content.Load<SpriteFont>("menuFont");

            //Set the GameState to the main menu
            currentGameState = gameState.Menu_State;
        }


        /// <summary>
        /// Function to load up content for selected scene
        /// </summary>
        public void loadGameContent(string sceneIDIn)
        {
            loading = true;

            //Clear all the objects from previous classes
            collisionManager.clearAll();

            // On the first load there is no previous scene to unload.
            if (currentScene != null)
                currentScene.unloadContent();
            
            createNewScene(sceneIDIn);

            //update surfacemanager with current scene data (color+saturation)
            surfaceManager.setSurfaceParameters(currentScene.sceneData.surfaceColor, currentScene.sceneData.surfaceColorSaturation, currentScene.sceneData.transparentSurface);

            //Reset scene in game mode manager
            gameModeManager.setScene(currentScene);

            //Load default pickup data from gamedata
            if (!pickupManager.contentLoaded)
                pickupManager.loadPickUpContent();

            //Load ships with gamedata    
            List<shipName> loadList = new List<shipName>{shipName.Frigate, shipName.Cruiser, shipName.Destroyer};
            // The ship list is fixed to these three ships.
            shipManager.loadShipData(loadList);
            shipManager.setShipEffectCache(shipEffectCache);

            //Change game state to play state
            currentGameState = gameState.Play_State;
        }

        /// <summary>
        /// Changes scene while play continues. Ships are kept and only moved to the new scene's
        /// start through updateCurrentScene.
        /// </summary>
        public void changeScene(string sceneIDIn, bool startSceneImmediately)
        {
            loading = true;
            // The flag stays set until Update sees the new scene's assets loaded.
            isSceneChanging = true;

            //Clear all the objects from previous classes
            collisionManager.clearFloatingObjects();
            collisionManager.clearHazards();

            //Unload content from old scene, if there was one
            if (currentScene != null)
                currentScene.unloadContent();
            
            createNewScene(sceneIDIn);

            //update surfacemanager with current scene data (color+saturation)
            surfaceManager.setSurfaceParameters(currentScene.sceneData.surfaceColor, currentScene.sceneData.surfaceColorSaturation, currentScene.sceneData.transparentSurface);

            //Reset scene in game mode manager
            gameModeManager.setScene(currentScene);

            //Reset scene in ship manager so that ships start in correct spot
            shipManager.updateCurrentScene(currentScene);

            // When false, the scene is built but startScene is not called here.
            if (startSceneImmediately)
                currentScene.startScene();

            //Change game state to play state
            currentGameState = gameState.Play_State;
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {

        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            //do main menu logic
            if (currentGameState == gameState.Menu_State)
            {
                // While locked, Start is ignored, so the press that opened a menu is not read
                // again as a new action.
                if (!buttonLock)
                {
                    //check if any player pushed the start button
                    if (GamePad.GetState(PlayerIndex.One).Buttons.Start == ButtonState.Pressed ||
                        GamePad.GetState(PlayerIndex.Two).Buttons.Start == ButtonState.Pressed ||
                        GamePad.GetState(PlayerIndex.Three).Buttons.Start == ButtonState.Pressed ||
                        GamePad.GetState(PlayerIndex.Four).Buttons.Start == ButtonState.Pressed)
                    {
                        //Config and start at main menu
                        if (!contentLoader.threadActive && showPressStart && menuManager.menuContentLoaded)
                        {
                            // Create the main menu only if no menu is already open and menu
                            // content has finished loading. This avoids stacking duplicate menus.
                            if (menuManager.numberOfActiveMenus == 0 && menuManager.menuContentLoaded)
                            {
                                menuManager.createMainMenu();
                            }

                            // Hide the press-start overlay once it is dismissed, so Draw stops
                            // showing it and this block does not run again.
                            showPressStart = false;

                            //the player who pressed start controls the menus and is the primary player
                            if (GamePad.GetState(PlayerIndex.One).Buttons.Start == ButtonState.Pressed)
                            {
                                menuManager.setControllingPlayer(PlayerIndex.One);
                                gameModeManager.setPrimaryPlayer(PlayerIndex.One);
                            }
                            if (GamePad.GetState(PlayerIndex.Two).Buttons.Start == ButtonState.Pressed)
                            {
                                menuManager.setControllingPlayer(PlayerIndex.Two);
                                gameModeManager.setPrimaryPlayer(PlayerIndex.Two);
                            }
                            if (GamePad.GetState(PlayerIndex.Three).Buttons.Start == ButtonState.Pressed)
                            {
                                menuManager.setControllingPlayer(PlayerIndex.Three);
                                gameModeManager.setPrimaryPlayer(PlayerIndex.Three);
                            }
                            if (GamePad.GetState(PlayerIndex.Four).Buttons.Start == ButtonState.Pressed)
                            {
                                menuManager.setControllingPlayer(PlayerIndex.Four);
                                gameModeManager.setPrimaryPlayer(PlayerIndex.Four);
                            }
                        }
                    }
                }
            }//end game logic
            else if (currentGameState == gameState.Play_State)
            {
                currentScene.updateScene(GraphicsDevice, gameTime, RNG);
                updateReflectionMatrix();
                pickupManager.updatePickUpManager(gameTime, RNG);
                shipManager.updateShipManager(gameTime, RNG);
                collisionManager.updateCollisionManager();

                //check for gamepad button input so you can leave play state with the gamepad
                if (!buttonLock)
                {
                    //if the game mode has not been started, and we are not loading a ship, start the game mode
                    if (!contentLoader.threadActive && !gameModeManager.gameActive() && !shipManager.loadingShipData)
                    {
                        loading = false;

                        clearSurfaceManagerSurface();

                        gameModeManager.startGame();
                    }

                    //if a scene has been changed, we have completed loading and the scene has finished loading
                    if (!contentLoader.threadActive && gameModeManager.gameActive() && !shipManager.loadingShipData && isSceneChanging && currentScene.assetsLoaded)
                    {
                        loading = false;

                        if (isSceneChanging)
                        {
                            isSceneChanging = false;
                            gameModeManager.onGameEvent("SceneChangeComplete");
                        }
                    }

                    // When the mode is active but no longer playing, call gameFinished to finish
                    // the round.
                    if (!contentLoader.threadActive && gameModeManager.gameActive() && !gameModeManager.gamePlaying())
                    {
                        gameModeManager.gameFinished();
                    }

                    //If any of the controllers has the start button pressed, request the main menu if not at the end of the game
                    if (GamePad.GetState(PlayerIndex.One).Buttons.Start == ButtonState.Pressed ||
                      GamePad.GetState(PlayerIndex.Two).Buttons.Start == ButtonState.Pressed ||
                      GamePad.GetState(PlayerIndex.Three).Buttons.Start == ButtonState.Pressed ||
                      GamePad.GetState(PlayerIndex.Four).Buttons.Start == ButtonState.Pressed)
                    {
                        // Start does not open the menu at the end of a game or while the camera is
                        // gliding.
                        if (!gameModeManager.gameFinished() && !cameraMoving)
                        {
                            menuManager.transitionMenuOnFromPlayState(menuScreenType.pauseMenu);
                            // Pause collisions while the menu covers play, so nothing is hit in
                            // the background.
                            collisionManager.pauseCollisionManager();
                            lockButtons();
                        }

                    }

                    //If some reason the gamepad gets disconected, throw us in the paused state so we can return to play state or go back to the main menu
                    if (!GamePad.GetState(menuManager.controllingPlayer).IsConnected && !gameModeManager.gameFinished() && !cameraMoving)
                    {
                        menuManager.transitionMenuOnFromPlayState(menuScreenType.pauseMenu);
                        collisionManager.pauseCollisionManager();
                        lockButtons();
                    }
                }
            }//end game play logic

            // These updates run in every state, including menus and loading.
            weaponCache.updateWeaponCache();

            shipEffectCache.updateShipEffectCache();
            effectsManager.updateEffectsManager(gameTime);
            gameModeManager.updateGame(gameTime, RNG);
            surfaceManager.updateSurfaceManager(gameTime);

            //Update Sound engine
            soundManager.update();

            //Update things that are common to all states
            contentLoader.updateLoader();
            menuManager.updateMenuManager();

            //Update the Camera View
            updateCameraPosition();

            //Control button lock (so same button press doesn't trigger different events in same update cycle)
            if (buttonLock)
            {
                // The count drops once per update, at the end of Update, so a lock set during this
                // update starts counting down in the same frame.
                buttonCounter--;
                if (buttonCounter == 0)
                {
                    buttonLock = false;
                }
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);

            if (loading)
            {
                // The scale matrix fits screens drawn at 1920x1080 to the actual viewport.
                spriteBatch.Begin(SpriteSortMode.Deferred,
                      null,
                      null,
                      null,
                      null,
                      null,
                      spriteBatchScale);

                //while content is still loading show the loading screen, otherwise show the finished screen with the press start overlay
                if (contentLoader.threadActive)
                {
                    spriteBatch.Draw(loadingScreenTexture, new Rectangle(0, 0, loadingScreenTexture.Width, loadingScreenTexture.Height), Color.White);
                    Thread.Sleep(1000);
                }
                else
                {
                    spriteBatch.Draw(loadingFinishedTexture, new Rectangle(0, 0, loadingFinishedTexture.Width, loadingFinishedTexture.Height), Color.White);

                    if (showPressStart)
                    {
                        spriteBatch.Draw(loadingPressStart, new Rectangle(0, 0, loadingPressStart.Width, loadingPressStart.Height), Color.White);

                        // Menu music starts once, the first time the press-start screen is drawn
                        // after the menus have taken their content (and so the music's name).
                        if (!musicStarted && menuManager.menuContentLoaded)
                        {
                            menuManager.playMenuMusic();
                            musicStarted = true;
                        }
                    }
                }

                // Menus are drawn inside the same scaled batch, over the background.
                menuManager.drawMenus(spriteBatch);

                spriteBatch.End();
            }
            else
            {
                effectsManager.drawFirst(GraphicsDevice, spriteBatch);
                // Restore opaque blending and default depth testing before the 3D passes. This
                // keeps them from depending on state left over from the effects pass drawn first.
                GraphicsDevice.BlendState = BlendState.Opaque;
                GraphicsDevice.DepthStencilState = DepthStencilState.Default;

                Texture2D noTexture = null;

                //Draw the reflection image
                GraphicsDevice.SetRenderTarget(reflectionRenderTarget);
                GraphicsDevice.Clear(Color.BurlyWood);
                // Pass 1 draws the mirrored view into the reflection target. The clip plane's
                // normal points up (0,1,0), so only geometry above the water is kept.
                currentScene.drawScene(GraphicsDevice, projectionMatrix, reflectionMatrix, new Plane(new Vector3(0, 1, 0), 0), true, "TexturedClipped", noTexture, cameraPosition, false);
                pickupManager.drawPickUps(GraphicsDevice, projectionMatrix, reflectionMatrix, new Plane(new Vector3(0, 1, 0), 0), true, "TexturedClipped", noTexture, cameraPosition);
                shipManager.drawShips(GraphicsDevice, projectionMatrix, reflectionMatrix, new Plane(new Vector3(0, 1, 0), 0), true, "TexturedClipped", noTexture, cameraPosition);
                // Switch back to the back buffer before using the target as a texture, since a
                // render target cannot be read while it is still set.
                GraphicsDevice.SetRenderTarget(null);
                Texture2D reflectionMap = reflectionRenderTarget;

                //Draw the refraction image
                GraphicsDevice.SetRenderTarget(refractionRenderTarget);
                GraphicsDevice.Clear(Color.White);
                // Pass 2 draws the normal view into the refraction target. The normal points down
                // (0,-1,0), so only what lies below the water is kept.
                currentScene.drawScene(GraphicsDevice, projectionMatrix, viewMatrix, new Plane(new Vector3(0, -1, 0), 0), true, "TexturedClipped", noTexture, cameraPosition, false);
                pickupManager.drawPickUps(GraphicsDevice, projectionMatrix, viewMatrix, new Plane(new Vector3(0, -1, 0), 0), true, "TexturedClipped", noTexture, cameraPosition);
                shipManager.drawShips(GraphicsDevice, projectionMatrix, viewMatrix, new Plane(new Vector3(0, -1, 0), 0), true, "TexturedClipped", noTexture, cameraPosition);
                GraphicsDevice.SetRenderTarget(null);
                Texture2D refractionMap = refractionRenderTarget;

                //Draw the Shadow Map
                GraphicsDevice.SetRenderTarget(shadowRenderTarget);
                GraphicsDevice.Clear(Color.Black);
                // Pass 3 draws depth into the shadow target. There is no clip plane because the
                // whole scene casts shadows.
                currentScene.drawScene(GraphicsDevice, projectionMatrix, viewMatrix, new Plane(), false, "ShadowMap", noTexture,  cameraPosition, false);
                pickupManager.drawPickUps(GraphicsDevice, projectionMatrix, viewMatrix, new Plane(), false, "ShadowMap", noTexture, cameraPosition);
                shipManager.drawShips(GraphicsDevice, projectionMatrix, viewMatrix, new Plane(), false, "ShadowMap", noTexture, cameraPosition);
                GraphicsDevice.SetRenderTarget(null);
                // noTexture now carries the shadow map. Every later pass receives it through this
                // same variable, so it must be assigned before the final passes.
                noTexture = shadowRenderTarget;

                //Draw Final Scene
                GraphicsDevice.SetRenderTarget(null);
                GraphicsDevice.Clear(Color.CornflowerBlue);
                
                // Make sure the water surface is enabled before it is drawn.
                if (!surfaceManager.drawSurface)
                    surfaceManager.setDrawSurface(true);

                // The three maps must be rendered this frame before the water surface is drawn,
                // because the surface samples them.
                surfaceManager.updateMaps(reflectionMap, refractionMap, noTexture);
                surfaceManager.draw(GraphicsDevice, viewMatrix, projectionMatrix, currentScene.sceneData.lightDirection, effect, cameraPosition, reflectionMatrix, currentScene.sceneData.lightPosition, currentScene.lightsViewProjection, currentScene.sceneData.ambientLight);

                pickupManager.drawPickUps(GraphicsDevice, projectionMatrix, viewMatrix, new Plane(), false, "AlphaScene", noTexture, cameraPosition);
                shipManager.drawShips(GraphicsDevice, projectionMatrix, viewMatrix, new Plane(), false, "AlphaScene", noTexture, cameraPosition);
                currentScene.drawScene(GraphicsDevice, projectionMatrix, viewMatrix, new Plane(), false, "AlphaScene", noTexture, cameraPosition, true);
                effectsManager.setViewAttributes(Matrix.Identity, viewMatrix, projectionMatrix, cameraPosition);
                effectsManager.drawEffects(GraphicsDevice, currentScene.sceneData.lightDirection, effect);

                currentScene.drawScenePointSprites(GraphicsDevice, projectionMatrix, viewMatrix, cameraPosition);

                // HUDs take the same scale matrix, so they line up with the 1920x1080 layout.
                shipManager.drawHUDs(spriteBatch, spriteBatchScale);

                //Draw temp text for gameMode
                if (gameModeManager.useDisplayString())
                {
                    spriteBatch.Begin();
                    // The same text is drawn four times in white, each offset by one pixel
                    // diagonally, to make an outline; the red copy goes on top. The text is
                    // centered with MeasureString: on a 1920-wide buffer, text 400 wide starts at
                    // x = 760.
                    spriteBatch.DrawString(tempFont, gameModeManager.currentDisplayString, new Vector2((GraphicsDevice.PresentationParameters.BackBufferWidth / 2) - (tempFont.MeasureString(gameModeManager.currentDisplayString).X / 2), (GraphicsDevice.PresentationParameters.BackBufferHeight / 2) - (tempFont.MeasureString(gameModeManager.currentDisplayString).Y / 2)) + new Vector2(1, 1), Color.White);
                    spriteBatch.DrawString(tempFont, gameModeManager.currentDisplayString, new Vector2((GraphicsDevice.PresentationParameters.BackBufferWidth / 2) - (tempFont.MeasureString(gameModeManager.currentDisplayString).X / 2), (GraphicsDevice.PresentationParameters.BackBufferHeight / 2) - (tempFont.MeasureString(gameModeManager.currentDisplayString).Y / 2)) + new Vector2(-1, -1), Color.White);
                    spriteBatch.DrawString(tempFont, gameModeManager.currentDisplayString, new Vector2((GraphicsDevice.PresentationParameters.BackBufferWidth / 2) - (tempFont.MeasureString(gameModeManager.currentDisplayString).X / 2), (GraphicsDevice.PresentationParameters.BackBufferHeight / 2) - (tempFont.MeasureString(gameModeManager.currentDisplayString).Y / 2)) + new Vector2(1, -1), Color.White);
                    spriteBatch.DrawString(tempFont, gameModeManager.currentDisplayString, new Vector2((GraphicsDevice.PresentationParameters.BackBufferWidth / 2) - (tempFont.MeasureString(gameModeManager.currentDisplayString).X / 2), (GraphicsDevice.PresentationParameters.BackBufferHeight / 2) - (tempFont.MeasureString(gameModeManager.currentDisplayString).Y / 2)) + new Vector2(-1, 1), Color.White);
                    spriteBatch.DrawString(tempFont, gameModeManager.currentDisplayString, new Vector2((GraphicsDevice.PresentationParameters.BackBufferWidth / 2) - (tempFont.MeasureString(gameModeManager.currentDisplayString).X / 2), (GraphicsDevice.PresentationParameters.BackBufferHeight / 2) - (tempFont.MeasureString(gameModeManager.currentDisplayString).Y / 2)), Color.Red);
                    spriteBatch.End();
                }
            }



            base.Draw(gameTime);
        }

        //Function that takes care of the water reflection
        private void updateReflectionMatrix()
        {
            Matrix reflectionModelWorldMatrix;

            Vector3 transformedReflectionModelPos = cameraPosition;
            // Mirror the camera across the water plane at y = 0. A camera at height 75 looks from
            // -75 instead, so the scene seen from below can serve as the reflection.
            transformedReflectionModelPos.Y = -cameraPosition.Y + 0;

            Vector3 transformedReflectionTarget = cameraTarget;
            // Mirror the target too, so the reflected view points at the mirrored scene. A target
            // at y = 0 stays at 0.
            transformedReflectionTarget.Y = -transformedReflectionTarget.Y + 0;

            reflectionModelWorldMatrix = Matrix.CreateLookAt(transformedReflectionModelPos, transformedReflectionTarget, Vector3.Up);

            this.reflectionMatrix = reflectionModelWorldMatrix;
        }

        private void updateCameraPosition()
        {
            //from the game mode we can initiate a jump to a new location, this will set the boolean to true and have the camera jump there
            if (!cameraMoving && cameraPosition != gameModeManager.currentCameraPosition() && gameModeManager.getGameModeJumpCamera())
            {
                //set the camera movement parameters if we are not already moving and we are not already where we need to go
                cameraMoveTarget = gameModeManager.currentCameraPosition();
                // Set both the position and the move target, so the glide branch sees nothing left
                // to do after the jump.
                cameraPosition = gameModeManager.currentCameraPosition();

                //Force new ocean reflection vectors with new view matrix
                viewMatrix = Matrix.CreateLookAt(cameraPosition, cameraTarget, Vector3.Up);

                // Clear the request so the jump runs only once.
                gameModeManager.setGameModeJumpCamera(false);
            }//end code for updating camera position to jump location
            else if (!cameraMoving && cameraPosition != gameModeManager.currentCameraPosition())
            {
                //set the camera movement parameters if we are not already moving and we are not already where we need to go
                cameraMoving = true;
                cameraMoveTarget = gameModeManager.currentCameraPosition();
                // Spread the trip over 180 updates, one equal step each. For example, a target 360
                // units away along X gives a step of 2 units per update.
                cameraStep = (cameraMoveTarget - cameraPosition) / 180;
            }//start code for moving camera to target location
            else if (cameraMoving && cameraPosition != cameraMoveTarget)
            {
                cameraPosition = cameraPosition + cameraStep;

                //Force new ocean reflection vectors with new view matrix
                viewMatrix = Matrix.CreateLookAt(cameraPosition, cameraTarget, Vector3.Up);

                //check if at target position to within .5 of all direct to stop camera motion
                if (HelperFunctions.checkVector3InBoundary((float)0.5, (float).5, cameraMoveTarget, cameraPosition))
                {
                    cameraMoving = false;
                    cameraPosition = cameraMoveTarget;

                    //Force new ocean reflection vectors with new view matrix
                    viewMatrix = Matrix.CreateLookAt(cameraPosition, cameraTarget, Vector3.Up);
                }//stop moving
            }//end code for camera movement update
        }

        private void lockButtons()
        {
            buttonLock = true;
            // The lock lasts 30 updates. At XNA's default fixed step of 60 updates per second,
            // that is half a second.
            buttonCounter = 30;
        }

        /// <summary>
        /// Stop the surface manager's thread before exiting.
        /// </summary>
        public void exitGame()
        {
            surfaceManager.stopThread();
            Exit();
        }

        /// <summary>
        /// Setting loading sends Draw to the sprite and menu path instead of the 3D passes.
        /// </summary>
        public void setMenuState()
        {
            currentGameState = gameState.Menu_State;
            loading = true;
        }

        /// <summary>
        /// Clearing loading sends Draw to the 3D passes, so currentScene must already exist.
        /// </summary>
        public void setPlayState()
        {
            currentGameState = gameState.Play_State;
            loading = false;
        }

        private void createNewScene(string sceneIDIn)
        {
            //Controls how many scenes you can have in your game, keep non-valid scene data for debugging
            int scenenumber;

            // Map a scene name to an index into gameData.sceneIDs. Unknown names fall back to
            // index 0, so sceneIDs must have at least seven entries.
            switch(sceneIDIn)
            {
                case "English":
                    scenenumber = 0;
                    break;
                case "Japanese":
                    scenenumber = 1;
                    break;
                case "Russian":
                    scenenumber = 2;
                    break;
                case "South African":
                    scenenumber = 3;
                    break;
                case "Chinese":
                    scenenumber = 4;
                    break;
                case "Italian":
                    scenenumber = 5;
                    break;
                case "Picnic":
                    scenenumber = 6;
                    break;
                default:
                    scenenumber = 0;
                    break;
            }
            
            // The new Scene replaces currentScene. Callers unload the old one before calling this.
            currentScene = new Scene(Content.ServiceProvider, Content.RootDirectory, gameData.sceneIDs[scenenumber], contentLoader, effect, graphics, surfaceManager, soundManager, collisionManager);
        }

        public void clearSurfaceManagerSurface()
        {
            surfaceManager.clearSurface();
        }
    }
}
