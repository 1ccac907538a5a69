/*
 * Fires a spread of eight shots from one launch point, each with a slightly randomised heading and
 * drop rate, and moves, draws, collides and removes them one at a time. Per-shot state sits in
 * five parallel lists that share one index, and each removal takes the same index out of all five.
 * updateWeapon moves the live shots and drops the flagged ones. checkShotOutOfBounds and hitTarget
 * flag shots, and the weapon sets destroy once its last shot is gone.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MasterOfTheSevenTeas
{
    public class GrapeShot : BonusWeapon
    {

        List<Vector3> shotPositions;
        List<float> shotHeadings;
        List<float> shotCurrentDropOffs; // Needed to fake gravity

        List<bool> shotDestroy;
        List<BoundingSphere> collisionSpheres;

        public Random rNG;

        /// <summary>
        /// rNG is stored before Initialise so the random source is ready by the time shots are
        /// created.
        /// </summary>
        public GrapeShot(WeaponManager weaponManagerIn, Random rNGIn) : base(weaponManagerIn)
        {
            rNG = rNGIn;
            Initialise(weaponManagerIn);
        }

        public override void setStartingAttributes(Vector3 startingPosition, float headingIn, float dropOffRateIn, int damageIn, float speedIn, float rateOfFireIn, float startingDropOffRate)
        {

            // Get angle randomely variationed up and down to represent the grape shot spread

            base.setStartingAttributes(startingPosition, headingIn, dropOffRateIn, damageIn, speedIn, rateOfFireIn, startingDropOffRate);


            // Starting from empty lists is assumed, since shotPositions[i] below must be the shot
            // just added in this iteration.
            for (int i = 0; i < 8; i++)
            {
                shotPositions.Add(startingPosition);

                // The heading is scaled by 10000 to pick a random integer, giving a spread of up
                // to 0.0872 radians either side. With heading 1.0 the range is Next(9128, 10872) /
                // 10000, that is 0.9128 to 1.0871, because the upper bound of Next is exclusive.
                float angle = rNG.Next((int)(headingIn * 10000f) - 872, (int)(headingIn * 10000f) + 872) / 10000f;

                // Results that land past 2π or below zero are folded back into that range.
                if (angle > MathHelper.TwoPi)
                {
                    angle -= MathHelper.TwoPi;
                }

                if (angle < 0)
                {
                    angle += MathHelper.TwoPi;
                }

                shotHeadings.Add(angle);


                // The starting drop-off varies by up to 0.02 either side: with 0.5 it becomes
                // Next(480, 520) / 1000, between 0.48 and 0.519.
                float shotDropOff = rNG.Next((int)(startingDropOffRate * 1000f - 20), (int)(startingDropOffRate * 1000f + 20)) / 1000f; 
                shotCurrentDropOffs.Add(shotDropOff);
                shotDestroy.Add(false);

                collisionSpheres.Add(new BoundingSphere(shotPositions[i], sphereRadius));
            }



        }

        protected override void Initialise(WeaponManager weaponManagerIn)
        {
            base.Initialise(weaponManagerIn);
            shotPositions = new List<Vector3>();
            shotHeadings = new List<float>();
            shotCurrentDropOffs = new List<float>();
            shotDestroy = new List<bool>();
            collisionSpheres = new List<BoundingSphere>();
        }


        // Get the bounding sphere around the cannon ball
        public override BoundingSphere[] getBoundingSpheres()
        {
            // The spheres are copied into a new array, and each array index is the shot index that
            // hitTarget expects, as long as no shot has been removed since the copy was made.
            BoundingSphere[] newSpheres = new BoundingSphere[collisionSpheres.Count];

            for (int i = 0; i < collisionSpheres.Count; i++)
            {
                newSpheres[i] = collisionSpheres[i];
            }

            return newSpheres;
        }

        // Draw calls for the cannon ball model
        public override void drawWeapon(Matrix projectionMatrix, Matrix viewMatrix, Plane clipPlane, bool useClipPlane, string technique, Texture2D shadowMap, Vector3 cameraPosition, Effect effectIn, GraphicsDevice deviceIn)
        {
            for (int i = 0; i < shotPositions.Count; i++)
            {
                // One model is drawn once per shot, with the same scale and rotation and only the
                // translation changed.
                Matrix worldMatrix = Matrix.CreateScale(scale) * Matrix.CreateRotationX(rotation.X) * Matrix.CreateRotationY(rotation.Y) *
                Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateTranslation(shotPositions[i]);

                Matrix[] transforms = new Matrix[model.Bones.Count];
                model.CopyAbsoluteBoneTransformsTo(transforms);

                foreach (ModelMesh mesh in model.Meshes)
                {
                    foreach (Effect effect in mesh.Effects)
                    {
                        effect.CurrentTechnique = effect.Techniques[technique];
                        effect.Parameters["xWorld"].SetValue(transforms[mesh.ParentBone.Index] * worldMatrix);
                        effect.Parameters["xView"].SetValue(viewMatrix);
                        effect.Parameters["xProjection"].SetValue(projectionMatrix);

                        // A mesh takes its texture and normal map from the meshNames entry with
                        // the same name; a mesh with no match keeps whatever the effect already
                        // held.
                        for (int j = 0; j < meshNames.Count; j++)
                        {
                            if (mesh.Name == meshNames[j])
                            {
                                effect.Parameters["xTexture"].SetValue(textures[j]);
                                effect.Parameters["xNormalMap"].SetValue(normalMaps[j]);
                            }
                        }

                        // xClipPlane0 is only set when asked for, so otherwise the effect keeps
                        // its last value.
                        if (useClipPlane)
                        {
                            effect.Parameters["xClipPlane0"].SetValue(new Vector4(clipPlane.Normal, clipPlane.D));
                        }

                        effect.Parameters["xEnableLighting"].SetValue(true);
                        effect.Parameters["xLightDirection"].SetValue(weaponManager.ship.currentScene.sceneData.lightDirection);
                        effect.Parameters["xAmbient"].SetValue(weaponManager.ship.currentScene.sceneData.ambientLight);
                        effect.Parameters["xLightPos"].SetValue(weaponManager.ship.currentScene.sceneData.lightPosition);
                        effect.Parameters["xSMapLightsViewProjection"].SetValue(weaponManager.ship.currentScene.lightsViewProjection);
                        effect.Parameters["xShadowMap"].SetValue(shadowMap);
                        

                    }

                    mesh.Draw();
                }
            }

        }

        public override void updateWeapon(GameTime gameTimeIn)
        {
            base.updateWeapon(gameTimeIn);

            // firedLifetime counts updates since firing, shared by all shots; a negative value
            // stops it from counting.
            if (firedLifetime >= 0)
            {
                firedLifetime++;
            }

            for (int i = 0; i < shotPositions.Count; i++)
            {
                if (!shotDestroy[i])
                {
                    // Heading 0 moves along +X and heading π/2 along -Z, at the same speed for
                    // every shot.
                    float x = speed * (float)Math.Cos(shotHeadings[i]);
                    float z = -1.0f * speed * (float)Math.Sin(shotHeadings[i]);

                    // The vertical step grows with the square of the lifetime: at firedLifetime
                    // 10, dropOffRate * 100 / 1000, that is a tenth of dropOffRate, is added to
                    // the shot's vertical step before the move.
                    shotCurrentDropOffs[i] += dropOffRate * ((float)Math.Pow(firedLifetime, 2) / 1000);


                    shotPositions[i] += new Vector3(x, shotCurrentDropOffs[i], z);

                    collisionSpheres[i] = new BoundingSphere(shotPositions[i], sphereRadius);
                }
                else
                {
                    // Flagged shots are removed from all five lists together, and i is stepped
                    // back so the shot that moves into this index is still checked.
                    shotDestroy.RemoveAt(i);
                    shotHeadings.RemoveAt(i);
                    shotPositions.RemoveAt(i);
                    shotCurrentDropOffs.RemoveAt(i);
                    collisionSpheres.RemoveAt(i);
                    i--;
                }
            }

            if (shotDestroy.Count == 0)
            {
                destroy = true;
            }
        }

        /// <summary>
        /// Only X and Z count towards the distance limit; the comparison uses squares, so no square
        /// root is taken.
        /// </summary>
        public override void checkShotOutOfBounds(ref Vector3 centrePoint, ref float maxRadius)
        {
            for (int i = 0; i < shotPositions.Count; i++)
            {
                // If position greater than maximum radius squared away from given centre point
                float distanceX = Math.Abs(shotPositions[i].X - centrePoint.X);
                float distanceZ = Math.Abs(shotPositions[i].Z - centrePoint.Z);

                

                if ((Math.Pow(distanceX, 2) + Math.Pow(distanceZ, 2)) > Math.Pow(maxRadius, 2))
                {
                    shotDestroy[i] = true;
                    weaponManager.playWeaponHitCupSound();
                }

                // This check runs even if the shot was just flagged above, so one shot can trigger
                // both sounds in the same call.
                if (shotPositions[i].Y < 0)
                {
                    shotDestroy[i] = true;
                    weaponManager.playWeaponHitWaterSound();
                    weaponManager.weaponHitSurface(shotPositions[i], 1.0f);
                }
            }

            // Removing the flagged shots here shifts the later indices, so sphere arrays taken
            // before this call no longer match hitTarget indices.
            for (int i = 0; i < shotDestroy.Count; i++)
            {
                if (shotDestroy[i])
                {
                    shotDestroy.RemoveAt(i);
                    shotHeadings.RemoveAt(i);
                    shotPositions.RemoveAt(i);
                    shotCurrentDropOffs.RemoveAt(i);
                    collisionSpheres.RemoveAt(i);
                    i--;
                }
            }

            if (shotDestroy.Count == 0)
            {
                destroy = true;
            }

        }



        public override void hitTarget(Ship targetHit, int shotIndex)
        {
            // Only flags the shot; it is removed at the next updateWeapon or checkShotOutOfBounds.
            shotDestroy[shotIndex] = true;
        }

    }
}
