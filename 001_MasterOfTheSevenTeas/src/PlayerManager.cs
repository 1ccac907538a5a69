/*
 * Holds the ShipManager given at construction; the constructor does nothing but store it through
 * Initialize.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MotSTLibrary;
using Microsoft.Xna.Framework.Input;

namespace MasterOfTheSevenTeas
{
    class PlayerManager
    {
        public ShipManager shipManager;

        //CONSTRUCTOR

        public PlayerManager(ShipManager shipManagerIn)
        {
            Initialize(shipManagerIn);
        }

        //METHODS

        private void Initialize(ShipManager shipManagerIn)
        {
           shipManager = shipManagerIn; 
        }
    }
}
