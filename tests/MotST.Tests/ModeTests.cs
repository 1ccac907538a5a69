/*
 * Plays each multiplayer mode from the menus to its end screen. startMode picks a mode and option
 * with pad One, joins pad Two and waits for play. Ships are sunk by a weapon hit equal to their
 * remaining life. Mode state such as round, display text and the Guvnor is read from private
 * fields through GameFixture.Field, and StepUntil advances frames until a condition holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MasterOfTheSevenTeas;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using MotSTLibrary;
using Xunit;

namespace MotST.Tests
{
    // The multiplayer modes, from the main menu with two pads, sinking ships as weapon hits do.
    [Collection("game")]
    public class ModeTests
    {
        readonly GameFixture fixture;

        public ModeTests(GameFixture fixtureIn)
        {
            fixture = fixtureIn;
        }

        Player player(PlayerIndex pad)
        {
            // Single throws unless exactly one active ship has that pad, so every lookup also
            // asserts the pad is in play exactly once.
            return fixture.Game.shipManager.activePlayers.Single(ship => ship.playerIndex == pad);
        }

        // Multiplayer, that mode (Armada, Last Man Standing, Loot, Guvnor) with its option
        // Left-pressed so many times, pad Two joined with Start, A, until play starts
        void startMode(int modeIndex, int optionLeftPresses)
        {
            fixture.ToMainMenu();
            fixture.Choose("Multiplayer");
            fixture.WaitForMenu(menuScreenType.multiPlayerGameSelectMenu);
            // Rights from Armada, at index 0, pick the mode. The two Downs then reach the option
            // row, where the Left presses change the option.
            for (int i = 0; i < modeIndex; i++)
            {
                fixture.Press(PlayerIndex.One, Buttons.DPadRight);
            }
            fixture.Press(PlayerIndex.One, Buttons.DPadDown);
            fixture.Press(PlayerIndex.One, Buttons.DPadDown);
            for (int i = 0; i < optionLeftPresses; i++)
            {
                fixture.Press(PlayerIndex.One, Buttons.DPadLeft);
            }
            fixture.Press(PlayerIndex.One, Buttons.A);
            fixture.WaitForMenu(menuScreenType.multiPlayerPlayerSelectMenu);
            // Pad Two joins with Start, and pad One's A then starts the game.
            fixture.Press(PlayerIndex.Two, Buttons.Start);
            fixture.Press(PlayerIndex.One, Buttons.A);
            // Play has begun only when no menu is on top and the mode manager reports play.
            fixture.StepUntil(() => fixture.TopMenu == null && fixture.Game.gameModeManager.gamePlaying());
            Assert.Equal(2, fixture.Game.shipManager.activePlayers.Count);
        }

        void sink(Ship ship)
        {
            // A hit for the ship's full remaining life sinks it the same way weapon damage would.
            ship.hitByWeapon(ship.life);
        }

        [Fact]
        public void PlayerSelectStartsOnlyOnceTheModesMinimumHaveJoined()
        {
            fixture.ToMainMenu();
            fixture.Choose("Multiplayer");
            fixture.WaitForMenu(menuScreenType.multiPlayerGameSelectMenu);
            // One Right selects Last Man Standing, with its option left as it is.
            fixture.Press(PlayerIndex.One, Buttons.DPadRight);
            fixture.Press(PlayerIndex.One, Buttons.A);
            fixture.WaitForMenu(menuScreenType.multiPlayerPlayerSelectMenu);
            // Last Man Standing wants two; pad One alone is not enough
            fixture.Press(PlayerIndex.One, Buttons.A);
            // After 10 frames with only pad One joined, the screen must still be player select and
            // no ships may exist.
            fixture.StepFrames(10);
            Assert.Equal(menuScreenType.multiPlayerPlayerSelectMenu, fixture.TopMenu.screenType);
            Assert.Empty(fixture.Game.shipManager.activePlayers);
            // Pad Three joins instead of Two, and the pads are sorted before comparing, so the
            // check is on which pads joined and not on their order.
            fixture.Press(PlayerIndex.Three, Buttons.Start);
            fixture.Press(PlayerIndex.One, Buttons.A);
            fixture.StepUntil(() => fixture.TopMenu == null && fixture.Game.gameModeManager.gamePlaying());
            Assert.Equal(new[] { PlayerIndex.One, PlayerIndex.Three }, fixture.Game.shipManager.activePlayers.Select(ship => ship.playerIndex).OrderBy(pad => pad));
        }

        [Fact]
        public void ArmadaBringsSunkPlayersBackEachWaveAndEndsWhenAllAreSunk()
        {
            startMode(0, 0);
            // the AI ship fires on pad One the whole wave; it must not sink it before the wave ends
            player(PlayerIndex.One).changeMaxLife(1000, true);
            fixture.StepUntil(() => fixture.AfloatAIShips.Count > 0);
            // The first wave brings exactly one AI ship.
            Assert.Single(fixture.AfloatAIShips);
            sink(player(PlayerIndex.Two));
            // Pad Two is left sunk through the rest of wave 1 so that its return at the next wave
            // can be checked.
            fixture.StepUntil(() => player(PlayerIndex.Two).dead);
            // The AI ships are sunk again on every step, including any that appear later, until
            // currentRound reaches 2.
            fixture.StepUntil(() =>
            {
                fixture.AfloatAIShips.ForEach(sink);
                return GameFixture.Field<int>(fixture.Mode, "currentRound") == 2;
            });
            Assert.Equal("Wave 1 completed!", GameFixture.Field<string>(fixture.Mode, "displayText"));
            fixture.StepUntil(() => fixture.Game.gameModeManager.gamePlaying());
            // The player sunk in wave 1 is back afloat once wave 2 plays.
            Assert.False(player(PlayerIndex.Two).dead);
            // Wave 2 brings two AI ships, one more than wave 1.
            fixture.StepUntil(() => fixture.AfloatAIShips.Count == 2);

            // Sinking both players ends the game, and the end screen reports one completed wave.
            sink(player(PlayerIndex.One));
            sink(player(PlayerIndex.Two));
            fixture.WaitForMenu(menuScreenType.gameEndMenu);
            Assert.Contains("You have been defeated", fixture.TopMenu.menuText);
            Assert.Contains("Waves Completed : 1", fixture.TopMenu.menuText);
        }

        [Fact]
        public void LastManStandingScoresEachRoundToItsLastShipAndTheFirstToTheRoundsWins()
        {
            // three rounds to win
            startMode(1, 0);
            // Sinking pad Two leaves pad One as the last ship, which takes the round and a score
            // of 1.
            sink(player(PlayerIndex.Two));
            fixture.StepUntil(() => GameFixture.Field<string>(fixture.Mode, "displayText") == "Player One Wins this Round!!");
            Assert.Equal(1, player(PlayerIndex.One).score);

            fixture.StepUntil(() => fixture.Game.gameModeManager.gamePlaying());
            // The sunk player is afloat again in the next round.
            Assert.False(player(PlayerIndex.Two).dead);
            sink(player(PlayerIndex.One));
            fixture.StepUntil(() => player(PlayerIndex.Two).score == 1);

            // Pad One wins rounds 2 and 3, taking its score from 1 to 3. That meets the
            // three-round target while pad Two has one win.
            for (int round = 2; round <= 3; round++)
            {
                fixture.StepUntil(() => fixture.Game.gameModeManager.gamePlaying());
                sink(player(PlayerIndex.Two));
                fixture.StepUntil(() => player(PlayerIndex.One).score == round);
            }
            fixture.WaitForMenu(menuScreenType.gameEndMenu);
            Assert.Contains("Player One Wins!!", fixture.TopMenu.menuText);
        }

        [Fact]
        public void LootIsLostOnSinkingTheShipDropsBackInAndThePlayerPastTheTargetWins()
        {
            // 250 loot to win
            startMode(2, 1);
            Player two = player(PlayerIndex.Two);
            // Pad Two starts with 150 loot, and sinking it must leave 50.
            two.changeLoot(150);
            sink(two);
            fixture.StepUntil(() => two.currentLoot == 50, 60);
            // dropped back in from high above the sea
            fixture.StepUntil(() => two.position.Y > 100, 60);
            fixture.StepUntil(() => !two.isSinking && two.position.Y < 20, 60);

            // a tenth of a hit's damage in loot: pad One's left broadside into pad Two
            Player one = player(PlayerIndex.One);
            // With pad One turned to Pi and pad Two placed 20 along Z, the left broadside from
            // Fire(one, true) is aimed at pad Two.
            one.heading = MathHelper.Pi;
            two.position = one.position + new Vector3(0, 0, 20);
            int loot = one.currentLoot, life = two.life;
            List<Weapon> shots = fixture.Fire(one, true);
            // Frames are stepped until every shot is destroyed, capped at 300 so a shot that never
            // lands cannot hang the test.
            for (int i = 0; i < 300 && shots.Any(shot => !shot.destroy); i++)
            {
                fixture.UpdateOnce();
            }
            Assert.True(two.life < life);
            // Loot gained is a tenth of the damage with integer division. For example, 35 damage
            // adds 3 loot.
            Assert.Equal(loot + (life - two.life) / 10, one.currentLoot);

            // Loot of exactly 250 does not end the game. Only one more, 251, passes the target and
            // wins.
            one.changeLoot(250 - one.currentLoot);
            fixture.StepFrames(3);
            Assert.True(fixture.Game.gameModeManager.gamePlaying());
            one.changeLoot(1);
            fixture.WaitForMenu(menuScreenType.gameEndMenu);
            Assert.Contains("Player One Wins", fixture.TopMenu.menuText);
            Assert.Contains("With 251 Loot!!", fixture.TopMenu.menuText);
        }

        [Fact]
        public void TheGuvnorCaughtPaysItsCarrierLootUntilThePlayerPastTheTargetWins()
        {
            // 250 loot to win
            startMode(3, 1);
            Player one = player(PlayerIndex.One);
            // theGuvnor is read from the ship manager's private field.
            Guvnor guvnor = GameFixture.Field<Guvnor>(fixture.Game.shipManager, "theGuvnor");

            // pushed over the edge of play as he floats, he is flung back in and cannot be caught
            // until his flight has taken him clear of the edge, or he has landed: at once when
            // flung from low in his bob, just outside the edge
            Func<Guvnor> catchable = () => GameFixture.Field<Guvnor>(fixture.Game.collisionManager, "theGuvnor");
            SceneData scene = fixture.Game.currentScene.sceneData;
            void pushOverTheEdge(Func<bool> when)
            {
                fixture.StepUntil(() => !guvnor.inFlight && catchable() == guvnor && when(), 60);
                Vector3 fromCentre = guvnor.position - scene.centreOfScene;
                // The push angle points outward from the scene centre. The distance carries him
                // one unit past playRadius, and is at least 0.1. For example, at 95 from the
                // centre with a play radius of 100, the push is 6.
                guvnor.collisionWithObject((float)Math.Atan2(fromCentre.Z, fromCentre.X), Math.Max(0.1f, scene.playRadius + 1 - new Vector2(fromCentre.X, fromCentre.Z).Length()));
                // Straight after the push he must not be catchable.
                Assert.Null(catchable());
                fixture.StepUntil(() => !guvnor.inFlight, 60);
                Assert.Same(guvnor, catchable());
            }
            // He is pushed once low in his bob and once high, covering both sides of the -3.05 and
            // -2.5 heights.
            pushOverTheEdge(() => guvnor.position.Y < -3.05f);
            pushOverTheEdge(() => guvnor.position.Y > -2.5f);
            // After both pushes he has landed back inside the play radius.
            Assert.True(new Vector2(guvnor.position.X - scene.centreOfScene.X, guvnor.position.Z - scene.centreOfScene.Z).Length() < scene.playRadius);
            // Moving pad One onto him catches him, which starts the loot and the guvnor ship
            // effect.
            one.position = guvnor.position;
            fixture.StepUntil(() => one.currentLoot > 0, 60);
            Assert.Equal(shipEffect.guvnor, one.shipEffectManager.currentShipEffect.shipEffectType);
            // three B presses throw him off, and he flies back into play
            fixture.Tap(PlayerIndex.One, Buttons.B);
            fixture.Tap(PlayerIndex.One, Buttons.B);
            Assert.True(one.shipEffectManager.effectActive);
            fixture.Tap(PlayerIndex.One, Buttons.B);
            Assert.False(one.shipEffectManager.effectActive);
            Assert.True(guvnor.inFlight);

            fixture.StepUntil(() => !guvnor.inFlight, 60);
            // Loot is set to 240, so that catching him again must push it past the 250 target and
            // end the game.
            one.changeLoot(240 - one.currentLoot);
            one.position = guvnor.position;
            fixture.StepUntil(() => one.currentLoot > 240, 60);
            fixture.WaitForMenu(menuScreenType.gameEndMenu);
            Assert.Contains("Player One Wins", fixture.TopMenu.menuText);
        }
    }
}
