using System;
using Microsoft.Xna.Framework;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    /// <summary>
    /// Drives an AI ship through the same controls a player's pad gives: it sails for the nearest
    /// living player, turns side-on once in range, and fires whichever broadside bears.
    /// </summary>
    class AIShipController
    {
        Ship ship;
        AIManager aIManager;

        // closer than this the ship turns side-on to bring a broadside to bear
        float engageDistance = 30.0f;
        // shots are only fired at targets closer than this
        float fireDistance = 40.0f;
        // how far either side of a cannon's line the target may be for it to fire
        float aimTolerance = 0.15f;

        public AIShipController(Ship shipIn)
        {
            ship = shipIn;
        }

        public void setAIManager(AIManager aIManagerIn)
        {
            aIManager = aIManagerIn;
        }

        /// <summary>
        /// Called once per update while the ship is afloat; the controls are cleared by the ship
        /// after each update.
        /// </summary>
        public void updateAIController()
        {
            Vector2 stick = Vector2.Zero;
            Vector2 triggers = Vector2.Zero;
            bool armSpecial = false;

            Ship target = aIManager.findNearestPlayerToPosition(ship.position, new Ship[] { ship });
            if (target != null)
            {
                float xDifference = target.position.X - ship.position.X;
                float zDifference = target.position.Z - ship.position.Z;
                float distance = HelperFunctions.getMagnitude(new Vector2(xDifference, zDifference));
                // Headings follow the stick: screen Y is minus world Z.
                float bearing = HelperFunctions.getHeading(new Vector2(xDifference, -zDifference));

                if (distance > engageDistance)
                {
                    stick = AIHelpers.getThumbstickPositionsToTarget(target.position, ship.position);
                }
                else
                {
                    // Turn to whichever side-on course is nearer the current heading: the target
                    // then sits on the left (bearing - 90 degrees) or the right (bearing + 90).
                    float leftCourse = HelperFunctions.getHeading(new Vector2((float)Math.Cos(bearing - MathHelper.PiOver2), (float)Math.Sin(bearing - MathHelper.PiOver2)));
                    float rightCourse = HelperFunctions.getHeading(new Vector2((float)Math.Cos(bearing + MathHelper.PiOver2), (float)Math.Sin(bearing + MathHelper.PiOver2)));
                    float course = HelperFunctions.checkHeadingInRange(MathHelper.PiOver2, MathHelper.PiOver2, leftCourse, ship.heading) ? leftCourse : rightCourse;
                    stick = new Vector2((float)Math.Cos(course), (float)Math.Sin(course));
                }

                if (distance < fireDistance && ship.weapons.cannons != null)
                {
                    for (int i = 0; i < ship.weapons.cannons.Length; i++)
                    {
                        float cannonHeading = HelperFunctions.getHeading(new Vector2((float)Math.Cos(ship.heading + ship.weapons.cannons[i].angleFromShipHeading), (float)Math.Sin(ship.heading + ship.weapons.cannons[i].angleFromShipHeading)));
                        if (HelperFunctions.checkHeadingInRange(aimTolerance, aimTolerance, bearing, cannonHeading))
                        {
                            if (ship.weapons.cannons[i].angleFromShipHeading > 0)
                            {
                                triggers.X = 1;
                            }
                            else if (ship.weapons.cannons[i].angleFromShipHeading < 0)
                            {
                                triggers.Y = 1;
                            }
                        }
                    }
                    // A held special is armed as soon as a broadside bears, and goes with it.
                    armSpecial = ship.weapons.specialShotAvailable && (triggers.X > 0 || triggers.Y > 0);
                }
            }

            ship.controllerInput(stick, triggers, false, false, armSpecial, false, false, false);
        }
    }
}
