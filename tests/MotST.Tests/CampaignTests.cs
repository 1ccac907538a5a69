/*
 * Drives the single-player campaign through the injected GameFixture. It reads the current mode's
 * state by field name (currentLevel, currentRound, levelData, currentLevelIndex, displayText,
 * bossWave). It moves the game on with fixture.StepUntil until a condition holds. Waves are
 * cleared by sinkWave; between waves, each test waits for gameModeManager.gamePlaying() before
 * going on. Because every test starts from StartCampaign and ends in a known menu or match, their
 * order does not matter. The "game" collection keeps xUnit from running them in parallel with one
 * another.
 */
using System.Collections.Generic;
using System.Linq;
using MasterOfTheSevenTeas;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using MotSTLibrary;
using Xunit;

namespace MotST.Tests
{
    // The single-player campaign, from the main menu, sinking ships as weapon hits do.
    [Collection("game")]
    public class CampaignTests
    {
        readonly GameFixture fixture;

        public CampaignTests(GameFixture fixtureIn)
        {
            fixture = fixtureIn;
        }

        /// <summary>
        /// The campaign's level number from currentLevel: 1 right after StartCampaign, 2 once the
        /// first boss has sunk.
        /// </summary>
        int level
        {
            get { return GameFixture.Field<int>(fixture.Mode, "currentLevel"); }
        }

        /// <summary>
        /// From currentRound: 0 while a level's first wave is on, 1 once it is cleared, and back to
        /// 0 at the start of the next level, as the first test asserts.
        /// </summary>
        int wave
        {
            get { return GameFixture.Field<int>(fixture.Mode, "currentRound"); }
        }

        // the difficulty (1 to 7) of the level being played
        int levelDifficulty
        {
            get
            {
                // Indexes the level table by currentLevelIndex, not by currentLevel, so this is
                // the difficulty of the data row in use: 1 on level 1 and 2 on level 2 in the
                // first test.
                SinglePlayerLevelData levels = GameFixture.Field<SinglePlayerLevelData>(fixture.Mode, "levelData");
                return levels.levels[GameFixture.Field<int>(fixture.Mode, "currentLevelIndex")].difficulty;
            }
        }

        // sinks every AI ship on the water until the wave (or the level) moves on
        void sinkWave()
        {
            // Both counters are captured first, so a change to either ends the loop; the wave
            // counter alone would not show the level moving on.
            int startLevel = level, startWave = wave;
            fixture.StepUntil(() =>
            {
                // This runs on every check, so ships that appear after the first check are hit
                // too; each takes damage equal to its remaining life.
                foreach (Ship ship in fixture.AfloatAIShips)
                {
                    ship.hitByWeapon(ship.life);
                }
                return level != startLevel || wave != startWave;
            });
        }

        [Fact]
        public void WavesEndWhenTheirShipsSinkAndTheBossEndsTheLevelOnANewScene()
        {
            fixture.StartCampaign();
            Assert.Equal(1, level);
            Assert.Equal(1, levelDifficulty);
            // sinkWave can only end the wave once ships are on the water, so this waits for the
            // first to appear.
            fixture.StepUntil(() => fixture.AfloatAIShips.Count > 0);

            sinkWave();
            Assert.Equal(1, wave);
            Assert.Equal("Wave 1 completed!", GameFixture.Field<string>(fixture.Mode, "displayText"));

            // This waits until play has resumed after the wave-complete pause before the second
            // wave is sunk.
            fixture.StepUntil(() => fixture.Game.gameModeManager.gamePlaying());
            sinkWave();
            // On level 1, clearing the second wave sets the mode's bossWave flag.
            Assert.True(GameFixture.Field<bool>(fixture.Mode, "bossWave"));

            // This is kept to show that finishing the level replaced the scene object.
            Scene firstScene = fixture.Game.currentScene;
            fixture.StepUntil(() => fixture.Game.gameModeManager.gamePlaying() && fixture.AfloatAIShips.Any(ship => ship.IDString == "Boss"));
            // Single throws unless exactly one afloat ship is tagged Boss; the wait for level 2
            // that follows shows that the one hit sank it.
            fixture.AfloatAIShips.Single(ship => ship.IDString == "Boss").hitByWeapon(9999);
            fixture.StepUntil(() => level == 2 && fixture.Game.gameModeManager.gamePlaying());
            Assert.NotSame(firstScene, fixture.Game.currentScene);
            Assert.Equal(0, wave);
            Assert.Equal(2, levelDifficulty);
        }

