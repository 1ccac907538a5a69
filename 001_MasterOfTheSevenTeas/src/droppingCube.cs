/*
 * A hazard that keeps dropping a cube from the sky into the liquid surface while active.
 * updateHazard runs a state machine: state 0 glides the cube high above the water toward a chosen
 * drop point while a target sprite marks it, 1 drops it, 2 bobs it on the surface, 3 sinks and
 * fades it, and -1 idles until dropFinished makes the next update start a new drop. While
 * surfaceInteract is set, each update passes the cube's radius, position and a height factor to
 * the scene's surface manager. setParameters must be called before activation, since it supplies
 * the lifetime that is split between gliding and bobbing and the radii that drop points are picked
 * in.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace MasterOfTheSevenTeas
{
    class droppingCube : Hazard
    {
        private int state;

        private float dropAccel = 2.0f;

        /// <summary>
        /// Used as the fall distance per frame; it starts at dropAccel and grows by 0.001 each
        /// frame.
        /// </summary>
        private float currentDropAccel;

        private Vector3 dropPosition;

        private bool drawTarget;

        public bool surfaceInteract;

        public bool isFloating;

        private Vector3 centrePoint;

        private float maxRadius;

        /// <summary>
        /// Drop points are picked within this radius, 0.75 of maxRadius, while the start point uses
        /// the full maxRadius.
        /// </summary>
        private float dropRadius;

        public float heightMultiplier;

        private int lifeTime;

        /// <summary>
        /// Frames left in the glide, starting at lifeTime / 2 and counted down to 0.
        /// </summary>
        private int preDropTime;

        /// <summary>
        /// Frames spent floating, also lifeTime / 2.
        /// </summary>
        private int bobTime;

        public float modelRadius = 5.5f;

        public bool dropFinished;

        private bool bobDirection;

        /// <summary>
        /// The surface level the cube drops to and bobs around is Y = -floatHeight.
        /// </summary>
        private float floatHeight;

        /// <summary>
        /// Added to the bob offset so heightMultiplier is never below 0.3 * 0.5 = 0.15.
        /// </summary>
        private float surfaceDeflection = 0.5f;

        /// <summary>
        /// Added to heightMultiplier when passed to the surface: -3.5 while the cube enters the
        /// water, 0 otherwise.
        /// </summary>
        private float surfaceInteractMultiplier;

        /// <summary>
        /// 200 frames of sinking at 0.075 down and 0.005 alpha per frame, so the cube goes 15 units
        /// down and fades from 1.0 to 0.
        /// </summary>
        private int sinktime = 200;

        /// <summary>
        /// A bob step is taken when this reaches 0; it is then set to 5 and the same frame
        /// decrements it, giving one step every fifth frame.
        /// </summary>
        private int bobCounter = 5;

        private float bobStep = 0.2f;

        private Effect effect;

        private GraphicsDevice device;

        private string splashSoundID;

        private string sinkingSoundID;

        public droppingCube(Scene sceneIn) : base(sceneIn) { }

        public override void updateHazard(GameTime gameTime, Random rNG)
        {
            if (active)
            {
                if (!startHazard)
                {
                    // The first active update only places the cube for its first drop and returns.
                    startHazard = true;
                    initialiseDrop(rNG);
                    return;
                }

                if (dropFinished)
                {
                    // A finished or reset cycle restarts here with a new start point, state 0, and
                    // glide, bob and sink counters restored from lifeTime.
                    dropFinished = false;
                    initialiseDrop(rNG);
                    setLifetime(lifeTime);
                }

                switch (state)
                {
                    case 0:
                        {
                            preDrop(rNG);
                            break;
                        }
                    case 1:
                        {
                            dropping();
                            break;
                        }
                    case 2:
                        {
                            floating(gameTime);
                            break;
                        }
                    case 3:
                        {
                            sinking();
                            break;
                        }
                }
                collisionSphere = new BoundingSphere(position, collisionSphereRadius);
                if (surfaceInteract)
                {
                    // While entering the water this passes heightMultiplier - 3.5; while floating
                    // it passes the bob-based heightMultiplier alone.
                    parentScene.surfaceManager.addSurfaceInteraction(modelRadius, position, heightMultiplier + surfaceInteractMultiplier);
                }
            }
            return;
        }

        public override void drawHazard(GraphicsDevice device, Matrix projectionMatrix, Matrix viewMatrix, Plane clipPlane, bool useClipPlane, string technique, Texture2D shadowMap, Vector3 cameraPosition)
        {
            if (doDraw)
            {
                base.drawHazard(device, projectionMatrix, viewMatrix, clipPlane, useClipPlane, technique, shadowMap, cameraPosition);
            }

            return;
        }

        public override void drawHazardPointSprites(GraphicsDevice device, Matrix projectionMatrix, Matrix viewMatrix, Vector3 cameraPosition)
        {
            if (doDraw)
            {
                if (drawTarget)
                {
                    VertexPositionTexture[] pointList = new VertexPositionTexture[6];
                    // The target marker sits at Y = 7 under the cube's X/Z, so it follows the cube
                    // during the glide.
                    Vector3 pointPos = new Vector3(0, 7, 0);
                    pointPos.X = position.X;
                    pointPos.Z = position.Z;

                    // Six vertices share one position and differ only in texture coordinates,
                    // forming two triangles; the PointSprites technique receives the sprite size,
                    // camera position and up vector to lay them out.
                    pointList[0] = new VertexPositionTexture(pointPos, new Vector2(1, 1));
                    pointList[1] = new VertexPositionTexture(pointPos, new Vector2(0, 0));
                    pointList[2] = new VertexPositionTexture(pointPos, new Vector2(1, 0));
                    pointList[3] = new VertexPositionTexture(pointPos, new Vector2(1, 1));
                    pointList[4] = new VertexPositionTexture(pointPos, new Vector2(0, 1));
                    pointList[5] = new VertexPositionTexture(pointPos, new Vector2(0, 0));

                    effect.CurrentTechnique = effect.Techniques["PointSprites"];
                    effect.Parameters["xWorld"].SetValue(Matrix.Identity);
                    effect.Parameters["xProjection"].SetValue(projectionMatrix);
                    effect.Parameters["xView"].SetValue(viewMatrix);
                    effect.Parameters["xTexture"].SetValue(pointSpriteTextures[0]);
                    effect.Parameters["xPointSpriteSize"].SetValue(30f);
                    effect.Parameters["xCamPos"].SetValue(cameraPosition);
                    effect.Parameters["xCamUp"].SetValue(new Vector3(0, 1, 0));

                    // The marker is drawn additively, then blending and depth state are set back
                    // for the drawing that follows.
                    device.BlendState = BlendState.Additive;
                    foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                    {
                        pass.Apply();
                        device.DrawUserPrimitives(PrimitiveType.TriangleList, pointList, 0, 2);
                    }
                    device.BlendState = BlendState.Opaque;
                }

                device.BlendState = BlendState.Opaque;
                device.DepthStencilState = DepthStencilState.Default;
            }

            return;
        }

        public void setParameters(int lifetimeIn, Vector3 centrePointIn, float maxRadiusIn, Effect effectIn, GraphicsDevice deviceIn, string splashSoundIDIn, string sinkingSoundIDIn)
        {
            lifeTime = lifetimeIn;
            // Half the lifetime gliding and half bobbing: 200 gives 100 glide frames and 100 bob
            // frames; integer division drops an odd frame.
            preDropTime = lifeTime / 2;
            bobTime = lifeTime / 2;
            centrePoint = centrePointIn;
            maxRadius = maxRadiusIn;
            dropRadius = maxRadius * 0.75f;
            sinktime = 200;
            bobCounter = 5;
            dropFinished = false;
            surfaceInteract = false;
            isFloating = false;
            effect = effectIn;
            device = deviceIn;
            splashSoundID = splashSoundIDIn;
            sinkingSoundID = sinkingSoundIDIn;
        }

        private void setLifetime(int lifetimeIn)
        {
            lifeTime = lifetimeIn;
            preDropTime = lifeTime / 2;
            bobTime = lifeTime / 2;
            sinktime = 200;
        }

        private void initialiseDrop(Random randomNum)
        {
            state = 0;

            // maxRadius is cast to int before the * 100, so it is truncated to whole units; Next
            // then gives hundredths in [0, maxRadius), less modelRadius. For maxRadius 40 this is
            // -5.5 to 34.49, and a negative r puts the point on the opposite side of the centre.
            float r = ((float)randomNum.Next(0, (int)maxRadius * 100) / 100) - modelRadius;
            // theta runs from 0 to 6.282 radians, nearly a full circle.
            float theta = ((float)randomNum.Next(0, 6283) / 1000);

            float xPos = (float)(r * Math.Cos(theta));
            float zPos = (float)(r * Math.Sin(theta));

            objectAlpha = 1.0f;
            // Starts 1000 units up and fully opaque again after the previous sink's fade.
            position = new Vector3(xPos, 1000.0f, zPos);
            position += centrePoint;
            drawTarget = true;
        }

        private void preDrop(Random randomNum)
        {
            // While more than 16 glide frames are left, a new drop point is picked each frame, so
            // the target wanders; the pick made at 17 is the last and holds for the final 16
            // frames. With preDropTime 100, 84 frames pick a point and 16 only move.
            if (preDropTime > 16)
            {
                float r = ((float)randomNum.Next(0, (int)dropRadius * 100) / 100) - modelRadius;
                float theta = ((float)randomNum.Next(0, 6283) / 1000);

                float xPos = (float)(r * Math.Cos(theta));
                float zPos = (float)(r * Math.Sin(theta));

                // check that the drop zone doesn't coincide with a floating object
                if (preDropTime == 17)
                {
                    // The test is a square of half-width sphereRadius + 2 around each floating
                    // object. On a hit a new point is drawn and i = -1 becomes 0 after the loop
                    // increment, so the new point is checked against every object again; the loop
                    // only ends once a point clears them all.
                    for (int i = 0; i < parentScene.floatingObjects.Count; i++)
                    {
                        if (xPos + centrePoint.X > parentScene.floatingObjects[i].position.X - parentScene.floatingObjects[i].sphereRadius - 2
                                && xPos + centrePoint.X < parentScene.floatingObjects[i].position.X + parentScene.floatingObjects[i].sphereRadius + 2
                                && zPos + centrePoint.Z > parentScene.floatingObjects[i].position.Z - parentScene.floatingObjects[i].sphereRadius - 2
                                && zPos + centrePoint.Z < parentScene.floatingObjects[i].position.Z + parentScene.floatingObjects[i].sphereRadius + 2)
                        {
                            r = ((float)randomNum.Next(0, (int)dropRadius * 100) / 100) - modelRadius;
                            theta = ((float)randomNum.Next(0, 6283) / 1000);

                            xPos = (float)(r * Math.Cos(theta));
                            zPos = (float)(r * Math.Sin(theta));
                            i = -1;
                        }
                    }
                }
                dropPosition = new Vector3(xPos, 1000.0f, zPos);
                dropPosition += centrePoint;
            }
            // The step is the remaining distance divided by the frames left, so the glide covers
            // what remains evenly; at preDropTime 1 it covers all of it.
            float xStep = Math.Abs(position.X - dropPosition.X) / preDropTime;
            float zStep = Math.Abs(position.Z - dropPosition.Z) / preDropTime;

            if (position.X > dropPosition.X)
            {
                xStep = -xStep;
            }

            if (position.Z > dropPosition.Z)
            {
                zStep = -zStep;
            }

            position.X = position.X + xStep;
            position.Z = position.Z + zStep;

            preDropTime--;

            // Snapping to dropPosition removes any float rounding; the fall then starts from Y =
            // 200 rather than 1000.
            if (preDropTime == 0)
            {
                if (position != dropPosition)
                {
                    position = dropPosition;
                }
                state++;
                position.Y = 200.0f;
                currentDropAccel = dropAccel;
            }
        }

        private void dropping()
        {
            currentDropAccel += 0.001f;

            // if it's more than 5 units above the water
            if (position.Y > 0 - floatHeight + 5)
            {
                position.Y = position.Y - currentDropAccel;
                return;
            }
            // if it's within 5 units of the water surface above the water
            else if (position.Y < 0 - floatHeight + 5 && position.Y > 0 - floatHeight)
            {
                // Within the last 5 units above the surface the marker is hidden and the cube
                // starts acting on the surface with the extra -3.5 added to its height factor.
                drawTarget = false;
                position.Y = position.Y - currentDropAccel;
                surfaceInteract = true;
                surfaceInteractMultiplier = -3.5f;
                return;
            }

            // Reached once Y is in neither band above: the splash plays and floating begins from
            // the current Y.
            parentScene.soundManager.playSound(splashSoundID);
            surfaceInteractMultiplier = 0.0f;
            state++;
            drawTarget = false;
        }

        private void floating(GameTime gameTime)
        {
            isFloating = true;
            if (bobCounter == 0)
            {
                if (bobDirection)
                {
                    position.Y = position.Y - bobStep;
                    
                    // Turns once more than 5 steps (1.0 unit) below the surface level; the upper
                    // turn is the same distance above, so the cube bobs about 1 unit either side
                    // of -floatHeight.
                    if (position.Y < -floatHeight - 5 * bobStep)
                    {
                        bobDirection = false;
                    }
                }
                else
                {
                    position.Y = position.Y + bobStep;
                    if (position.Y > -floatHeight + 5 * bobStep)
                    {
                        bobDirection = true;
                    }
                }

                bobCounter = 5;

                // 0.3 times the offset from the surface level plus 0.5: 0.15 at the level, about
                // 0.45 at a full 1.0 unit offset.
                heightMultiplier = 0.3f * (Math.Abs(position.Y + floatHeight) + surfaceDeflection);
            }
            bobCounter--;

            // Counted on every frame, not only on bob steps.
            bobTime--;
            if (bobTime == 0)
            {
                parentScene.soundManager.playSound(sinkingSoundID);
                state++;
            }
        }

        private void sinking()
        {
            // isFloating is set only in state 2 and cleared here and on reset.
            isFloating = false;
            if (sinktime > 0)
            {
                position.Y = position.Y - 0.075f;
                objectAlpha -= 0.005f;
                sinktime--;
                // Surface interaction ends after 39 sinking frames, when sinktime has gone from
                // 200 to 161, about 2.9 units down.
                if (surfaceInteract && sinktime < 162)
                {
                    surfaceInteract = false;
                }
                return;
            }
            // One more call after the counter runs out flags the end; the next updateHazard then
            // starts a new drop.
            dropFinished = true;
            state = -1;
        }

        public void resetDrop()
        {
            // State -1 matches no case, so nothing moves until the next active update sees
            // dropFinished and restarts the cycle.
            state = -1;
            dropFinished = true;
            drawTarget = false;
            surfaceInteract = false;
            isFloating = false;
            surfaceInteractMultiplier = 0.0f;
        }

        public override void setActive(bool activeIn)
        {
            base.setActive(activeIn);
            // Switching active in either direction clears the current drop, so the next active
            // update starts from a new one.
            resetDrop();
        }
    }
}
