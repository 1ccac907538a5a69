/*
 * Checks that each menu screen class, built on its own by reflection with one null constructor
 * argument, finishes sliding on and off. make builds the screen from its type name. slideOn and
 * slideOff call updateMenuScreen repeatedly and then assert the transition flags. Each test sets
 * the transition data before sliding.
 */
using System;
using MasterOfTheSevenTeas;
using Microsoft.Xna.Framework;
using Xunit;

namespace MotST.Tests
{
    // How each menu screen slides on and off, the screen on its own: the slide needs no manager.
    public class MenuSlideTests
    {
        static MenusScreen make(string type)
        {
            // The type is looked up by name in the assembly that holds MenusScreen. A misspelled
            // name makes GetType return null, so CreateInstance throws and the test fails.
            return (MenusScreen)Activator.CreateInstance(typeof(MenusScreen).Assembly.GetType("MasterOfTheSevenTeas." + type), new object[] { null });
        }

        static void slideOn(MenusScreen menu)
        {
            // Capping the loop at 40 updates, more than the 30 steps noted below, makes a slide
            // that never ends fail at the assert instead of hanging the run.
            for (int i = 0; i < 40 && !menu.finishedTransitionOn; i++)
            {
                menu.updateMenuScreen();
            }
            Assert.True(menu.finishedTransitionOn);
            // Reaching the end of the slide on must also hand control to the user.
            Assert.True(menu.userActive);
        }

        static void slideOff(MenusScreen menu)
        {
            // The slide off has to be started explicitly before the updates can carry it through.
            menu.startTransitionOff(true);
            for (int i = 0; i < 40 && !menu.finishedTransitionOff; i++)
            {
                menu.updateMenuScreen();
            }
            Assert.True(menu.finishedTransitionOff);
        }

        [Theory]
        [InlineData("MainMenu")]
        [InlineData("CreditsMenu")]
        [InlineData("CreditsMenu2")]
        [InlineData("GameEndMenu")]
        [InlineData("GamePauseMenu")]
        [InlineData("MultiplayerMenuGameSelect")]
        [InlineData("MultiplayerMenuPlayerSelect")]
        [InlineData("PauseControlsMenu")]
        [InlineData("SinglePlayerDifficultyMenu")]
        [InlineData("TutorialChoicesMenu")]
        [InlineData("TutorialControlsMenu")]
        [InlineData("TutorialMenu")]
        [InlineData("VictoryMenu")]
        public void AScreenSlidesOnAndOffStraightDownAndUp(string type)
        {
            MenusScreen menu = make(type);
            // 1000 down over the 30 steps, a step that is no whole number
            menu.setTransitionData(true, new Vector2(0, -1000), 0, true, new Vector2(0, -1000), 0, Vector2.Zero, 0);
            slideOn(menu);
            slideOff(menu);
        }

        [Fact]
        public void TheConfirmScreenComesBackOnFromTheSideItLeftBy()
        {
            MenusScreen menu = make("MultiplayerConfirmMenu");
            // The screen enters from 1920 to the left and leaves 1920 to the right, so the start
            // and end offsets differ.
            menu.setTransitionData(true, new Vector2(-1920, 0), 0, true, new Vector2(1920, 0), 0, Vector2.Zero, 0);
            slideOn(menu);
            slideOff(menu);
            // Having left by the right, the screen must still finish a second slide on, which
            // checks it does not keep the exit offset.
            menu.startTransitionOn();
            slideOn(menu);
        }
    }
}