        [Fact]
        public void TheSeventhLevelsBossOpensTheVictoryMenuWhoseBGoesToTheMainMenu()
        {
            fixture.StartCampaign();
            // This jumps the level counter straight to 7; the waves are cleared as in the first
            // test, but this boss leads to the victory menu instead of a new level.
            GameFixture.SetField(fixture.Mode, "currentLevel", 7);
            fixture.StepUntil(() => fixture.AfloatAIShips.Count > 0);
            sinkWave();
            fixture.StepUntil(() => fixture.Game.gameModeManager.gamePlaying());
            sinkWave();
            fixture.StepUntil(() => fixture.Game.gameModeManager.gamePlaying() && fixture.AfloatAIShips.Any(ship => ship.IDString == "Boss"));
            fixture.AfloatAIShips.Single(ship => ship.IDString == "Boss").hitByWeapon(9999);
            fixture.WaitForMenu(menuScreenType.victoryMenu);
            fixture.Press(PlayerIndex.One, Buttons.B);
            fixture.WaitForMenu(menuScreenType.mainMenu);
            // Leaving the victory menu with B also clears the active players.
            Assert.Empty(fixture.Game.shipManager.activePlayers);
        }

        [Fact]
        public void TheDifficultyScalesTheAIShipsLifeRateOfFireAndDamage()
        {
            // Impossible, 200: twice the first wave's frigate (life 100, rate of fire +1, damage x1)
            fixture.StartCampaign(1);
            fixture.StepUntil(() => fixture.AfloatAIShips.Count > 0);
            // The first afloat AI ship is taken to be the first wave's frigate that the comment
            // above describes.
            Ship ai = fixture.AfloatAIShips[0];
            Assert.Equal(200, ai.maxLife);
            Assert.Equal(2f, ai.weapons.weaponModifiers.rateOfFire);
            Assert.Equal(2f, ai.weapons.weaponModifiers.damage);
        }

        [Fact]
        public void ThePlayerSinkingEndsTheRunAndAStartsAgainAtLevelOne()
        {
            fixture.StartCampaign();
            fixture.StepUntil(() => fixture.AfloatAIShips.Count > 0);
            sinkWave();

            // The player is taken before the wave break, so the same Player object is hit once
            // play resumes.
            Player player = fixture.Game.shipManager.activePlayers[0];
            fixture.StepUntil(() => fixture.Game.gameModeManager.gamePlaying());
            player.hitByWeapon(player.life);
            fixture.WaitForMenu(menuScreenType.gameEndMenu);
            // The menu reports no level and one wave, matching the single sinkWave above.
            List<string> text = fixture.TopMenu.menuText;
            Assert.Contains("You have been defeated", text);
            Assert.Contains("Levels Completed : 0", text);
            Assert.Contains("Waves Completed : 1", text);

            // A on the game-end menu restarts the campaign: level 1, wave 0 and a player who is
            // not dead.
            fixture.Press(PlayerIndex.One, Buttons.A);
            fixture.StepUntil(() => fixture.Game.gameModeManager.gamePlaying());
            Assert.Equal(1, level);
            Assert.Equal(0, wave);
            Assert.False(fixture.Game.shipManager.activePlayers[0].dead);
        }

        [Fact]
        public void StartPausesTheMatchWhoseMenuResumesShowsControlsAndQuits()
        {
            fixture.StartCampaign();
            fixture.StepUntil(() => fixture.AfloatAIShips.Count > 0);

            fixture.Pause();
            fixture.Choose("Controls");
            fixture.WaitForMenu(menuScreenType.pauseControlsMenu);
            fixture.Press(PlayerIndex.One, Buttons.B);
            fixture.WaitForMenu(menuScreenType.pauseMenu);
            fixture.Choose("Resume");
            // Resuming must both empty the menu stack and restart play; the wave counter then
            // still reads 0, so pausing did not end the first wave.
            fixture.StepUntil(() => fixture.TopMenu == null && fixture.Game.gameModeManager.gamePlaying(), 60);
            Assert.Equal(0, wave);

            fixture.Pause();
            fixture.Choose("Quit");
            fixture.WaitForMenu(menuScreenType.mainMenu);
            Assert.Empty(fixture.Game.shipManager.activePlayers);
            // nor does the collision manager keep them
            Assert.Empty(GameFixture.Field<System.Collections.IList>(fixture.Game.collisionManager, "players"));
        }

        [Fact]
        public void BOnTheGameEndMenuGoesToTheMainMenu()
        {
            fixture.StartCampaign();
            Player player = fixture.Game.shipManager.activePlayers[0];
            // The player sinks at once, before any wave, so the game-end menu follows
            // StartCampaign with no ships sunk.
            player.hitByWeapon(player.life);
            fixture.WaitForMenu(menuScreenType.gameEndMenu);
            fixture.Press(PlayerIndex.One, Buttons.B);
            fixture.WaitForMenu(menuScreenType.mainMenu);
            Assert.Empty(fixture.Game.shipManager.activePlayers);
        }
    }
}
