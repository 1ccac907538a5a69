/*
 * A hazard that repeatedly surfaces at a random spot inside a circle around centrePoint.
 * setParameters must run before activation; each active update then steps a state machine: 0 waits
 * hidden at depth, 1 rises and fades in, 2 bobs at the surface, 3 sinks and fades out.
 * dropFinished then makes the next update pick a new spot and lifetime, while every active update
 * also reports a disturbance to the scene's surface manager when surfaceInteract is set.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    class TeaStalk : Hazard
    {
        //Lifespan
        private int state;
        private float dropAccel = 1.5f;
        /// <summary>
        /// Used as the upward step per update while rising: it starts at dropAccel (1.5) and grows
        /// by 0.001 each update.
        /// </summary>
        private float currentDropAccel;

        // Drop parameters
        private Vector3 centrePoint;
        private float maxRadius;
        private float dropRadius;
        public float modelRadius = 4.0f;

        //Surfaces
        public bool surfaceInteract;
        public bool isFloating;
        public float heightMultiplier;
        private float surfaceInteractMultiplier;
        private float surfaceDeflection = 0.5f;

        //Float Parameters
        private int lifeTime;        
        private int lifeTimeRange;
        private int preDropTime;
        private int floatTime;
        private int sinktime = 200;
        private int bobCounter = 5;
        private bool bobDirection;
        private float bobStep = 0.2f;
        private float floatHeight;

        public bool dropFinished;

        //Sound
        private string splashSoundID;
        private string sinkingSoundID;

        public TeaStalk(Scene sceneIn)
            : base(sceneIn) 
        {
        }

        public override void updateHazard(GameTime gameTime, Random rNG)
        {
            if (active)
            {
                if (!startHazard)
                {
                    startHazard = true;

                    initialiseDrop(rNG);
                    // Random.Next excludes its upper bound: lifeTime 400 and range 100 sample 300
                    // to 499, so preDropTime and floatTime each get 150 to 249.
                    setLifetime(rNG.Next(lifeTime - lifeTimeRange,lifeTime + lifeTimeRange));
                }
                else
                {
                    // A finished or reset drop is restarted before the switch; state -1, left by
                    // sinking or resetDrop, matches no case, so nothing moves on the update that
                    // ends a drop.
                    if (dropFinished)
                    {
                        dropFinished = false;
                        initialiseDrop(rNG);
                        setLifetime(rNG.Next(lifeTime - lifeTimeRange, lifeTime + lifeTimeRange));
                    }

                    switch (state)
                    {
                        case 0: preRise(rNG); break;
                        case 1: rising(); break;
                        case 2: floating(gameTime); break;
                        case 3: sinking(); break;
                    }

                    collisionSphere = new BoundingSphere(position, collisionSphereRadius);

                    if (surfaceInteract)
                    {
                        // Surface interaction is only sent inside the 0 to 175 square on X and Z;
                        // outside it the drop ends, and the next update starts a new one, with a
                        // new spot and lifetime.
                        if (position.X < 0 || position.X > 175 || position.Z < 0 || position.Z > 175)
                        {
                            resetDrop();
                        }
                        else
                        {
                            parentScene.surfaceManager.addSurfaceInteraction(modelRadius, position, heightMultiplier + surfaceInteractMultiplier);
                        }
                    }
                }
            }
        }

        public void setParameters(int lifetimeIn, Vector3 centrePointIn,
                               float maxRadiusIn,Effect effectIn,
                               GraphicsDevice deviceIn, string splashSoundIDIn, 
                               string sinkingSoundIDIn, int lifetimeRangeIn)
        {
            lifeTime = lifetimeIn;
            lifeTimeRange = lifetimeRangeIn;
            preDropTime = lifeTime / 2;
            floatTime = lifeTime / 2;
            centrePoint = centrePointIn;
            maxRadius = maxRadiusIn;
            dropRadius = maxRadius * 0.75f;
            sinktime = 200;
            bobCounter = 5;
            dropFinished = false;
            surfaceInteract = false;
            isFloating = false;

            splashSoundID = splashSoundIDIn;
            sinkingSoundID = sinkingSoundIDIn;
        }

        private void setLifetime(int lifetimeIn)
        {
            // Half the sampled lifetime waits hidden and half floats; integer division drops an
            // odd update. A value below 2 gives 0, which is decremented past zero and never
            // triggers the next state.
            preDropTime = lifetimeIn / 2;
            floatTime = lifetimeIn / 2;
            sinktime = 200;
        }


        private void initialiseDrop(Random randomNum)
        {
            state = 0;
            // The cast binds to dropRadius before multiplying. With maxRadius 40, dropRadius is
            // 30, so Next(0, 3000) / 100 gives 0 to 29.99; minus modelRadius 4 this is -4 to
            // 25.99, and a negative radius lands on the opposite side of the centre.
            float randomRadius = (randomNum.Next(0, (int)dropRadius * 100) / 100.0f) - modelRadius;
            // 0 to 6.282 radians in thousandths, almost a full turn.
            float randomAngle = (randomNum.Next(0, 6283) / 1000.0f);
            float dX = (float)(randomRadius * Math.Cos(randomAngle));
            float dZ = (float)(randomRadius * Math.Sin(randomAngle));
            objectAlpha = 0.0f;
            position = new Vector3(dX, -1000.0f, dZ);
            position += centrePoint;
        }

        private void preRise(Random randomNum)
        {
            // Over the even counts from 28 down to 2 the flag toggles 14 times, flickering a
            // disturbance over the hidden stalk's spot; an even number of toggles leaves it as it
            // started.
            if (preDropTime < 30 && preDropTime % 2 == 0)
            {
                surfaceInteract = !surfaceInteract;
            }

            preDropTime--;
            if (preDropTime == 0)
            {
                state++;
                position.Y = -50.0f;
                currentDropAccel = dropAccel;
            }
        }

        private void rising()
        {
            currentDropAccel += 0.001f;

            // Rise part 1
            if (position.Y < -floatHeight - 5.0f)
            {
                position.Y += currentDropAccel;

                // Fades in by 0.05 per update, so it is fully opaque after 20 updates.
                objectAlpha += 0.05f;
                if (objectAlpha > 1.0f)
                {
                    objectAlpha = 1.0f;
                }
            }
            // Rise part 2
            else if (position.Y > -floatHeight - 5.0f && position.Y < -floatHeight)
            {
                // Over the last 5 units below -floatHeight the surface effect is lowered by 3.5 as
                // the stalk comes up through it.
                position.Y += currentDropAccel;

                surfaceInteract = true;
                surfaceInteractMultiplier = -3.5f;
                objectAlpha = 1.0f;
            }
            // Float
            else
            {
                // Reached once Y is at or above -floatHeight, and also when Y equals -floatHeight
                // - 5 exactly, since neither comparison above includes that value; the splash
                // plays once because state then advances.
                parentScene.soundManager.playSound(splashSoundID);

                surfaceInteractMultiplier = 0;
                objectAlpha = 1.0f;
                state++;
            }

        }

        private void floating(GameTime gameTime)
        {
            isFloating = true;

            if (bobCounter == 0)
            {
                if (bobDirection)
                {
                    position.Y += -bobStep;

                    // The bob swings between -floatHeight - 1 and -floatHeight + 1 (5 times
                    // bobStep 0.2), moving 0.2 every fifth update.
                    if (position.Y < (-floatHeight - 5.0f * bobStep))
                    {
                        bobDirection = false;
                    }
                }
                else
                {
                    position.Y += bobStep;
                    if (position.Y > (-floatHeight + 5.0f * bobStep))
                    {
                        bobDirection = true;
                    }
                }

                bobCounter = 5;
                // Larger when further from the rest height: at -floatHeight + 1 it is 0.3 * (1 +
                // 0.5) = 0.45, at rest 0.15.
                heightMultiplier = 0.3f * (Math.Abs(position.Y + floatHeight) + surfaceDeflection);
            }

            bobCounter--;
            floatTime--;
            if (floatTime == 0)
            {
                parentScene.soundManager.playSound(sinkingSoundID);
                state++;
            }
        }

        private void sinking()
        {
            isFloating = false;

            if (sinktime > 0)
            {
                // Over 200 updates the stalk sinks 15 units and alpha falls from 1 to 0.
                position.Y -= 0.075f;
                objectAlpha -= 0.005f;
                sinktime--;

                // sinktime drops below 162 on the 39th update, so the surface disturbance stops
                // early in the sink.
                if (surfaceInteract && sinktime < 162)
                {
                    surfaceInteract = false;
                }
            }
            else
            {
                dropFinished = true;
                // The 201st call ends the drop; -1 keeps the switch idle until the next update
                // restarts it.
                state = -1;
            }
        }

        public void resetDrop()
        {
            state = -1;
            dropFinished = true;
            surfaceInteract = false;
            isFloating = false;
            surfaceInteractMultiplier = 0;
        }

        public override void setActive(bool activeIn)
        {
            base.setActive(activeIn);
            // Both activating and deactivating clear the drop, so a reactivated stalk starts a new
            // drop rather than resuming.
            resetDrop();
        }
    }
}
