using System;
using System.Collections.Generic;
using System.Linq;
using GamePadStandIn;
using MasterOfTheSevenTeas;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using MotSTLibrary;
using Xunit;

namespace MotST.Tests
{
    // What ships do in a match: a campaign match.
    [Collection("game")]
    public class MatchTests
    {
        readonly GameFixture fixture;
        readonly Player player;

        public MatchTests(GameFixture fixtureIn)
        {
            fixture = fixtureIn;
            if (!(fixture.Game.gameModeManager != null && fixture.TopMenu == null && fixture.Game.gameModeManager.gamePlaying()
                  && fixture.Game.shipManager.activePlayers.Count > 0 && !fixture.Game.shipManager.activePlayers[0].isSinking))
            {
                fixture.StartCampaign();
            }
            player = fixture.Game.shipManager.activePlayers[0];
            player.changeHealth(player.maxLife);
        }

        Ship afloatAIShip()
        {
            fixture.StepUntil(() => fixture.AfloatAIShips.Count > 0);
            return fixture.AfloatAIShips[0];
        }

        static bool smoked(object effectsManager, string group, Ship ship)
        {
            object effectGroup = GameFixture.Field<object>(effectsManager, group);
            return GameFixture.Field<List<Ship>>(effectGroup, "ships").Contains(ship);
        }

        // how far the ship's heading is from the bearing to the target, headings as the sticks give them
        static float offBearing(Ship ship, Ship target)
        {
            float bearing = HelperFunctions.getHeading(new Vector2(target.position.X - ship.position.X, -(target.position.Z - ship.position.Z)));
            float off = Math.Abs(bearing - ship.heading) % MathHelper.TwoPi;
            return Math.Min(off, MathHelper.TwoPi - off);
        }

        // pulls the player's trigger on that side for one update and gives back the shots it fired
        List<Weapon> fire(bool left)
        {
            List<Weapon> inFlight = player.weapons.firedShots.ToList();
            VirtualGamePads.SetTrigger(PlayerIndex.One, left, 1);
            fixture.UpdateOnce();
            VirtualGamePads.SetTrigger(PlayerIndex.One, left, 0);
            fixture.UpdateOnce();
            return player.weapons.firedShots.Except(inFlight).ToList();
        }

        // presses and lets go of a button on the player's pad, then waits out the cannons' 10
        // updates between elevation steps
        void pressOnce(Buttons button)
        {
            VirtualGamePads.SetButton(PlayerIndex.One, button, true);
            fixture.UpdateOnce();
            VirtualGamePads.SetButton(PlayerIndex.One, button, false);
            for (int i = 0; i < 12; i++)
            {
                fixture.UpdateOnce();
            }
        }

        [Fact]
        public void TheLeftStickSailsTheShipAndYAndARaiseAndLowerItsCannons()
        {
            player.heading = MathHelper.PiOver2;
            Vector3 start = player.position;
            VirtualGamePads.SetLeftStick(PlayerIndex.One, new Vector2(0, 1));
            for (int i = 0; i < 60; i++)
            {
                fixture.UpdateOnce();
            }
            VirtualGamePads.SetLeftStick(PlayerIndex.One, Vector2.Zero);
            // heading pi/2 sails toward -z
            Assert.True(player.position.Z < start.Z - 1);

            pressOnce(Buttons.Y);
            pressOnce(Buttons.Y);
            pressOnce(Buttons.Y);
            Assert.Equal(0.3f, GameFixture.Field<float>(player.weapons, "cannonElevation"), 3);
            pressOnce(Buttons.A);
            Assert.Equal(0.15f, GameFixture.Field<float>(player.weapons, "cannonElevation"), 3);
        }

        [Fact]
        public void ASpecialFiresOnlyOnceArmedWithXAndIsThenUsedUp()
        {
            player.weapons.addNewWeapon(WeaponType.Special, WeaponLabel.Mine, 0);
            Assert.All(fire(true), shot => Assert.Equal("Cannon", shot.GetType().Name));
            pressOnce(Buttons.X);
            Assert.True(player.weapons.specialShotArmed);
            List<Weapon> special = fire(false);
            Assert.NotEmpty(special);
            Assert.All(special, shot => Assert.Equal("Mine", shot.GetType().Name));
            Assert.False(player.weapons.specialShotAvailable);
        }

