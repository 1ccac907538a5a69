using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    /// <summary>
    /// Homing special that swims like the shark; on a hit it puts the squid effect on the target
    /// instead of the shark's.
    /// </summary>
    class Squid : Shark
    {
        public Squid(WeaponManager weaponManagerIn)
            : base(weaponManagerIn)
        {
        }

        public override void hitTarget(Ship targetHit, int shotIndex)
        {
            destroy = true;
            targetHit.shipEffectManager.addNewEffect(shipEffect.squid, targetHit, weaponManager.ship);
        }
    }
}
