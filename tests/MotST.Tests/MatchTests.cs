using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GamePadStandIn;
using MasterOfTheSevenTeas;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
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
            if (!(fixture.Game.gameModeManager != null && fixture.TopMenu == null && fixture.Game.gameModeManager.gameActive()
                  && fixture.Game.shipManager.activePlayers.Count > 0 && !fixture.Game.shipManager.activePlayers[0].isSinking))
            {
                fixture.StartCampaign();
            }
            player = fixture.Game.shipManager.activePlayers[0];
            // not between waves, when the controls are off, nor while the ship drops in
            fixture.StepUntil(() => fixture.Game.gameModeManager.gamePlaying() && !GameFixture.Field<bool>(player, "isDropping"));
            // the AI ships fire on the player the whole time; it must outlast a test's minutes of play
            player.changeMaxLife(1000, true);
        }

        // an AI ship afloat that has finished dropping in (one still dropping is above the shots)
        Ship afloatAIShip()
        {
            Func<Ship, bool> landed = ship => !GameFixture.Field<bool>(ship, "isDropping");
            fixture.StepUntil(() => fixture.AfloatAIShips.Any(landed));
            return fixture.AfloatAIShips.First(landed);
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

        List<Weapon> fire(bool left)
        {
            return fixture.Fire(player, left);
        }

        void pressOnce(Buttons button)
        {
            fixture.Tap(PlayerIndex.One, button);
        }

        [Fact]
        public void TheLeftStickSailsTheShipAndYAndARaiseAndLowerItsCannons()
        {
            player.heading = MathHelper.PiOver2;
            Vector3 start = player.position;
            VirtualGamePads.SetLeftStick(PlayerIndex.One, new Vector2(0, 1));
            // 60 updates in a row out of collisions: a hazard or ship that runs into it pushes it
            for (int i = 0, free = 0; i < 600 && free < 60; i++)
            {
                fixture.UpdateOnce();
                free = GameFixture.Field<bool>(player, "collision") ? 0 : free + 1;
                if (free == 0)
                {
                    start = player.position;
                }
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
            List<Weapon> cannon = fire(true);
            Assert.NotEmpty(cannon);
            Assert.All(cannon, shot => Assert.Equal("Cannon", shot.GetType().Name));
            pressOnce(Buttons.X);
            Assert.True(player.weapons.specialShotArmed);
            List<Weapon> special = fire(false);
            Assert.NotEmpty(special);
            Assert.All(special, shot => Assert.Equal("Mine", shot.GetType().Name));
            Assert.False(player.weapons.specialShotAvailable);
        }

        // one of the effects manager's lists of sprites shown
        System.Collections.IList effects(string list)
        {
            return GameFixture.Field<System.Collections.IList>(fixture.Game.effectsManager, list);
        }

        // pad One's part of the HUD
        object hud()
        {
            return GameFixture.Field<System.Collections.IDictionary>(GameFixture.Field<object>(player, "HUD"), "activePlayerHUDs")[PlayerIndex.One];
        }

        // back to the mode's own pick-up chances
        void restorePickUpChances()
        {
            GameModeData data = GameFixture.Field<GameModeData>(fixture.Mode, "gameModeData");
            fixture.Game.pickupManager.setPickUpChances(data.specialsAvailable, data.bonusAvailable, data.shotsAvailable, data.specialChance, data.bonusChance, data.shotChance, data.healthOrLootChance, data.healthChance, data.lootChance);
        }

        // The pick-ups the manager spawns, one at a time, each sailed into by the player until it
        // is gone, until one gives what given checks (given gets the player's life just before
        // the pick-up went). Now and then a hazard drifts into a pick-up and sinks it first.
        PickUp take(Func<int, bool> given)
        {
            for (int tries = 0; tries < 3; tries++)
            {
                fixture.Game.pickupManager.resetPickUpManager();
                fixture.StepUntil(() => fixture.Game.pickupManager.activePickUps.Count > 0, 60);
                PickUp pickUp = fixture.Game.pickupManager.activePickUps[0];
                int life = player.life;
                fixture.StepUntil(() =>
                {
                    player.position = new Vector3(pickUp.position.X, player.position.Y, pickUp.position.Z);
                    if (!pickUp.destroy)
                    {
                        life = player.life;
                    }
                    return pickUp.destroy;
                }, 60);
                if (given(life))
                {
                    return pickUp;
                }
            }
            throw new Xunit.Sdk.XunitException("three pick-ups went without giving the player what they hold");
        }

        [Fact]
        public void PickUpsSpawnByTheModesChancesAndSailingIntoOneGivesWhatItHolds()
        {
            PickUpManager pickUps = fixture.Game.pickupManager;
            List<PickUpType> none = new List<PickUpType>();
            // every roll a special, and the only special the mine
            pickUps.setPickUpChances(new List<PickUpType> { PickUpType.WeaponSpecialMine }, none, none, 100, 0, 0, 0, 0, 0);
            player.weapons.specialShotAvailable = false;
            GameFixture.Field<HUDManager>(player, "HUD").removeSpecial(PlayerIndex.One);
            PickUp mine = take(life => player.weapons.specialShotAvailable);
            Assert.Equal(PickUpType.WeaponSpecialMine, mine.pickUpType);
            Assert.Equal(WeaponLabel.Mine, player.weapons.specialShot.weaponName);
            // and its icon on the player's HUD
            Assert.True(GameFixture.Field<bool>(hud(), "drawSpecialTexture"));

            // every roll health or loot, and of those every one health
            pickUps.setPickUpChances(none, none, none, 0, 0, 0, 100, 100, 0);
            player.changeHealth(-50);
            PickUp health = take(life => player.life > life);
            Assert.Equal(PickUpSuperType.Health, health.pickUpSuperType);
            // shown over the ship as the pick-up's sprite
            Assert.NotEmpty(effects("activeBonusPointSprites"));

            restorePickUpChances();
        }

        // every roll a bonus of the one kind, until the player has taken one that gives what given checks
        PickUp takeBonus(PickUpType type, Func<bool> given)
        {
            List<PickUpType> none = new List<PickUpType>();
            fixture.Game.pickupManager.setPickUpChances(none, new List<PickUpType> { type }, none, 0, 100, 0, 0, 0, 0);
            PickUp bonus = take(life => given());
            Assert.Equal(type, bonus.pickUpType);
            return bonus;
        }

        [Fact]
        public void ASpeedPickUpFitsAnOutboardASlowingOneAnAnchorAndAWeaponBonusShowsItsIconOnTheHUD()
        {
            ShipSpeedModifier modifier = player.shipSpeedBonus;
            while (modifier.effectActive)
            {
                fixture.UpdateOnce();
            }
            PickUp outboard = takeBonus(PickUpType.BonusShipSpeed, () => modifier.effectActive);
            Assert.Equal(outboard.value, modifier.speedBoost);
            Assert.Contains(GameFixture.Field<modifierVisualType>(modifier, "currentVisualType"), new[] { modifierVisualType.outBoard, modifierVisualType.outBoardStill });
            // the boost and its outboard run out after the pick-up's duration
            for (int i = 0; i < outboard.duration * 2 && modifier.effectActive; i++)
            {
                fixture.UpdateOnce();
            }
            Assert.False(modifier.effectActive);
            PickUp anchor = takeBonus(PickUpType.BonusShipSlow, () => modifier.effectActive);
            Assert.Equal(anchor.value, modifier.speedBoost);
            Assert.Contains(GameFixture.Field<modifierVisualType>(modifier, "currentVisualType"), new[] { modifierVisualType.anchor, modifierVisualType.anchorStill });

            takeBonus(PickUpType.BonusDamage, () => GameFixture.Field<Dictionary<PickUpType, bool>>(hud(), "activeBonus")[PickUpType.BonusDamage]);

            restorePickUpChances();
        }

        [Fact]
        public void AHazardHurtsAndPushesAwayTheShipThatSailsIntoIt()
        {
            List<Hazard> hazards = GameFixture.Field<List<Hazard>>(fixture.Game.collisionManager, "hazards");
            // one afloat (not sunk or still rising), with no other hazard that the ship would touch too
            Func<Hazard, bool> alone = afloat => Math.Abs(afloat.position.Y) < 5 && hazards.All(other => other == afloat
                || Vector3.Distance(other.position, afloat.position) > other.collisionSphereRadius + afloat.collisionSphereRadius + 2 * player.sphereRadius);
            fixture.StepUntil(() => hazards.Any(alone), 120);
            Hazard hazard = hazards.First(alone);
            int life = player.life;
            player.position = new Vector3(hazard.position.X, player.position.Y, hazard.position.Z);
            fixture.UpdateOnce();
            Assert.Equal(life - hazard.damage, player.life);
            Assert.True(GameFixture.Field<bool>(player, "collision"));

            // one above the surface (still dropping in) pushes the ship off it too, on both axes
            Vector3 centre = player.getCollisionSphere().Center;
            hazard.position = new Vector3(centre.X + 2, 7, centre.Z + 1);
            GameFixture.SetField(hazard, "collisionSphere", new BoundingSphere(hazard.position, Vector3.Distance(hazard.position, centre)));
            // the hazards' check alone: an AI ship touching the ship as well would turn it again
            typeof(CollisionManager).GetMethod("checkHazardCollisions", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(fixture.Game.collisionManager, null);
            // a ship in a collision moves by cos and -sin of its heading in X and Z
            float heading = GameFixture.Field<float>(player, "collisionHeading");
            Assert.True(Math.Cos(heading) < 0 && -Math.Sin(heading) < 0);
        }

        // gives the player the special, arms it with X and fires it
        Weapon fireSpecial(WeaponLabel special)
        {
            player.weapons.addNewWeapon(WeaponType.Special, special, 0);
            pressOnce(Buttons.X);
            return fire(false)[0];
        }

        // arms and fires the special, keeping the ship under the shot until the shot is gone
        void fireSpecialAt(Ship ai, WeaponLabel special)
        {
            Weapon shot = fireSpecial(special);
            for (int i = 0; i < 600 && !shot.destroy; i++)
            {
                ai.position = new Vector3(shot.position.X, ai.position.Y, shot.position.Z);
                fixture.UpdateOnce();
            }
            Assert.True(shot.destroy);
        }

        [Fact]
        public void ARumMineReversesTheControlsOfTheShipThatSailsIntoIt()
        {
            Ship ai = afloatAIShip();
            ai.changeMaxLife(1000, true);
            fireSpecialAt(ai, WeaponLabel.RumMine);
            Assert.True(GameFixture.Field<bool>(ai, "reverseControls"));

            // one out of the play area blows up against the cup and is gone three updates later
            Weapon mine = fireSpecial(WeaponLabel.RumMine);
            SceneData scene = fixture.Game.currentScene.sceneData;
            mine.position = scene.centreOfScene + new Vector3(scene.playRadius + 10, mine.position.Y, 0);
            for (int i = 0; i < 5 && !mine.destroy; i++)
            {
                fixture.UpdateOnce();
            }
            Assert.True(mine.destroy);
        }

        [Fact]
        public void ASharkTurnsTheShortWayRoundToItsTarget()
        {
            Weapon shark = fireSpecial(WeaponLabel.Shark);
            // heading just under a full turn, its target's bearing just past 0, kept while it turns
            shark.heading = MathHelper.TwoPi - 0.3f;
            GameFixture.SetField(shark, "headingToTarget", 0.3f);
            GameFixture.SetField(shark, "updateTargetCounter", 100);
            Func<float> off = () => Math.Abs(MathHelper.WrapAngle(0.3f - shark.heading));
            float before = off();
            for (int i = 0; i < 4; i++)
            {
                fixture.UpdateOnce();
            }
            Assert.True(off() < before);
        }

        [Fact]
        public void TheNinjaSharkAndSquidPutTheirEffectOnTheShipTheyReachAndATorpedoBlowsUpOnIt()
        {
            Ship ai = afloatAIShip();
            ai.changeMaxLife(1000, true);
            fireSpecialAt(ai, WeaponLabel.Ninja);
            Assert.Equal(shipEffect.ninja, ai.shipEffectManager.currentShipEffect.shipEffectType);
            fireSpecialAt(ai, WeaponLabel.Shark);
            Assert.Equal(shipEffect.shark, ai.shipEffectManager.currentShipEffect.shipEffectType);
            fireSpecialAt(ai, WeaponLabel.Squid);
            Assert.Equal(shipEffect.squid, ai.shipEffectManager.currentShipEffect.shipEffectType);
            int life = ai.life;
            fireSpecialAt(ai, WeaponLabel.Torpedo);
            Assert.True(ai.life < life);
            Assert.NotEmpty(effects("activeAnimatedPointSprites"));
        }

        [Fact]
        public void AShipEffectIsShakenOffByItsNumberOfBPresses()
        {
            // the squid's effect takes five presses
            player.shipEffectManager.addNewEffect(shipEffect.squid, player, afloatAIShip());
            // the B prompt shows over the ship
            fixture.UpdateOnce();
            Assert.NotEmpty(effects("activeMovingAnimatedPointSprites"));
            for (int i = 0; i < 4; i++)
            {
                pressOnce(Buttons.B);
                Assert.True(player.shipEffectManager.effectActive);
            }
            pressOnce(Buttons.B);
            Assert.False(player.shipEffectManager.effectActive);
            Assert.Empty(effects("activeMovingAnimatedPointSprites"));
        }

        [Fact]
        public void CannonBallsDropFasterAsTheyFlyAndHitAShipForTheirDamageOrFallInTheSea()
        {
            Ship ai = afloatAIShip();
            // lasting out the test, so the wave goes on
            ai.changeMaxLife(1000, true);
            // Only the player and this AI ship collide until both broadsides are done: a hazard (a
            // fly at the height of the balls), scene object or other ship in the way ends a ball,
            // and one that touches or shoots the AI ship takes its life as well.
            CollisionManager collisions = fixture.Game.collisionManager;
            List<Hazard> hazards = GameFixture.Field<List<Hazard>>(collisions, "hazards").ToList();
            List<FloatingObject> floatingObjects = GameFixture.Field<List<FloatingObject>>(collisions, "floatingObjects").ToList();
            List<Ship> ships = GameFixture.Field<List<Ship>>(collisions, "ships").Where(ship => ship != ai && !ship.isSinking).ToList();
            hazards.ForEach(collisions.removeHazard);
            floatingObjects.ForEach(collisions.removeFloatingObject);
            ships.ForEach(collisions.removeShip);
            // heading pi: the left broadside looks along +z, the right along -z
            player.heading = MathHelper.Pi;
            int life = ai.life;
            List<Weapon> left = fire(true);
            // from where it fired: a collision can move the ship while the broadside reloads
            Vector3 aiPosition = player.position + new Vector3(0, 0, 20);
            Assert.NotEmpty(left);
            // firing shakes the pad
            Assert.NotEqual(Vector2.Zero, VirtualGamePads.Rumble[0]);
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
            hazards.ForEach(collisions.addHazard);
            floatingObjects.ForEach(collisions.addFloatingObject);
            ships.ForEach(collisions.addShip);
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
            player.weapons.addNewWeapon(WeaponType.Bonus, WeaponLabel.ChainShot, 200);
            List<Weapon> bonus = fire(true);
            Assert.NotEmpty(bonus);
            Assert.All(bonus, shot => Assert.Equal("ChainShot", shot.GetType().Name));
            for (int left = player.weapons.bonusShot.remainingDuration; left > 0; left--)
            {
                Assert.True(player.weapons.bonusShotActive);
                fixture.UpdateOnce();
            }
            Assert.False(player.weapons.bonusShotActive);
            List<Weapon> cannon = fire(false);
            Assert.NotEmpty(cannon);
            Assert.All(cannon, shot => Assert.Equal("Cannon", shot.GetType().Name));
        }

        [Fact]
        public void WeaponBonusesStackWithAQuarterOfTheNewDurationAndRunOut()
        {
            // no pick-up about to sail into while the bonus runs out
            fixture.Game.pickupManager.setPickupsActive(false);
            fixture.Game.pickupManager.resetPickUpManager();
            player.weapons.clearBonus();
            player.weapons.addBonus(1, 0, 2, 0, 400);
            // a second bonus adds its damage and rate of fire, and a quarter of its 400 updates
            player.weapons.addBonus(1, 0, 1, 0, 400);
            Assert.Equal(2f, player.weapons.weaponModifiers.rateOfFire);
            Assert.Equal(500, player.weapons.weaponModifiers.remainingDuration);
            List<Weapon> shots = fire(true);
            Assert.NotEmpty(shots);
            Assert.All(shots, shot => Assert.Equal(30, shot.damage));
            for (int left = player.weapons.weaponModifiers.remainingDuration; left > 0; left--)
            {
                Assert.True(player.weapons.bonusModifierActive);
                fixture.UpdateOnce();
            }
            fixture.Game.pickupManager.setPickupsActive(true);
            Assert.False(player.weapons.bonusModifierActive);
        }

        [Fact]
        public void TheScenesMusicPlaysAndAShotPlaysItsSound()
        {
            object sounds = GameFixture.Field<object>(fixture.Game, "soundManager");
            Assert.Equal(fixture.Game.currentScene.sceneData.sceneMusicName, GameFixture.Field<string>(sounds, "currentMusicTrack"));
            Assert.Equal(MediaState.Playing, MediaPlayer.State);

            // a sound that played waits out its repeat throttle before it plays again
            Func<string, int> throttle = id => GameFixture.Field<System.Collections.IList>(sounds, "soundList").Cast<object>()
                .Where(sound => GameFixture.Field<string>(sound, "iD") == id).Select(sound => GameFixture.Field<int>(sound, "lastPlayed")).Single();
            string cannon = player.weapons.normalShot.soundName;
            fixture.StepUntil(() => throttle(cannon) == 0);
            fire(true);
            Assert.True(throttle(cannon) > 0);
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
