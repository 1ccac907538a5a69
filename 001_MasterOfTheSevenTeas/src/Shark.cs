using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SkinnedModel;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    /// <summary>
    /// Homing weapon that re-picks the nearest ship every 11 updates and turns toward it by a fixed
    /// step per update. It is destroyed once its fired lifetime passes maxLifeSpan or on its first
    /// hit.
    /// </summary>
    class Shark : SpecialWeapon
    {
        AnimationPlayer animationPlayer;
        Dictionary<string, AnimationClip> animationClips;
        bool usingAnimations;
        int updateTargetCounter; // Counter to decide when to update targeting
        Ship target; // Ship being targeted
        float headingToTarget; // Heading to target
        int maxLifeSpan = 600; // Max time for doing no damage

        public Shark(WeaponManager weaponManagerIn)
            : base(weaponManagerIn)
        {
        }

        /// <summary>
        /// Must run after the model is loaded and before any update. updateWeapon starts
        /// animationClips[animationNames[0]] on water contact without checking usingAnimations, so
        /// that clip must exist.
        /// </summary>
        public void setupAnimations()
        {
            // A model built without the skinned model processor has no SkinningData in its Tag, so
            // this fails early instead of failing at draw time.
            SkinningData skinningData = model.Tag as SkinningData;
            if (skinningData == null)
                throw new System.InvalidOperationException("Model was loaded with Skinned model processor but contains no skinning data");

            animationPlayer = new AnimationPlayer(skinningData);
            animationClips = new Dictionary<string, AnimationClip>();

            // Add animations to animation library
            for (int i = 0; i < animationNames.Count; i++)
            {
                // Dictionary.Add throws on a duplicate name, and the clip lookup throws if a name
                // is missing from the model's clips.
                animationClips.Add(animationNames[i], skinningData.AnimationClips[animationNames[i]]);
            }

            usingAnimations = true;

            // Plays the first listed clip straight away, so animationNames must hold at least one
            // entry.
            animationPlayer.StartClip(animationClips[animationNames[0]]);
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
            //redefine values as arrays and declare temps
            Matrix worldMatrix;
            Matrix[] transforms;
            // Placeholder so the variable is assigned. It is only sent to the shader when
            // usingAnimations is true, and by then it has been replaced.
            Matrix[] skinTransforms = new Matrix[1];
            int j;

            if (usingAnimations)
            {
                skinTransforms = animationPlayer.GetSkinTransforms();
            }

            // Scale, then X, Y and Z rotation, then translation. Swapping the order would rotate
            // or scale around the world origin instead of the shark.
            worldMatrix = Matrix.CreateScale(scale) * Matrix.CreateRotationX(rotation.X) * Matrix.CreateRotationY(rotation.Y) * Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateTranslation(position);

            transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    if (usingAnimations)
                    {
                        // The skinned variant of a technique is looked up by adding "Skinned" to
                        // its name, so the effect must define both names.
                        effect.CurrentTechnique = effect.Techniques[technique + "Skinned"];
                        effect.Parameters["xBones"].SetValue(skinTransforms);
                    }
                    else
                    {
                        effect.CurrentTechnique = effect.Techniques[technique];
                    }

                    effect.Parameters["xWorld"].SetValue(transforms[mesh.ParentBone.Index] * worldMatrix);
                    effect.Parameters["xView"].SetValue(viewMatrix);
                    effect.Parameters["xProjection"].SetValue(projectionMatrix);

                    //set custom textures
                    for (j = 0; j < meshNames.Count; j++)
                    {
                        // Meshes are matched to textures by name. A mesh with no entry in
                        // meshNames keeps whatever texture the effect held from its last draw.
                        if (mesh.Name == meshNames[j])
                        {
                            effect.Parameters["xTexture"].SetValue(textures[j]);
                            effect.Parameters["xNormalMap"].SetValue(normalMaps[j]);
                        }
                    }

                    // The clip plane is only set when asked for. When it is not requested, the
                    // effect keeps whatever value it had before.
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
         * Function: setStartingAttributes
         * 
         * Purpose: Set starting values of shark
         * 
         */
        public override void setStartingAttributes(Vector3 startingPosition, float headingIn, float dropOffRateIn, int damageIn, float speedIn, float rateOfFireIn, float startingDropOffRate)
        {
            // The base call sets heading first. The wrap below assumes heading is at most one turn
            // outside 0..2π.
            base.setStartingAttributes(startingPosition, headingIn, dropOffRateIn, damageIn, speedIn, rateOfFireIn, startingDropOffRate);

            //correct loop heading
            if (heading > MathHelper.TwoPi)
            {
                heading -= MathHelper.TwoPi;
            }
            if (heading < 0)
            {
                heading += MathHelper.TwoPi;
            }
            rotation.Y = heading;
            // This never fires, because heading was already wrapped into 0..2π above.
            if (rotation.Y > MathHelper.TwoPi)
            {
                rotation.Y = rotation.Y - MathHelper.TwoPi;
            }

            //set up parameters for updating direction
            Ship[] shipsToCheck = new Ship[1];
            shipsToCheck[0] = weaponManager.ship;
            // The shark's own ship is passed to the search so the shark never homes on the ship
            // that fired it.
            target = weaponManager.aiManager.findNearestShipOrPlayerToPosition(position, shipsToCheck);
            if (target != null)
            {
                //work out heading of ship
                headingToTarget = HelperFunctions.getHeading(new Vector2(target.position.X - position.X, -(target.position.Z - position.Z)));
            }
            else
            {
                //set heading to fire in straight line
                headingToTarget = heading;
            }
            // Delays the first re-target by 11 updates: 10 counts down to 0, then the check runs
            // on the update after.
            updateTargetCounter = 10;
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
            // Runs base behaviour first; any base changes to position or dropOffRate are then used
            // in this tick's movement.
            base.updateWeapon(gameTimeIn);

            if (usingAnimations)
            {
                // Passing true makes the clip loop around the time, and Identity means the root is
                // not moved, since position drives the world matrix.
                animationPlayer.Update(gameTimeIn.ElapsedGameTime, true, Matrix.Identity);
            }

            //check timer
            if (firedLifetime >= 0)
            {
                // A negative firedLifetime stops the count, so the maxLifeSpan check below never
                // fires.
                firedLifetime++;
            }

            //check lifetime against maximum allowable
            if (firedLifetime > maxLifeSpan)
            {
                //destroy:
                destroy = true;
            }

            //update target if required
            if (updateTargetCounter == 0)
            {
                Ship[] shipsToCheck = new Ship[1];
                shipsToCheck[0] = weaponManager.ship;
                target = weaponManager.aiManager.findNearestShipOrPlayerToPosition(position, shipsToCheck);
                if (target != null)
                {
                    //work out heading of ship
                    headingToTarget = HelperFunctions.getHeading(new Vector2(target.position.X - position.X, -(target.position.Z - position.Z)));
                }
                else
                {
                    //set heading to fire in straight line
                    headingToTarget = heading;
                }
                updateTargetCounter = 10;
            }
            else
            {
                updateTargetCounter--;
            }

            //update direction of travel
            if (!HelperFunctions.checkHeadingInRange(0.035f, 0.035f, headingToTarget, heading))
            {
                // The difference is wrapped to -π..π, so the shark turns the short way round, also
                // across the 0/2π seam.
                if (MathHelper.WrapAngle(headingToTarget - heading) > 0)
                {
                    heading += 0.025f;
                }
                else
                {
                    heading -= 0.025f;
                }
                //correct loop heading
                if (heading > MathHelper.TwoPi)
                {
                    heading -= MathHelper.TwoPi;
                }
                if (heading < 0)
                {
                    heading += MathHelper.TwoPi;
                }
                rotation.Y = heading;
            }

            //work out direction of travel - make sure it is right for shark
            float xOffSet = speed * (-1 * dropOffRate) * (float)Math.Cos(heading);
            float zOffSet = -1 * (speed * (-1 * dropOffRate)) * (float)Math.Sin(heading);

            //update vertical height offset if above water
            if (position.Y > -0.5f)
            {
                // Vertical speed grows with the square of the fired lifetime while the shark is
                // airborne. For example, at lifetime 10 the rate changes by dropOffRate × 0.1 each
                // update.
                currentDropOfRate += dropOffRate * ((float)Math.Pow(firedLifetime, 2) / 1000);
            }

            //check if water
            if (position.Y < 0)
            {
                // Creates wake only while the shark is below the surface at y = 0.
                weaponManager.ship.surfaceManager.addSurfaceInteraction(sphereRadius, position, 1);
            }

            //update position
            position += new Vector3(xOffSet, currentDropOfRate, zOffSet);
            //update bounding sphere positions
            collisionSphere = new BoundingSphere(position + new Vector3(0, 2, 0), sphereRadius); // offset for visualisation

            // Clamps the shark to swim depth -0.5 and stops its fall. This runs every update once
            // the shark is in the water, so the hit-water sound and the clip restart repeat each
            // tick.
            if (position.Y < -0.5f)
            {
                position.Y = -0.5f;
                currentDropOfRate = 0;
                weaponManager.playWeaponHitWaterSound();
                animationPlayer.StartClip(animationClips[animationNames[0]]);
            }
        }

        /*
         * 
         * Function: checkShotOutOfBounds
         * 
         * Purpose: Check if shot is out of bounds
         * 
         * Parameters: centrePoint - position of centrePoint of sphere, maxRadius - Maximum allowable radius of sphere.
         * 
         */
        public override void checkShotOutOfBounds(ref Vector3 centrePoint, ref float maxRadius)
        {
            //check if shot is in bounds
            float xDifferential = Math.Abs(position.X - centrePoint.X);
            float zDifferential = Math.Abs(position.Z - centrePoint.Z);
            // Squared distance in the XZ plane only; height is ignored. No square root is needed.
            if (Math.Pow(xDifferential, 2) + Math.Pow(zDifferential, 2) > Math.Pow(maxRadius, 2))
            {
                weaponManager.playWeaponHitCupSound();
                //destroy the shot
                destroy = true;
            }
        }

        /*
         * 
         * Function: hitTarget
         * 
         * Purpose: The shot hit a target
         * 
         * Parameters: Target hit and shot index
         * 
         */
        public override void hitTarget(Ship targetHit, int shotIndex)
        {
            //Destroy shot:
            destroy = true;
            // The hit adds an Electricified effect credited to the firing ship. This override does
            // no direct damage itself.
            targetHit.shipEffectManager.addNewEffect(shipEffect.shark, targetHit, weaponManager.ship);
        }

        /*
         * 
         * Function: hitNonDamageableTarget
         * 
         * Purpose: The shot hit something that in't damageable
         * 
         */
        public override void hitNonDamageableTarget()
        {
            destroy = true;
        }
    }
}
