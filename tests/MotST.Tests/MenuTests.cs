/*
 * Drives the menus with pad buttons through the shared GameFixture. Each test starts at the main
 * menu, presses buttons, and waits for the expected menuScreenType to be on top. Selections and
 * private indices on the top menu are read back to check the highlight and option changes. Every
 * test ends by backing out to the main menu with B.
 */
using MasterOfTheSevenTeas;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using MotSTLibrary;
using Xunit;

namespace MotST.Tests
{
    // The menu screens, driven through the pad stand-in from the main menu.
    [Collection("game")]
    public class MenuTests
    {
        readonly GameFixture fixture;

        public MenuTests(GameFixture fixtureIn)
        {
            fixture = fixtureIn;
            // Returning to the main menu here gives every test the same starting screen, whatever
            // the previous test left open.
            fixture.ToMainMenu();
        }

        [Fact]
        public void MainMenuHighlightMovesAndWraps()
        {
            fixture.Press(PlayerIndex.One, Buttons.DPadDown);
            // Down from the first entry, index 0, moves the highlight to index 1.
            Assert.Equal(1, fixture.Selected);
            fixture.Press(PlayerIndex.One, Buttons.DPadUp);
            fixture.Press(PlayerIndex.One, Buttons.DPadUp);
            // Up twice goes from 1 to 0 and then wraps to the last entry, which must be Exit.
            Assert.Equal("Exit", fixture.TopMenu.menuText[fixture.Selected]);
            fixture.Press(PlayerIndex.One, Buttons.DPadDown);
            // Down from the last entry wraps back to index 0.
            Assert.Equal(0, fixture.Selected);
        }

        [Theory]
        [InlineData("Multiplayer", menuScreenType.multiPlayerGameSelectMenu)]
        [InlineData("Singleplayer", menuScreenType.singlePlayerMenu)]
        [InlineData("Tutorial", menuScreenType.tutorialChoicesMenu)]
        [InlineData("Credits", menuScreenType.creditsMenu)]
        public void MainMenuEntryOpensItsScreenAndBGoesBack(string entry, menuScreenType screen)
        {
            // Each entry is chosen by its text, so the test is tied to the labels and not to their
            // positions.
            fixture.Choose(entry);
            fixture.WaitForMenu(screen);
            // B must close the opened screen and bring back the main menu, not some other screen.
            fixture.Press(PlayerIndex.One, Buttons.B);
            fixture.WaitForMenu(menuScreenType.mainMenu);
        }

        [Fact]
        public void SinglePlayerLeftAndRightCycleTheDifficulties()
        {
            fixture.Choose("Singleplayer");
            fixture.WaitForMenu(menuScreenType.singlePlayerMenu);
            // The difficulty list opens on Very Easy, and Right moves to Easy.
            Assert.Equal("Very Easy", fixture.TopMenu.menuText[fixture.Selected]);
            fixture.Press(PlayerIndex.One, Buttons.DPadRight);
            Assert.Equal("Easy", fixture.TopMenu.menuText[fixture.Selected]);
            fixture.Press(PlayerIndex.One, Buttons.DPadLeft);
            fixture.Press(PlayerIndex.One, Buttons.DPadLeft);
            // Left twice goes from Easy to Very Easy and then wraps to the last difficulty,
            // Impossible.
            Assert.Equal("Impossible", fixture.TopMenu.menuText[fixture.Selected]);
            fixture.Press(PlayerIndex.One, Buttons.B);
            fixture.WaitForMenu(menuScreenType.mainMenu);
        }

