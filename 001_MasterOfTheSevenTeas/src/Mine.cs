using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    /// <summary>
    /// Floating mine that bobs around floatHeight. It hits every ship only after safeTime updates,
    /// and on contact or when out of bounds it expands its collision sphere for a few updates.
    /// </summary>
    class Mine: SpecialWeapon
    {
        int bobCounter; // Counter for frequency of bob
        float bobStep = 0.2f; // How high to bob the object on each step
        bool bobDirection; // Bool that determines which direction to bob
        int safeTime = 90; // Time that the mine takes before it's "armed"
        float floatHeight = -3; // Height at which to bob the mine
        public int boundingSphereMultiplier = 10; // Multiple of sphere radius for when the mine explodes
        int explosionCounter; // Counter for how long the explosion lasts
        bool isExploding; // Bool for whether it's exploding
        /// <summary>
        /// Scales the surface interaction by how far the mine is bobbing. It is recomputed once
        /// every 5 updates in bobObject.
        /// </summary>
        float heightMultiplier; // Height of interaction - changes depending

        /*
         * 
         * Function: Constructor
         * 
         * Purpose: A new instance of class
         * 
         */

        public Mine(WeaponManager weaponManagerIn)
            :base(weaponManagerIn)
        {

        }

        public override void checkShotOutOfBounds(ref Vector3 centrePoint, ref float maxRadius)
        {
            //explode the mine when it is out of bounds
            //check if shot is in bounds
            float xDifferential = Math.Abs(position.X - centrePoint.X);
            float zDifferential = Math.Abs(position.Z - centrePoint.Z);
            // Squared XZ distance against maxRadius. The isExploding check below stops the sound
            // and particle effect repeating on every later update.
            if (Math.Pow(xDifferential, 2) + Math.Pow(zDifferential, 2) > Math.Pow(maxRadius, 2))
            {
                //destroy the shot
                if (!isExploding)
                {
                    explodeShot();
                    weaponManager.playWeaponHitCupSound();
                }
            }
        }

        /*
         * 
         * Function: updateWeapon
         * 
         * Purpose: Updates the weapon
         * 
         * Parameters: Game timer
         * 
         */
        public override void updateWeapon(GameTime gameTimeIn)
        {
            base.updateWeapon(gameTimeIn);

            if (isExploding)
            {
                //do stuff for exploding
                //update collision sphere
                collisionSphere.Center = position;
                // The sphere grows only while exploding. For example, radius 2 and multiplier 10
                // give a blast radius of 20.
                collisionSphere.Radius = sphereRadius * boundingSphereMultiplier;

                //check if destroy
                if(!destroy)
                {
                    //check lifetime
                    explosionCounter--;
                    // Counts 3 down to 0, so the blast sphere exists for 3 updates before destroy
                    // is set.
                    if (explosionCounter == 0)
                    {
                        //destroy object
                        destroy = true;
                    }
                }

                //add surface interaction based on collision sphere
                weaponManager.ship.surfaceManager.addSurfaceInteraction(sphereRadius * boundingSphereMultiplier, position, heightMultiplier);
            }
            else
            {
                //need a bobbing action
                bobObject();

                //add a surface interaction
                weaponManager.ship.surfaceManager.addSurfaceInteraction(sphereRadius, position, heightMultiplier);
            }

            //check if shot is now able to hit all
            if(!hitAll && firedLifetime > safeTime)
            {
                hitAll = true;
            }

            //increment timer
            if (firedLifetime >= 0)
            {
                firedLifetime++;
            }
            
        }

        /*
         * 
         * Function: hitTarget
         * 
         * Purpose: Explodes the mine
         * 
         * Parameters: Target hit and shot index
         * 
         */
        public override void hitTarget(Ship targetHit, int shotIndex)
        {
            // Further contacts during the blast do not restart the counter.
            if (!isExploding)
            {
                explodeShot();
            }
        }

        /*
         * 
         * Function: hitNonDamageableTarget
         * 
         * Purpose: Hit something that is not damageable
         * 
         */
        public override void hitNonDamageableTarget()
        {
            //check if not already exploding
            if (!isExploding)
            {
                explodeShot();
            }
        }

        /*
         * 
         * Function: explodeShot
         * 
         * Purpose: Add large particle explosion to replace mine and increase collision sphere
         * 
         */
        private void explodeShot()
        {
            //cause a big explosion
            isExploding = true;
            // Must be above 0. The update counts down and checks for exactly 0.
            explosionCounter = 3;
            weaponManager.playLargeExplosionSound();

            //add particle effect for explosion
            weaponManager.addAnimatedPointSpriteEffect(position + new Vector3(0,5,0), "Explosion", 40.0f);
        }

        /*
         * 
         * Function: drawWeapon
         * 
         * Purpose: Draws the weapon
         * 
         */
        public override void drawWeapon(Matrix projectionMatrix, Matrix viewMatrix, Plane clipPlane, bool useClipPlane, string technique, Texture2D shadowMap, Vector3 cameraPosition, Effect effectIn, GraphicsDevice deviceIn)
        {
            Matrix worldMatrix = Matrix.CreateScale(scale) * Matrix.CreateRotationX(rotation.X) * Matrix.CreateRotationY(rotation.Y) *
                Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateTranslation(position);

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

                    //set custom textures
                    for (int j = 0; j < meshNames.Count; j++)
                    {
                        if (mesh.Name == meshNames[j])
                        {
                            effect.Parameters["xTexture"].SetValue(textures[j]);
                            effect.Parameters["xNormalMap"].SetValue(normalMaps[j]);
                        }
                    }

                    if (useClipPlane)
                    {
                        //set water clipping plane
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

        /*
         * 
         * Function: bobObject
         * 
         * Purpose: Move the object up and down to create a bobbing effect
         * 
         */
        private void bobObject()
        {
            // Moves once every 5 updates by bobStep. It reverses beyond floatHeight ± 5×bobStep,
            // giving a range of about ±1 at step 0.2.
            if (bobCounter == 0)
            {
                //check direction
                if (bobDirection)
                {
                    position.Y -= bobStep;
                    if (position.Y < floatHeight - (5 * bobStep))
                    {
                        bobDirection = false;
                    }
                }
                else
                {
                    position.Y += bobStep;
                    if (position.Y > floatHeight + (5 * bobStep))
                    {
                        bobDirection = true;
                    }
                }

                //reset counter
                bobCounter = 5;

                //work out multiple for wake interaction - do it here for efficiency
                heightMultiplier = 0.3f * (Math.Abs(position.Y - floatHeight) + 0.5f);
            }
            bobCounter--;
        }
    }
}
