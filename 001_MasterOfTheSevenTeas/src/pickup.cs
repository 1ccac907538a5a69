/*
 * Floating object that fades in as it rises, stays on the water for its lifespan, then sinks,
 * fades out and flags itself for removal. Each update runs the base bobbing and surface
 * interaction, advances this life cycle, and then rebuilds the collision sphere from the moved
 * position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MotSTLibrary;
using System;
using System.Collections.Generic;

namespace MasterOfTheSevenTeas
{
    public class PickUp : FloatingObject
    {
        public bool destroy;

        /// <summary>
        /// Update calls the sinking phase lasts; at 0.05 down and 0.005 less alpha per call, 200
        /// calls lower it by 10 units and take alpha from 1 to 0.
        /// </summary>
        int sinkCounter = 200;
        bool sinking;

        public List<string> animationNames;

        public string collectedSoundID;

        public PickUpType pickUpType;

        public PickUpSuperType pickUpSuperType;

        public float value;

        public int duration;
        public int lifespan;

        bool rising = true;
        PickUpManager pickupManager;
        
        public PickUp(SurfaceManager surfaceManagerIn, PickUpManager pickupMangerIn)
            : base(surfaceManagerIn)
        {
            pickupManager = pickupMangerIn;
        }

        public void setPickUpSpecificData(List<string> animationsNamesIn, PickUpType pickupTypeIn, PickUpSuperType pickupSuperTypeIn, float valueIn, int durationIn, string pickupCollectedSoundID)
        {
            animationNames = animationsNamesIn;
            
            pickUpType = pickupTypeIn;
            pickUpSuperType = pickupSuperTypeIn;
            value = valueIn;
            duration = durationIn;

            collectedSoundID = pickupCollectedSoundID;

            // Starts invisible, and rising raises the alpha.
            objectAlpha = 0;
        }

        public override void updateFloatingObject(GameTime gameTime, Random rNG)
        {
            base.updateFloatingObject(gameTime, rNG);
            updateLife();
            collisionSphere = new BoundingSphere(position, sphereRadius);
        }

        void updateLife()
        {
            if (active)
            {
                if (rising)
                {
                    risePickUp();
                }
                else
                {
                    // lifespan counts update calls made after rising ends, and only while active.
                    lifespan--;
                    if (lifespan <= 0 && !destroy)
                    {
                        sinkPickUp();
                    }
                }
            }
        }

        void sinkPickUp()
        {
            if (sinkCounter > 0)
            {
                objectAlpha -= 0.005f;
                position.Y -= 0.05f;
                sinkCounter--;
                sinking = true;
                doBob = false;

                // Surface ripples stop halfway through sinking.
                if (sinkCounter < 100)
                {
                    surfaceInteract = false;
                }
            }
            else
            {
                destroy = true;
            }
        }

        /// <summary>
        /// Rising only runs while Y is below -1, and it ends on the first step that lifts Y above
        /// -3, snapping alpha to 1. From Y = -5 that takes about 40 steps, with alpha near 0.08
        /// before the snap. A pick-up placed at Y -1 or higher stays in the rising phase, so its
        /// lifespan never counts down.
        /// </summary>
        void risePickUp()
        {
            if (position.Y < -1)
            {
                position.Y += 0.05f;

                objectAlpha += 0.002f;

                if (position.Y > -3)
                {
                    surfaceInteract = true;
                    rising = false;

                    if (objectAlpha != 1)
                    {
                        objectAlpha = 1;
                    }
                }
            }
        }

        public void pickUpCollected()
        {
            // Plays the collected sound; destroyPickUp sets the same flag without a sound.
            pickupManager.soundManager.playSound(collectedSoundID);
            destroy = true;
        }

        public void destroyPickUp()
        {
            destroy = true;
        }
    }
}
