/*
 * Moves and draws a normal cannon ball. Each update, updateWeapon runs the base update, ages the
 * shot, adds a growing downward pull to its vertical rate, steps it along its heading, then
 * rebuilds its collision sphere. drawWeapon builds a world matrix and passes it to the static
 * drawShotModel, which chain shot shares. drawShotModel sets each mesh effect's transforms,
 * textures, clip plane and the scene's light and shadow data before drawing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MasterOfTheSevenTeas
{
    /// <summary>
    /// The normal cannon ball: it flies along its heading, drops faster the longer it flies, and
    /// is destroyed on a hit, past the rim of the cup or in the water.
    /// </summary>
    class Cannon : Weapon
    {
        public Cannon(WeaponManager weaponManagerIn) : base(weaponManagerIn)
        {

        }

        public override void drawWeapon(Matrix projectionMatrix, Matrix viewMatrix, Plane clipPlane, bool useClipPlane, string technique, Texture2D shadowMap, Vector3 cameraPosition, Effect effectIn, GraphicsDevice deviceIn)
        {
            // Scale comes first, then rotations about X, Y and Z in that order, then translation,
            // so the ball turns about its own centre before it is placed at position.
            Matrix worldMatrix = Matrix.CreateScale(scale) * Matrix.CreateRotationX(rotation.X) * Matrix.CreateRotationY(rotation.Y) * Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateTranslation(position);
            drawShotModel(model, meshNames, textures, normalMaps, worldMatrix, projectionMatrix, viewMatrix, clipPlane, useClipPlane, technique, shadowMap, weaponManager.ship.currentScene);
        }

        /// <summary>
        /// Draws one shot model lit by the scene's light; chain shot draws through it too.
        /// </summary>
        public static void drawShotModel(Model model, List<string> meshNames, List<Texture2D> textures, List<Texture2D> normalMaps, Matrix worldMatrix, Matrix projectionMatrix, Matrix viewMatrix, Plane clipPlane, bool useClipPlane, string technique, Texture2D shadowMap, Scene scene)
        {
            Matrix[] transforms = new Matrix[model.Bones.Count];
            // Absolute bone transforms place each mesh relative to the model root, and each one is
            // applied before the world matrix.
            model.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect currentEffect in mesh.Effects)
                {
                    currentEffect.CurrentTechnique = currentEffect.Techniques[technique];
                    currentEffect.Parameters["xWorld"].SetValue(transforms[mesh.ParentBone.Index] * worldMatrix);
                    currentEffect.Parameters["xView"].SetValue(viewMatrix);
                    currentEffect.Parameters["xProjection"].SetValue(projectionMatrix);
                    // Textures and normal maps are matched to meshes by name through parallel
                    // lists, so meshNames, textures and normalMaps must share indices; a mesh
                    // whose name is absent keeps whatever textures its effect last held.
                    for (int i = 0; i < meshNames.Count; i++)
                    {
                        if (mesh.Name == meshNames[i])
                        {
                            currentEffect.Parameters["xTexture"].SetValue(textures[i]);
                            currentEffect.Parameters["xNormalMap"].SetValue(normalMaps[i]);
                        }
                    }

                    // When useClipPlane is false the clip plane parameter is not written and keeps
                    // its previous value.
                    if (useClipPlane)
                    {
                        currentEffect.Parameters["xClipPlane0"].SetValue(new Vector4(clipPlane.Normal, clipPlane.D));
                    }

                    currentEffect.Parameters["xEnableLighting"].SetValue(true);
                    currentEffect.Parameters["xLightDirection"].SetValue(scene.sceneData.lightDirection);
                    currentEffect.Parameters["xAmbient"].SetValue(scene.sceneData.ambientLight);
                    currentEffect.Parameters["xLightPos"].SetValue(scene.sceneData.lightPosition);
                    currentEffect.Parameters["xSMapLightsViewProjection"].SetValue(scene.lightsViewProjection);
                    currentEffect.Parameters["xShadowMap"].SetValue(shadowMap);
                }
                mesh.Draw();
            }
        }

        public override void updateWeapon(GameTime gameTimeIn)
        {
            base.updateWeapon(gameTimeIn);

            if (firedLifetime >= 0)
            {
                firedLifetime++;
            }
            // The starting drop rate is the cannon elevation, the ball's first upward speed;
            // dropOffRate (negative) pulls it down harder with the square of the frames alive.
            currentDropOfRate += dropOffRate * ((float)Math.Pow(firedLifetime, 2.0) / 1000.0f);

            // Heading 0 moves along +X. Heading pi/2 with speed 1 gives xChange 0 and zChange -1,
            // so screen up is minus world Z.
            float xChange = speed * (float)Math.Cos(heading);
            float zChange = -1.0f * speed * (float)Math.Sin(heading);
            // With dropOffRate -0.1 at firedLifetime 10, the rate falls by 0.01 this update. The
            // drop accumulates in the rate, so the fall speeds up over time.
            position += new Vector3(xChange, currentDropOfRate, zChange);

            // The sphere is rebuilt after the move so this update's hit tests use the new
            // position.
            collisionSphere = new BoundingSphere(position, sphereRadius);
        }
    }
}
