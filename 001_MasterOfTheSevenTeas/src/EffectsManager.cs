using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    /// <summary>
    /// Manages the effects in the game
    /// </summary>
    public class EffectsManager
    {
        //Particle effects
        private ShipParticleEffectGroup smokeEffect;
        private ShipParticleEffectGroup heavySmokeEffect;

        //BonusPointSprite
        Dictionary<PickUpType, Texture2D> bonusPointSpriteTextures;
        BonusPointSpriteData bonusPointSpriteTextureNames;
        List<BonusPointSprite> activeBonusPointSprites; 

        //AnimatedPointSprite
        List<List<Texture2D>> animatedPointSpriteTextures;
        AnimatedPointSpriteData animatedPointSpriteTextureNames;
        List<AnimatedPointSprite> activeAnimatedPointSprites;
        //Moving
        List<AnimatedPointSprite> activeMovingAnimatedPointSprites;
        List<Player> activeMovingAnimatedPointSpritePositions;
        public Dictionary<PlayerIndex, bool> playerHasPointSprite;

        //TextPointSprite
        List<TextPointSprite> activeTextPointSprites;
        Texture2D textPointSpriteBackground;
        SpriteFont textPointSpriteFont;

        public bool texturesLoaded;

        //Content
        ContentManager content;

        //Loader
        Loader loader;

        //Device handles
        GraphicsDevice graphicsDevice;
        GraphicsDeviceManager graphicsDeviceManager;

        //The scene world matrix
        Matrix worldMatrix;

        //The scene view matrix
        Matrix viewMatrix;

        //The scene projection matrix
        Matrix projectionMatrix;

        //The camera position
        Vector3 cameraPosition;

        ParticleEffectData particleEffectData;

        Dictionary<particleEffectIdentifier, List<Texture2D>> particleTextures;

        /// <summary>
        /// Constructor - passes services and asset directory name
        /// </summary>
        /// <param name="services"></param>
        public EffectsManager(IServiceProvider services, string rootDirectory, Loader loaderIn, GraphicsDevice deviceIn, GraphicsDeviceManager deviceManagerIn)
        {
            Initialise(services, rootDirectory, loaderIn, deviceIn, deviceManagerIn);
        }

        /// <summary>
        /// Sets up the effects manager values
        /// </summary>
        /// <param name="services"></param>
        /// <param name="rootDirectory"></param>
        /// <param name="loaderIn"></param>
        /// <param name="deviceIn"></param>
        /// <param name="deviceManagerIn"></param>
        public void Initialise(IServiceProvider services, string rootDirectory, Loader loaderIn, GraphicsDevice deviceIn, GraphicsDeviceManager deviceManagerIn)
        {
            //Set the content manager
            content = new ContentManager(services, rootDirectory);

            //Fetch the loader
            loader = loaderIn;

            //Fetch the devices
            graphicsDevice = deviceIn;

            //Fetch the point sprites
            bonusPointSpriteTextureNames = content.Load<BonusPointSpriteData>("./Effects/BonusPointSpriteXML");
            animatedPointSpriteTextureNames = content.Load<AnimatedPointSpriteData>("./Effects/AnimatedPointSpriteXML");

            //Fetch the textures - to begin with, the textures are NOT loaded in here.
            bonusPointSpriteTextures = new Dictionary<PickUpType, Texture2D>();
            //Fetch the point sprites
            activeBonusPointSprites = new List<BonusPointSprite>();
           

            //Add the new animated point sprites
            activeAnimatedPointSprites = new List<AnimatedPointSprite>();
            //Fetch the textures
            animatedPointSpriteTextures = new List<List<Texture2D>>();
            //Fetch the moving point sprites
            activeMovingAnimatedPointSprites = new List<AnimatedPointSprite>();
            activeMovingAnimatedPointSpritePositions = new List<Player>();
            playerHasPointSprite = new Dictionary<PlayerIndex, bool>();
            playerHasPointSprite.Add(PlayerIndex.One, false);
            playerHasPointSprite.Add(PlayerIndex.Two, false);
            playerHasPointSprite.Add(PlayerIndex.Three, false);
            playerHasPointSprite.Add(PlayerIndex.Four, false);

            //Fetch the text point sprites
            activeTextPointSprites = new List<TextPointSprite>();
            textPointSpriteFont = content.Load<SpriteFont>("./Effects/textPointSpriteFont");

            //Get the particle effects
            particleEffectData = content.Load<ParticleEffectData>("./Effects/ParticleEffects");
            graphicsDeviceManager = deviceManagerIn;
            particleTextures = new Dictionary<particleEffectIdentifier, List<Texture2D>>();

            //Load the content
            loadContent();
        }

        /// <summary>
        /// Loads the content for the effects manager
        /// </summary>
        private void loadContent()
        {
            //Create some new lists to store the data that needs to be retrieved from the loader
            List<List<string>> loadedNormalMapNames = new List<List<string>>();
            List<List<string>> loadedNameLists = new List<List<string>>();
            List<string> loadedNames = new List<string>();
            List<string> loadedSongNames = new List<string>();
            List<string> loadedSoundNames = new List<string>();
            List<List<string>> loadedExtraTextures = new List<List<string>>();

            //Add the new string lists to the extra textures
            loadedExtraTextures.Add(bonusPointSpriteTextureNames.bonusPointSpriteTextureNames);
            // The order queued here (bonus, animated lists, background, particle lists) is undone
            // from the end in updateEffectsManager, so any change must be mirrored there.
            for (int i = 0; i < animatedPointSpriteTextureNames.animatedPointSpriteTextureNames.Count; i++)
            {
                loadedExtraTextures.Add(animatedPointSpriteTextureNames.animatedPointSpriteTextureNames[i]);
            }
            //Add the background to the extra textures
            List<string> tempBackground = new List<string>();
            tempBackground.Add("./Effects/textPointSpriteBackground");
            loadedExtraTextures.Add(tempBackground);

            //Add the particles to the extra textures
            for (int i = 0; i < particleEffectData.particleEffectTextureNames.Count; i++)
            {
                loadedExtraTextures.Add(particleEffectData.particleEffectTextureNames[i]);
            }
            
            //Set the data to be loaded to the loader
            loader.loadData(loadedNameLists, loadedNormalMapNames, loadedNames, loadedSoundNames, loadedSongNames, "effectsManagerAssets", content, loadedExtraTextures);
        }
        
        /// <summary>
        /// Updates the particle manager
        /// </summary>
        /// <param name="cGameTime"></param>
        public void updateEffectsManager(GameTime cGameTime)
        {
            //Only update if the textures have been loaded
            if (texturesLoaded == false)
            {
                //Check if data has been returned - only if the threads are inactive though
                if (loader.threadActive == false)
                {
                    //Loop through the loader's loaded attributes
                    for (int i = 0; i < loader.loadedItems.Count; i++)
                    {
                        //Find the effects data
                        if (loader.loadedItems[i].identifier == "effectsManagerAssets" && loader.loadedItems[i].counter == 3)
                        {
                            //Load the particle effect data
                            for (int j = particleEffectData.particleEffectTextureNames.Count - 1; j > -1; j--)
                            {
                                // Pops particle texture lists off the end in reverse, so they must
                                // have been queued last in loadContent and in the same order as
                                // particleIDs; each ID may appear only once or Add throws.
                                particleTextures.Add(particleEffectData.particleIDs[j], loader.loadedItems[i].loadedExtraTextures[loader.loadedItems[i].loadedExtraTextures.Count - 1]);
                                loader.loadedItems[i].loadedExtraTextures.RemoveAt(loader.loadedItems[i].loadedExtraTextures.Count - 1);
                            }

                            //Create the ship particle effects
                            smokeEffect = new ShipParticleEffectGroup(graphicsDeviceManager);
                            heavySmokeEffect = new ShipParticleEffectGroup(graphicsDeviceManager);

                            //Load the content for each effect
                            for (int j = 0; j < particleEffectData.particleEffectXMLPaths.Count; j++)
                            {
                                if (particleEffectData.particleIDs[j] == particleEffectIdentifier.smoke)
                                {
                                    smokeEffect.setParticleContent(particleEffectData.particleEffectXMLPaths[j], content, particleTextures[particleEffectData.particleIDs[j ]]);
                                }

                                if (particleEffectData.particleIDs[j] == particleEffectIdentifier.heavySmoke)
                                {
                                    heavySmokeEffect.setParticleContent(particleEffectData.particleEffectXMLPaths[j], content, particleTextures[particleEffectData.particleIDs[j]]);
                                }
                            }

                            //Get the text background
                            textPointSpriteBackground = loader.loadedItems[i].loadedExtraTextures[loader.loadedItems[i].loadedExtraTextures.Count - 1][0];
                            loader.loadedItems[i].loadedExtraTextures.RemoveAt(loader.loadedItems[i].loadedExtraTextures.Count - 1);

                            //Store the animated point sprite textures
                            for (int j = loader.loadedItems[i].loadedExtraTextures.Count - 1; j > 0; j--)
                            {
                                animatedPointSpriteTextures.Insert(0, loader.loadedItems[i].loadedExtraTextures[j]);
                            }

                            //Store the bonus point sprite textures
                            for (int j = 0; j < loader.loadedItems[i].loadedExtraTextures[0].Count; j++)
                            {
                                // Bonus textures pair with bonusPointSpriteTypes by position, so
                                // both lists in the data file must line up and hold no duplicate
                                // type.
                                bonusPointSpriteTextures.Add(bonusPointSpriteTextureNames.bonusPointSpriteTypes[j], loader.loadedItems[i].loadedExtraTextures[0][j]);
                            }

                            //Set the data to retrieved
                            loadedData tempData = loader.loadedItems[i];
                            tempData.dataRetrieved = true;
                            loader.loadedItems[i] = tempData;

                            //Set the textures loaded as true
                            texturesLoaded = true;

                            //break
                            break;
                        }
                    }
                }
            }
            //Else update the point sprites
            else
            {
                //Bonus
                for (int i = 0; i < activeBonusPointSprites.Count; i++)
                {
                    activeBonusPointSprites[i].updateSprite(cGameTime);

                    if (activeBonusPointSprites[i].destroy == true)
                    {
                        activeBonusPointSprites.RemoveAt(i);
                        i--;
                    }
                }

                //Animated
                for (int i = 0; i < activeAnimatedPointSprites.Count; i++)
                {
                    activeAnimatedPointSprites[i].updateSprite(cGameTime);

                    if (activeAnimatedPointSprites[i].destroy == true)
                    {
                        activeAnimatedPointSprites.RemoveAt(i);
                        i--;
                    }
                }
                for (int i = 0; i < activeMovingAnimatedPointSprites.Count; i++)
                {
                    activeMovingAnimatedPointSprites[i].updateSprite(cGameTime);
                    // Keeps the sprite 20 units above its player each frame; this list and the
                    // player list share indices and must always be added to and removed from
                    // together.
                    activeMovingAnimatedPointSprites[i].setPosition(activeMovingAnimatedPointSpritePositions[i].position + new Vector3(0, 20, 0));

                    // The sprite goes with its player and the player's flag, so the two lists
                    // stay in step and the player can be given a new sprite.
                    if (activeMovingAnimatedPointSprites[i].destroy == true)
                    {
                        playerHasPointSprite[activeMovingAnimatedPointSpritePositions[i].playerIndex] = false;
                        activeMovingAnimatedPointSprites.RemoveAt(i);
                        activeMovingAnimatedPointSpritePositions.RemoveAt(i);
                        i--;
                    }
                }

                //Text
                for (int i = 0; i < activeTextPointSprites.Count; i++)
                {
                    activeTextPointSprites[i].updateSprite(cGameTime);

                    if (activeTextPointSprites[i].destroy == true)
                    {
                        activeTextPointSprites.RemoveAt(i);
                        i--;
                    }
                }

                //Particles
                smokeEffect.updateParticleEffectGroup(cGameTime, viewMatrix, projectionMatrix);
                heavySmokeEffect.updateParticleEffectGroup(cGameTime, viewMatrix, projectionMatrix);
            }
        }

        /// <summary>
        /// Draws the effects
        /// </summary>
        /// <param name="device"></param>
        /// <param name="lightDirection"></param>
        /// <param name="effect"></param>
        public void drawEffects(GraphicsDevice device, Vector3 lightDirection, Effect effect)
        {
            // Assumes textures have loaded; before that both smoke groups are null.
            smokeEffect.drawEffectGroup(graphicsDevice, worldMatrix, viewMatrix, projectionMatrix, cameraPosition);
            heavySmokeEffect.drawEffectGroup(graphicsDevice, worldMatrix, viewMatrix, projectionMatrix, cameraPosition);

            for (int i = 0; i < activeBonusPointSprites.Count; i++)
            {
                activeBonusPointSprites[i].DrawSprite(device, viewMatrix, projectionMatrix, lightDirection, effect, cameraPosition);
            }
            for (int i = 0; i < activeAnimatedPointSprites.Count; i++)
            {
                activeAnimatedPointSprites[i].DrawSprite(device, viewMatrix, projectionMatrix, lightDirection, effect, cameraPosition);
            }
            for (int i = 0; i < activeMovingAnimatedPointSprites.Count; i++)
            {
                activeMovingAnimatedPointSprites[i].DrawSprite(device, viewMatrix, projectionMatrix, lightDirection, effect, cameraPosition);
            }
            for (int i = 0; i < activeTextPointSprites.Count; i++)
            {
                activeTextPointSprites[i].DrawSprite(device, viewMatrix, projectionMatrix, lightDirection, effect, cameraPosition);
            }
        }

        /// <summary>
        /// Renders each text sprite's frame texture once with the sprite batch, before the 3D pass
        /// draws it.
        /// </summary>
        public void drawFirst(GraphicsDevice deviceIn, SpriteBatch spriteBatchIn)
        {
            for (int i = 0; i < activeTextPointSprites.Count; i++)
            {
                if (activeTextPointSprites[i].drawReady == false)
                {
                    activeTextPointSprites[i].drawFrameTexture(deviceIn, spriteBatchIn);
                }
            }
        }

        /// <summary>
        /// Sets the view attributes of the scene
        /// </summary>
        /// <param name="worldMatrixIn"></param>
        /// <param name="viewMatrixIn"></param>
        /// <param name="projectionMatrixIn"></param>
        /// <param name="cameraPositionIn"></param>
        public void setViewAttributes(Matrix worldMatrixIn, Matrix viewMatrixIn, Matrix projectionMatrixIn, Vector3 cameraPositionIn)
        {
            worldMatrix = worldMatrixIn;
            viewMatrix = viewMatrixIn;
            projectionMatrix = projectionMatrixIn;
            cameraPosition = cameraPositionIn;
        }

        /// <summary>
        /// Adds a new bonus point sprite
        /// </summary>
        /// <param name="typeIn"></param>
        /// <param name="positionIn"></param>
        public void addNewBonusPointSprite(PickUpType typeIn, Vector3 positionIn)
        {
            // Pickup types with no texture in the data file are skipped without error.
            if (bonusPointSpriteTextures.ContainsKey(typeIn))
            {
                BonusPointSprite tempSprite = new BonusPointSprite(bonusPointSpriteTextures[typeIn], 8.0f, 128, positionIn);
                tempSprite.setStartingAttributes(0.15f);
                activeBonusPointSprites.Add(tempSprite);
            }
        }

        /// <summary>
        /// Adds a new animated point sprite
        /// </summary>
        /// <param name="positionIn"></param>
        /// <param name="IDIn"></param>
        /// <param name="scaleIn"></param>
        public void addNewAnimatedPointSprite(Vector3 positionIn, string IDIn, float scaleIn)
        {
            // Every matching ID adds a sprite; an ID that isn't listed adds none.
            for (int i = 0; i < animatedPointSpriteTextureNames.IDs.Count; i++)
            {
                if (IDIn == animatedPointSpriteTextureNames.IDs[i])
                {
                    AnimatedPointSprite tempSprite = new AnimatedPointSprite(animatedPointSpriteTextures[i][0], scaleIn, 128, positionIn);
                    tempSprite.setAnimationParameters(false, 0, 3, false, animatedPointSpriteTextures[i]);
                    tempSprite.startAnimation(positionIn);
                    activeAnimatedPointSprites.Add(tempSprite);
                }
            }
        }

        public void addNewMovingAnimatedPointSprite(Player playerIn, string IDIn, float scaleIn)
        {
            //Search for the player
            bool hasObject = false;
            for (int i = 0; i < activeMovingAnimatedPointSpritePositions.Count; i++)
            {
                if (activeMovingAnimatedPointSpritePositions[i] == playerIn)
                {
                    hasObject = true;
                }
            }

            //If the player does not have an object
            if (hasObject == false)
            {
                // Adds at most one follow sprite per player, guarded by the search above.
                for (int i = 0; i < animatedPointSpriteTextureNames.IDs.Count; i++)
                {
                    if (IDIn == animatedPointSpriteTextureNames.IDs[i])
                    {
                        // Starts 20 units above the player, the same offset the update applies
                        // each frame.
                        AnimatedPointSprite tempSprite = new AnimatedPointSprite(animatedPointSpriteTextures[i][0], scaleIn, 128, playerIn.position + new Vector3(0, 20, 0));
                        tempSprite.setAnimationParameters(true, 0, 15, false, animatedPointSpriteTextures[i]);
                        tempSprite.startAnimation(playerIn.position + new Vector3(0, 20, 0));
                        activeMovingAnimatedPointSprites.Add(tempSprite);
                        activeMovingAnimatedPointSpritePositions.Add(playerIn);
                        playerHasPointSprite[playerIn.playerIndex] = true;
                    }
                }
            }
        }

        public void removeMovingAnimatedPointSprite(Player playerIn)
        {
            //Search for the player
            for (int i = 0; i < activeMovingAnimatedPointSprites.Count; i++)
            {
                // The loop keeps going after a removal without stepping back, so the entry that
                // slides into this index is skipped.
                if (activeMovingAnimatedPointSpritePositions[i] == playerIn)
                {
                    activeMovingAnimatedPointSprites.RemoveAt(i);
                    activeMovingAnimatedPointSpritePositions.RemoveAt(i);
                    playerHasPointSprite[playerIn.playerIndex] = false;
                }
            }
        }

        public void clearMovingAnimatedPointSprites()
        {
            // Removing at i then stepping back empties both lists from the front one pair at a
            // time.
            for (int i = 0; i < activeMovingAnimatedPointSprites.Count; i++)
            {
                activeMovingAnimatedPointSprites.RemoveAt(i);
                activeMovingAnimatedPointSpritePositions.RemoveAt(i);
                i--;
            }
            playerHasPointSprite[PlayerIndex.One] = false;
            playerHasPointSprite[PlayerIndex.Two] = false;
            playerHasPointSprite[PlayerIndex.Three] = false;
            playerHasPointSprite[PlayerIndex.Four] = false;
        }

        /// <summary>
        /// Adds a new text point sprite
        /// </summary>
        /// <param name="positionIn"></param>
        /// <param name="textIn"></param>
        public void addNewTextPointSprite(Vector3 positionIn, string textIn)
        {
            TextPointSprite tempSprite = new TextPointSprite(textPointSpriteBackground, 8.0f, 128, positionIn);
            tempSprite.setStartingAttributes(0.15f);
            tempSprite.setTextPointSpriteData(textIn, textPointSpriteFont, Color.Yellow, new Rectangle(0, 0, textPointSpriteBackground.Width, textPointSpriteBackground.Height));
            activeTextPointSprites.Add(tempSprite);
        }

        /// <summary>
        /// Adds a new text point sprite
        /// </summary>
        /// <param name="positionIn"></param>
        /// <param name="textIn"></param>
        /// <param name="spriteFontIn"></param>
        /// <param name="colourIn"></param>
        /// <param name="riseSpeedIn"></param>
        /// <param name="scaleIn"></param>
        public void addNewCustomTextPointSprite(Vector3 positionIn, string textIn, SpriteFont spriteFontIn, Color colourIn, float riseSpeedIn, float scaleIn, int lifeSpanIn)
        {
            TextPointSprite tempSprite = new TextPointSprite(textPointSpriteBackground, scaleIn, lifeSpanIn, positionIn);
            tempSprite.setStartingAttributes(riseSpeedIn);
            //If needed, use the standard font
            if (spriteFontIn == null)
            {
                // A null font falls back to the standard text font.
                spriteFontIn = textPointSpriteFont;
            }
            tempSprite.setTextPointSpriteData(textIn, spriteFontIn, colourIn, new Rectangle(0, 0, textPointSpriteBackground.Width, textPointSpriteBackground.Height));
            activeTextPointSprites.Add(tempSprite);
        }

        //Add a particle effect to a ship
        public void addSmokeEffectToShip(Ship shipIn)
        {
            smokeEffect.addEffectToGroup(shipIn);
        }

        //Remove the smoke effect from a ship
        public void removeSmokeEffectFromShip(Ship shipIn)
        {
            smokeEffect.removeEffect(shipIn);
        }

        //Add a heavy smoke effect to a ship
        public void addHeavySmokeEffectToShip(Ship shipIn)
        {
            heavySmokeEffect.addEffectToGroup(shipIn);
        }
        //Remove the heavy smoke effect from a ship
        public void removeHeavySmokeEffectFromShip(Ship shipIn)
        {
            heavySmokeEffect.removeEffect(shipIn);
        }
    }
}
