using Microsoft.Xna.Framework;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    class NinjaEffect : ShipEffect
    {
        /// <summary>
        /// Damage ticks alternate between the base interval and this one, for example 30 and 10
        /// frames give an uneven pulse.
        /// </summary>
        int secondInterval = 10;

        public NinjaEffect(Ship shipIn)
            : base(shipIn)
        {
        }

        //damage the effected ship
        protected override void doEffect()
        {
            effectedShip.changeHealth(-(int)value);

            //if the effected ship sinks, then reward the responsible player
            if (effectedShip.isSinking && responsibleShip.isPlayer)
            {
                Player tempPlayer = (Player)responsibleShip;
                tempPlayer.changeLoot(100);
                tempPlayer.changeKills(1);
            }
        }

        //overriden animation control as we want the animation to play the whole time
        public override void setupAnimations()
        {
            base.setupAnimations();

            //play animation
            animationPlayer.StartClip(animationClips[animationNames[0]]);
        }

        public override void updateShipEffect(GameTime gameTimeIn)
        {
            if (effectActive && !effectPaused)
            {
                duration--;
                // The == test never stops a duration that starts at zero or below; the countdown
                // runs before the tick, so on the last frame a due tick still fires.
                if (duration == 0)
                    effectActive = false;

                intervalCount++;
                if (intervalCount == interval)
                {
                    intervalCount = 0;

                    //perform effect
                    doEffect();

                    //switch intervals around
                    int swapInterval = interval;
                    interval = secondInterval;
                    secondInterval = swapInterval;
                }

                //control the position of the graphics
                changePosition();

                //only play animation in specified ship states
                if (usingAnimations)
                {
                    animationPlayer.Update(gameTimeIn.ElapsedGameTime, true, Matrix.Identity);
                }
            }
        }
    }
}
