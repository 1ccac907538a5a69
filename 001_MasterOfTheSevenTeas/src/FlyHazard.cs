using System;
using Microsoft.Xna.Framework;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    /// <summary>
    /// An animated fly that buzzes low over the tea, wandering between random points inside the
    /// play circle; ships that run into it are hurt and it is knocked away.
    /// </summary>
    class FlyHazard : AnimatedHazard
    {
        // height above the surface, low enough for ships and shots to meet it
        private float flyHeight = 3.0f;
        private float flySpeed = 0.3f;
        private int targetChange;
        private Vector3 target;

        public FlyHazard(Scene sceneIn)
            : base(sceneIn)
        {
        }

        public override void updateHazard(GameTime gameTime, Random rNG)
        {
            base.updateHazard(gameTime, rNG);

            if (active)
            {
                Vector3 centre = parentScene.sceneData.centreOfScene;
                float wanderRadius = parentScene.sceneData.playRadius * 0.75f;

                // A new target every 120 updates, or when knocked out of the wander circle.
                Vector2 fromCentre = new Vector2(position.X - centre.X, position.Z - centre.Z);
                if (targetChange == 0 || fromCentre.Length() > wanderRadius)
                {
                    targetChange = 120;
                    float distance = rNG.Next(0, (int)(wanderRadius * 100)) / 100.0f;
                    float angle = rNG.Next(0, 6283) / 1000.0f;
                    target = centre + new Vector3((float)(distance * Math.Cos(angle)), 0, (float)(distance * Math.Sin(angle)));
                    heading = HelperFunctions.getHeading(new Vector2(target.X - position.X, target.Z - position.Z));
                    momentum = flySpeed;
                }
                else
                {
                    targetChange--;
                }

                Vector2 velocity = HelperFunctions.getVelocity(heading, momentum);
                position += new Vector3(velocity.X, 0, velocity.Y);
                position.Y = flyHeight;
                rotation.Y = -heading;
            }

            collisionSphere = new BoundingSphere(position, collisionSphereRadius);
        }

        public override void collisionWithObject(float newHeading, float newMagnitude)
        {
            heading = newHeading;
            momentum = newMagnitude;
        }

        public override void setActive(bool activeIn)
        {
            base.setActive(activeIn);

            // Parked out of sight while inactive; a new target is picked on the next active update.
            position = new Vector3(parentScene.sceneData.centreOfScene.X, activeIn ? flyHeight : -1000.0f, parentScene.sceneData.centreOfScene.Z);
            targetChange = 0;
        }
    }
}
