/*
 * Holds a model placed on the water, moves it, keeps its collision sphere and draws it with a
 * shared shader. setContent must run before any draw, since drawing reads the model and the
 * mesh-name, texture and normal-map lists it stores. setCurrentScene must also run before drawing,
 * which reads lighting from the scene, while setStatus and setBobParameters switch on the
 * per-frame behaviour. Each update may step the bobbing motion, which changes position.Y and
 * heightMultiplier, and then passes that position and multiplier to the SurfaceManager so the
 * water surface reacts. The update, positioning and draw methods are virtual, and PickUp extends
 * the update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace MasterOfTheSevenTeas
{
    public class FloatingObject
    {
        #region Class fields

        public Vector3 position;

        public Vector3 scale;
        /// <summary>
        /// Angles in radians about X, Y and Z, applied in that order when the world matrix is
        /// built.
        /// </summary>
        public Vector3 rotation;

        /// <summary>
        /// Parallel to meshNames: textures[i] is used for the mesh whose name equals meshNames[i],
        /// and normalMaps follows the same indexing.
        /// </summary>
        protected List<Texture2D> textures;
        protected Model model;

        protected List<Texture2D> normalMaps;

        public bool doDraw;
        public bool contentLoaded;
        public bool active;

        protected List<string> meshNames;

        public bool doBob;
        float floatHeight;
        float bobStep;
        /// <summary>
        /// True while moving down, false while moving up; it starts false, so bobbing first rises.
        /// </summary>
        bool bobDirection;
        float surfaceDeflection;
        float heightMultiplier;
        /// <summary>
        /// Update calls left before the next bob step; starting at 5 puts the first step on the
        /// sixth call, after which a step comes every fifth call.
        /// </summary>
        int bobCounter = 5;

        /// <summary>
        /// Sent to the shader as xAlpha on every draw.
        /// </summary>
        public float objectAlpha = 1;

        public bool surfaceInteract;
        float impactRadius;

        public bool isXZStatic;

        public SurfaceManager surfaceManager;

        public Scene currentScene;

        #endregion

        #region Collision fields

        /// <summary>Bounding sphere used for collision detection</summary>
        protected BoundingSphere collisionSphere;

        /// <summary>Represents the spheres radius for the bounding sphere</summary>
        public float sphereRadius;

        #endregion


        /// <summary>
        /// Only the surface manager is set here; content, scene, bob parameters and status come
        /// from the later setter calls.
        /// </summary>
        public FloatingObject(SurfaceManager surfaceManagerIn)
        {
            surfaceManager = surfaceManagerIn;
        }

        #region Content

        /// <summary>Called once content has been loaded to initialise content for this object.</summary>
        /// <param name="texturesIn">Texture2D the FloatingObject will draw with.</param>
        /// <param name="normalMapsIn">Associated normal map(s).</param>
        /// <param name="modelIn">The Model representation of the object.</param>
        /// <param name="meshNamesIn">List of mesh names, order must match the order they apear in modelIn.Meshes.</param>
        /// <param name="scaleIn">Vector3, initial scale. Individual model representations will be scaled in x, y and z using this vector.</param>
        /// <param name="rotationIn">Vector3, initial rotation. Individual model representations will be rotated about X, Y and Z using this vector.</param>
        /// <param name="startPositionIn">Vector3, initial position.</param>
        /// <param name="effectIn">Effect cloned onto every mesh part.</param> 
        public virtual void setContent(List<Texture2D> texturesIn, List<Texture2D> normalMapsIn, Model modelIn, List<string> meshNamesIn,
            Vector3 scaleIn, Vector3 rotationIn, Vector3 startPositionIn, Effect effectIn, float sphereRadiusIn)
        {
            textures = texturesIn;
            model = modelIn;
            normalMaps = normalMapsIn;
            meshNames = meshNamesIn;

            scale = scaleIn;
            rotation = rotationIn;

            contentLoaded = true;

            position = startPositionIn;

            // Each mesh part gets its own clone, so this object's parameter values are kept apart
            // from effectIn and from any other object set up with the same effect.
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                {
                    meshPart.Effect = effectIn.Clone();
                }
            }

            sphereRadius = sphereRadiusIn;

            // The sphere is built from the start position; later moves must go through
            // setPosition, or a subclass rebuild, for it to follow.
            collisionSphere = new BoundingSphere(position, sphereRadius);
        }

        public void setCurrentScene(Scene currentSceneIn)
        {
            currentScene = currentSceneIn;
        }

        public void setBobParameters(float floatHeightIn, float bobStepIn, float surfaceDeflectionIn, float impactRadiusIn)
        {
            floatHeight = floatHeightIn;
            bobStep = bobStepIn;
            surfaceDeflection = surfaceDeflectionIn;
            impactRadius = impactRadiusIn;
        }

        public void setStatus(bool doDrawIn, bool doBobIn, bool surfaceInteractIn)
        {
            doDraw = doDrawIn;
            doBob = doBobIn;
            surfaceInteract = surfaceInteractIn;
        }

        #endregion

        #region Update

        /// <summary>Update method.</summary>
        /// <param name="gameTime">GameTime.</param>
        public virtual void updateFloatingObject(GameTime gameTime, Random rNG)
        {
            // Bobbing runs first so the surface interaction uses this frame's position and
            // heightMultiplier.
            if (doBob)
            {
                bobObject();
            }
            if (surfaceInteract)
            {
                // heightMultiplier is only recomputed by bob steps, so with doBob off the last
                // computed value, or 0 before any step, is passed.
                surfaceManager.addSurfaceInteraction(impactRadius, position, heightMultiplier);
            }
        }

        public virtual void setPosition(Vector3 positionIn)
        {
            position = positionIn;
            // BoundingSphere is a value type, so it is rebuilt whenever the position changes.
            collisionSphere = new BoundingSphere(position, sphereRadius);
        }

        /// <summary>
        /// A component of maintain that is exactly 0 lets that axis take the new angle; any other
        /// value keeps the current one. For example maintain (1, 0, 0) keeps rotation.X and copies
        /// Y and Z from rotationIn.
        /// </summary>
        public virtual void setRotation(Vector3 rotationIn, Vector3 maintain)
        {
            if (maintain.X == 0)
            {
                rotation.X = rotationIn.X;
            }
            if (maintain.Y == 0)
            {
                rotation.Y = rotationIn.Y;
            }
            if (maintain.Z == 0)
            {
                rotation.Z = rotationIn.Z;
            }
        }

        #endregion

        #region Draw

        /// <summary>Draw method.</summary>
        /// <param name="device">Graphics device passed in from Game1.</param>
        /// <param name="projectionMatrix">Current projection matrix.</param>
        /// <param name="viewMatrix">Current view matrix.</param>
        /// <param name="clipPlane">Plane use for mirroring, etc.</param>
        /// <param name="useClipPlane">bool.</param>
        /// <param name="technique">Technique requested.</param>
        /// <param name="shadowMap">Shadow map Texture2D.</param>
        public virtual void drawFloatingObject(GraphicsDevice device, Matrix projectionMatrix, Matrix viewMatrix, Plane clipPlane, bool useClipPlane, string technique, Texture2D shadowMap, Vector3 cameraPosition)
        {
            if (doDraw)
            {
                device.BlendState = BlendState.NonPremultiplied;
                // XNA multiplies row vectors, so the model is scaled first, then rotated about X,
                // Y and Z in turn, then moved to position.
                Matrix worldMatrix = Matrix.CreateScale(scale) * Matrix.CreateRotationX(rotation.X) * Matrix.CreateRotationY(rotation.Y) * Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateTranslation(position);

                Matrix[] modelTransforms = new Matrix[model.Bones.Count];
                // Absolute bone transforms place each mesh relative to the model root, and each is
                // combined with the world matrix per mesh below.
                model.CopyAbsoluteBoneTransformsTo(modelTransforms);

                foreach (ModelMesh mesh in model.Meshes)
                {
                    foreach (Effect currentEffect in mesh.Effects)
                    {
                        // The technique is chosen by name on every draw, so the same effects serve
                        // whichever technique the caller passes.
                        currentEffect.CurrentTechnique = currentEffect.Techniques[technique];
                        currentEffect.Parameters["xWorld"].SetValue(modelTransforms[mesh.ParentBone.Index] * worldMatrix);
                        currentEffect.Parameters["xView"].SetValue(viewMatrix);
                        currentEffect.Parameters["xProjection"].SetValue(projectionMatrix);
                        currentEffect.Parameters["xAlpha"].SetValue(objectAlpha);

                        // The texture pair comes from the meshNames index matching this mesh's
                        // name; if no name matches, xTexture and xNormalMap keep whatever this
                        // effect last held.
                        for (int i = 0; i < meshNames.Count; i++)
                        {
                            if (mesh.Name == meshNames[i])
                            {
                                currentEffect.Parameters["xTexture"].SetValue(textures[i]);
                                currentEffect.Parameters["xNormalMap"].SetValue(normalMaps[i]);
                            }
                        }
                        // Without useClipPlane, xClipPlane0 keeps its previous value rather than
                        // being cleared.
                        if (useClipPlane)
                        {
                            currentEffect.Parameters["xClipPlane0"].SetValue(new Vector4(clipPlane.Normal, clipPlane.D));
                        }
                        currentEffect.Parameters["xEnableLighting"].SetValue(true);
                        currentEffect.Parameters["xLightDirection"].SetValue(currentScene.sceneData.lightDirection);
                        currentEffect.Parameters["xAmbient"].SetValue(currentScene.sceneData.ambientLight);
                        currentEffect.Parameters["xLightPos"].SetValue(currentScene.sceneData.lightPosition);
                        currentEffect.Parameters["xSMapLightsViewProjection"].SetValue(currentScene.lightsViewProjection);
                        currentEffect.Parameters["xShadowMap"].SetValue(shadowMap);
                    }
                    mesh.Draw();
                }
                // The blend state goes back to opaque so later draws don't inherit this object's
                // blending.
                device.BlendState = BlendState.Opaque;
            }
        }

        #endregion

        /// <summary>
        /// Moves position.Y by bobStep on every fifth call and turns around once it passes
        /// floatHeight plus or minus five steps. With floatHeight 0 and bobStep 0.1 the object
        /// rises until Y exceeds 0.5, then sinks until Y falls below -0.5, and repeats.
        /// </summary>
        void bobObject()
        {
            if (bobCounter == 0)
            {
                if (bobDirection)
                {
                    position.Y -= bobStep;

                    if (position.Y < (floatHeight - (5 * bobStep)))
                    {
                        bobDirection = false;
                    }
                }
                else
                {
                    position.Y += bobStep;

                    if (position.Y > (floatHeight + (5 * bobStep)))
                    {
                        bobDirection = true;
                    }
                }

                bobCounter = 5;

                // For example Y 0.5, floatHeight 0 and surfaceDeflection 1 give 0.3 × (0.5 + 1) =
                // 0.45.
                heightMultiplier = 0.3f * (System.Math.Abs(position.Y + floatHeight) + surfaceDeflection);
            }

            bobCounter--;
        }

        /// <summary>Returns the current BoundingSphere for this FloatingObject.</summary>
        /// <returns>BoundingSphere.</returns>
        public BoundingSphere getCollisionSphere()
        {
            return collisionSphere;
        }

        /// <summary>
        /// Does nothing here; an overriding type supplies any response to weapon damage or to
        /// object collisions.
        /// </summary>
        public virtual void hitByWeapon(int weaponDamage)
        {

        }

        public virtual void collisionWithObject(float newHeading, float newMagnitude)
        {

        }
    }
}
