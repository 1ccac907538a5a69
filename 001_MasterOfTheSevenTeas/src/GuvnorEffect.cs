using Microsoft.Xna.Framework;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    //this is given to players after they capture a guvnor
    class GuvnorEffect : ShipEffect
    {
        float lootMultiplier;
        float lootMultiplierIncrease;
        float lootMultiplierCap;

        public GuvnorEffect(Ship shipIn)
            : base(shipIn)
        {
            lootMultiplier = 1f;
            lootMultiplierIncrease = 1.05f;
            lootMultiplierCap = 5f;
        }

        //guvnor passed in when started
        protected override void doEffect()
        {
            //this will only work in player mode
            Player player = (Player)effectedShip;

            //give player loot
            player.changeLoot((int)(value * lootMultiplier));

            //increase multiplier for guvnors captured in a row
            lootMultiplier *= lootMultiplierIncrease;
            if (lootMultiplier > lootMultiplierCap)
                lootMultiplier = lootMultiplierCap;
        }

        public override void removeEffect()
        {
            base.removeEffect();
            //eject the guvnor if needed
            if (!effectActive)
                effectedShip.ejectGuvnor();
        }
    }
}
