/*
 * Holds one level's environment: its scene data, scenery models and textures, a container model,
 * hazards and floating objects. Construction loads the scene data, builds the light's
 * view-projection and queues a flat list of asset names with the Loader under the tag sceneAssets.
 * Each updateScene call then polls the loader until that batch is ready, splits the loaded lists
 * back into container, floating objects, hazards and scenery, registers sounds and collisions, and
 * sets assetsLoaded. After that, updateScene advances hazards and floating objects, and drawScene
 * renders scenery, container, floating objects and hazards in that order. Nothing is drawn until
 * both assetsLoaded and draw are true, and setDrawScene lets draw become true only after loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    public class Scene
    {
        /// <summary>
        /// Loaded from the content pipeline by scene ID. loadContent also inserts the container's
        /// names at the front of this object's texture, normal map and model name lists.
        /// </summary>
        public SceneData sceneData;
       
        /// <summary>
        /// One texture list per scenery model, left after updateScene strips out the container,
        /// floating object and hazard entries. sceneTextures[i][j] belongs to the mesh named
        /// sceneData.sceneMeshNames[i][j].
        /// </summary>
        List<List<Texture2D>> sceneTextures;
        /// <summary>
        /// Normal maps, indexed the same way as sceneTextures.
        /// </summary>
        List<List<Texture2D>> sceneNormalMaps;
        /// <summary>
        /// Scenery models only; index i matches sceneData.sceneScales, sceneRotations,
        /// sceneTranslations and sceneMeshNames.
        /// </summary>
        List<Model> sceneModels;

        
        /// <summary>
        /// Taken from index 0 of the loaded lists, where loadContent put the container entries.
        /// </summary>
        Model containerModel;
        List<Texture2D> containerTextures;
        List<Texture2D> containerNormalMaps;


        Loader loader;
        /// <summary>
        /// Set to true by updateScene once the sceneAssets batch has been taken from the loader;
        /// this class never sets it back to false.
        /// </summary>
        public bool assetsLoaded;

        /// <summary>
        /// A ContentManager private to this scene and handed to the loader, so Unload in
        /// unloadContent releases the assets loaded through it.
        /// </summary>
        ContentManager content;
        /// <summary>
        /// Gate for drawScene and drawContainer; setDrawScene keeps it false until loading
        /// finishes.
        /// </summary>
        public bool draw;
        /// <summary>
        /// Template effect. Each scenery and container mesh part gets its own clone once loading
        /// completes, and hazards and floating objects receive it through setContent.
        /// </summary>
        private Effect effect;

        public List<Hazard> hazards;
        public List<FloatingObject> floatingObjects;
        public SurfaceManager surfaceManager;
        public SoundManager soundManager;
        public CollisionManager collisionManager;

        /// <summary>
        /// The light's view times its projection, computed once at construction and passed to every
        /// mesh as xSMapLightsViewProjection.
        /// </summary>
        public Matrix lightsViewProjection;

        public Scene(IServiceProvider services, String rootDirectory, String sceneID, Loader loaderIn, Effect effectIn, GraphicsDeviceManager graphics,SurfaceManager surfaceManagerIn, SoundManager soundManagerIn, CollisionManager collisionManagerIn)
        {
            // All setup happens in Initialize, which ends by queuing the asset load, so a new
            // Scene draws nothing until updateScene has seen the loader finish.
            Initialize( services,  rootDirectory,  sceneID,  loaderIn,  effectIn,  graphics,  surfaceManagerIn,  soundManagerIn, collisionManagerIn);
        }

        public void addAsset()
        {
            
        }

        private void Initialize(IServiceProvider services, String rootDirectory, String sceneID, Loader loaderIn, Effect effectIn, GraphicsDeviceManager graphics, SurfaceManager surfaceManagerIn, SoundManager soundManagerIn, CollisionManager collisionManagerIn)
        {
            content = new ContentManager(services, rootDirectory);
            surfaceManager = surfaceManagerIn;
            soundManager = soundManagerIn;
            collisionManager = collisionManagerIn;

            effect = effectIn;

            loader = loaderIn;
            // The scene data must load first, because the light matrix and the asset name lists
            // both read it.
            sceneData = content.Load<SceneData>(sceneID);

            // Looks from lightPosition toward lightTarget with a 90 degree field of view, the back
            // buffer's aspect ratio and a depth range of 200 to 1000. For a 1280 by 720 buffer the
            // aspect is 1280/720 ≈ 1.78. Geometry nearer than 200 or farther than 1000 from the
            // light falls outside this projection.
            lightsViewProjection = Matrix.CreateLookAt(sceneData.lightPosition, sceneData.lightTarget, Vector3.Up) 
                * Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver2, (float)graphics.PreferredBackBufferWidth / (float)graphics.PreferredBackBufferHeight, 200.0f, 1000.0f);

            // Both lists start empty, and only updateScene fills them, once the loader is done.
            hazards = new List<Hazard>();
            floatingObjects = new List<FloatingObject>();

            loadContent();
        }

       

        public void loadContent()
        {
            // These are references to sceneData's own lists, not copies, so the inserts and
            // appends below change sceneData itself.
            List<List<String>> fullTexList = sceneData.sceneTextureNames;
            List<List<String>> fullNormList = sceneData.sceneNormalMapNames;
            List<String> fullModelNames = sceneData.sceneModelNames;
            
            // The container goes at index 0, ahead of the scenery, and updateScene takes it from
            // that position first.
            fullTexList.Insert(0, sceneData.containerTextureNames);
            fullNormList.Insert(0, sceneData.containerNormalMapNames);
            fullModelNames.Insert(0, sceneData.containerModelName);

            

            // Sound effects come only from hazards, flattened in hazard order; updateScene hands
            // them out again from the end.
            List<String> fullSoundEffectList = new List<String>();

            List<String> fullSongList = new List<String>();
            // The only song is the scene music, so loadedSongs[0] in updateScene is that track.
            fullSongList.Add(sceneData.sceneMusicName);

            List<List<String>> hazardParticleList = new List<List<String>>();
           



            // Hazard entries are appended after the scenery, and floating object entries after
            // those. updateScene removes them from the end in reverse, floating objects first, so
            // this order must match. With two scenery models, one hazard and one floating object,
            // the model list becomes container, s0, s1, h0, f0.
            for (int j = 0; j < sceneData.hazards.Count; j++)
            {
                fullTexList.Add(sceneData.hazards[j].textureNames);
                fullNormList.Add(sceneData.hazards[j].normalMapNames);
                fullModelNames.Add(sceneData.hazards[j].modelName);
                // One particle texture list per hazard, kept in its own list parallel to the
                // hazard order.
                hazardParticleList.Add(sceneData.hazards[j].pointSpriteTextureNames);
                for (int k = 0; k < sceneData.hazards[j].soundNames.Count; k++)
                {
                    fullSoundEffectList.Add(sceneData.hazards[j].soundNames[k]);
                }
               
               
            }

            // Floating objects add no sounds and no particle textures.
            for (int j = 0; j < sceneData.floatingObjects.Count; j++)
            {
                fullTexList.Add(sceneData.floatingObjects[j].textureNames);
                fullNormList.Add(sceneData.floatingObjects[j].normalMapNames);
                fullModelNames.Add(sceneData.floatingObjects[j].modelName);
            }


            // Completion is detected later through loader.threadActive and loader.loadedItems in
            // updateScene, looking for the sceneAssets tag.
            loader.loadData(fullTexList, fullNormList, fullModelNames, fullSoundEffectList, fullSongList, "sceneAssets", content, hazardParticleList);

           

        }

       

        /// <summary>
        /// Removes the scene music and each hazard sound from the SoundManager under the names they
        /// were added with. It then releases everything loaded through this scene's ContentManager.
        /// </summary>
        public void unloadContent()
        {
            soundManager.removeMusic(sceneData.sceneMusicName);
            for (int j = 0; j < sceneData.hazards.Count; j++)
            {

                
                for (int k = 0; k < sceneData.hazards[j].soundNames.Count; k++)
                {
                    soundManager.removeSound(sceneData.hazards[j].soundNames[k]);
                }
            }

            // To unload textures, or any other game data
            // use the ContentManager to unload everything
            content.Unload();
        }


        /// <summary>
        /// Draws the scenery models, then the container, floating objects and hazards, passing down
        /// the same camera, clip plane, shadow map and technique. Does nothing until assets are
        /// loaded and draw is set.
        /// </summary>
        public void drawScene(GraphicsDevice device, Matrix projectionMatrix, Matrix viewMatrix, Plane clipPlane, bool useClipPlane, String technique, Texture2D shadowMap, Vector3 cameraPosition, bool useXMLTechniques)
        {
            if (assetsLoaded && draw)
            {
                for (int i = 0; i < sceneModels.Count; i++)
                {
                    // Applies scale, then rotation about X, Y and Z in that order, then
                    // translation, since XNA matrices transform row vectors left to right. Index i
                    // reads the i-th entry of sceneScales, sceneRotations and sceneTranslations,
                    // so those lists must be at least as long as sceneModels.
                    Matrix sceneWorldMatrix = Matrix.CreateScale(sceneData.sceneScales[i]) * Matrix.CreateRotationX(sceneData.sceneRotations[i].X) * 
                        Matrix.CreateRotationY(sceneData.sceneRotations[i].Y) * 
                        Matrix.CreateRotationZ(sceneData.sceneRotations[i].Z) * Matrix.CreateTranslation(sceneData.sceneTranslations[i]);
                    // Absolute bone transforms place each mesh relative to the model root before
                    // the world matrix is applied.
                    Matrix[] sceneTransforms = new Matrix[sceneModels[i].Bones.Count];
                    sceneModels[i].CopyAbsoluteBoneTransformsTo(sceneTransforms);
                    
                    foreach (ModelMesh mesh in sceneModels[i].Meshes)
                    {

                        // This loop variable hides the effect field. It is the per-part clone set
                        // up in updateScene, so parameters set here stay with that mesh part.
                        foreach (Effect effect in mesh.Effects)
                        {
                            // With XML techniques, each mesh takes the technique named for it in
                            // sceneMeshTechniques and the technique argument is ignored. A mesh
                            // whose name is not listed keeps the technique it last had.
                            if (useXMLTechniques)
                            {
                                for (int j = 0; j < sceneData.sceneMeshNames[i].Count; j++)
                                {
                                    if (mesh.Name == sceneData.sceneMeshNames[i][j])
                                    {
                                        effect.CurrentTechnique = effect.Techniques[sceneData.sceneMeshTechniques[i][j]];
                                    }
                                }
                            }
                            else
                            {
                                effect.CurrentTechnique = effect.Techniques[technique];
                            }
                            effect.Parameters["xWorld"].SetValue(sceneTransforms[mesh.ParentBone.Index] * sceneWorldMatrix);
                            effect.Parameters["xView"].SetValue(viewMatrix);
                            effect.Parameters["xProjection"].SetValue(projectionMatrix);

                            

                            // The texture and normal map are picked by matching the mesh name
                            // against sceneMeshNames[i], with index j reading the same position in
                            // sceneTextures[i] and sceneNormalMaps[i]. Without a match, the effect
                            // keeps the textures it last held.
                            for (int j = 0; j < sceneData.sceneMeshNames[i].Count; j++)
                            {
                                if (mesh.Name == sceneData.sceneMeshNames[i][j])
                                {
                                    effect.Parameters["xTexture"].SetValue(sceneTextures[i][j]);
                                    effect.Parameters["xNormalMap"].SetValue(sceneNormalMaps[i][j]);
                                }
                               
                            }
                            // When useClipPlane is false, xClipPlane0 keeps whatever value it was
                            // last given.
                            if (useClipPlane)
                            {
                                effect.Parameters["xClipPlane0"].SetValue(new Vector4(clipPlane.Normal, clipPlane.D));
                            }
                            // Lighting values come from sceneData, the shadow matrix from
                            // construction, and the shadow map from the caller.
                            effect.Parameters["xEnableLighting"].SetValue(true);
                            effect.Parameters["xLightDirection"].SetValue(sceneData.lightDirection);
                            effect.Parameters["xAmbient"].SetValue(sceneData.ambientLight);
                            effect.Parameters["xLightPos"].SetValue(sceneData.lightPosition);
                            effect.Parameters["xSMapLightsViewProjection"].SetValue(lightsViewProjection);
                            effect.Parameters["xShadowMap"].SetValue(shadowMap);

                            
                        }
                        mesh.Draw();
                    }
                }

                

                // The container always uses the technique argument, even when useXMLTechniques is
                // true. Floating objects and hazards also receive that argument.
                drawContainer(device, projectionMatrix, viewMatrix, clipPlane, useClipPlane, technique, shadowMap);
                drawFloatingObjects(device, projectionMatrix, viewMatrix, clipPlane, useClipPlane, technique, shadowMap, cameraPosition);
                drawHazards(device, projectionMatrix, viewMatrix, clipPlane, useClipPlane, technique, shadowMap, cameraPosition);




            }
        }
        /// <summary>
        /// Draws each hazard's point sprites without checking assetsLoaded or draw. Before loading,
        /// the hazards list is empty, so nothing is drawn.
        /// </summary>
        public void drawScenePointSprites(GraphicsDevice device, Matrix projectionMatrix, Matrix viewMatrix, Vector3 cameraPosition)
        {
            for (int i = 0; i < hazards.Count; i++)
            {
                hazards[i].drawHazardPointSprites( device,  projectionMatrix,  viewMatrix,  cameraPosition);
            }
        }


        /// <summary>
        /// Draws the container model with the given technique, behind the same assetsLoaded and
        /// draw check as drawScene.
        /// </summary>
        public void drawContainer(GraphicsDevice device, Matrix projectionMatrix, Matrix viewMatrix, Plane clipPlane, bool useClipPlane, String technique, Texture2D shadowMap)
        {
            if (assetsLoaded && draw)
            {
                // The container is skipped only when the technique is ShadowMap and containerAlpha
                // is not exactly 1. With containerAlpha 0.5, the ShadowMap pass skips it while the
                // AlphaScene pass still draws it.
                if ((technique == "ShadowMap" && sceneData.containerAlpha == 1) || technique != "ShadowMap")
                {
                    // AlphaScene switches to non-premultiplied alpha blending for this draw.
                    // Afterwards the device is set to Opaque, not back to whatever blend state it
                    // held before.
                    if (technique == "AlphaScene")
                    {
                        device.BlendState = BlendState.NonPremultiplied;
                    }
                    Matrix containerWorldMatrix = Matrix.CreateScale(sceneData.containerScale) * Matrix.CreateRotationX(sceneData.containerRotation.X) *
                       Matrix.CreateRotationY(sceneData.containerRotation.Y) *
                       Matrix.CreateRotationZ(sceneData.containerRotation.Z) * Matrix.CreateTranslation(sceneData.containerTranslation);
                    Matrix[] containerTransforms = new Matrix[containerModel.Bones.Count];
                    containerModel.CopyAbsoluteBoneTransformsTo(containerTransforms);

                    foreach (ModelMesh mesh in containerModel.Meshes)
                    {

                        foreach (Effect effect in mesh.Effects)
                        {
                            effect.CurrentTechnique = effect.Techniques[technique];
                            effect.Parameters["xWorld"].SetValue(containerTransforms[mesh.ParentBone.Index] * containerWorldMatrix);
                            effect.Parameters["xView"].SetValue(viewMatrix);
                            effect.Parameters["xProjection"].SetValue(projectionMatrix);


                            // Container textures are matched by mesh name against
                            // containerMeshNames, whose order must follow containerTextureNames
                            // and containerNormalMapNames.
                            for (int i = 0; i < sceneData.containerMeshNames.Count; i++)
                            {
                                if (mesh.Name == sceneData.containerMeshNames[i])
                                {

                                    effect.Parameters["xTexture"].SetValue(containerTextures[i]);
                                    effect.Parameters["xNormalMap"].SetValue(containerNormalMaps[i]);
                                }
                            }
                            if (useClipPlane)
                            {
                                effect.Parameters["xClipPlane0"].SetValue(new Vector4(clipPlane.Normal, clipPlane.D));
                            }
                            effect.Parameters["xEnableLighting"].SetValue(true);
                            effect.Parameters["xLightDirection"].SetValue(sceneData.lightDirection);
                            effect.Parameters["xAmbient"].SetValue(sceneData.ambientLight);
                            effect.Parameters["xLightPos"].SetValue(sceneData.lightPosition);
                            effect.Parameters["xSMapLightsViewProjection"].SetValue(lightsViewProjection);
                            effect.Parameters["xShadowMap"].SetValue(shadowMap);
                            // xAlpha is set only in the AlphaScene pass; other passes leave it as
                            // it was.
                            if (technique == "AlphaScene")
                            {                               
                                effect.Parameters["xAlpha"].SetValue(sceneData.containerAlpha);
                            }
                           
                        }
                        mesh.Draw();
                    }
                    if (technique == "AlphaScene")
                    {
                        device.BlendState = BlendState.Opaque;
                    }
                }
               


            }
        }
        /// <summary>
        /// Delegates to each hazard and does no assetsLoaded or draw check of its own. When called
        /// from drawScene, it runs only after that method's check.
        /// </summary>
        public void drawHazards(GraphicsDevice device, Matrix projectionMatrix, Matrix viewMatrix, Plane clipPlane, bool useClipPlane, String technique, Texture2D shadowMap, Vector3 cameraPosition)
        {
            for (int i = 0; i < hazards.Count; i++)
            {
                hazards[i].drawHazard(device, projectionMatrix, viewMatrix, clipPlane, useClipPlane, technique, shadowMap, cameraPosition);
            }

            

        }

        /// <summary>
        /// Delegates to each floating object, with no load or draw check of its own.
        /// </summary>
        public void drawFloatingObjects(GraphicsDevice device, Matrix projectionMatrix, Matrix viewMatrix, Plane clipPlane, bool useClipPlane, String technique, Texture2D shadowMap, Vector3 cameraPosition)
        {
            for (int i = 0; i < floatingObjects.Count; i++)
            {
                floatingObjects[i].drawFloatingObject(device, projectionMatrix, viewMatrix, clipPlane, useClipPlane, technique, shadowMap, cameraPosition);
            }
        }
        /// <summary>
        /// Before loading finishes, any request is turned into false, so draw can become true only
        /// after updateScene sets assetsLoaded.
        /// </summary>
        public void setDrawScene(bool drawSceneIn)
        {
            if(assetsLoaded)
                draw = drawSceneIn;
            else
                draw = false;
        }

        /// <summary>
        /// Makes every current hazard visible and active. Before loading the list is empty, so
        /// hazards created later by updateScene are not touched by an earlier call.
        /// </summary>
        public void startHazards()
        {
            for (int i = 0; i < hazards.Count(); i++)
            {
                hazards[i].doDraw = true;
                hazards[i].setActive(true);
            }
        }

        /// <summary>
        /// Hides and deactivates every hazard; resetHazards runs this before startHazards.
        /// </summary>
        public void stopHazards()
        {
            for (int i = 0; i < hazards.Count(); i++)
            {

                hazards[i].doDraw = false;
                hazards[i].setActive(false);
            }

        }

        /// <summary>
        /// Turns drawing on (this takes effect only once loaded), starts the hazards and plays the
        /// scene music through playMusicNoRestart.
        /// </summary>
        public void startScene()
        {
            setDrawScene(true);
            startHazards();
            soundManager.playMusicNoRestart(sceneData.sceneMusicName, false);
        }

        public void playSceneMusic()
        {
            soundManager.playMusicNoRestart(sceneData.sceneMusicName, false);
        }

        /// <summary>
        /// Before loading completes, this polls the loader on each call and hands out the
        /// sceneAssets batch once it is ready. Afterwards it advances every hazard and floating
        /// object.
        /// </summary>
        public void updateScene(GraphicsDevice graphicsDevice,GameTime gameTime,Random rNG)
        {
           
            if (!assetsLoaded)
            {
                // Results are read only while the loader's thread is not running.
                if (!loader.threadActive)
                {
                for (int k = 0; k < loader.loadedItems.Count; k++)
                {
                    // Only a sceneAssets entry whose counter equals 3 is taken.
                    if (loader.loadedItems[k].identifier == "sceneAssets" && loader.loadedItems[k].counter == 3)
                    {

                        // The loader's lists are used in place and shrunk with RemoveAt until only
                        // scenery remains. With container, s0, s1, h0, f0, removing index 0 leaves
                        // s0, s1, h0, f0. The floating object loop then takes f0 and the hazard
                        // loop takes h0, leaving s0, s1.
                        sceneModels = loader.loadedItems[k].loadedModels;
                     
                        containerModel = sceneModels[0];
                        sceneModels.RemoveAt(0);

                        sceneTextures = loader.loadedItems[k].loadedTextures;
                   
                      
                        containerTextures = sceneTextures[0];
                        sceneTextures.RemoveAt(0);

                        sceneNormalMaps = loader.loadedItems[k].loadedNormalMaps;
                    
                        containerNormalMaps = sceneNormalMaps[0];
                        sceneNormalMaps.RemoveAt(0);

                       
                        List<List<Texture2D>> hazardParticleList = loader.loadedItems[k].loadedExtraTextures;
                        List <SoundEffect> soundList = loader.loadedItems[k].loadedSoundEffects;


                        soundManager.addMusic(loader.loadedItems[k].loadedSongs[0], sceneData.sceneMusicName);

                        // Floating objects are taken from the end of each list, so this loop runs
                        // backward to match the order loadContent appended them. Inserting at
                        // index 0 keeps floatingObjects in sceneData order.
                        for (int j = sceneData.floatingObjects.Count - 1; j >= 0; j--)
                        {
                          
                            // There is only a default case, so every floatingObjectType builds a
                            // plain FloatingObject.
                            switch (sceneData.floatingObjects[j].floatingObjectType)
                            {
                                default:
                                    FloatingObject floatingObject = new FloatingObject(surfaceManager);
                                    floatingObject.setCurrentScene(this);
                                    floatingObject.setContent(sceneTextures[sceneTextures.Count - 1], sceneNormalMaps[sceneNormalMaps.Count - 1], sceneModels[sceneModels.Count - 1],
                                                              sceneData.floatingObjects[j].meshNames, sceneData.floatingObjects[j].scale, sceneData.floatingObjects[j].rotation,
                                                              sceneData.floatingObjects[j].startPosition, effect, sceneData.floatingObjects[j].collisionSphereRadius);
                                    // The bob parameters start from the object's start height; the
                                    // other three arguments are fixed values.
                                    floatingObject.setBobParameters(sceneData.floatingObjects[j].startPosition.Y, .2f, 0.5f, 2.5f);
                                    floatingObject.setStatus(true, true, true);
                                    sceneTextures.RemoveAt(sceneTextures.Count - 1);
                                    sceneNormalMaps.RemoveAt(sceneNormalMaps.Count - 1);
                                    sceneModels.RemoveAt(sceneModels.Count - 1);

                                    floatingObjects.Insert(0, floatingObject);
                                    // floatingObjects[0] is the object just inserted, and it is
                                    // registered for collisions.
                                    floatingObjects[0].isXZStatic = true;
                                    collisionManager.addFloatingObject(floatingObjects[0]);
                                    break;
                            }

                        }

                        // Hazards are taken from the ends of the lists once the floating objects
                        // are gone, again walking backward, and hazardParticleList is popped in
                        // step. Insert(0) keeps hazards in sceneData order.
                        for (int j = sceneData.hazards.Count - 1; j >= 0; j--)
                        {
                            // hazardType picks the subclass, and unknown types fall to a plain
                            // Hazard. droppingCube, TeaStalk, TeabagHazard, LemonSlice and
                            // SpoonHazard read soundNames[0] and soundNames[1], so those hazards
                            // need at least two sound names. TeaStalk and SpoonHazard also take
                            // lifetimeRange.
                            switch (sceneData.hazards[j].hazardType)
                            {

                                case "droppingCube":
                                    droppingCube dC = new droppingCube(this);
                                    dC.setContent(sceneTextures[sceneTextures.Count - 1], sceneNormalMaps[sceneNormalMaps.Count - 1], sceneModels[sceneModels.Count - 1],
                                        sceneData.hazards[j].meshNames, sceneData.hazards[j].scale, sceneData.hazards[j].rotation, hazardParticleList[hazardParticleList.Count - 1], effect, sceneData.hazards[j].collisionSphereRadius, sceneData.hazards[j].damage);
                                    sceneTextures.RemoveAt(sceneTextures.Count - 1);
                                    sceneNormalMaps.RemoveAt(sceneNormalMaps.Count - 1);
                                    sceneModels.RemoveAt(sceneModels.Count - 1);
                                    hazardParticleList.RemoveAt(hazardParticleList.Count - 1);

                                    dC.setParameters(sceneData.hazards[j].lifetime, sceneData.centreOfScene, sceneData.playRadius, effect, graphicsDevice, sceneData.hazards[j].soundNames[0], sceneData.hazards[j].soundNames[1]);
                                    hazards.Insert(0, dC);

                                    break;

                                case "CherryBlossom":
                                    CherryBlossom cherryBlossom = new CherryBlossom(this);
                                    cherryBlossom.setContent(sceneTextures[sceneTextures.Count - 1], sceneNormalMaps[sceneNormalMaps.Count - 1], sceneModels[sceneModels.Count - 1],
                                       sceneData.hazards[j].meshNames, sceneData.hazards[j].scale, sceneData.hazards[j].rotation, hazardParticleList[hazardParticleList.Count - 1], effect, sceneData.hazards[j].collisionSphereRadius, sceneData.hazards[j].damage);
                                    sceneTextures.RemoveAt(sceneTextures.Count - 1);
                                    sceneNormalMaps.RemoveAt(sceneNormalMaps.Count - 1);
                                    sceneModels.RemoveAt(sceneModels.Count - 1);
                                    hazardParticleList.RemoveAt(hazardParticleList.Count - 1);

                                    hazards.Insert(0, cherryBlossom);
                                    break;

                                // FlyHazard gets animation setup instead of setParameters;
                                // CherryBlossom gets neither.
                                case "FlyHazard":
                                    FlyHazard flyHazard = new FlyHazard(this);
                                    flyHazard.setContent(sceneTextures[sceneTextures.Count - 1], sceneNormalMaps[sceneNormalMaps.Count - 1], sceneModels[sceneModels.Count - 1],
                                        sceneData.hazards[j].meshNames, sceneData.hazards[j].scale, sceneData.hazards[j].rotation, hazardParticleList[hazardParticleList.Count - 1], effect, sceneData.hazards[j].collisionSphereRadius, sceneData.hazards[j].damage);
                                    sceneTextures.RemoveAt(sceneTextures.Count - 1);
                                    sceneNormalMaps.RemoveAt(sceneNormalMaps.Count - 1);
                                    sceneModels.RemoveAt(sceneModels.Count - 1);
                                    hazardParticleList.RemoveAt(hazardParticleList.Count - 1);

                                    flyHazard.setAnimationData(sceneData.hazards[j].animationNames);
                                    flyHazard.setupAnimations();
                                    hazards.Insert(0, flyHazard);
                                    break;

                                case "TeaStalk":
                                    TeaStalk teaStalk = new TeaStalk(this);
                                    teaStalk.setContent(sceneTextures[sceneTextures.Count - 1], sceneNormalMaps[sceneNormalMaps.Count - 1], sceneModels[sceneModels.Count - 1],
                                        sceneData.hazards[j].meshNames, sceneData.hazards[j].scale, sceneData.hazards[j].rotation, hazardParticleList[hazardParticleList.Count - 1], effect, sceneData.hazards[j].collisionSphereRadius, sceneData.hazards[j].damage);
                                    sceneTextures.RemoveAt(sceneTextures.Count - 1);
                                    sceneNormalMaps.RemoveAt(sceneNormalMaps.Count - 1);
                                    sceneModels.RemoveAt(sceneModels.Count - 1);
                                    hazardParticleList.RemoveAt(hazardParticleList.Count - 1);

                                    teaStalk.setParameters(sceneData.hazards[j].lifetime, sceneData.centreOfScene, sceneData.playRadius, effect, graphicsDevice, sceneData.hazards[j].soundNames[0], sceneData.hazards[j].soundNames[1], sceneData.hazards[j].lifetimeRange);

                                    hazards.Insert(0, teaStalk);
                                    break;

                                case "TeabagHazard":
                                    TeabagHazard tBH = new TeabagHazard(this);
                                    tBH.setContent(sceneTextures[sceneTextures.Count - 1], sceneNormalMaps[sceneNormalMaps.Count - 1], sceneModels[sceneModels.Count - 1],
                                        sceneData.hazards[j].meshNames, sceneData.hazards[j].scale, sceneData.hazards[j].rotation, hazardParticleList[hazardParticleList.Count - 1], effect, sceneData.hazards[j].collisionSphereRadius, sceneData.hazards[j].damage);
                                    sceneTextures.RemoveAt(sceneTextures.Count - 1);
                                    sceneNormalMaps.RemoveAt(sceneNormalMaps.Count - 1);
                                    sceneModels.RemoveAt(sceneModels.Count - 1);
                                    hazardParticleList.RemoveAt(hazardParticleList.Count - 1);

                                    tBH.setParameters(sceneData.hazards[j].lifetime, sceneData.centreOfScene, sceneData.playRadius, effect, graphicsDevice, sceneData.hazards[j].soundNames[0], sceneData.hazards[j].soundNames[1]);

                                    hazards.Insert(0, tBH);
                                    break;


                                case "LemonSlice":
                                    LemonSlice lemonSlice = new LemonSlice(this);
                                    lemonSlice.setContent(sceneTextures[sceneTextures.Count - 1], sceneNormalMaps[sceneNormalMaps.Count - 1], sceneModels[sceneModels.Count - 1],
                                        sceneData.hazards[j].meshNames, sceneData.hazards[j].scale, sceneData.hazards[j].rotation, hazardParticleList[hazardParticleList.Count - 1], effect, sceneData.hazards[j].collisionSphereRadius, sceneData.hazards[j].damage);
                                    sceneTextures.RemoveAt(sceneTextures.Count - 1);
                                    sceneNormalMaps.RemoveAt(sceneNormalMaps.Count - 1);
                                    sceneModels.RemoveAt(sceneModels.Count - 1);
                                    hazardParticleList.RemoveAt(hazardParticleList.Count - 1);

                                    lemonSlice.setParameters(sceneData.hazards[j].lifetime, sceneData.centreOfScene, sceneData.playRadius, effect, graphicsDevice, sceneData.hazards[j].soundNames[0], sceneData.hazards[j].soundNames[1]);

                                    hazards.Insert(0, lemonSlice);
                                    break;
                                case "SpoonHazard":

                                    SpoonHazard spoon = new SpoonHazard(this);
                                    spoon.setContent(sceneTextures[sceneTextures.Count - 1], sceneNormalMaps[sceneNormalMaps.Count - 1], sceneModels[sceneModels.Count - 1],
                                        sceneData.hazards[j].meshNames, sceneData.hazards[j].scale, sceneData.hazards[j].rotation, hazardParticleList[hazardParticleList.Count - 1], effect, sceneData.hazards[j].collisionSphereRadius, sceneData.hazards[j].damage);
                                    sceneTextures.RemoveAt(sceneTextures.Count - 1);
                                    sceneNormalMaps.RemoveAt(sceneNormalMaps.Count - 1);
                                    sceneModels.RemoveAt(sceneModels.Count - 1);
                                    hazardParticleList.RemoveAt(hazardParticleList.Count - 1);

                                    spoon.setParameters(sceneData.hazards[j].lifetime, sceneData.centreOfScene, sceneData.playRadius, effect, graphicsDevice, sceneData.hazards[j].soundNames[0], sceneData.hazards[j].soundNames[1], sceneData.hazards[j].lifetimeRange);

                                    hazards.Insert(0, spoon);
                                    break;

                                default:
                                    Hazard hazard = new Hazard(this);
                                    hazard.setContent(sceneTextures[sceneTextures.Count - 1], sceneNormalMaps[sceneNormalMaps.Count - 1], sceneModels[sceneModels.Count - 1],
                                        sceneData.hazards[j].meshNames, sceneData.hazards[j].scale, sceneData.hazards[j].rotation, hazardParticleList[hazardParticleList.Count - 1], effect, sceneData.hazards[j].collisionSphereRadius, sceneData.hazards[j].damage);
                                    sceneTextures.RemoveAt(sceneTextures.Count - 1);
                                    sceneNormalMaps.RemoveAt(sceneNormalMaps.Count - 1);
                                    sceneModels.RemoveAt(sceneModels.Count - 1);
                                    hazardParticleList.RemoveAt(hazardParticleList.Count - 1);
                                    hazards.Insert(0, hazard);
                                    break;
                            }

                            // Sounds were appended hazard by hazard in forward order, so popping
                            // from the end while walking hazards and their names backward pairs
                            // each name with its own SoundEffect. With hazard sounds [a, b] and
                            // [c], the list is a, b, c: hazard 1 takes c, then hazard 0 takes b
                            // and then a.
                            for (int i = sceneData.hazards[j].soundNames.Count - 1; i >= 0; i--)
                            {
                               
                                soundManager.addSound(soundList[soundList.Count - 1], sceneData.hazards[j].soundNames[i]);
                                soundList.RemoveAt(soundList.Count - 1);
                            }

                            // hazards[0] is the hazard the switch just inserted.
                            collisionManager.addHazard(hazards[0]);

                        }
                        // The entry is copied out, flagged and written back, which updates the
                        // list element whether loadedData is a value type or a reference type.
                        loadedData tempLoadedData = loader.loadedItems[k];
                        tempLoadedData.dataRetrieved = true;
                        loader.loadedItems[k] = tempLoadedData;

                        // Each container mesh part gets its own clone of the effect, so parameters
                        // set per mesh while drawing don't affect other parts.
                        foreach (ModelMesh mesh in containerModel.Meshes)
                        {
                            foreach (ModelMeshPart meshPart in mesh.MeshParts)
                            {
                                meshPart.Effect = effect.Clone();
                            }
                        }
               


                        // By this point sceneModels holds only scenery, so the hazard and floating
                        // object models are not given new effects here.
                        for (int j = 0; j < sceneModels.Count; j++)
                        {
                            foreach (ModelMesh mesh in sceneModels[j].Meshes)
                            {
                                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                                {
                                    meshPart.Effect = effect.Clone();
                                }
                            }
                        }

                        // Set last, after every list is filled, because drawScene, drawContainer
                        // and setDrawScene all check it.
                        assetsLoaded = true;
                        
                    }
                }
                }
                

            }
            else
            {
                // Once loaded, hazards are updated before floating objects on each call, and both
                // get the caller's random generator.
                for (int i = 0; i < hazards.Count; i++)
                {

                    hazards[i].updateHazard(gameTime,rNG);
                }

                for (int i = 0; i < floatingObjects.Count; i++)
                {

                    floatingObjects[i].updateFloatingObject(gameTime, rNG);
                }
            }
        }

        /// <summary>
        /// Deactivates and then reactivates every hazard by calling stopHazards and then
        /// startHazards.
        /// </summary>
        public void resetHazards()
        {
            stopHazards();
            startHazards();
        }

    }
}
