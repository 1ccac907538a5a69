using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MotSTLibrary;

//special weapon that grapples on to a nearby ship and is drawn with a grapple line to it
namespace MasterOfTheSevenTeas
{
    class Ninja : SpecialWeapon
    {
        Ship grappleTarget;
        bool grappleModeActive;
        /// <summary>
        /// Grapple range is measured on the XZ plane only, so height does not matter when locking
        /// on.
        /// </summary>
        float grappleRange = 15f;

        VertexPositionColor[] grappleLineVertices = new VertexPositionColor[2];
        public Ninja(WeaponManager weaponManagerIn)
            : base(weaponManagerIn)
        {
        }

        public override void setStartingAttributes(Vector3 startingPosition, float headingIn, float dropOffRateIn, int damageIn, float speedIn, float rateOfFireIn, float startingDropOffRate)
        {
            base.setStartingAttributes(startingPosition, headingIn, dropOffRateIn, damageIn, speedIn, rateOfFireIn, startingDropOffRate);

            //flatten Y rotation
            rotation.Y = heading + (float)Math.PI / 2f;
            // Keeps the yaw in 0 to 2pi once the quarter turn is added.
            if (rotation.Y > (float)Math.PI * 2)
                rotation.Y -= (float)Math.PI * 2;
        }

        //used to draw the weapon
        public override void drawWeapon(Matrix projectionMatrix, Matrix viewMatrix, Plane clipPlane, bool useClipPlane, string technique, Texture2D shadowMap, Vector3 cameraPosition, Effect effectIn, GraphicsDevice deviceIn)
        {
            //calculate world matrix
            Matrix world = Matrix.CreateScale(scale) * Matrix.CreateRotationX(rotation.X) *
                    Matrix.CreateRotationY(rotation.Y) * Matrix.CreateRotationZ(rotation.Z) *
                    Matrix.CreateTranslation(position);

            //calculate model transforms for meshes
            Matrix[] modelTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(modelTransforms);

            //draw weapon meshes
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect currentEffect in mesh.Effects)
                {
                    //set up shader and pass parameters
                    currentEffect.CurrentTechnique = currentEffect.Techniques[technique];
                    currentEffect.Parameters["xWorld"].SetValue(modelTransforms[mesh.ParentBone.Index] * world);                    
                    currentEffect.Parameters["xView"].SetValue(viewMatrix);
                    currentEffect.Parameters["xProjection"].SetValue(projectionMatrix);

                    //set textures and normal maps by mesh name
                    for (int i = 0; i < meshNames.Count; i++)
                    {
                        if (mesh.Name == meshNames[i])
                        {
                            //set textures
                            currentEffect.Parameters["xTexture"].SetValue(textures[i]);
                            currentEffect.Parameters["xNormalMap"].SetValue(normalMaps[i]);
                        }
                    }

                    //set shadow clip plane
                    if (useClipPlane)
                    {
                        currentEffect.Parameters["xClipPlane0"].SetValue(new Vector4(clipPlane.Normal, clipPlane.D));
                    }

                    //set lighting 
                    currentEffect.Parameters["xEnableLighting"].SetValue(true);
                    currentEffect.Parameters["xLightDirection"].SetValue(weaponManager.ship.currentScene.sceneData.lightDirection);
                    currentEffect.Parameters["xAmbient"].SetValue(weaponManager.ship.currentScene.sceneData.ambientLight);
                    currentEffect.Parameters["xLightPos"].SetValue(weaponManager.ship.currentScene.sceneData.lightPosition);

                    //set shadow properties
                    currentEffect.Parameters["xSMapLightsViewProjection"].SetValue(weaponManager.ship.currentScene.lightsViewProjection);
                    currentEffect.Parameters["xShadowMap"].SetValue(shadowMap);
                    
                }

                mesh.Draw();
            }

