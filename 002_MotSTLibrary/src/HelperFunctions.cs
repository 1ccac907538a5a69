using Microsoft.Xna.Framework;
using System;
namespace MotSTLibrary
{
    public class HelperFunctions
    {
        /// <summary>
        /// Headings are expected in radians within [0, 2π), with the wrap at 2π treated as 0.
        /// Example: a centre of 6.0 with 0.5 on each side gives a range of 5.5 to 6.5, which
        /// accepts 0.1 because it lies below 6.5 − 2π ≈ 0.217.
        /// </summary>
        public static bool checkHeadingInRange(float upperLimitDif, float lowerLimitDif, float centrePoint, float headingIn)
        {
            //create the threshold vaues by adding range plus centre point
            float thresholdAbove = centrePoint + upperLimitDif;
            //substract for the lower threshold
            float thresholdBelow = centrePoint - lowerLimitDif;
            bool isInRange = false;

            // if upper bound greater than 2PI add the tag on and modulo the headings being input
            if (thresholdAbove > 2 * Math.PI)
            {
                if (headingIn < 2 * Math.PI && headingIn > thresholdBelow ||
                    headingIn < thresholdAbove - 2 * Math.PI && headingIn >= 0)
                {
                    isInRange = true;
                }

            }
            else if (thresholdBelow < 0)
            {
                if (headingIn < thresholdAbove && headingIn >= 0 ||
                    headingIn < 2 * Math.PI && headingIn > 2 * Math.PI + thresholdBelow)
                {
                    isInRange = true;
                }

            }
            else
            {
                //normal range check
                if (headingIn < thresholdAbove && headingIn > thresholdBelow)
                    isInRange = true;
            }

            return isInRange;

        }

        //function that can confirm a float falls within a range governed by centrepoint plus or minus a variable limit
        public static bool checkFloatInBoundary(float limitAboveCentre, float limitBelowCentre, float boundaryCentrePoint, float valueIn)
        {
            bool decision = false;
            // Both ends are excluded, so a value exactly on a limit counts as outside.
            if (valueIn < boundaryCentrePoint + limitAboveCentre && valueIn > boundaryCentrePoint - limitBelowCentre)
                decision = true;
            return decision;
        }
        //good for vectors of 2 or 3 dimensions
        //function that can confirm a vector3 falls within a range governed by centrepoint plus or minus a variable limit
        public static bool checkVector3InBoundary(float limitAboveCentre, float limitBelowCentre, Vector3 boundaryCentrePoint, Vector3 valueIn)
        {
            bool decision = false;

            // The same limits are used on every axis, so the region is a box centred on the point.
            if (checkFloatInBoundary(limitAboveCentre, limitBelowCentre, boundaryCentrePoint.X, valueIn.X) &&
                checkFloatInBoundary(limitAboveCentre, limitBelowCentre, boundaryCentrePoint.Y, valueIn.Y) &&
                checkFloatInBoundary(limitAboveCentre, limitBelowCentre, boundaryCentrePoint.Z, valueIn.Z))
                decision = true;
            return decision;
        }

        //function that can confirm a vector 2falls within a range governed by centrepoint plus or minus a variable limit
        public static bool checkVector2InBoundary(float limitAboveCentre, float limitBelowCentre, Vector2 boundaryCentrePoint, Vector2 valueIn)
        {
            bool decision = false;

            if (checkFloatInBoundary(limitAboveCentre, limitBelowCentre, boundaryCentrePoint.X, valueIn.X) &&
                checkFloatInBoundary(limitAboveCentre, limitBelowCentre, boundaryCentrePoint.Y, valueIn.Y))

                decision = true;
            return decision;
        }


        //returns a vector2 of a vector when given the angle that the vector is pointing(heading) and the magnitude of said vector(momentum)
        //uses the simple trig rule to achieve this: momentum x cos(angle and momentum x sin(angle))
        public static Vector2 getVelocity(float heading, float momentum)
        {
            Vector2 velocity;
            velocity.X = (float)(momentum * Math.Cos(heading));
            velocity.Y = (float)(momentum * Math.Sin(heading));
            return velocity;
        }

        //returns the heading of vector
        //uses the atan2 function to return the angle that the vector is pontiny towards modulo 2*pi and expressed in radians
        public static float getHeading(Vector2 vectorIn)
        {
            // Atan2 gives a value in [-π, π], so only the negative case ever needs changing. For
            // example, (0, -1) gives -π/2, which becomes 3π/2.
            float heading = (float)Math.Atan2(vectorIn.Y, vectorIn.X);
            if (heading > MathHelper.TwoPi)
                heading -= MathHelper.TwoPi;
            if (heading < 0)
                heading += MathHelper.TwoPi;
            return heading;
        }

        //returns the magnitude of a vector
        //uses the simple pythagorean theorem root(x^2 +y^2)
        public static float getMagnitude(Vector2 vectorIn)
        {
            return (float)Math.Sqrt(Math.Pow(vectorIn.X, 2) + Math.Pow(vectorIn.Y, 2));
        }

        //check if a point falls within radius of target center using the following equations...root((x1-x2)^2 + (y1 -y2)^2) < target radius
        public static bool checkPointInRadiusOfTarget(Vector2 pointIn, Vector2 targetCentreIn, float targetRadiusIn)
        {
            Vector2 distanceToTarget = targetCentreIn - pointIn;
            float magDistanceToTarget = getMagnitude(distanceToTarget);
            // A point exactly on the radius counts as inside.
            if (magDistanceToTarget > targetRadiusIn)
                return false;
            else
                return true;
        }
    }
}
