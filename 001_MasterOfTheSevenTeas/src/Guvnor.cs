/*
 * A collectable pickup that floats on the water surface and can be flung through the air.
 * ejectGuvnor starts a flight from a given point, and each updateFloatingObject call runs the base
 * floating update, then manageFlight while inFlight, then rebuilds the collision sphere at the new
 * position. A flight registers the pickup with the shared collision manager at its 30th frame or
 * on landing, whichever comes first, so it stays out of the collision checks for its first frames
 * in the air. setCollisionManager, setRandomNumGen, setSoundManager and setSounds must be called
 * before the first launch, since ejecting, landing and collecting use all of them.
 */
using MotSTLibrary;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;

namespace MasterOfTheSevenTeas
{
    public class Guvnor : FloatingObject
    {
        public CollisionManager collisionManager;

        public Random rNG;

        public bool inFlight;

        private float flightHeading;

        private float flightSpeed;

        private Vector3 rotationStep;

        /// <summary>
        /// Rotation given at setContent, put back on landing so the random tumble from the flight
        /// does not remain.
        /// </summary>
        private Vector3 startingRotation;

        private int flightLifetime;

        /// <summary>
        /// Vertical step added to Y on each flight frame; it starts at 1.0 and is lowered every
        /// frame by dropOffRate scaled by the square of flightLifetime.
        /// </summary>
        private float currentDropOffRate;

        private float dropOffRate;

        private string launchingSoundID;

        private string collectedSoundID;

        private SoundManager soundManager;

        public Guvnor(SurfaceManager surfaceManagerIn)
            : base(surfaceManagerIn)
        {
        }

        public override void setContent(List<Texture2D> texturesIn, List<Texture2D> normalMapsIn, Model modelIn, List<string> meshNamesIn, Vector3 scaleIn, Vector3 rotationIn, Vector3 startPositionIn, Effect effectIn, float sphereRadiusIn)
        {
            base.setContent(texturesIn, normalMapsIn, modelIn, meshNamesIn, scaleIn, rotationIn, startPositionIn, effectIn, sphereRadiusIn);
            startingRotation = rotationIn;
        }

        public void setCollisionManager(CollisionManager collisionManagerIn)
        {
            collisionManager = collisionManagerIn;
        }

        public void setRandomNumGen(Random rNGin)
        {
            rNG = rNGin;
        }

        public override void setPosition(Vector3 positionIn)
        {
            base.setPosition(positionIn);
            // Rebuilt here so the sphere follows the new position at once, without waiting for the
            // next update.
            collisionSphere = new BoundingSphere(position, sphereRadius);
        }

        public void setSounds(string launchSoundIDIn, string collectSoundIDIn)
        {
            launchingSoundID = launchSoundIDIn;
            collectedSoundID = collectSoundIDIn;
        }

        public void setSoundManager(SoundManager soundManagerIn)
        {
            soundManager = soundManagerIn;
        }

        public override void collisionWithObject(float newHeading, float newMagnitude)
        {
            // Moves the pickup by newMagnitude along newHeading on the X/Z plane; Y is left as it
            // is.
            position += new Vector3(newMagnitude * (float)Math.Cos(newHeading), 0, newMagnitude * (float)Math.Sin(newHeading));

            // check that it hasn't gone beyond play area
            float xFromOrigin = Math.Abs(position.X - currentScene.sceneData.centreOfScene.X);
            float zFromOrigin = Math.Abs(position.Z - currentScene.sceneData.centreOfScene.Z);
            // Squared distances are compared so no square root is needed. A pickup pushed outside
            // the play circle is flung again from where it now stands, out of the collisions until
            // its flight registers it again.
            if (Math.Pow(xFromOrigin, 2) + Math.Pow(zFromOrigin, 2) > Math.Pow(currentScene.sceneData.playRadius, 2))
            {
                removeFromCollisionManager();
                ejectGuvnor(position);
            }
        }

