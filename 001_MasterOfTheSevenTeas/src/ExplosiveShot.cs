/*
 * Drives a bonus projectile that tumbles and falls along its heading until it hits something,
 * leaves the arena or drops below the water, then turns into a short explosion.
 * setStartingAttributes picks a random spin, and updateWeapon moves and spins the shot each
 * update. The hit callbacks and checkShotOutOfBounds all go through explodeShot. That call freezes
 * the shot, widens its collision sphere and counts down three updates before flagging it for
 * destruction.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace MasterOfTheSevenTeas
{
    class ExplosiveShot : BonusWeapon
    {
        /// <summary>
        /// Once set, this stays true; it stops movement and keeps explodeShot from running twice.
        /// </summary>
        bool isExploding = false;
        int explosionCounter = 0;
        /// <summary>
        /// While exploding, the collision radius is sphereRadius times this value, and
        /// weaponHitSurface receives it too.
        /// </summary>
        public int boundingSphereMultiplier = 5;
        /// <summary>
        /// Radians added to rotation each update. Y is always zero, so the shot only tumbles about
        /// X and Z.
        /// </summary>
        Vector3 rotationChange;

        public ExplosiveShot(WeaponManager weaponManagerIn) : base(weaponManagerIn)
        {

        }

        public override void setStartingAttributes(Vector3 startingPosition, float headingIn, float dropOffRateIn, int damageIn, float speedIn, float rateOfFireIn, float startingDropOffRate)
        {
            base.setStartingAttributes(startingPosition, headingIn, dropOffRateIn, damageIn, speedIn, rateOfFireIn, startingDropOffRate);
            // Next(100, 175) returns 100 to 174, so each spin rate lies between 0.2 and 0.348
            // radians per update, e.g. 150 / 500 = 0.3.
            float deltaX = (float)weaponManager.rNG.Next(100, 175) / 500;
            float deltaZ = (float)weaponManager.rNG.Next(100, 175) / 500;
            
            // Next(0, 2) returns 0 or 1, giving an even chance of flipping each axis's spin
            // direction.
            int temp = weaponManager.rNG.Next(0, 2);

            if (temp == 1)
            {
                deltaX *= -1;
            }

            temp = weaponManager.rNG.Next(0, 2);

            if (temp == 1)
            {
                deltaZ *= -1;
            }

            rotationChange = new Vector3(deltaX, 0, deltaZ);
        }

        public override void drawWeapon(Matrix projectionMatrix, Matrix viewMatrix, Plane clipPlane, bool useClipPlane, string technique, Texture2D shadowMap, Vector3 cameraPosition, Effect effectIn, GraphicsDevice deviceIn)
        {
            // Scale is applied first, then rotation about X, Y and Z in that order, then
            // translation, so the model spins about its own origin before being placed.
            Matrix worldMatrix = Matrix.CreateScale(scale) * Matrix.CreateRotationX(rotation.X) * Matrix.CreateRotationY(rotation.Y) * Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateTranslation(position);
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect currentEffect in mesh.Effects) // effect
                {
                    currentEffect.CurrentTechnique = currentEffect.Techniques[technique];
                    currentEffect.Parameters["xWorld"].SetValue(transforms[mesh.ParentBone.Index] * worldMatrix);
                    currentEffect.Parameters["xView"].SetValue(viewMatrix);
                    currentEffect.Parameters["xProjection"].SetValue(projectionMatrix);
                    // A mesh whose name is not in meshNames keeps whatever texture and normal map
                    // its effect last held.
                    for (int i = 0; i < meshNames.Count; i++)
                    {
                        if (mesh.Name == meshNames[i])
                        {
                            currentEffect.Parameters["xTexture"].SetValue(textures[i]);
                            currentEffect.Parameters["xNormalMap"].SetValue(normalMaps[i]);
                        }
                    }

                    if (useClipPlane)
                    {
                        currentEffect.Parameters["xClipPlane0"].SetValue(new Vector4(clipPlane.Normal, clipPlane.D));
                    }

                    currentEffect.Parameters["xEnableLighting"].SetValue(true);
                    currentEffect.Parameters["xLightDirection"].SetValue(weaponManager.ship.currentScene.sceneData.lightDirection);
                    currentEffect.Parameters["xAmbient"].SetValue(weaponManager.ship.currentScene.sceneData.ambientLight);
                    currentEffect.Parameters["xLightPos"].SetValue(weaponManager.ship.currentScene.sceneData.lightPosition);
                    currentEffect.Parameters["xSMapLightsViewProjection"].SetValue(weaponManager.ship.currentScene.lightsViewProjection);
                    currentEffect.Parameters["xShadowMap"].SetValue(shadowMap);
                }
                mesh.Draw();
            }
        }

        public override void updateWeapon(GameTime gameTimeIn)
        {
            base.updateWeapon(gameTimeIn);

            // A negative firedLifetime is not advanced, so the drop-off below stays frozen at that
            // value.
            if (firedLifetime >= 0)
            {
                firedLifetime++;
            }
            if (!isExploding)
            {
                float xChange = speed * (float)Math.Cos(heading);
                float zChange = -1.0f * speed * (float)Math.Sin(heading);
                // The fall speed grows with the square of the shot's age: at firedLifetime 10 it
                // gains dropOffRate * 100 / 1000 = 0.1 * dropOffRate this update. The total is
                // added to Y, so the arc steepens over time.
                currentDropOfRate += dropOffRate * ((float)Math.Pow(firedLifetime, 2.0) / 1000.0f);

                position += new Vector3(xChange, currentDropOfRate, zChange);
                rotation += rotationChange;

                collisionSphere = new BoundingSphere(position, sphereRadius);
            }
            else
            {
                // An exploding shot stays in place with a sphere five times wider by default, so
                // nearby ships can be caught during the countdown.
                collisionSphere = new BoundingSphere(position, sphereRadius * boundingSphereMultiplier);

                if (!destroy)
                {
                    // explodeShot starts this at 3, so destroy is set on the third update after
                    // the explosion begins.
                    explosionCounter--;

                    if (explosionCounter == 0)
                    {
                        destroy = true;
                    }
                }
            }
        }

        public override void hitTarget(Ship targetHit, int shotIndex)
        {
            if (!isExploding)
            {
                explodeShot();
            }
        }

        public override void hitNonDamageableTarget()
        {
            if (!isExploding)
            {
                explodeShot();
            }
        }

        private void explodeShot()
        {
            isExploding = true;
            explosionCounter = 3;
            weaponManager.playLargeExplosionSound();

            // The explosion sprite is placed where the shot was when it exploded; the shot does
            // not move after this.
            weaponManager.addAnimatedPointSpriteEffect(position, "Explosion", 20.0f);
        }

        public override void checkShotOutOfBounds(ref Vector3 centrePoint, ref float maxRadius)
        {
            float shotXDiff = Math.Abs(position.X - centrePoint.X);
            float shotZDiff = Math.Abs(position.Z - centrePoint.Z);

            // Squared distances are compared in the XZ plane only, so height plays no part in
            // leaving the arena.
            if ((Math.Pow(shotXDiff, 2) + Math.Pow(shotZDiff, 2)) > Math.Pow(maxRadius, 2) && !isExploding)
            {
                explodeShot();
                weaponManager.playWeaponHitCupSound();
            }

            // Once below zero the shot stops moving, so weaponHitSurface is called on every check
            // until the shot is destroyed, while the explosion and water sound happen only once.
            if (position.Y < 0.0f)
            {
                if (!isExploding)
                {
                    explodeShot();
                    weaponManager.playWeaponHitWaterSound();
                }

                weaponManager.weaponHitSurface(position, boundingSphereMultiplier);
            }
        }
    }
}
