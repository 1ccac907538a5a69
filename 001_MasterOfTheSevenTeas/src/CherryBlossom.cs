using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using MotSTLibrary;
using SkinnedModel;

namespace MasterOfTheSevenTeas
{
    class CherryBlossom : Hazard
    {
        private int state;

        private Vector3 dropTarget;

        private Vector3 dropVector;
        private float dropSpeedY;

        private Vector3 floatTarget;
        private Vector3 floatStep;
        private float floatSpeed;
        private int floatTargetChange;

        private Vector3 dropRotationStep;

        private Vector3 floatRotation;

        private bool hasReorientated;

        public bool surfaceInteract;

        public bool isFloating;

        private float surfaceInteractMultiplier;

        /// <summary>
        /// Footprint radius used as the impact radius for the water.
        /// </summary>
        public float modelRadius = 11f/2;

        public float heightMultiplier = 0.3f;
        private float surfaceDeflection = 0.5f;


        /// <summary>
        /// How long the rock will last before sinking
        /// </summary>
        private int lifeTime;
        private int preDropTime;
        private int floatTime;
        private int sinktime = 200;

        public bool dropFinished;

        public CherryBlossom(Scene sceneIn)
            : base(sceneIn)
        {

        }

        public override void updateHazard(GameTime gameTime, Random rNG)
        {
            if (active)
            {
                //setup the rocks start position and state
                if (!startHazard)
                {
                    startHazard = true;
                    initialiseDrop(rNG);
                    return;
                }

                //if the rock fell in the hole position reset it back to the spawn site
                if (dropFinished)
                {
                    dropFinished = false;
                    initialiseDrop(rNG);

                    // The old lifetime is reused for the next drop but the pre-drop wait is drawn
                    // again; initialiseDrop has already set a random lifetime, which this call
                    // replaces.
                    setLifetime(lifeTime, rNG);
                }

                // States go wait → fall → float → sink; -1 does nothing until dropFinished starts
                // the cycle again.
                switch (state)
                {
                    case 0: preDrop(rNG); break;
                    case 1: dropping(); break;
                    case 2: floating(gameTime, rNG); break;
                    case 3: sinking(); break;
                }

                collisionSphere = new BoundingSphere(position, collisionSphereRadius);

                if (surfaceInteract)
                {
                    // Added every frame because surface interactions expire after four updates.
                    parentScene.surfaceManager.addSurfaceInteraction(modelRadius, position, heightMultiplier + surfaceInteractMultiplier);
                }
            }
        }

        private void initialiseDrop(Random randomNum)
        {
            state = 0;
            //work out where the rock is going stabd how long it will take to travel
            //as well as set the start position
            dropTarget = new Vector3(randomNum.Next(46, 147), 0, randomNum.Next(46, 147));

            //spawn the rock randomly from above, or from the left
            float xSpawn;
            if (randomNum.Next(0, 10) < 5)
                xSpawn = randomNum.Next(-300,-100);
            else
                xSpawn = randomNum.Next(300,500);

            //rock has either come in from the left or xaxis, therefore no changing either coord axis
            float zSpawn;

            float spawnAxis;
            if (xSpawn < 0)
                spawnAxis = (-1 * xSpawn) - 96;
            else
                spawnAxis = xSpawn - 96;

            //work out the angle that the rock will fall to earth on
            double angle = Math.Atan(MathHelper.ToRadians(25f));

            zSpawn = randomNum.Next(0, 192);

            objectAlpha = 1;

            Vector3 newPosition = new Vector3(xSpawn, 500, zSpawn);

            position = newPosition;

            collisionSphere = new BoundingSphere(position, collisionSphereRadius);
            //find how long the rock will take to cover this distance
            float distanceY = 500f;

            dropSpeedY = randomNum.Next(90, 110) / 100f;
            // Ticks needed to fall 500 units at about one unit per tick, for example 500 / 0.95 =
            // 526. dropVector spreads the whole gap from spawn to target over that count.
            int ticksY = (int)((distanceY) / dropSpeedY);

            dropVector = (position - dropTarget) / ticksY;


            floatRotation = rotation;
            floatRotation.Y = randomNum.Next(0, 6283) / 1000f;

            dropRotationStep = getRotationStep(randomNum);

            hasReorientated = false;

            floatSpeed = randomNum.Next(50,100) / 1000f;

            setLifetime(randomNum.Next(300, 1200), randomNum);


        }

        private void preDrop(Random randomNum)
        {
            preDropTime--;
            if (preDropTime == 0)
            {
                state++;
            }
        }

