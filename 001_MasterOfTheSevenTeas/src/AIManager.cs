using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace MasterOfTheSevenTeas
{
    /// <summary>
    /// AIManager is a stateless object that provides utility and search methods that AI ship classes can use
    /// </summary>
    public class AIManager
    {
        /// <summary>
        /// ShipManager gives access to properties relating to the ships
        /// </summary>
        ShipManager shipManager;
        /// <summary>
        /// PickupManager gives access to properties relating to the pickups
        /// </summary>
        PickUpManager pickUpManager;

        /// <summary>
        /// Basic constructor to set the references to the ship and pickup manager.
        /// </summary>
        /// <param name="shipManagerIn">Reference to the ship manager</param>
        /// <param name="pickupManagerIn">Reference to the pickup manager</param>
        public AIManager(ShipManager shipManagerIn, PickUpManager pickupManagerIn)
        {
            shipManager = shipManagerIn;
            pickUpManager = pickupManagerIn;
        }

        /// <summary>
        /// Given a position this function returns the closest ship or player in range to that position by their 2D distance to the position.
        /// </summary>
        /// <param name="positionIn">Position to compare to</param>
        /// <param name="exceptions">List of ships to exclude</param>
        /// <returns>Nearest ship to position excluding exceptions</returns>
        public Ship findNearestShipOrPlayerToPosition(Vector3 positionIn, Ship[] exceptions)
        {
            // Null is returned when every ship and player is excluded, so callers must handle
            // having no target.
            Ship closestShip = null;
            // Starting distance only has to exceed any real separation on the map; a ship further
            // away than this is never picked.
            float currentClosestDistance = 10000000000;
            float currentDistance = 0;
            bool exclude = false;

            // Checks all the active ships to see if they are closer than the current nearest ship
            for (int i = 0; i < shipManager.activeShips.Count; i++)
            {
                // The exclude flag is cleared at the end of each pass, so it has to stay false on
                // entry to this inner loop.
                for (int j = 0; j < exceptions.Length; j++)
                {
                    if (shipManager.activeShips[i] == exceptions[j]) { exclude = true; break; }
                }

                // Used to check for dead / recently destroyed ships
                if (shipManager.activeShips[i].position.Y > 20) { exclude = true; }


                // Distance ignores height (Y), so a ship is judged by its position on the water
                // plane alone.
                if (!exclude)
                {
                    // Plain 2D Euclidean distance in X and Z, for example offsets of 3 and 4 give
                    // 5.
                    currentDistance = (float)Math.Sqrt(Math.Pow((shipManager.activeShips[i].position.X - positionIn.X), 2) + Math.Pow((shipManager.activeShips[i].position.Z - positionIn.Z), 2));
                    if (currentDistance < currentClosestDistance)
                    {
                        currentClosestDistance = currentDistance;
                        closestShip = shipManager.activeShips[i];
                    }
                }

                // Reset here so an exclusion for one ship does not carry over to the next one.
                exclude = false;
            }

            // Also checks all the human controlled player ships to see if they are closer than the current nearest ship
            for (int i = 0; i < shipManager.activePlayers.Count; i++)
            {
                for (int j = 0; j < exceptions.Length; j++)
                {
                    if (shipManager.activePlayers[i] == exceptions[j]) { exclude = true; break; }
                }

                // Used to check for dead / recently destroyed ships
                if (shipManager.activePlayers[i].position.Y > 20) { exclude = true; }

                // Players are only compared once all the AI ships are done, so on an exact tie the
                // earlier AI ship is kept because the comparison is strict.
                if (!exclude)
                {
                    currentDistance = (float)Math.Sqrt(Math.Pow((shipManager.activePlayers[i].position.X - positionIn.X), 2) + Math.Pow((shipManager.activePlayers[i].position.Z - positionIn.Z), 2));
                    if (currentDistance < currentClosestDistance)
                    {
                        currentClosestDistance = currentDistance;
                        closestShip = shipManager.activePlayers[i];
                    }
                }

                exclude = false;
            }

            return closestShip;
        }

        /// <summary>
        /// Given a position this function returns the closest player in range to that position by their 2D distance to the position.
        /// </summary>
        /// <param name="positionIn">Position to compare to</param>
        /// <param name="exceptions">List of ships to exclude</param>
        /// <returns>Nearest ship to position excluding exceptions</returns>
        public Ship findNearestPlayerToPosition(Vector3 positionIn, Ship[] exceptions)
        {
            // Only human players are searched here; null is returned when all of them are
            // excluded, sinking or dead.
            Ship closestShip = null;
            float currentClosestDistance = 10000000000;
            float currentDistance = 0;
            bool exclude = false;

            for (int i = 0; i < shipManager.activePlayers.Count; i++)
            {
                for (int j = 0; j < exceptions.Length; j++)
                {
                    if (shipManager.activePlayers[i] == exceptions[j]) { exclude = true; break; }
                }

                // Raised ships and sinking or dead players are both skipped so the target is
                // always one that can still be fought.
                if (shipManager.activePlayers[i].position.Y > 20) { exclude = true; }
                else if (shipManager.activePlayers[i].isSinking || shipManager.activePlayers[i].dead) { exclude = true; }

                if (!exclude)
                {
                    currentDistance = (float)Math.Sqrt(Math.Pow((shipManager.activePlayers[i].position.X - positionIn.X), 2) + Math.Pow((shipManager.activePlayers[i].position.Z - positionIn.Z), 2));
                    if (currentDistance < currentClosestDistance)
                    {
                        currentClosestDistance = currentDistance;
                        closestShip = shipManager.activePlayers[i];
                    }
                }

                exclude = false;
            }


            return closestShip;
        }

        /// <summary>
        /// Given a ship this function returns the closest pick up in range to that position by their 2D distance to the position.
        /// </summary>
        /// <param name="shipIn">Ship to use as reference</param>
        /// <returns>Nearest pick up to the ship</returns>
        public PickUp findNearestPickUpToShip(Ship shipIn)
        {
            PickUp closestPickUp = null;
            // This starting distance is a hundred times smaller than the one used for ships, so
            // pickups further away than it are never returned.
            float currentClosestDistance = 100000000;
            float currentDistance = 0;

            for (int i = 0; i < pickUpManager.activePickUps.Count; i++)
            {
                // Distance is measured in X and Z only, the same as in the ship searches.
                currentDistance = MotSTLibrary.HelperFunctions.getMagnitude(new Vector2(shipIn.position.X - pickUpManager.activePickUps[i].position.X, shipIn.position.Z - pickUpManager.activePickUps[i].position.Z));
                // Pickups at or below a height of -5 are skipped; on a tie the first pickup in the
                // list is kept.
                if (currentDistance < currentClosestDistance && pickUpManager.activePickUps[i].position.Y > -5)
                {
                    closestPickUp = pickUpManager.activePickUps[i];
                    currentClosestDistance = currentDistance;
                }
            }

            return closestPickUp;
        }
    }
}
