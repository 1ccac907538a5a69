using System;
using System.Collections.Generic;
using System.Linq;
using MasterOfTheSevenTeas;
using Microsoft.Xna.Framework;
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
