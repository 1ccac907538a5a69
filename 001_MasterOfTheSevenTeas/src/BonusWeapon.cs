using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    /// <summary>
    /// Template of a timed bonus shot (chain, grape and explosive shot): it holds the shot's
    /// content and fire counters, and counts down the updates left before it expires.
    /// </summary>
    public class BonusWeapon : Weapon
    {
        public int remainingDuration;
        public bool expired;

        public BonusWeapon(WeaponManager weaponManagerIn)
            : base(weaponManagerIn)
        {

        }

        /// <summary>
        /// Called once per update while the bonus is fitted; it expires when the count reaches 0.
        /// </summary>
        public void decrementActiveDuration()
        {
            remainingDuration--;
            if (remainingDuration == 0)
            {
                expired = true;
            }
        }
    }

}
