using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using GamePadStandIn;
using MasterOfTheSevenTeas;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using MotSTLibrary;
using Xunit;

namespace MotST.Tests
{
    // One game for all job tests: MonoGame holds one window and GL context per process. It is
    // built as Program builds it and stepped a frame at a time, with the pad and sound stand-ins.
    public class GameFixture : IDisposable
    {
        public MasterOfTheSevenTeas.MotST Game;
        // the checkout, which holds stubs/ and the built game
        public readonly string Root;
        readonly object platform;
        readonly MethodInfo pumpEvents;
        readonly MethodInfo runQueuedWork;
        readonly MethodInfo update;
        readonly FieldInfo gameTime;

        public GameFixture()
        {
            Root = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(Root, "stubs")))
            {
                Root = Path.GetDirectoryName(Root);
            }
            Environment.SetEnvironmentVariable("MOTST_PAD_STANDIN", "1");
            Environment.SetEnvironmentVariable("ALSOFT_CONF", Path.Combine(Root, "stubs", "OpenAL", "alsoft.conf"));
            Game = new MasterOfTheSevenTeas.MotST();
            // What MonoGame's run loop does around each frame: SDL's events (pads joining, input)
            // and the work the loader thread queued for the UI thread.
            platform = typeof(Microsoft.Xna.Framework.Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
            pumpEvents = platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance);
            update = typeof(MasterOfTheSevenTeas.MotST).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Instance);
            gameTime = typeof(Microsoft.Xna.Framework.Game).GetField("_gameTime", BindingFlags.NonPublic | BindingFlags.Instance);
            runQueuedWork = typeof(Microsoft.Xna.Framework.Game).Assembly.GetType("Microsoft.Xna.Framework.Threading").GetMethod("Run", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
        }

        public void Step()
        {
            pumpEvents.Invoke(platform, null);
            Game.RunOneFrame();
            runQueuedWork.Invoke(null, null);
        }

        // steps until the condition holds; the loading screen sleeps a second a frame
        public void StepUntil(Func<bool> condition, int seconds = 300)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out");
                Step();
            }
        }

        // one update of the game at 60 a second on the game's own clock, without drawing: a frame
        // on this slow renderer runs many updates, too many to watch a shot fly
        public void UpdateOnce()
        {
            pumpEvents.Invoke(platform, null);
            // as the run loop does before each update: sound effects that have ended give back
            // their sound sources (without it they run out, and the next sound played throws)
            FrameworkDispatcher.Update();
            GameTime time = (GameTime)gameTime.GetValue(Game);
            time.ElapsedGameTime = TimeSpan.FromSeconds(1 / 60.0);
            time.TotalGameTime += time.ElapsedGameTime;
            update.Invoke(Game, new object[] { time });
        }

        // presses and lets go of a button a player holds in a match, then waits out the cannons'
        // 10 updates between elevation steps
        public void Tap(PlayerIndex pad, Buttons button)
        {
            VirtualGamePads.SetButton(pad, button, true);
            UpdateOnce();
            VirtualGamePads.SetButton(pad, button, false);
            for (int i = 0; i < 12; i++)
            {
                UpdateOnce();
            }
        }

        // holds a player's trigger on that side until that broadside fires (after its reload, at
        // most two seconds) and gives back the shots it fired, even those already gone
        public List<Weapon> Fire(Player player, bool left)
        {
            List<Weapon> inFlight = player.weapons.firedShots.ToList();
            List<Weapon> fired = new List<Weapon>();
            VirtualGamePads.SetTrigger(player.playerIndex, left, 1);
            for (int i = 0; i < 120 && fired.Count == 0; i++)
            {
                UpdateOnce();
                fired = player.weapons.firedShots.Except(inFlight).ToList();
            }
            VirtualGamePads.SetTrigger(player.playerIndex, left, 0);
            UpdateOnce();
            return fired;
        }

        public void StepFrames(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        // presses and releases a button on a pad through the pad stand-in
        public void Press(PlayerIndex pad, Buttons button, int heldFrames = 3)
        {
            VirtualGamePads.SetButton(pad, button, true);
            StepFrames(heldFrames);
            VirtualGamePads.SetButton(pad, button, false);
            StepFrames(3);
        }

        // a field of the owner, declared on its own class or on one it extends
        static FieldInfo field(object owner, string name)
        {
            Type type = owner.GetType();
            while (type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance) == null)
            {
                type = type.BaseType;
            }
            return type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)field(owner, name).GetValue(owner);
        }

        public static void SetField(object owner, string name, object value)
        {
            field(owner, name).SetValue(owner, value);
        }

        // the game mode being played or last played
        public object Mode
        {
            get { return Field<object>(Game.gameModeManager, "gameMode"); }
        }

        // the menu screen taking input now, if any
        public MenusScreen TopMenu
        {
            get
            {
                foreach (MenusScreen menu in Field<IList>(Game.menuManager, "activeMenuScreens"))
                {
                    if (menu.userActive)
                    {
                        return menu;
                    }
                }
                return null;
            }
        }

        // waits until the screen of that type is open and taking input
        public void WaitForMenu(menuScreenType type)
        {
            StepUntil(() => TopMenu != null && TopMenu.screenType == type, 60);
        }

        // from wherever the last test left the game, back to the main menu: out of a match
        // through the pause menu's Quit, out of any other screen with B
        public void ToMainMenu()
        {
            StepUntil(() => Game.menuManager != null && Game.menuManager.menuContentLoaded && !Game.contentLoader.threadActive);
            if (Field<bool>(Game, "showPressStart"))
            {
                Press(PlayerIndex.One, Buttons.Start);
            }
            for (int i = 0; i < 20 && !(TopMenu != null && TopMenu.screenType == menuScreenType.mainMenu); i++)
            {
                StepFrames(40);
                if (TopMenu == null)
                {
                    Pause();
                }
                else if (TopMenu.screenType == menuScreenType.pauseMenu)
                {
                    Choose("Quit");
                }
                else if (TopMenu.screenType != menuScreenType.mainMenu)
                {
                    Press(Game.menuManager.controllingPlayer, Buttons.B);
                }
            }
            WaitForMenu(menuScreenType.mainMenu);
        }

        // the AI ships on the water, neither dropping in nor sinking
        public List<Ship> AfloatAIShips
        {
            get { return Game.shipManager.activeShips.Where(ship => !ship.isSinking && ship.position.Y < 20).ToList(); }
        }

        // Singleplayer at Very Easy, or so many difficulties left of it, from the main menu, until
        // the first wave is playing
        public void StartCampaign(int leftPresses = 0)
        {
            ToMainMenu();
            Choose("Singleplayer");
            WaitForMenu(menuScreenType.singlePlayerMenu);
            for (int i = 0; i < leftPresses; i++)
            {
                Press(PlayerIndex.One, Buttons.DPadLeft);
            }
            Press(PlayerIndex.One, Buttons.A);
            StepUntil(() => Game.gameModeManager.gamePlaying());
        }

        // Start in a match, pressed again while the camera still glides and the game ignores it
        public void Pause()
        {
            for (int i = 0; i < 20 && !(TopMenu != null && TopMenu.screenType == menuScreenType.pauseMenu); i++)
            {
                Press(Game.menuManager.controllingPlayer, Buttons.Start);
                StepFrames(5);
            }
            WaitForMenu(menuScreenType.pauseMenu);
        }

        public int Selected
        {
            get { return Field<int>(TopMenu, "selectedTextIndex"); }
        }

        // moves the highlight down to the entry with that text and presses A on it
        public void Choose(string text)
        {
            for (int i = 0; i < TopMenu.menuText.Count && TopMenu.menuText[Selected] != text; i++)
            {
                Press(Game.menuManager.controllingPlayer, Buttons.DPadDown);
            }
            Assert.Equal(text, TopMenu.menuText[Selected]);
            Press(Game.menuManager.controllingPlayer, Buttons.A);
        }

        public void Dispose()
        {
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
