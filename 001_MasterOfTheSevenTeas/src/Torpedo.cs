/*
 * A torpedo weapon that moves along its heading while its height changes by an accelerating rate
 * until it is held at -0.5, disturbing the liquid surface whenever it is below zero. A hit, a
 * non-damageable hit or leaving the given circle starts an explosion, which widens the collision
 * sphere and disturbs the surface for three updates before marking the shot for destruction.
 * Drawing fills the model's shader parameters from the scene's lighting and the matching per-mesh
 * textures.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace MasterOfTheSevenTeas
{
    class Torpedo : SpecialWeapon
    {
        private bool isExploding;

        /// <summary>
        /// Set to 3 by explodeShot and counted down once per exploding update; reaching zero sets
        /// destroy.
        /// </summary>
        private int explosionCounter;

        /// <summary>
        /// Scales sphereRadius for the exploding collision sphere and its surface disturbance
        /// alike; a radius of 1 becomes 5.
        /// </summary>
        public int boundingSphereMultiplier = 5;

        //CONSTRUCTOR

        public Torpedo(WeaponManager weaponManagerIn)
            : base(weaponManagerIn)
        {

        }

        //METHODS

        public override void setStartingAttributes(Vector3 startingPosition, float headingIn, float dropOffRateIn, int damageIn, float speedIn, float rateOfFireIn,float startingDropOffRate)
        {
            base.setStartingAttributes(startingPosition, headingIn, dropOffRateIn, damageIn, speedIn, rateOfFireIn, startingDropOffRate);

            // The model faces a quarter turn from the heading, and one subtraction of 2π keeps it
            // in range: heading 5.0 gives 6.571, which becomes about 0.288.
            rotation.Y = heading + (float)(Math.PI/2);

            if (rotation.Y > 2 * Math.PI)
            {
                rotation.Y = rotation.Y - (float)(2 * Math.PI);
            }
        }

        public override void updateWeapon(GameTime gameTimeIn)
        {
            base.updateWeapon(gameTimeIn);

            // Counts update calls since firing while non-negative; the count drives the
            // acceleration below.
            if (firedLifetime >= 0)
            {
                firedLifetime++;
            }

            if (isExploding == false)
            {
                // Horizontal speed is speed times dropOffRate, applied along the heading in x and
                // against it in z: speed 2, dropOffRate 0.5 and heading 0 give xChange -1 and
                // zChange 0.
                float xChange = (speed *(-1 *dropOffRate))* (float)Math.Cos(heading);
                float zChange = -1 * ((speed * (-1 * dropOffRate)) * (float)Math.Sin(heading));

                if (position.Y > -0.5)
                {
                    // Each call adds dropOffRate times the squared lifetime over 1000, so the
                    // vertical rate grows ever faster: at lifetime 10 it adds a tenth of
                    // dropOffRate.
                    currentDropOfRate += (dropOffRate * (float)(Math.Pow(firedLifetime, 2) / 1000));
                }

                if (position.Y < 0)
                {
                    weaponManager.ship.surfaceManager.addSurfaceInteraction(sphereRadius, position, 1.0f);
                }

                position += new Vector3(xChange, currentDropOfRate, zChange);

                collisionSphere = new BoundingSphere(position + new Vector3(0, 2, 0), sphereRadius);

                // Clamping to -0.5 and zeroing the rate stops further vertical change, and since
                // -0.5 is not below -0.5 the sound plays only once.
                if (position.Y < -0.5)
                {
                    position.Y = -0.5f;

                    currentDropOfRate = 0;

                    weaponManager.playWeaponHitWaterSound();
                }
            }
            else
            {
                collisionSphere = new BoundingSphere(position, sphereRadius * boundingSphereMultiplier);
                
                if(destroy == false)
                {
                    weaponManager.ship.surfaceManager.addSurfaceInteraction(sphereRadius * boundingSphereMultiplier, position, 0.5f);

                    // Counts 3 down to 0, so destroy is set on the third exploding update and no
                    // more disturbance is added after that.
                    explosionCounter--;
                    if(explosionCounter == 0)
                    {
                        destroy = true;
                    }       
                }
            }
        }

        public override void drawWeapon(Matrix projectionMatrix, Matrix viewMatrix, Plane clipPlane, bool useClipPlane, string technique, Texture2D shadowMap, Vector3 cameraPosition, Effect effectIn, GraphicsDevice deviceIn)
        {
            // XNA row-vector order: scale, then X, Y and Z rotations, then translation; each
            // mesh's bone transform is applied before this.
            Matrix world = Matrix.CreateScale(scale)
                * Matrix.CreateRotationX(rotation.X) *
                          Matrix.CreateRotationY(rotation.Y) *
                          Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateTranslation(position);

            Matrix[] boneTransforms = new Matrix[model.Bones.Count];

            model.CopyAbsoluteBoneTransformsTo(boneTransforms);

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    effect.CurrentTechnique = effect.Techniques[technique];

                    effect.Parameters["xWorld"].SetValue(boneTransforms[mesh.ParentBone.Index] * world);
                    effect.Parameters["xView"].SetValue(viewMatrix);
                    effect.Parameters["xProjection"].SetValue(projectionMatrix);

                    // meshNames, textures and normalMaps are parallel lists; a mesh whose name is
                    // not listed keeps whatever texture its effect already held.
                    for (int x = 0; x < meshNames.Count; x++)
                    {
                        if (mesh.Name == meshNames[x])
                        {
                            effect.Parameters["xTexture"].SetValue(textures[x]);
                            effect.Parameters["xNormalMap"].SetValue(normalMaps[x]);
                        }
                    }

                    if (useClipPlane == true)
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

        public override void checkShotOutOfBounds(ref Vector3 centrePoint, ref float maxRadius)
        {
            float xDif = Math.Abs(position.X - centrePoint.X);
            float zDif = Math.Abs(position.Z - centrePoint.Z);

            // Compares squared horizontal distance with the squared radius, so no square root is
            // needed: centre (0, 0), radius 10 and position (8, y, 7) give 113 > 100 and explode.
            // The isExploding test keeps the sound from repeating.
            if (Math.Pow(xDif, 2) + Math.Pow(zDif, 2) > Math.Pow(maxRadius, 2) && isExploding == false)
            {
                explodeShot();
                weaponManager.playWeaponHitCupSound();
            }
        }

        public override void hitTarget(Ship targetHit, int shotIndex)
        {
            if (isExploding == false)
            {
                explodeShot();
            }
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

            weaponManager.playLargeExplosionSound();
            weaponManager.addAnimatedPointSpriteEffect(position + new Vector3(0,2,0),"Explosion",30);
        }

    }
}