        [Fact]
        public void AShipEffectIsShakenOffByItsNumberOfBPresses()
        {
            // the squid's effect takes five presses
            player.shipEffectManager.addNewEffect(shipEffect.squid, player, afloatAIShip());
            for (int i = 0; i < 4; i++)
            {
                pressOnce(Buttons.B);
                Assert.True(player.shipEffectManager.effectActive);
            }
            pressOnce(Buttons.B);
            Assert.False(player.shipEffectManager.effectActive);
        }

        [Fact]
        public void CannonBallsDropFasterAsTheyFlyAndHitAShipForTheirDamageOrFallInTheSea()
        {
            Ship ai = afloatAIShip();
            // heading pi: the left broadside looks along +z, the right along -z
            player.heading = MathHelper.Pi;
            Vector3 aiPosition = player.position + new Vector3(0, 0, 20);
            int life = ai.life;
            List<Weapon> left = fire(true);
            Assert.NotEmpty(left);
            Assert.All(left, shot => Assert.Equal("Cannon", shot.GetType().Name));
            for (int i = 0; i < 300 && left.Any(shot => !shot.destroy); i++)
            {
                ai.position = aiPosition;
                fixture.UpdateOnce();
            }
            Assert.All(left, shot => Assert.True(shot.destroy));
            Assert.True(ai.life < life);
            Assert.Equal(0, (life - ai.life) % left[0].damage);

            life = ai.life;
            Weapon right = fire(false)[0];
            List<float> heights = new List<float> { right.position.Y };
            for (int i = 0; i < 300 && !right.destroy; i++)
            {
                ai.position = aiPosition;
                fixture.UpdateOnce();
                heights.Add(right.position.Y);
            }
            Assert.True(right.destroy);
            Assert.Equal(life, ai.life);
            for (int i = 2; i < heights.Count - 1; i++)
            {
                Assert.True(heights[i] - heights[i - 1] < heights[i - 1] - heights[i - 2]);
            }
        }

        [Fact]
        public void ABonusShotReplacesTheCannonBallUntilItsDurationRunsOut()
        {
            player.weapons.addNewWeapon(WeaponType.Bonus, WeaponLabel.ChainShot, 40);
            List<Weapon> bonus = fire(true);
            Assert.NotEmpty(bonus);
            Assert.All(bonus, shot => Assert.Equal("ChainShot", shot.GetType().Name));
            for (int i = 2; i < 40; i++)
            {
                Assert.True(player.weapons.bonusShotActive);
                fixture.UpdateOnce();
            }
            Assert.False(player.weapons.bonusShotActive);
            Assert.All(fire(false), shot => Assert.Equal("Cannon", shot.GetType().Name));
        }

        [Fact]
        public void AnAIShipTurnsTowardAPlayerAndFiresTheBroadsideThatBears()
        {
            Ship ai = afloatAIShip();
            // far off and heading away from the player
            ai.position = player.position + new Vector3(-80, 0, 0);
            ai.heading = MathHelper.Pi;
            Assert.True(offBearing(ai, player) > 3);
            fixture.StepUntil(() => offBearing(ai, player) < 0.3f, 20);

            // close by and side-on: its left broadside (heading + pi/2) looks at the player
            ai.position = player.position + new Vector3(0, 0, -20);
            ai.heading = MathHelper.Pi;
            // a shot fired sets that side's counter back to its full delay
            int counters = ai.weapons.normalShot.leftFireCounter + ai.weapons.normalShot.rightFireCounter;
            fixture.StepUntil(() =>
            {
                int now = ai.weapons.normalShot.leftFireCounter + ai.weapons.normalShot.rightFireCounter;
                bool fired = now > counters;
                counters = now;
                return fired;
            }, 20);
        }

        [Fact]
        public void AShipSmokesUnderTwoThirdsOfItsLifeHeavilyUnderOneThirdAndStopsWhenHealedOrSunk()
        {
            object effects = fixture.Game.effectsManager;
            player.hitByWeapon(player.life - (int)(player.maxLife * 0.6f));
            Assert.True(smoked(effects, "smokeEffect", player));
            player.hitByWeapon(player.life - (int)(player.maxLife * 0.3f));
            Assert.False(smoked(effects, "smokeEffect", player));
            Assert.True(smoked(effects, "heavySmokeEffect", player));
            player.changeHealth(player.maxLife);
            Assert.False(smoked(effects, "heavySmokeEffect", player));

            Ship ai = afloatAIShip();
            ai.hitByWeapon(ai.life - ai.maxLife / 4);
            Assert.True(smoked(effects, "heavySmokeEffect", ai));
            ai.hitByWeapon(ai.life);
            Assert.False(smoked(effects, "heavySmokeEffect", ai));
        }
    }
}
