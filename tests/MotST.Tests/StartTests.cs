/*
 * checks how the game starts: one test drives the shared fixture to the main menu and checks its
 * type, controlling pad, entries and the standard menu music playing, read by name through
 * GameFixture.Field. The other launches the built program as its own process, finds its window
 * with xdotool and sends keys until it exits through Exit.
 */
using System.Diagnostics;
using System.IO;
using System.Threading;
using GamePadStandIn;
using MasterOfTheSevenTeas;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using MotSTLibrary;
using Xunit;

namespace MotST.Tests
{
    /// <summary>
    /// tests in the "game" collection run one at a time, never in parallel with each other.
    /// </summary>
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
            // compared item by item, so the order of the entries matters too.
            Assert.Equal(new[] { "Multiplayer", "Singleplayer", "Tutorial", "Credits", "Exit" }, fixture.TopMenu.menuText);
            // the menu music, from the press-start screen on
            object sounds = GameFixture.Field<object>(fixture.Game, "soundManager");
            Assert.Equal(GameFixture.Field<string>(fixture.Game.menuManager, "standardMenuMusicName"), GameFixture.Field<string>(sounds, "currentMusicTrack"));
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
        }

        // holds a key down on the game's window for a second, as the pad stand-in's keyboard
        static void key(string window, string name)
        {
            Process.Start("xdotool", "windowfocus " + window + " keydown " + name).WaitForExit();
            Thread.Sleep(1000);
            Process.Start("xdotool", "windowfocus " + window + " keyup " + name).WaitForExit();
        }

        [Fact]
        public void ExitOnTheMainMenuClosesTheProgram()
        {
            // the built program on its own, from its start: Return (Start) until the main menu
            // opens, then Up to Exit and Space (A)
            string folder = Path.Combine(fixture.Root, "001_MasterOfTheSevenTeas", "bin", "Debug", "net10.0");
            Process game = Process.Start(new ProcessStartInfo(Path.Combine(folder, "MasterOfTheSevenTeas")) { WorkingDirectory = folder });
            Stopwatch clock = Stopwatch.StartNew();
            // polls every two seconds until the program exits or ten minutes pass; each pass
            // resends the whole key sequence, so presses sent too early get another try.
            while (!game.WaitForExit(2000) && clock.Elapsed.TotalSeconds < 600)
            {
                Process search = Process.Start(new ProcessStartInfo("xdotool", "search --pid " + game.Id) { RedirectStandardOutput = true });
                // xdotool prints one window id per line; with empty lines dropped, no ids means no
                // window yet and the pass only waits.
                string[] windows = search.StandardOutput.ReadToEnd().Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
                if (windows.Length > 0)
                {
                    key(windows[0], "Return");
                    // gives the main menu time to open before Up.
                    Thread.Sleep(5000);
                    key(windows[0], "Up");
                    key(windows[0], "space");
                }
            }
            // read before Kill, so the assertion tells whether the program left by itself.
            bool exited = game.HasExited;
            if (!exited)
            {
                game.Kill();
            }
            Assert.True(exited);
            Assert.Equal(0, game.ExitCode);
        }
    }
}
