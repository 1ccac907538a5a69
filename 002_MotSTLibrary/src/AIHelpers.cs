using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace MotSTLibrary
{
    public class AIHelpers
    {
        //find the nearest position by distance of the point passed in
        public static Vector3 findNearestPosition(Vector3[] positionsIn, Vector3 comparePosition)
        {

            Vector3 nearestPosition = new Vector3(0, 0, 0);
            // This is the starting distance of 1e10, so a position farther away than that is never
            // chosen.
            float nearestDistance = (float)Math.Pow(10, 10);

            // The distance uses only X and Z, so height is ignored. If the array is empty, the
            // zero vector is returned. On equal distances, the earliest position wins because the
            // test is strictly less than.
            for (int i = 0; i < positionsIn.Length; i++)
            {
                //find the distance between the 2 pisition points
                float distance = (float)Math.Sqrt(Math.Pow((positionsIn[i].X - comparePosition.X), 2) +
                                 Math.Pow((positionsIn[i].Z - comparePosition.Z), 2));
                //if the distance between the two points is smaller than the nearest distance so far store the position of the point for that iteration
                if (distance < nearestDistance)
                {
                    nearestDistance = distance;
                    nearestPosition = positionsIn[i];
                }

            }

            return nearestPosition;
        }

        public static Vector2 getThumbstickPositionsToTarget(Vector3 targetPosition, Vector3 currentPosition)
        {
            Vector2 headingToTarget;
            headingToTarget.X = targetPosition.X - currentPosition.X;
            headingToTarget.Y = targetPosition.Z - currentPosition.Z;
            // When the two positions share X and Z, this normalizes a zero vector, and the result
            // is NaN.
            headingToTarget.Normalize();
            // Example: a target one unit along +Z from the current position gives (0, -1).
            headingToTarget.Y = headingToTarget.Y * -1; // inverts thumbstick handling to account for the directionality of the player thumbsticks

            return headingToTarget;
        }
    }
}