        [Fact]
        public void GameSelectRowsChangeAndAGoesToPlayerSelectWithThatMode()
        {
            fixture.Choose("Multiplayer");
            fixture.WaitForMenu(menuScreenType.multiPlayerGameSelectMenu);
            // mode row: Armada, Last Man Standing, Loot, Guvnor
            fixture.Press(PlayerIndex.One, Buttons.DPadRight);
            fixture.Press(PlayerIndex.One, Buttons.DPadRight);
            // Two Rights from Armada at index 0 give index 2, Loot in the row listed above.
            Assert.Equal(2, GameFixture.Field<int>(fixture.TopMenu, "indexOfGameMode"));
            // scene row
            fixture.Press(PlayerIndex.One, Buttons.DPadDown);
            fixture.Press(PlayerIndex.One, Buttons.DPadRight);
            // Down moves to the next row, so Right now changes the scene index and leaves the mode
            // alone.
            Assert.Equal(1, GameFixture.Field<int>(fixture.TopMenu, "indexOfScene"));
            // option row
            fixture.Press(PlayerIndex.One, Buttons.DPadDown);
            fixture.Press(PlayerIndex.One, Buttons.DPadRight);
            Assert.Equal(1, GameFixture.Field<int>(fixture.TopMenu, "indexOfOption"));

            // A must carry the chosen mode, Loot, into the menu manager and create a LootMode
            // instance.
            fixture.Press(PlayerIndex.One, Buttons.A);
            fixture.WaitForMenu(menuScreenType.multiPlayerPlayerSelectMenu);
            Assert.Equal(GameModeEnum.GAME_MODE_LOOT, fixture.Game.menuManager.selectedGameMode);
            Assert.Equal("LootMode", fixture.Mode.GetType().Name);

            // B from player select goes back one screen to game select, and only a second B
            // reaches the main menu.
            fixture.Press(PlayerIndex.One, Buttons.B);
            fixture.WaitForMenu(menuScreenType.multiPlayerGameSelectMenu);
            fixture.Press(PlayerIndex.One, Buttons.B);
            fixture.WaitForMenu(menuScreenType.mainMenu);
        }

        [Fact]
        public void TutorialTopicsOpenTheirPagesWhichPageAndGoBack()
        {
            fixture.Choose("Tutorial");
            fixture.WaitForMenu(menuScreenType.tutorialChoicesMenu);
            // The topics and pages arrays are paired by index: topics[i] must open pages[i].
            string[] topics = { "Basics", "Bounty", "Game Modes", "Controls" };
            menuScreenType[] pages = { menuScreenType.basicsTutorialMenu, menuScreenType.weaponsTutorialMenu, menuScreenType.gameModesTutorialMenu, menuScreenType.tutorialControlsMenu };
            for (int i = 0; i < topics.Length; i++)
            {
                fixture.Choose(topics[i]);
                fixture.WaitForMenu(pages[i]);
                // Only the first three pages are paged through. The Controls page is only opened
                // and closed.
                if (i < 3)
                {
                    fixture.Press(PlayerIndex.One, Buttons.DPadRight);
                    // Right moves currentTextureIndex from 0 to 1, and Left returns it to 0.
                    Assert.Equal(1, GameFixture.Field<int>(fixture.TopMenu, "currentTextureIndex"));
                    fixture.Press(PlayerIndex.One, Buttons.DPadLeft);
                    Assert.Equal(0, GameFixture.Field<int>(fixture.TopMenu, "currentTextureIndex"));
                }
                fixture.Press(PlayerIndex.One, Buttons.B);
                fixture.WaitForMenu(menuScreenType.tutorialChoicesMenu);
            }
            fixture.Press(PlayerIndex.One, Buttons.B);
            fixture.WaitForMenu(menuScreenType.mainMenu);
        }

        [Fact]
        public void CreditsRightGoesToPageTwoLeftBackAndBToTheMainMenu()
        {
            fixture.Choose("Credits");
            fixture.WaitForMenu(menuScreenType.creditsMenu);
            // Right and Left switch between the two credits screens. The round trip is done twice
            // so that reaching page two again is checked.
            fixture.Press(PlayerIndex.One, Buttons.DPadRight);
            fixture.WaitForMenu(menuScreenType.creditsMenu2);
            fixture.Press(PlayerIndex.One, Buttons.DPadLeft);
            fixture.WaitForMenu(menuScreenType.creditsMenu);
            fixture.Press(PlayerIndex.One, Buttons.DPadRight);
            fixture.WaitForMenu(menuScreenType.creditsMenu2);
            // B from the second credits page goes straight to the main menu, not back to page one.
            fixture.Press(PlayerIndex.One, Buttons.B);
            fixture.WaitForMenu(menuScreenType.mainMenu);
        }
    }
}
