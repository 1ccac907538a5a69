/*
 * Each time its interval fires, this effect subtracts its value from the affected ship's health.
 * If that leaves the ship sinking and the responsible ship is a player, it awards that player 100
 * loot and one kill. Once animations are set up, it starts its first named clip.
 */
using MotSTLibrary;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using SkinnedModel;

namespace MasterOfTheSevenTeas
{
    class SharkEffect : ShipEffect
    {
        public SharkEffect(Ship shipIn) : base(shipIn) 
        {

        }

        protected override void doEffect()
        {
            effectedShip.changeHealth(-(int)value);

            if (effectedShip.isSinking && responsibleShip.isPlayer)
            {
                Player tempPlayer = (Player)responsibleShip;
                tempPlayer.changeLoot(100);
                tempPlayer.changeKills(1);
            }
        }

        public override void setupAnimations()
        {
            base.setupAnimations();

            animationPlayer.StartClip(animationClips[animationNames[0]]);
        }
    }
}
