using GamePadStandIn;
using MasterOfTheSevenTeas;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using MotSTLibrary;
using Xunit;

namespace MotST.Tests
{
    [Collection("game")]
    public class StartTests
    {
        readonly GameFixture fixture;

        public StartTests(GameFixture fixtureIn)
        {
            fixture = fixtureIn;
        }

        [Fact]
        public void StartOnPadOneOpensTheMainMenuControlledByPadOne()
        {
            fixture.ToMainMenu();

            Assert.Equal(menuScreenType.mainMenu, fixture.TopMenu.screenType);
            Assert.Equal(PlayerIndex.One, fixture.Game.menuManager.controllingPlayer);
            Assert.Equal(new[] { "Multiplayer", "Singleplayer", "Tutorial", "Credits", "Exit" }, fixture.TopMenu.menuText);
        }
    }
}
