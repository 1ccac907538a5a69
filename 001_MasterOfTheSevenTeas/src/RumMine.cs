using System;
using MotSTLibrary;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace MasterOfTheSevenTeas
{
    /// <summary>
    /// A floating mine that bobs until something touches it, then grows its collision sphere for a
    /// few updates and reverses the hit ship's controls.
    /// </summary>
    class RumMine : SpecialWeapon
    {
        bool bobDirection = false;
        int bobCounter = 0;
        float bobStep = 0.2f;
        float floatHeight = -3.0f;
        public int boundingSphereMultiplier = 5;
        float heightMultiplier = 0.0f;
        bool isExploding = false;
        int explosionCounter = 0;
        int safeTime = 90;

        public RumMine(WeaponManager weaponManagerIn) : base(weaponManagerIn) { }

        /// <summary>
        /// Check to see if shot has moved outside of playable area
        /// If so explode the shot
        /// </summary>
        public override void checkShotOutOfBounds(ref Vector3 centrePoint, ref float maxRadius)
        {
            float xDifference = Math.Abs(this.position.X - centrePoint.X);
            float zDifference = Math.Abs(this.position.Z - centrePoint.Z);

            // The squared distance on the X/Z plane is compared with the squared radius, so height
            // is ignored and no square root is needed. It explodes only once.
            if ((Math.Pow(xDifference, 2) + Math.Pow(zDifference, 2)) > Math.Pow(maxRadius, 2) && isExploding == false)
            {
                explodeShot();
                weaponManager.playWeaponHitCupSound();
            }
        }

        /// <summary>
        /// Update the shot, if shot has collided with a target, explode shot.
        /// This means that the shot acts as a tripWire.
        /// Also will bob if shot is moving else bounding sphere will be larger for a sustained period of time.
        /// </summary>
        public override void updateWeapon(GameTime gameTimeIn)
        {
            base.updateWeapon(gameTimeIn);

            if (isExploding)
            {
                // While exploding, the collision sphere is boundingSphereMultiplier times larger,
                // so with multiplier 5 a radius of 2 reaches 10.
                collisionSphere = new BoundingSphere(position, sphereRadius * boundingSphereMultiplier);
                if (destroy == false)
                {
                    // Counts down from the 3 set in explodeShot, so the mine is removed three
                    // updates after it goes off.
                    explosionCounter--;
                    if (explosionCounter == 0) { destroy = true; }
                }
                weaponManager.ship.surfaceManager.addSurfaceInteraction(sphereRadius * boundingSphereMultiplier, position, heightMultiplier);
            }
            else
            {
                bobObject();
                weaponManager.ship.surfaceManager.addSurfaceInteraction(sphereRadius, position, heightMultiplier);
            }


            // For the first safeTime (90) updates after firing hitAll stays false; firedLifetime
            // is counted so the mine does not go off at once.
            if (hitAll == false && firedLifetime > safeTime)
            {
                hitAll = true;
            }


            if (firedLifetime >= 0)
            {
                firedLifetime++; //Used to track time, so that the shot doesnt instantly explode as soon as fired
            }
        }
        
        /// <summary>
        /// When the mine makes contact with the ship it explodes and the ship is reverse controls for a while.
        /// </summary>
        public override void hitTarget(Ship targetHit, int shotIndex)
        {
            if (isExploding == false)
            {
                explodeShot();
            }

            // 20 * 60 updates reverse the controls for twenty seconds at 60 updates per second.
            // This is applied again on every hit, even while the mine is already exploding.
            targetHit.setReverseControls(true, 20 * 60);

        }

        public override void hitNonDamageableTarget() 
        {
            if (isExploding == false)
            {
                explodeShot();
            }
        }

        private void explodeShot()
        {
            isExploding = true;
            explosionCounter = 3;

        }

        public override void drawWeapon(Matrix projectionMatrix, Matrix viewMatrix, Plane clipPlane, bool useClipPlane, string technique, Texture2D shadowMap, Vector3 cameraPosition, Effect effectIn, GraphicsDevice deviceIn)
        {

                Matrix world = Matrix.CreateScale(this.scale) * Matrix.CreateRotationX(rotation.X) * Matrix.CreateRotationY(rotation.Y) *
                                   Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateTranslation(position);

                Matrix[] transforms = new Matrix[model.Bones.Count];
                model.CopyAbsoluteBoneTransformsTo(transforms);

                foreach (ModelMesh mesh in model.Meshes)
                {
                    foreach (Effect effect in mesh.Effects)
                    {
                        effect.CurrentTechnique = effect.Techniques[technique];

                        effect.Parameters["xWorld"].SetValue(transforms[mesh.ParentBone.Index] * world);
                        effect.Parameters["xView"].SetValue(viewMatrix);
                        effect.Parameters["xProjection"].SetValue(projectionMatrix);

                        for (int count = 0; count < meshNames.Count; count++)
                        {
                            if (mesh.Name == meshNames[count])
                            {
                                effect.Parameters["xTexture"].SetValue(textures[count]);
                                effect.Parameters["xNormalMap"].SetValue(normalMaps[count]);
                            }
                        }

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

        private void bobObject()
        {
            //Simulates a mine bobbing on the water
            if (bobCounter == 0)
            {
                if (bobDirection)
                {
                    position.Y -= bobStep;
                    // Direction flips once the mine is more than five steps (1.0) from
                    // floatHeight, so it swings between about -4 and -2.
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
                bobCounter = 5;
                // Sets the ripple strength from the offset from floatHeight, plus a base of 0.5.
                heightMultiplier = 0.3f * (Math.Abs(position.Y - floatHeight) + 0.5f);

            }

            bobCounter--;
        }
    }
}
