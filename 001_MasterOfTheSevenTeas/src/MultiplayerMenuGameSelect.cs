/*
 * Menu screen where a player picks a multiplayer game mode, a scene and a numeric option, then
 * moves on to player selection. setContent runs parseMenuText, which splits the tagged menu
 * strings into parallel value and position lists, with options grouped under each game-mode name.
 * updateControlInput moves the cursor between the three rows and cycles the chosen value in each
 * row. drawScreen shows only the current value of each row, centred on the background, with the
 * active row in the selection colour. Pressing A hands the chosen mode, scene and option to the
 * MenuManager, pressing B returns to the main menu, and the transition methods slide the screen in
 * or out.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using MotSTLibrary;


namespace MasterOfTheSevenTeas
{
    public class MultiplayerMenuGameSelect : MenusScreen
    {
        #region transition
        /// <summary>
        /// Number of update calls a slide is spread over; each step is the full offset divided by
        /// this value.
        /// </summary>
        protected int transitionTime = 30;
        Vector2 transitionStep;        
        float transitionRotationStep;
        /// <summary>
        /// When true, finishing a forward exit also asks the manager to kill its active menus.
        /// </summary>
        bool killOnTransitionOff;
        /// <summary>
        /// Chooses which side the screen slides to and from; it flips each time an exit finishes,
        /// so the screen re-enters from the side it last left by.
        /// </summary>
        bool transitionDirectionForward = true;
        #endregion

        #region variables
        /// <summary>
        /// Rows the cursor moves between; their int values 0 to 2 are used directly by the up/down
        /// wrap in updateControlInput.
        /// </summary>
        enum selectedMenu
        {
            GameMode,
            Scene,
            Option
        };

        /// <summary>
        /// Each value list is parallel to its position list, entry for entry, as filled by
        /// parseMenuText.
        /// </summary>
        List<String> gameModes;
        List<Vector2> gameModePositions;
        int indexOfGameMode;
        List<String> scenes;
        List<Vector2> scenePositions;
        int indexOfScene;
        List<String> optionTitles;
        List<Vector2> optionTitlePositions;
        int indexOfOptionTitle;
        /// <summary>
        /// Keyed by the game-mode display text, so option lookups use gameModes[indexOfGameMode] as
        /// the key.
        /// </summary>
        Dictionary<String, List<String>> options;
        Dictionary<String, List<Vector2>> optionPositions;
        /// <summary>
        /// Index into the option list of the current game mode; it is reset to 0 whenever the game
        /// mode changes, so it cannot point past a shorter list.
        /// </summary>
        int indexOfOption;

        selectedMenu currentSelectedMenu;
        #endregion

        #region constructors
        public MultiplayerMenuGameSelect(MenuManager managerIn)
            : base(managerIn)
        {
        }
        #endregion

        #region transition methods
        /// <summary>
        /// The step is worked out only on the first call, while the screen still sits at an end
        /// point, and is then reused on each update. Example: with stillPosition (400, 0), a start
        /// at (-200, 0) and transitionTime 30, the step is (20, 0), so about 30 calls bring the
        /// screen to rest.
        /// </summary>
        public override void updateTransitionOn()
        {
            if (position == transitionOnStartPosition || position == transitionOffFinishPosition)
            {
                if (transitionDirectionForward)
                {
                    transitionStep = (stillPosition - transitionOnStartPosition) / transitionTime;
                    transitionRotationStep = (stillRotation - transitionOnStartRotation) / transitionTime;
                }
                else if (!transitionDirectionForward)
                {
                    // Coming back in the reverse direction starts from the off-screen finish
                    // point, which is the side the screen last left by.
                    transitionStep = (stillPosition - transitionOffFinishPosition) / transitionTime;
                    transitionRotationStep = (stillRotation - transitionOffFinishRotation) / transitionTime;
                }
            }

            position = position + transitionStep;
            rotation = rotation + transitionRotationStep;

            // Snaps once within the step's larger component of the rest point on both axes, since
            // repeated float steps may not land on it exactly.
            if (HelperFunctions.checkVector2InBoundary(Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), stillPosition, position))
            {
                position = stillPosition;
                rotation = stillRotation;
                // The screen is reported finished and marked userActive only after the snap.
                finishedTransitionOn = true;
                userActive = true;
            }
        }
        /// <summary>
        /// Mirrors updateTransitionOn: the step is fixed on the first call, while the screen is
        /// still at rest, and the snap box is again the step's larger component, e.g. 20 for a (20,
        /// 0) step.
        /// </summary>
        public override void updateTransitionOff()
        {            
            if (position == stillPosition)
            {
                if (transitionDirectionForward)
                {
                    transitionStep = (transitionOffFinishPosition - stillPosition) / transitionTime;
                    transitionRotationStep = (transitionOffFinishRotation - stillRotation) / transitionTime;
                }
                else
                {
                    transitionStep = (transitionOnStartPosition - stillPosition) / transitionTime;
                    transitionRotationStep = (transitionOnStartRotation - stillRotation) / transitionTime;                
                }
            }

            position = position + transitionStep;
            rotation = rotation + transitionRotationStep;

            // Forward exits end at transitionOffFinishPosition and set the direction flag to
            // false; backward exits return to transitionOnStartPosition and set it to true.
            if (transitionDirectionForward)
            {
                if (HelperFunctions.checkVector2InBoundary(Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), transitionOffFinishPosition, position))
                {
                    position = transitionOffFinishPosition;
                    rotation = transitionOffFinishRotation;
                    finishedTransitionOff = true;
                    transitionDirectionForward = false;
                    // Only a forward exit can trigger this kill.
                    if (killOnTransitionOff)
                    {
                        manager.killActiveMenus();
                    }
                }
            }
            else if (!transitionDirectionForward)
            {
                if (HelperFunctions.checkVector2InBoundary(Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), transitionOnStartPosition, position))
                {
                    position = transitionOnStartPosition;
                    rotation = transitionOnStartRotation;
                    finishedTransitionOff = true;
                    transitionDirectionForward = true;
                }
            }
        }
        #endregion

        #region state methods
        /// <summary>
        /// Every check compares against previousState, so an action fires once, on the update where
        /// a button is released, not while it is held. Stick moves count when an axis returns to
        /// exactly 0 after being pushed, so one flick moves one step.
        /// </summary>
        public override void updateControlInput(GamePadState controllingGamePadIn)
        {
            if (controllingGamePadIn.Buttons.A == ButtonState.Released &&
               previousState.Buttons.A == ButtonState.Pressed)
            {         
                // Only these four display names map to a mode, so the text must match the GameMode
                // entries exactly. The option string is parsed in base 10, so "5" becomes 5, and a
                // non-numeric option makes Convert.ToInt32 throw.
                switch(gameModes[indexOfGameMode])
                {
                    case "Guvnor":
                        manager.setGameMode(GameModeEnum.GAME_MODE_GUVNOR, scenes[indexOfScene], Convert.ToInt32(options[gameModes[indexOfGameMode]][indexOfOption], 10));
                        break;
                    case "Loot":
                        manager.setGameMode(GameModeEnum.GAME_MODE_LOOT, scenes[indexOfScene], Convert.ToInt32(options[gameModes[indexOfGameMode]][indexOfOption], 10));
                        break;
                    case "Last Man Standing":
                        manager.setGameMode(GameModeEnum.GAME_MODE_LAST_MAN, scenes[indexOfScene], Convert.ToInt32(options[gameModes[indexOfGameMode]][indexOfOption], 10));
                        break;
                    case "Armada":
                        manager.setGameMode(GameModeEnum.GAME_MODE_ARMADA, scenes[indexOfScene], Convert.ToInt32(options[gameModes[indexOfGameMode]][indexOfOption], 10));
                        break;
                    default:
                        break;
                }

                // Moves on to the player-select screen after the mode is set, with the direction
                // flag set forward.
                manager.transitionMenus(this.screenType, menuScreenType.multiPlayerPlayerSelectMenu, true);

                transitionDirectionForward = true;
            }

            // B goes back to the main menu; the direction is set to backward first, so the exit
            // slides toward the start position.
            if (controllingGamePadIn.Buttons.B == ButtonState.Released)
            {
                if (previousState.Buttons.B == ButtonState.Pressed)
                {
                    transitionDirectionForward = false;
                    manager.transitionMenus(this.screenType, menuScreenType.mainMenu, false);
                }
            }

            if (controllingGamePadIn.DPad.Up == ButtonState.Released && previousState.DPad.Up == ButtonState.Pressed ||
                controllingGamePadIn.ThumbSticks.Left.Y == 0 && previousState.ThumbSticks.Left.Y > 0)
            {
                // Up wraps from the GameMode row (0) to the Option row (2).
                int target = (int)currentSelectedMenu;

                target--;

                if (target < 0)
                {
                    target = 2;
                }

                currentSelectedMenu = (selectedMenu)target;
            }

            if (controllingGamePadIn.DPad.Down == ButtonState.Released && previousState.DPad.Down == ButtonState.Pressed ||
                controllingGamePadIn.ThumbSticks.Left.Y == 0 && previousState.ThumbSticks.Left.Y < 0)
            {
                // Down wraps from the Option row (2) back to the GameMode row (0).
                int target = (int)currentSelectedMenu;

                target++;

                if (target > 2)
                {
                    target = 0;
                }

                currentSelectedMenu = (selectedMenu)target;
            }

            if (controllingGamePadIn.DPad.Left == ButtonState.Released && previousState.DPad.Left == ButtonState.Pressed ||
                controllingGamePadIn.ThumbSticks.Left.X == 0 && previousState.ThumbSticks.Left.X < 0)
            {
                switch(currentSelectedMenu)
                {
                    case selectedMenu.GameMode:
                        indexOfGameMode--;

                        if (indexOfGameMode < 0)
                        {
                            // Example: with four game modes, Left at index 0 goes to -1 and wraps
                            // to 3.
                            indexOfGameMode = gameModes.Count - 1;
                        }

                        // The option title uses the same index as the game mode, so OptionTitle
                        // entries must be listed in the same order as the GameMode entries.
                        indexOfOptionTitle = indexOfGameMode;
                        indexOfOption = 0;
                        break;
                    case selectedMenu.Scene:
                        indexOfScene--;

                        if (indexOfScene < 0)
                        {
                            indexOfScene = scenes.Count - 1;
                        }
                        break;
                    case selectedMenu.Option:
                        indexOfOption--;

                        if (indexOfOption < 0)
                        {
                            // Wraps within the current game mode's own option list, whose length
                            // can differ from mode to mode.
                            indexOfOption = options[gameModes[indexOfGameMode]].Count - 1;
                        }
                        break;
                    default:
                        break;
                }
            }

            if (controllingGamePadIn.DPad.Right == ButtonState.Released && previousState.DPad.Right == ButtonState.Pressed ||
                controllingGamePadIn.ThumbSticks.Left.X == 0 && previousState.ThumbSticks.Left.X > 0)
            {
                switch (currentSelectedMenu)
                {
                    case selectedMenu.GameMode:
                        indexOfGameMode++;

                        if (indexOfGameMode > gameModes.Count - 1)
                        {
                            indexOfGameMode = 0;
                        }

                        indexOfOptionTitle = indexOfGameMode;
                        indexOfOption = 0;
                        break;
                    case selectedMenu.Scene:
                        indexOfScene++;

                        if (indexOfScene > scenes.Count - 1)
                        {
                            indexOfScene = 0;
                        }
                        break;
                    case selectedMenu.Option:
                        indexOfOption++;

                        if (indexOfOption > options[gameModes[indexOfGameMode]].Count - 1)
                        {
                            indexOfOption = 0;
                        }
                        break;
                    default:
                        break;
                }
            }

            // Stored last so the next call can detect release edges against this frame.
            previousState = controllingGamePadIn;
        }
        #endregion

        #region draw methods
        /// <summary>
        /// All four rows are drawn the same way in every case; the switch only chooses which row
        /// takes selectedTextColor.
        /// </summary>
        public override void drawScreen(SpriteBatch spritebatchIn)
        {
            spritebatchIn.Draw(background, position, null, Color.White, rotation, new Vector2(0, 0), 1, SpriteEffects.None, 0);

            for (int i = 0; i < extraTextures.Count; i++)
            {
                // Extra textures are drawn at 0.35 scale, without the screen rotation, and offset
                // from the screen position.
                spritebatchIn.Draw(extraTextures[i], position + extraTexturePositions[i], null, Color.White, 0, new Vector2(0, 0), 0.35f, SpriteEffects.None, 0);
            }

            // Horizontal centre of the background; each string starts half its measured width to
            // the left of it. Example: position.X 100 and a width of 600 give x = 400, so a string
            // 80 wide starts at 360. Only the Y of each stored position is used, with the screen's
            // Y added.
            int x = (int)(position.X + (background.Width / 2));

            switch (currentSelectedMenu)
            {
                case selectedMenu.GameMode:
                    spritebatchIn.DrawString(font, gameModes[indexOfGameMode], new Vector2(x - font.MeasureString(gameModes[indexOfGameMode]).X / 2, gameModePositions[indexOfGameMode].Y + position.Y), selectedTextColor);
                    spritebatchIn.DrawString(font, scenes[indexOfScene], new Vector2(x - font.MeasureString(scenes[indexOfScene]).X / 2, scenePositions[indexOfScene].Y + position.Y), textColor);
                    spritebatchIn.DrawString(font, optionTitles[indexOfOptionTitle], new Vector2(x - font.MeasureString(optionTitles[indexOfOptionTitle]).X / 2, optionTitlePositions[indexOfOptionTitle].Y + position.Y), textColor);
                    // The option text and its position are both looked up under the current game
                    // mode's name and indexed by indexOfOption.
                    spritebatchIn.DrawString(font, options[gameModes[indexOfGameMode]][indexOfOption], new Vector2(x - font.MeasureString(options[gameModes[indexOfGameMode]][indexOfOption]).X / 2, optionPositions[gameModes[indexOfGameMode]][indexOfOption].Y + position.Y), textColor);
                    break;
                case selectedMenu.Scene:
                    spritebatchIn.DrawString(font, gameModes[indexOfGameMode], new Vector2(x - font.MeasureString(gameModes[indexOfGameMode]).X / 2, gameModePositions[indexOfGameMode].Y + position.Y), textColor);
                    spritebatchIn.DrawString(font, scenes[indexOfScene], new Vector2(x - font.MeasureString(scenes[indexOfScene]).X / 2, scenePositions[indexOfScene].Y + position.Y), selectedTextColor);
                    spritebatchIn.DrawString(font, optionTitles[indexOfOptionTitle], new Vector2(x - font.MeasureString(optionTitles[indexOfOptionTitle]).X / 2, optionTitlePositions[indexOfOptionTitle].Y + position.Y), textColor);
                    spritebatchIn.DrawString(font, options[gameModes[indexOfGameMode]][indexOfOption], new Vector2(x - font.MeasureString(options[gameModes[indexOfGameMode]][indexOfOption]).X / 2, optionPositions[gameModes[indexOfGameMode]][indexOfOption].Y + position.Y), textColor);
                    break;
                case selectedMenu.Option:
                    spritebatchIn.DrawString(font, gameModes[indexOfGameMode], new Vector2(x - font.MeasureString(gameModes[indexOfGameMode]).X / 2, gameModePositions[indexOfGameMode].Y + position.Y), textColor);
                    spritebatchIn.DrawString(font, scenes[indexOfScene], new Vector2(x - font.MeasureString(scenes[indexOfScene]).X / 2, scenePositions[indexOfScene].Y + position.Y), textColor);
                    spritebatchIn.DrawString(font, optionTitles[indexOfOptionTitle], new Vector2(x - font.MeasureString(optionTitles[indexOfOptionTitle]).X / 2, optionTitlePositions[indexOfOptionTitle].Y + position.Y), textColor);
                    spritebatchIn.DrawString(font, options[gameModes[indexOfGameMode]][indexOfOption], new Vector2(x - font.MeasureString(options[gameModes[indexOfGameMode]][indexOfOption]).X / 2, optionPositions[gameModes[indexOfGameMode]][indexOfOption].Y + position.Y), selectedTextColor);
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region content methods
        /// <summary>
        /// Parsing runs after the base call and works from the menuText and menuTextPositions
        /// fields.
        /// </summary>
        public override void setContent(Texture2D backgroundTextureIn, List<string> menuTextIn, List<Vector2> menuTextPositionsIn, SpriteFont fontIn, Color textColorIn, Color selectedTextColorIn, menuScreenType menuScreenTypeIn)
        {
            base.setContent(backgroundTextureIn, menuTextIn, menuTextPositionsIn, fontIn, textColorIn, selectedTextColorIn, menuScreenTypeIn);

            parseMenuText();
        }

        /// <summary>
        /// Each entry has the form Type#Value and is split at the first '#'; an entry without '#'
        /// makes Substring(0, -1) throw. Option entries are split again at the first '@', so
        /// "Option#Guvnor@5" stores "5" under the key "Guvnor". Entries of unknown type are skipped
        /// along with their positions.
        /// </summary>
        private void parseMenuText()
        {
            gameModes = new List<String>();
            scenes = new List<String>();
            options = new Dictionary<string, List<String>>();
            optionTitles = new List<string>();

            gameModePositions = new List<Vector2>();
            scenePositions = new List<Vector2>();
            optionPositions = new Dictionary<string, List<Vector2>>();
            optionTitlePositions = new List<Vector2>();

            for (int i = 0; i < menuText.Count; i++)
            {
                String type, value;

                int splitIndex = menuText[i].IndexOf("#");

                value = menuText[i].Substring(splitIndex + 1);
                type = menuText[i].Substring(0, splitIndex);                

                switch (type)
                {
                    case "GameMode":
                        gameModes.Add(value);
                        gameModePositions.Add(menuTextPositions[i]);
                        break;
                    case "Scene":
                        scenes.Add(value);
                        scenePositions.Add(menuTextPositions[i]);
                        break;
                    case "OptionTitle":
                        optionTitles.Add(value);
                        optionTitlePositions.Add(menuTextPositions[i]);
                        break;
                    case "Option":
                        splitIndex = value.IndexOf("@");

                        type = value.Substring(0, splitIndex);
                        value = value.Substring(splitIndex + 1);

                        // The first option for a mode creates both dictionary lists, so options
                        // and optionPositions always gain keys together.
                        if (options.ContainsKey(type))
                        {
                            options[type].Add(value);
                            optionPositions[type].Add(menuTextPositions[i]);
                        }
                        else
                        {
                            options.Add(type, new List<String>());
                            options[type].Add(value);
                            optionPositions.Add(type, new List<Vector2>());
                            optionPositions[type].Add(menuTextPositions[i]);
                        }
                        break;
                    default:
                        break;
                }
            }

            // Because every index restarts at 0, drawing needs at least one GameMode, one Scene
            // and one OptionTitle entry, plus one Option for the first mode.
            indexOfGameMode = 0;
            indexOfOption = 0;
            indexOfOptionTitle = 0;
            indexOfScene = 0;

            currentSelectedMenu = selectedMenu.GameMode;
        }      
        #endregion
    }
}
