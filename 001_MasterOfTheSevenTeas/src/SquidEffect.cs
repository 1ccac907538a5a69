/*
 * Damages the affected ship in bursts while an animated squid clings to it. Each update counts
 * down the effect's duration and an interval counter, and each time the counter reaches the
 * interval the effect strikes. Strikes can also swap the interval with a second five-frame
 * interval. A strike also gives the responsible player 100 loot and one kill when the target is
 * sinking.
 */
using Microsoft.Xna.Framework;

namespace MasterOfTheSevenTeas
{
    class SquidEffect : ShipEffect
    {
        private int secondIntervalCount;
        private bool usingSecondInterval;
        /// <summary>
        /// Swapped with interval on some strikes, so it always holds whichever of the two spacings
        /// is not in use.
        /// </summary>
        private int secondInterval = 5;

        public SquidEffect(Ship shipIn) : base(shipIn)
        { }

        protected override void doEffect()
        {
            // apply the physical damage
            effectedShip.changeHealth(-(int)value);
            // award loot to player if ship is sinking
            if (effectedShip.isSinking && responsibleShip.isPlayer)
            {
                // The cast rests on the isPlayer check above, so only a ship flagged as the player
                // reaches it.
                Player player = (Player)responsibleShip;
                player.changeLoot(100);
                player.changeKills(1);
            }
        }

        public override void setupAnimations()
        {
            base.setupAnimations();
            // Plays the first named clip once the base setup has prepared the clips.
            animationPlayer.StartClip(animationClips[animationNames[0]]);
        }

        public override void updateShipEffect(GameTime gameTimeIn)
        {
            if (effectActive && !effectPaused)
            {
                // update the duration
                duration--;
                // The rest of this frame's update still runs after the effect turns inactive,
                // including a possible strike.
                if (duration == 0)
                    effectActive = false;
                // then deal with updating interval
                intervalCount++;
                if (intervalCount == interval)
                {
                    intervalCount = 0;
                    doEffect();
                    // Trace with a base interval of 20: the first strike comes after 20 frames,
                    // switches to 5 and sets the count to 3; strikes two to four count it down at
                    // 5-frame gaps, and the fifth, also 5 frames later, swaps 20 back, so the gaps
                    // cycle 20, 5, 5, 5, 5.
                    if (secondIntervalCount == 0)
                    {
                        // change the intervals
                        int tempInterval = interval;
                        interval = secondInterval;
                        secondInterval = tempInterval;
                        // bring back the old interval
                        if (usingSecondInterval)
                        {
                            secondIntervalCount = 0;
                            usingSecondInterval = false;
                        }
                        else
                        { 
                            // or set up the next second interval count
                            secondIntervalCount = 3;
                            usingSecondInterval = true;
                        }
                    }
                    else
                    {
                        secondIntervalCount--;
                    }
                }
                // then update the transformations
                changePosition();
                // update the animations
                if (usingAnimations)
                    animationPlayer.Update(gameTimeIn.ElapsedGameTime, true, Matrix.Identity);
            }
        }
    }
}
