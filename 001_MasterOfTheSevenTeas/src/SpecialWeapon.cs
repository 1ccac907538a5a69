/*
 * A Weapon with no members of its own, built through the same WeaponManager constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    public class SpecialWeapon : Weapon
    {
        public SpecialWeapon(WeaponManager weaponManagerIn)
            : base(weaponManagerIn)
        {
            
        }
    }

}
