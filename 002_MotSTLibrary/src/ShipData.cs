using System.Collections.Generic;

using Microsoft.Xna.Framework;

namespace MotSTLibrary
{
    /// <summary>
    /// The order of these names sets their numeric values, so anything stored as a number depends
    /// on it.
    /// </summary>
    public enum shipName { Frigate, Cruiser, Destroyer };
    public enum shipClass { immobile, aIOnly, playable };

    /// <summary>
    /// cannonAngles and cannonPositions are parallel arrays and are expected to hold
    /// numberOfCannons entries each.
    /// </summary>
    public class ShipData
    {
        //the base class containing attributes relating to position,scale,rotation and meshNames for the ship
        public FloatingObjectData floatingObjectData;
        //the maximum life value of the ship object
        public int maxLife;
        //the maximum speed value of the ship object
        public float maxSpeed;
        //the momentum decay rate of the ship object
        public float momentumDecayRate;
        //the turn speed of the ship object
        public float turnSpeed;
        //ship class notes whether the ship has movement parameters (aiOnly,playable) or specified path movement parameters(immobile)
        public shipClass shipClass;
        //ship type notes weher the ship object is a frigate,cruiser or destroyer
        public shipName shipType;
        //the number of cannons the ship object has
        public int numberOfCannons;
        //the list of angles from the ships current heading that the cannons face
        public float[] cannonAngles;
        //the list of positions of the cannons per ship termed: position in model space + position offset from model space
        public Vector3[] cannonPositions;
        //the list of sounds per ship     order: firing sound, life lost sound, ship destroyed sound
        public List<string> soundIDs;
        //the collision sphreres offest from position when iniitlized
        public Vector3 collisionSphereOffset;

        /// <summary>
        /// No list or array is created here, so every reference field starts null.
        /// </summary>
        public ShipData() { }
    }
}