            //draw wireframe when grappling is active
            if (grappleModeActive)
                drawGrappleLine(deviceIn, viewMatrix, projectionMatrix, effectIn);
        }

        public void drawGrappleLine(GraphicsDevice GraphicsDevice, Matrix viewMatrix, Matrix projectionMatrix, Effect effectIn)
        {
            //build the effect
            //reset the effect for this
            effectIn.CurrentTechnique = effectIn.Techniques["ColoredNoShading"];
            effectIn.Parameters["xView"].SetValue(viewMatrix);
            effectIn.Parameters["xProjection"].SetValue(projectionMatrix);
            effectIn.Parameters["xWorld"].SetValue(Matrix.Identity);

            //draw wireframe
            foreach (EffectPass pass in effectIn.CurrentTechnique.Passes)
            {
                pass.Apply();

                //draw vertices
                GraphicsDevice.DrawUserPrimitives(PrimitiveType.LineList, grappleLineVertices, 0, 1, VertexPositionColor.VertexDeclaration);                
            }
        }

        //update this weapon
        public override void updateWeapon(GameTime gameTimeIn)
        {
            base.updateWeapon(gameTimeIn);

            // A negative firedLifetime is left untouched, so the drop off growth and the seek
            // delay never start.
            if (firedLifetime >= 0)
            {
                firedLifetime++;
            }

            if (!grappleModeActive)
            {
                float xPos = speed * (float)Math.Cos(heading);
                float zPos = -1 * speed * (float)Math.Sin(heading);

                //creating drop off effect
                currentDropOfRate += dropOffRate * ((float)Math.Pow(firedLifetime, 2d) / 1000f);

                position += new Vector3(xPos, currentDropOfRate, zPos);

                //once wiggled free from launchers, seek nearest target
                if (firedLifetime > 15)
                {
                    //look for ships
                    Ship targetShip = weaponManager.aiManager.findNearestShipOrPlayerToPosition(position, new Ship[1] { weaponManager.ship });
                    if (targetShip != null)
                    {
                        float distanceToShip = HelperFunctions.getMagnitude(new Vector2(targetShip.position.X - position.X, targetShip.position.Z - position.Z));
                        if (distanceToShip < grappleRange)
                        {
                            //target is in grapple range
                            grappleTarget = targetShip;
                            grappleModeActive = true;
                           
                            //setup wireframe vertices
                            setGrappleVertices();
                        }
                    }
                }
            }
            else
            {
                //head towards target
                position += Vector3.Normalize((grappleTarget.position + new Vector3(0f, 4f, 0f)) - position) * speed * 2.5f;

                //update wireframe
                setGrappleVertices();
            }

            //reposition collision sphere
            collisionSphere = new BoundingSphere(
                position + new Vector3(0f, 2f, 0f), sphereRadius);
        }

        private void setGrappleVertices()
        {
            grappleLineVertices[0] = new VertexPositionColor(position, Color.Black);
            grappleLineVertices[1] = new VertexPositionColor(grappleTarget.position
                + new Vector3(0f, 8f, 0f),
                Color.Black);
        }

        //check to see if the weapon is out of bounds
        public override void checkShotOutOfBounds(ref Vector3 centrePoint, ref float maxRadius)
        {
            //carry on shot if it is still with in playarea around cup
            float distanceX = Math.Abs(position.X - centrePoint.X);
            float distanceZ = Math.Abs(position.Z - centrePoint.Z);

            //check outer range
            if (Math.Pow((double)distanceX, 2d) + Math.Pow((double)distanceZ, 2d) > Math.Pow((double)maxRadius, 2d))
            {
                //play shot dissipate
                weaponManager.playWeaponHitCupSound();
                destroy = true;
            }

            //if shot drops below ground (it should fall), then run a destruction effect
            if (position.Y < 0f)
            {
                destroy = true;

                //play water splash
                weaponManager.playWeaponHitWaterSound();

                //add water hit effect
                weaponManager.weaponHitSurface(position, 1f);
            }
        }

        //hit target, this is a direct hit weapon (currently)
        public override void hitTarget(Ship targetHit, int shotIndex)
        {
            //destroy shot
            destroy = true;

            //add ninja effect to ship
            targetHit.shipEffectManager.addNewEffect(shipEffect.ninja, targetHit, weaponManager.ship);
        }

        //hit non-damageable object
        public override void hitNonDamageableTarget()
        {
            //destroy shot
            destroy = true;
        }
    }
}
