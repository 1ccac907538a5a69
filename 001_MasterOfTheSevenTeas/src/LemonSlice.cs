using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    /// <summary>
    /// Drop cycle driven by state: 0 glides above a target at height 1000, 1 falls, 2 bobs and
    /// drifts, 3 sinks and fades, -1 waits for updateHazard to start a new drop.
    /// </summary>
    class LemonSlice : Hazard
    {
        #region Declarations

            int state = 0;
            /// <summary>
            /// currentDropAccel is really the fall speed per update; it starts at dropAccel and
            /// grows by .001 each update, so the first fall step is 2.0 units.
            /// </summary>
            float dropAccel = 2.0f, currentDropAccel = 0.0f, surfaceDeflection = .5f;
            Vector3 dropPosition;
            public float modelRadius = 5.5f;
            bool drawTarget;
            public bool surfaceInteract=false, isFloating=false;
            Vector3 centrePoint;
            float maxRadius;
            float dropRadius;
            public float heightMultiplier = 0;
            int lifeTime;
            int preDropTime;
            int sinktime = 200;
            int bobTime;
            /// <summary>
            /// Counts down updates between bob steps, so the height only changes every fifth update
            /// while floating.
            /// </summary>
            int bobCounter = 5;
            float bobStep = 0.2f;
            float floatHeight = 3;
            public bool dropFinished = false;
            bool bobDirection = false;
            float surfaceInteractMultiplier = 0;

            /// <summary>
            /// Updates left before a new drift target is picked; zero forces a new pick on the next
            /// floating update.
            /// </summary>
            int floatTargetChange = 0;
            Vector3 floatTarget;
            Vector3 floatStep;
            float floatSpeed;

            GraphicsDevice device;
            string splashSoundID;
            string sinkingSoundID;
            Effect effect;
   
        #endregion

        #region Initialization
            public LemonSlice(Scene sceneIn)
                :base(sceneIn)
            {           
            }

            //Sets parameters for the lemon before drop, also called when resetting lemon
            public void setParameters(int lifetimeIn, Vector3 centrePointIn, float maxRadiusIn, Effect effectIn, GraphicsDevice deviceIn, string splashSoundIDIn, string sinkingSoundIDIn)
            {
                lifeTime = lifetimeIn;
                // Half the lifetime glides and half bobs. With lifetimeIn 400, preDropTime and
                // bobTime are both 200.
                preDropTime = lifeTime/2;
                bobTime = lifeTime/2; 
                centrePoint = centrePointIn;
                maxRadius = maxRadiusIn;
                // Targets are picked within three quarters of maxRadius. With maxRadius 40 that is
                // up to 30 units, minus modelRadius.
                dropRadius = maxRadius * .75f;
                // These counters are put back here because a previous cycle leaves them at zero.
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

            //sets lifetime of the lemon, useful for if im trying to time spawning events
            private void setLifetime(int lifetimeIn)
            {
                lifeTime = lifetimeIn;
                preDropTime = lifeTime / 2;
                bobTime = lifeTime / 2;
                // Called after a finished drop so the next cycle gets full glide, bob and sink
                // counters again.
                sinktime = 200;
            }

            //This function gets the lemon ready for drop, calculates random drop spot and sets lemon position above it
            private void initialiseDrop(Random randomNum)
            {
                state = 0;
                // Hundredths give a random distance with two decimals. Subtracting modelRadius can
                // make it negative, which puts the spot on the opposite side of centrePoint.
                float dist = randomNum.Next(0, (int)maxRadius * 100) / 100.0f - modelRadius;
                // 6283 thousandths is just under 2π radians, so any heading can come out.
                float heading = randomNum.Next(0, 6283) / 1000.0f;
                float xDrop = (float)(dist * Math.Cos(heading));
                float zDrop = (float)(dist * Math.Sin(heading));
                objectAlpha = 1;
                // Starts high above the spot. Only X and Z matter until the drop begins.
                position = new Vector3(xDrop, 1000, zDrop);
                position += centrePoint;

                // Drift speed between 0.05 and 0.099 units per update.
                floatSpeed = randomNum.Next(50, 100)/1000.0f;

                drawTarget = true;
            }
        #endregion

        #region Update
            //Runs the current stage of the drop cycle and updates collision and surface interaction
            public override void updateHazard(GameTime gameTime, Random rNG)
            {
                if (active)
                {
                    // The first active update only places the lemon. The state machine runs from
                    // the next update on.
                    if (!startHazard)
                    {
                        startHazard = true;
                        initialiseDrop(rNG);
                        return;
                    }

                    // Set by sinking or resetDrop. This starts a new cycle on the same update, and
                    // state 0 runs straight away.
                    if (dropFinished)
                    {
                        dropFinished = false;
                        initialiseDrop(rNG);
                        setLifetime(lifeTime);
                    }

                    switch (state)
                    {
                        case 0:
                            preDrop(rNG);
                            break;
                        case 1:
                            dropping();
                            break;
                        case 2:
                            floating(gameTime, rNG);
                            break;
                        case 3:
                            sinking();
                            break;
                    }

                    // Rebuilt every update so the sphere follows the new position.
                    collisionSphere = new BoundingSphere(position, collisionSphereRadius);

                    if (surfaceInteract)
                    {
                        // The splash offset is added only while falling through the surface; after
                        // that it is back to 0.
                        parentScene.surfaceManager.addSurfaceInteraction(modelRadius, position, heightMultiplier + surfaceInteractMultiplier);
                    }
                }
            }

            //This method runs when the lemon is targeting a a spot just above its drop spot
            private void preDrop(Random randomNum)
            {
               
                // A new target is rolled every update while more than 16 glide steps remain. After
                // that the last target is kept, so the glide settles on it.
                if (preDropTime > 16)//As long as predrop hasn't completed (16 seems to scale nicely with lifetime, I know its unprofessional)
                {
                    float dist = randomNum.Next(0, (int)dropRadius * 100) / 100.0f - modelRadius;
                    float heading = randomNum.Next(0, 6283) / 1000.0f;
                    float xDrop = (float)(dist * Math.Cos(heading));
                    float zDrop = (float)(dist * Math.Sin(heading));

                    // The overlap check only runs once, on the update with 17 steps left, and that
                    // target is the one kept.
                    if (preDropTime == 17)//This is a bit of a spawn positioning collision check. There is no reason this should be inefficient, but maybe there is. If the positioning is cancelled or if the lemon has just started targeting
                        //a spot undergo the steps to see if its on an existing hazard. If the sphere of a hazard is in a 2 unit by 2 unit square of the target position, find a new place to target. I hate this hack of a code.
                    {
                        // Each floating object's sphere is widened by 2 units on every side and
                        // tested as a square in X and Z.
                        for (int i = 0; i < parentScene.floatingObjects.Count; i++)
                        {
                            if (xDrop + centrePoint.X > parentScene.floatingObjects[i].position.X - parentScene.floatingObjects[i].sphereRadius - 2 && xDrop + centrePoint.X < parentScene.floatingObjects[i].position.X + parentScene.floatingObjects[i].sphereRadius + 2
                                && zDrop + centrePoint.Z > parentScene.floatingObjects[i].position.Z - parentScene.floatingObjects[i].sphereRadius - 2 && zDrop + centrePoint.Z < parentScene.floatingObjects[i].position.Z + parentScene.floatingObjects[i].sphereRadius + 2)
                            {
                                //If it finds itself in collision, get a new random target, and set the for loop i back to 0, it'll run through the for loop until it finds a non collided spot
                                dist = randomNum.Next(0, (int)dropRadius * 100) / 100.0f - modelRadius;
                                heading = randomNum.Next(0, 6283) / 1000.0f;
                                xDrop = (float)(dist * Math.Cos(heading));
                                zDrop = (float)(dist * Math.Sin(heading));
                                // Setting i to -1 restarts the scan after a reroll, so the kept
                                // target clears every object. If no clear spot exists in range,
                                // this never ends.
                                i = -1;
                            }
                        }
                    }
                    dropPosition = new Vector3(xDrop, 1000, zDrop);
                    dropPosition += centrePoint;
                }


                // The remaining distance is spread over the remaining steps. A gap of 20 with 10
                // steps left moves 2 this update.
                float xStep = Math.Abs(position.X - dropPosition.X)/preDropTime;
                float zStep = Math.Abs(position.Z - dropPosition.Z)/ preDropTime;
                if (position.X > dropPosition.X)//''Object homing''
                {
                    xStep = -xStep;
                }
                if (position.Z > dropPosition.Z)
                {
                    zStep = -zStep;
                }
                position.X += xStep;
                position.Z += zStep;

                preDropTime--;
                // Glide finished. The lemon snaps to the target, is lowered to 200 and starts
                // falling.
                if (preDropTime == 0)
                {
                    if (position != dropPosition)
                    {
                        position = dropPosition; //adjust for any small errors
                    }
                    state++; //state 1, dropping state
                    position.Y = 200;
                    currentDropAccel = dropAccel;
                }
            }

            //Mr Lemon is dropping down, simple acceleration of his drop speed and position affected accordingly
            private void dropping()
            {
                currentDropAccel += .001f; //acceleration
                // Falls freely until 5 units above the float height, which is -3 with floatHeight
                // 3, so above Y 2.
                if (position.Y > (0 - floatHeight) + 5)
                {
                    position.Y -= currentDropAccel;
                }
                else if (position.Y < ((0 - floatHeight) + 5) && position.Y > 0 - floatHeight)
                {
                    drawTarget = false;
                    position.Y -= currentDropAccel;
                    surfaceInteract = true;
                    surfaceInteractMultiplier = -3.5f; //condition for fun fun splash
                }
                else
                {
                    // At or below the float height the splash sound plays once and floating
                    // begins.
                    parentScene.soundManager.playSound(splashSoundID);
                    surfaceInteractMultiplier = 0;
                    state++;
                    drawTarget = false;
                }
            }

            //Simple floating sine wave type movement.
            private void floating(GameTime gameTime, Random rNGIn)
            {
                isFloating = true;
                // The bob moves 0.2 per step and turns at 5 steps either side of -floatHeight, so
                // Y swings roughly between -4 and -2.
                if (bobCounter == 0)
                {
                    if (bobDirection)
                    {
                        position.Y -= bobStep;
                        if (position.Y < (-floatHeight - (5 * bobStep)))
                        {
                            bobDirection = false;
                        }
                    }
                    else
                    {
                        position.Y += bobStep;
                        if (position.Y > (-floatHeight + (5 * bobStep)))
                        {
                            bobDirection = true;
                        }
                    }
                    bobCounter = 5;
                    // Surface push grows with distance from the float height plus a base
                    // deflection. At Y -2: 0.3 × (1 + 0.5) = 0.45.
                    heightMultiplier = 0.3f * (Math.Abs(position.Y + floatHeight) + surfaceDeflection);
                }

                //Aimless meandering in a specific area on the map using some vector stuff.
                if (floatTargetChange == 0 || position.X < 46 || position.Z < 46 || position.X > 146 || position.Z > 146)
                {
                    floatTargetChange = 150;
                    floatTarget = new Vector3(rNGIn.Next(46, 146), 0, rNGIn.Next(46, 146));
                    // Y is left as it is in floatTarget, so the direction also has a vertical
                    // part, and only its X and Z parts set the drift.
                    Vector3 vectorTemp = floatTarget - position;
                    vectorTemp.Normalize(); //direction of the new target
                    floatStep = vectorTemp * floatSpeed; //Move in the direction stored in a vector, with a certain step amount, then convert back to a magnitude and rotation for movement storage
                    momentum = HelperFunctions.getMagnitude(new Vector2(floatStep.X, floatStep.Z));
                    heading = HelperFunctions.getHeading(new Vector2(floatStep.X, floatStep.Z));
                }
                else
                {
                    floatTargetChange--;
                }

                Vector2 velocity = HelperFunctions.getVelocity(heading, momentum);
                position += new Vector3(velocity.X, 0, velocity.Y);

                bobCounter--;

                bobTime--;
                // Floating lasts bobTime updates, then the sinking sound plays and the state moves
                // to sinking.
                if (bobTime == 0)
                {
                    parentScene.soundManager.playSound(sinkingSoundID);
                    state++;
                }
            }

            //The lemon has finished floating, hes bored and is sinking. Its made often use of a small drop time, turning on and off various booleans.
            private void sinking()
            {
                isFloating = false;
                if (sinktime > 0)
                {
                    // 200 steps lower it by 15 units and take 1.0 off objectAlpha, so it fades out
                    // fully as sinktime runs down.
                    position.Y -= 0.075f;
                    objectAlpha -= 0.005f; //start to fade out the model

                    sinktime--;

                    // The surface effect stops after 38 sinking steps, once the lemon is about
                    // 2.85 units lower.
                    if (surfaceInteract && sinktime < 162)
                    {
                        surfaceInteract = false;
                    }
                }
                else
                {
                    // With state -1 the switch does nothing, and the dropFinished flag restarts
                    // the cycle on the next update.
                    dropFinished = true; //This isn't the final say for dropFinished, if the lemon has finished falling and floating, it'll start the next drop anyway. 
                                         //Dropfinished is here to clarify if the lemon has finished sinking
                    state = -1;
                }
            }

            //pretty straight forward. If some file wants to force lemon to reset a drop, they can
            public void resetDrop()
            {
                // Both are needed: state -1 stops the current step, and dropFinished makes the
                // next active update start a fresh drop. The surface is left alone until the new
                // drop reaches it.
                state = -1;
                dropFinished = true;
                drawTarget = false;
                surfaceInteract = false;
                isFloating = false;
                surfaceInteractMultiplier = 0;
            }
        #endregion

        #region Draw
            //Standard hazard draw
            public override void drawHazard(GraphicsDevice device, Matrix projectionMatrix,
                                        Matrix viewMatrix, Plane clipPlane, bool useClipPlane, string technique, Texture2D shadowMap, Vector3 cameraPosition)
            {
                if (doDraw)
                {
                    base.drawHazard(device, projectionMatrix, viewMatrix, clipPlane, useClipPlane, technique, shadowMap, cameraPosition);
                }
            }

            //Lemon does not have point sprites yet
            public override void drawHazardPointSprites(GraphicsDevice device, Matrix projectionMatrix, Matrix viewMatrix, Vector3 cameraPosition)
            {
            }
        #endregion

        #region Misc.

            //Sets the active value of the hazard, will only use the base inforamtion, but also re-setup for drop. No point maintaining pre-emptively
            public override void setActive(Boolean activeIn)
            {
                base.setActive(activeIn);
                // Any change to active, on or off, throws away the current drop, so reactivating
                // always starts a new one.
                resetDrop();
            }
        #endregion
    }
}