        public void collisionWithPlayer(Player playerIn)
        {
            removeFromPlay();
            soundManager.playSound(collectedSoundID);
            playerIn.shipEffectManager.addNewEffect(shipEffect.guvnor, playerIn, null);
        }

        public void removeFromPlay()
        {
            removeFromCollisionManager();
            // The pickup stays where it is, hidden and out of collisions, until ejectGuvnor sets
            // doDraw again.
            surfaceInteract = false;
            doDraw = false;
        }

        public void addToCollisionManager()
        {
            collisionManager.addGuvnor(this);
        }

        public void removeFromCollisionManager()
        {
            collisionManager.removeGuvnor(this);
        }

        public void ejectGuvnor(Vector3 startingPosition)
        {
            position = startingPosition;

            // Random tumble per axis: Next(-100, 100) gives -100 to 99, so each component is -0.1
            // to 0.099 per frame.
            rotationStep = new Vector3(rNG.Next(-100, 100), rNG.Next(-100, 100), rNG.Next(-100, 100));
            rotationStep /= 1000.0f;
            Vector3 fromCentreToPosition = currentScene.sceneData.centreOfScene - position;
            // The heading comes from the vector pointing from the pickup toward the scene centre,
            // with Z negated; manageFlight negates the sine again for its Z step, so both use the
            // same sign convention.
            flightHeading = HelperFunctions.getHeading(new Vector2(fromCentreToPosition.X, -1.0f * fromCentreToPosition.Z));
            // Jitter of up to about 0.436 radians either way, since Next gives -436 to 435
            // thousandths.
            flightHeading += rNG.Next(-436, 436) / 1000.0f;

            flightSpeed = 0.5f;

            // With these values the climb ends at frame 39: 1.0 - 0.05 * (sum of k squared) / 1000
            // is still 0.049 at frame 38 (sum 19019) and first goes below zero at frame 39 (sum
            // 20540), after which the pickup falls faster each frame.
            dropOffRate = -0.05f;
            currentDropOffRate = 1.0f;

            flightLifetime = 0;

            inFlight = true;
            surfaceInteract = false;
            // Bobbing and surface contact are off in the air; manageFlight turns them back on at
            // landing.
            doBob = false;

            doDraw = true;

            soundManager.playSound(launchingSoundID);
        }

        public override void updateFloatingObject(GameTime gameTime, Random rNG)
        {
            base.updateFloatingObject(gameTime, rNG);
            if (inFlight)
            {
                manageFlight();
            }
            collisionSphere = new BoundingSphere(position, sphereRadius);
        }

        private void manageFlight()
        {
            // flightLifetime is reset to 0 at each launch and only counts up, so this holds during
            // every flight; frame 30 is when the pickup joins the collision checks.
            if (flightLifetime >= 0)
            {
                flightLifetime++;

                if (flightLifetime == 30)
                {
                    addToCollisionManager();
                }
            }

            float xStep = flightSpeed * (float)Math.Cos(flightHeading);
            float zStep = -1.0f * flightSpeed * (float)Math.Sin(flightHeading);

            currentDropOffRate += dropOffRate * ((float)Math.Pow(flightLifetime, 2) / 1000);

            position += new Vector3(xStep, currentDropOffRate, zStep);
            collisionSphere = new BoundingSphere(position, sphereRadius);

            rotation += rotationStep;

            // Landing is when Y drops below -2, after which the pickup floats again.
            if (position.Y < -2.0f)
            {
                surfaceInteract = true;
                doBob = true;
                inFlight = false;
                rotation = startingRotation;
                // Flung from low in its bob it can land before frame 30, so it is registered here.
                if (flightLifetime < 30)
                {
                    addToCollisionManager();
                }
            }
        }

        public void clearGuvnorSoundsFromManager()
        {
            soundManager.removeSound(launchingSoundID);
            soundManager.removeSound(collectedSoundID);
        }
    }
}