        private void dropping()
        {
            // Above 152 the blossom tumbles; below it, the spin is replaced once by a step that
            // turns it to its floating angle.
            if (position.Y >= 152)
            {
                position -= dropVector;
                rotation += dropRotationStep;
            }
            else if (position.Y < 152 && position.Y > 2)
            {
                if (!hasReorientated)
                {
                    int ticks = (int)(150 * dropSpeedY);
                    // From the current rotation towards the floating angle, divided by the number
                    // of ticks so the turn finishes around the time it reaches the water.
                    dropRotationStep = (floatRotation - rotation) / ticks;
                    hasReorientated = true;
                }

                position -= dropVector;
                rotation += dropRotationStep;
            }
            else
            {
                // Snap onto the exact target so small step errors do not build up.
                position = dropTarget;
                rotation = floatRotation;

                floatTargetChange = 0;

                surfaceInteractMultiplier = 0f;

                surfaceInteract = true;

                //rock is now positioned, so now head to random destination
                state++;
            }
        }

        private void floating(GameTime gameTime, Random rNGIn)
        {
            isFloating = true;
            //work out the direction the rock will travel
            if (floatTargetChange == 0 || position.X < 46 || position.Z < 46 || position.X > 146 || position.Z > 146 )
            {
                floatTargetChange = 150;
                floatTarget = new Vector3(rNGIn.Next(46, 146), 0, rNGIn.Next(46, 146));

                Vector3 floatDirection = (floatTarget - position);
                floatDirection.Normalize();

                floatStep = floatDirection * floatSpeed;

                momentum = HelperFunctions.getMagnitude(new Vector2(floatStep.X, floatStep.Z));
                heading = HelperFunctions.getHeading(new Vector2(floatStep.X, floatStep.Z));
            }
            else
            {
                floatTargetChange--;
            }

            //add on the floating step to the current position
            Vector2 newPos =HelperFunctions.getVelocity(heading, momentum);
            position += new Vector3(newPos.X, 0, newPos.Y);

            //update the life time
            floatTime--;
            // Uses == on a counter that only counts down, so floatTime must start above zero or
            // state never advances.
            if (floatTime == 0)
            {
                state++;
            }
        }

        private void sinking()
        {
            isFloating = false;
            if (sinktime > 0)
            {
                position.Y = position.Y - 0.075f;
                objectAlpha -= 0.005f;
                sinktime--;

                // Stops pushing the water after 38 ticks of sinking, about 2.85 units down.
                if (surfaceInteract && sinktime < 162)
                    surfaceInteract = false;
            }
            else
            { dropFinished = true; state = -1; }
        }

        public void resetDrop()
        {
            // -1 parks the state machine; dropFinished makes the next update start a fresh drop.
            // The surface is left alone until the new drop reaches it.
            state = -1;
            dropFinished = true;
            rotation = floatRotation;
            surfaceInteract = false;
            isFloating = false;
            surfaceInteractMultiplier = 0f;
        }

        private void setLifetime(int lifetimeIn, Random rNG)
        {
            lifeTime = lifetimeIn;
            // Wait before dropping is 10% to 25% of the lifetime, for example 30..74 ticks for
            // 300. Integer division means a lifetime under 10 gives a wait of zero, and the == 0
            // check in preDrop would then never fire.
            preDropTime = rNG.Next(lifetimeIn / 10, lifetimeIn / 4);
            floatTime = lifeTime;
            sinktime = 200;
        }

        private Vector3 getRotationStep(Random randomNum)
        {
            // Spin per tick is 0.01745..0.06982 rad, roughly 1° to 4°, with a random sign.
            float xAxis = (randomNum.Next(1745, 6982))/100000f;
            float yAxis = (randomNum.Next(1745, 6982)) / 100000f;
            float zAxis = (randomNum.Next(1745, 6982)) / 100000f;

            int tempCheck = randomNum.Next(0,10);
            if(tempCheck < 5)
                xAxis *= -1;
            tempCheck = randomNum.Next(0, 10);
            if (tempCheck < 5)
                yAxis *= -1;
            tempCheck = randomNum.Next(0, 10);
            if (tempCheck < 5)
                zAxis *= -1;

            // The components are placed in the vector in a different order from how they were
            // drawn; since all three come from the same range, the spread is the same either way.
            return new Vector3(yAxis, zAxis, xAxis);
        }

        public override void collisionWithObject(float newHeading, float newMagnitude)
        {
            heading = newHeading;
            momentum = newMagnitude;
        }

        public override void setActive(bool activeIn)
        {
            base.setActive(activeIn);

            resetDrop();
        }
    }
}
