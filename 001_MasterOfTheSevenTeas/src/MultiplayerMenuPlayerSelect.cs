/*
 * Runs the menu screen where up to four local players join a multiplayer game before it starts.
 * The screen slides and rotates between an off-screen start position, a resting position and an
 * exit position over a fixed number of steps. A direction flag lets it leave or return along
 * either side. Each update polls every gamepad to add joining players. When the controlling player
 * confirms, the screen hands the join list to the menu manager and, if the manager is ready,
 * slides off. It then starts the game with a value chosen by game mode and closes all menus.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    class MultiplayerMenuPlayerSelect : MenusScreen
    {
        #region Transition attributes
        Vector2 transitionStep;
        /// <summary>
        /// Number of updates each slide takes; every step is one thirtieth of the total offset.
        /// </summary>
        int transitionTime = 30;
        float transitionRotationStep;
        /// <summary>
        /// True means entering from the on-start side and leaving to the off-finish side. False
        /// reverses both, so a screen that left forward comes back from the side it exited.
        /// </summary>
        bool transitionDirectionForward = true;
        #endregion
        /// <summary>
        /// Set only when A confirms a ready game, so a forward exit starts the game rather than
        /// just hiding the screen.
        /// </summary>
        private bool killOnTransitionOff;
        /// <summary>
        /// Holds all four PlayerIndex values from the start, each false until that player joins;
        /// nothing in this screen sets one back to false.
        /// </summary>
        Dictionary<PlayerIndex, bool> playersInGame;
        GamePadState[] previousPadStates;


        public MultiplayerMenuPlayerSelect(MenuManager managerIn) : base(managerIn)
        {
            playersInGame = new Dictionary<PlayerIndex, bool>();
            for(int i = 0; i < 4; i++)
            {
                playersInGame.Add((PlayerIndex)i, false);
            }

            previousPadStates = new GamePadState[4];
            for (int i = 0; i < previousPadStates.Length; i++)
            {
                // Current states are captured here so the first input update compares against real
                // button states; a Start already held now only counts once it is released.
                previousPadStates[i] = GamePad.GetState((PlayerIndex)i);
            }
        }

        public override void updateTransitionOn()
        {
            // The step is worked out only while the screen sits exactly at an end position, which
            // is the first update of a slide. For example, a still position of (400, 300) and a
            // start of (400, -300) gives a step of (0, 20) per update for 30 updates.
            if (position == transitionOnStartPosition || position == transitionOffFinishPosition)
            {
                if (transitionDirectionForward)
                {
                    transitionStep = (stillPosition - transitionOnStartPosition) / transitionTime;
                    transitionRotationStep = (stillRotation - transitionOnStartRotation) / transitionTime;
                }
                else
                {
                    transitionStep = (stillPosition - transitionOffFinishPosition) / transitionTime;
                    transitionRotationStep = (stillRotation - transitionOffFinishRotation) / transitionTime;
                }
            }

            position += transitionStep;
            rotation = rotation + transitionRotationStep;

            // The larger absolute step component is passed as both tolerances, so the slide snaps
            // to the resting position and rotation once the helper reports it within about one
            // step. Without the snap, float error could overshoot.
            if (HelperFunctions.checkVector2InBoundary(Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), stillPosition, position))
            {
                position = stillPosition;
                rotation = stillRotation;
                finishedTransitionOn = true;
                userActive = true;
            }
        }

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

            position += transitionStep;
            rotation = rotation + transitionRotationStep;

            if (transitionDirectionForward)
            {
                if (HelperFunctions.checkVector2InBoundary(Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), transitionOffFinishPosition, position))
                {
                    position = transitionOffFinishPosition;
                    rotation = transitionOffFinishRotation;
                    finishedTransitionOff = true;
                    // After a forward exit the next entry comes from the off-finish side.
                    transitionDirectionForward = false;
                    if (killOnTransitionOff)
                    {
                        // Each mode starts the game with its own value: 500 for the first two
                        // modes, 2 for last man and 1 for armada. Any other mode starts nothing
                        // but still closes the menus.
                        switch (manager.selectedGameMode)
                        {
                            case GameModeEnum.GAME_MODE_GUVNOR:
                                manager.gameStart(500);
                                break;
                            case GameModeEnum.GAME_MODE_LOOT:
                                manager.gameStart(500);
                                break;
                            case GameModeEnum.GAME_MODE_LAST_MAN:
                                manager.gameStart(2);
                                break;
                            case GameModeEnum.GAME_MODE_ARMADA:
                                manager.gameStart(1);
                                break;
                        }

                        manager.killActiveMenus();
                    }
                }
            }
            else
            {
                if (HelperFunctions.checkVector2InBoundary(Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), transitionOnStartPosition, position))
                {
                    position = transitionOnStartPosition;
                    rotation = transitionOnStartRotation;
                    finishedTransitionOff = true;
                    // A backward exit returns to the on-start side, so the next entry is forward
                    // again.
                    transitionDirectionForward = true;
                }
            }
        }

        public override void updateControlInput(GamePadState controllingGamePadIn)
        {
            GamePadState[] currentPadStates = new GamePadState[4];
            for (int i = 0; i < currentPadStates.Length; i++)
            {
                currentPadStates[i] = GamePad.GetState((PlayerIndex)i);

                // The controlling player joins automatically on the first update. After that, the
                // player falls into the Start check, which can only set true again.
                if ((PlayerIndex)i == manager.controllingPlayer && playersInGame[(PlayerIndex)i] == false)
                {
                    playersInGame[(PlayerIndex)i] = true;
                }
                else
                {
                    // A join fires on the release edge: Start was pressed on the previous poll and
                    // is released now, so holding the button joins once.
                    if (currentPadStates[i].Buttons.Start == ButtonState.Released)
                    {
                        if (previousPadStates[i].Buttons.Start == ButtonState.Pressed)
                        {
                            playersInGame[(PlayerIndex)i] = true;
                        }
                    }
                }
            }

            // A and B act on release against previousState, the controlling pad's state from the
            // previous update.
            if (controllingGamePadIn.Buttons.A == ButtonState.Released)
            {
                if (previousState.Buttons.A == ButtonState.Pressed)
                {
                    manager.setPlayersInGameMode(playersInGame);
                    // The join list is sent to the manager on every confirm, but the screen exits
                    // only when the manager reports it is ready to load.
                    if (manager.checkReadyToLoad())
                    {
                        startTransitionOff(true);
                        killOnTransitionOff = true;
                    }
                }
            }

            if (controllingGamePadIn.Buttons.B == ButtonState.Released)
            {
                if (previousState.Buttons.B == ButtonState.Pressed)
                {
                    // Setting backward before transitionMenus makes this screen slide off toward
                    // its on-start side.
                    transitionDirectionForward = false;
                    manager.transitionMenus(screenType, menuScreenType.multiPlayerGameSelectMenu, false);
                }
            }

            previousState = controllingGamePadIn;
            // Both the controlling pad's state and all four pad states are stored last, so the
            // next update can detect release edges.
            previousPadStates = currentPadStates;
        }

        public override void drawScreen(SpriteBatch spritebatchIn)
        {
            // The background is drawn with a zero origin, so it rotates about its top-left corner.
            spritebatchIn.Draw(background, position, null, Color.White, rotation, new Vector2(0.0f, 0.0f), 1, SpriteEffects.None, 0);

            foreach (KeyValuePair<PlayerIndex, bool> pair in playersInGame)
            {
                if (pair.Value == true)
                {
                    // Each player's text and offset are picked by PlayerIndex as 0 to 3, so
                    // menuText and menuTextPositions need at least four entries. Joined players
                    // use selectedTextColor.
                    spritebatchIn.DrawString(font, menuText[(int)pair.Key], position + menuTextPositions[(int)pair.Key], selectedTextColor);
                }
                else
                {
                    spritebatchIn.DrawString(font, menuText[(int)pair.Key], position + menuTextPositions[(int)pair.Key], textColor);
                }
            }
        }
    }
}
