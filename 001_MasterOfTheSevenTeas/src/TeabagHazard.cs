/*
 * Runs a teabag hazard as a looping state machine around a centre point. Each drop waits hidden
 * below the scene while the surface pulses, then rises and fades in, splashes, and floats with a
 * bobbing drift inside a fixed square before it sinks and fades out. updateHazard starts the first
 * drop and starts a new one with a random lifetime whenever the last has finished. It then steps
 * the current state, rebuilds the collision sphere, and reports a surface ripple to the scene
 * while that is enabled. setParameters supplies the lifetime, centre and radius, so it is needed
 * before the hazard turns active.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    class TeabagHazard : Hazard
    {
        /// <summary>
        /// Phase of the current drop: 0 waiting below, 1 rising, 2 floating, 3 sinking; -1 matches
        /// no case and leaves the teabag still until a new drop starts.
        /// </summary>
        private int state;
        public float modelRadius = 4;
        /// <summary>
        /// Starting upward speed of the rise; it is copied into currentDropAccel, which then grows
        /// by 0.001 each frame.
        /// </summary>
        private float dropAccel = 0.5f;
        private float currentDropAccel;
        private Vector3 centrePoint;
        private float maxRadius;
        private float dropRadius;
        public bool surfaceInteract;
        public bool isFloating;
        public float heightMultiplier;
        private float surfaceDeflection = 0.5f;
        /// <summary>
        /// Added to heightMultiplier for the ripple: -3.5 during the last units of the rise, 0
        /// otherwise.
        /// </summary>
        private float surfaceInteractMultiplier;
        private int lifeTime;
        private int lifeTimeRange;
        private int preDropTime;
        private int floatTime;
        /// <summary>
        /// Frames spent sinking: at 0.075 per frame the teabag sinks 15 units, and at 0.005 per
        /// frame its alpha falls from 1 to 0.
        /// </summary>
        private int sinktime = 200;
        public bool dropFinished;
        /// <summary>
        /// The check comes before the decrement, so a bob step happens on every sixth floating
        /// frame.
        /// </summary>
        private int bobCounter = 5;
        private float bobStep = 0.2f;
        private bool bobDirection;
        private float floatHeight;
        private int floatTargetChange;
        private Vector3 floatTarget;
        private Vector3 floatStep;
        private float floatSpeed;
        private string splashSoundID;
        private string sinkingSoundID;

        public TeabagHazard(Scene sceneIn) : base(sceneIn)
        {
        }

        public override void updateHazard(GameTime gameTime, Random rNG)
        {
            if (active)
            {
                if (!startHazard)
                {
                    // The first active frame only places the drop; the state machine first runs on
                    // the next frame.
                    startHazard = true;
                    initialiseDrop(rNG);
                    // Random.Next excludes its upper bound, so with lifeTime 600 and range 100 the
                    // lifetime falls in 500..699; a range of 0 gives exactly lifeTime.
                    setLifetime(rNG.Next(lifeTime - lifeTimeRange, lifeTime + lifeTimeRange));
                }
                else
                {
                    // Set by sinking or resetDrop; starting the next drop here, in the same frame,
                    // keeps the hazard looping while it is active.
                    if (dropFinished)
                    {
                        dropFinished = false;
                        initialiseDrop(rNG);
                        setLifetime(rNG.Next(lifeTime - lifeTimeRange, lifeTime + lifeTimeRange));
                    }
                    switch (state)
                    {
                        case 0:
                            preRise(rNG);
                            break;
                        case 1:
                            rising();
                            break;
                        case 2:
                            floating(gameTime, rNG);
                            break;
                        case 3:
                            sinking();
                            break;
                        default:
                            break;
                    }
                    // Rebuilt from the new position every frame so collisions follow the moving
                    // teabag.
                    collisionSphere = new BoundingSphere(position, collisionSphereRadius);
                    if (surfaceInteract)
                        parentScene.surfaceManager.addSurfaceInteraction(modelRadius, position, heightMultiplier + surfaceInteractMultiplier);
                }
            }
        }

        public void setParameters(int lifetimeIn, Vector3 centrePointIn, float maxRadiusIn, Effect effectIn, GraphicsDevice deviceIn, string splashSoundIDIn, string sinkingSoundIDIn, int lifetimeRangeIn)
        {
            // Both overloads set the same fields except lifeTimeRange, which only this one sets;
            // the other overload leaves the previous range in place.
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
            // Splits the drawn lifetime evenly between waiting and floating, so 640 gives 320
            // frames of each; integer division drops an odd frame.
            preDropTime = lifetimeIn / 2;
            floatTime = lifetimeIn / 2;
            sinktime = 200;
        }

        private void initialiseDrop(Random randomNum)
        {
            state = 0;
            // The cast applies before the multiply, so dropRadius is truncated: maxRadius 10 gives
            // dropRadius 7.5 and Next(0, 700), a value from 0 to 6.99, and after subtracting
            // modelRadius 4 a distance from -4 to 2.99; negative distances land on the opposite
            // side of the centre.
            float distance = randomNum.Next(0, (int)dropRadius * 100) / 100.0f - modelRadius;
            // Angle in radians from 0 to 6.282, close to a full turn.
            float angle = randomNum.Next(0000, 6283) / 1000.0f;
            float PosX = (float)(distance * Math.Cos(angle));
            float PosZ = (float)(distance * Math.Sin(angle));
            objectAlpha = 0.0f;
            floatSpeed = randomNum.Next(50, 100) / 1000.0f;
            // Starts far below the scene and invisible; preRise later sets Y to -50 outright,
            // which discards centrePoint's Y.
            position = new Vector3(PosX, -1000, PosZ);
            position = position + centrePoint;
        }

        private void preRise(Random randomNum)
        {
            // On even counts from 28 down to 2 the ripple toggles, so it shows for two frames and
            // hides for two; after fourteen toggles it ends as it began.
            if (preDropTime < 30 && preDropTime % 2 == 0)
            {
                surfaceInteract = !surfaceInteract;
            }
            preDropTime--;
            // The rise starts only when the count reaches exactly zero, so the count must start
            // above zero.
            if (preDropTime == 0)
            {
                state = 1;
                position.Y = -50;
                currentDropAccel = dropAccel;
            }
        }

        private void rising()
        {
            // This value is the upward speed, and it grows every frame so the rise accelerates.
            currentDropAccel += 0.001f;
            if (position.Y < -floatHeight - 5)
            {
                position.Y += currentDropAccel;
                objectAlpha += 0.05f;
                if (objectAlpha > 1)
                    objectAlpha = 1;
            }
            else
            {
                // Within the last five units below the float height the surface is pulled down by
                // the -3.5 offset; a Y exactly at -floatHeight - 5, or at or above -floatHeight,
                // takes the splash branch.
                if (position.Y > -floatHeight - 5 && position.Y < -floatHeight)
                {
                    position.Y += currentDropAccel;
                    surfaceInteract = true;
                    surfaceInteractMultiplier = -3.5f;
                    objectAlpha = 1;
                }
                else
                {
                    parentScene.soundManager.playSound(splashSoundID);
                    surfaceInteractMultiplier = 0;
                    objectAlpha = 1;
                    state = 2;
                }
            }
        }

        private void floating(GameTime gameTime, Random rNGIn)
        {
            isFloating = true;
            if (bobCounter == 0)
            {
                if (bobDirection)
                {
                    position.Y -= bobStep;
                    // The bob reverses once it passes five steps, 1.0 unit, to either side of
                    // -floatHeight.
                    if (position.Y < -floatHeight - 5 * bobStep)
                        bobDirection = false;
                }
                else
                {
                    position.Y += bobStep;
                    if (position.Y > -floatHeight + 5 * bobStep)
                        bobDirection = true;
                }
                bobCounter = 5;
                // The ripple grows with distance from the rest height: 1.0 away gives 0.3 * 1.5 =
                // 0.45, and rest gives 0.15.
                heightMultiplier = 0.3f * (Math.Abs(position.Y + floatHeight) + surfaceDeflection);
            }
            bobCounter--;
            floatTime--;
            // A new drift target is chosen when the 150-frame count runs out, or as soon as the
            // teabag leaves the 46..146 square on X or Z.
            if (floatTargetChange == 0 || position.X < 46 || position.Z < 46 || position.X > 146 || position.Z > 146)
            {
                floatTargetChange = 150;
                floatTarget = new Vector3(rNGIn.Next(46, 146), 0, rNGIn.Next(46, 146));
                // The target has Y 0, so the normalised vector includes the vertical gap, and its
                // horizontal part is at most floatSpeed.
                floatStep = floatTarget - position;
                floatStep.Normalize();
                floatStep = floatStep * floatSpeed;
                // Drift is stored as heading and momentum and turned back into a velocity each
                // frame below.
                momentum = HelperFunctions.getMagnitude(new Vector2(floatStep.X, floatStep.Z));
                heading = HelperFunctions.getHeading(new Vector2(floatStep.X, floatStep.Z));
            }
            else
            {
                floatTargetChange--;
            }
            Vector2 a = HelperFunctions.getVelocity(heading, momentum);
            position += new Vector3(a.X, 0, a.Y);
            if (floatTime == 0)
            {
                parentScene.soundManager.playSound(sinkingSoundID);
                state = 3;
            }
        }

        private void sinking()
        {
            isFloating = false;
            if (sinktime > 0)
            {
                position.Y -= 0.075f;
                objectAlpha -= 0.005f;
                sinktime--;
                // The ripple stops once sinktime falls below 162, on the 39th sinking frame.
                if (surfaceInteract && sinktime < 162)
                    surfaceInteract = false;
            }
            else
            {
                // updateHazard sees this flag on the next frame and starts a fresh drop.
                dropFinished = true;
                state = -1;
            }
        }

        public void resetDrop()
        {
            // Leaves no state running and marks the drop finished, so the next active update
            // begins a new drop without a ripple left on.
            state = -1;
            dropFinished = true;
            surfaceInteract = false;
            isFloating = false;
            surfaceInteractMultiplier = 0;
        }

        public void setParameters(int lifetimeIn, Vector3 centrePointIn, float maxRadiusIn, Effect effectIn, GraphicsDevice deviceIn, string splashSoundIDIn, string sinkingSoundIDIn)
        {
            lifeTime = lifetimeIn;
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

        public override void setActive(bool activeIn)
        {
            // Runs on both activation and deactivation, so either change clears the current drop.
            base.setActive(activeIn);
            resetDrop();
        }
    }
}
