using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    //selecting to start the single player game, a menu screen is presented to pick a difficulty, which works like a sub menu
    class SinglePlayerDifficultyMenu : MenusScreen
    {
        Vector2 transitionStep;
        float transitionRotationStep;
        int transitionTime = 30;
        bool transitionDirectionForward;

        //used to start the game when the transition off is finished
        bool killOnTransitionOff;

        public SinglePlayerDifficultyMenu(MenuManager managerIn)
            : base(managerIn)
        {
            transitionDirectionForward = true;
        }

         public override void updateTransitionOn()
        {

            //if at the start points of trans on/off, then reset the steps
            if (position == transitionOnStartPosition || position == transitionOffFinishPosition)
            {
                if (transitionDirectionForward)
                {
                    // Steps are worked out only at an end point, so each transition moves a fixed
                    // amount per frame for transitionTime frames (30 frames, for example 600
                    // pixels at 20 per frame).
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
            rotation += transitionRotationStep;

            //if screen has reached it's still positon, tell the manager that this one is finished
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
            //reset the steps when at still position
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
            rotation += transitionRotationStep;

            if (transitionDirectionForward)
            {
                //if screen has reached it's still positon, tell the manager that this one is finished
                if (HelperFunctions.checkVector2InBoundary(Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), transitionOffFinishPosition, position))
                {
                    position = transitionOffFinishPosition;
                    rotation = transitionOffFinishRotation;
                    finishedTransitionOff = true;
                    // After reaching the off position the direction flips, so the next transition
                    // on comes back from the finish side.
                    transitionDirectionForward = false;

                    //if acitvating an easy off screen transition, then switch to game
                    if (killOnTransitionOff)
                    {
                        //pick the difficulty value from the selected menu text
                        int gameModeDifficultyIn;
                        // The difficulty comes from the chosen text; a label not listed falls back
                        // to 60, the same value as Normal.
                        switch (menuText[selectedTextIndex])
                        {
                            case "Very Easy":
                                gameModeDifficultyIn = 10;
                                break;
                            case "Easy":
                                gameModeDifficultyIn = 30;
                                break;
                            case "Normal":
                                gameModeDifficultyIn = 60;
                                break;
                            case "Hard":
                                gameModeDifficultyIn = 100;
                                break;
                            case "Impossible":
                                gameModeDifficultyIn = 200;
                                break;
                            default:
                                gameModeDifficultyIn = 60;
                                break;
                        }

                        // The target is set before gameStart so that the mode reads it when it
                        // loads.
                        manager.setGameModeTarget(gameModeDifficultyIn);

                        //start the loading screen with the short timer
                        manager.gameStart(100);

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
                    transitionDirectionForward = true;
                }
            }
        }

        //update the menu screen
        public override void updateControlInput(GamePadState controllingGamePadIn)
        {
            //start button starts the game
            if (controllingGamePadIn.Buttons.A == ButtonState.Released
                && previousState.Buttons.A == ButtonState.Pressed)
            {
                //get our game mode and diff from the sub menu view
                manager.setGameMode(GameModeEnum.GAME_MODE_SINGLE_PLAYER, "", 100);

                //off transition on the menu before starting
                startTransitionOff(true);

                //turn on kill for when transition down is complete                
                killOnTransitionOff = true;

            }

            if (controllingGamePadIn.Buttons.B == ButtonState.Released
                && previousState.Buttons.B == ButtonState.Pressed)
            {
                //change direction to trans down the screen
                transitionDirectionForward = false;

                //transition back to main menu
                manager.transitionMenus(screenType, menuScreenType.mainMenu, false);

            }

            //select between sub options
            if (controllingGamePadIn.DPad.Left == ButtonState.Released
                && previousState.DPad.Left == ButtonState.Pressed
                || (controllingGamePadIn.ThumbSticks.Left.X == 0
                && previousState.ThumbSticks.Left.X < 0))
            {
                selectedTextIndex--;
                if (selectedTextIndex < 0)
                    selectedTextIndex = menuText.Count - 1;
            }
            if (controllingGamePadIn.DPad.Right == ButtonState.Released
                && previousState.DPad.Right == ButtonState.Pressed
                || (controllingGamePadIn.ThumbSticks.Left.X == 0
                && previousState.ThumbSticks.Left.X > 0))
            {
                selectedTextIndex++;
                if (selectedTextIndex > menuText.Count - 1)
                    selectedTextIndex = 0;
            }

            //log gamepad state
            previousState = controllingGamePadIn;
        }

        //draw this menu
        public override void drawScreen(SpriteBatch spritebatchIn)
        {
            //draw background
            spritebatchIn.Draw(background, position, null, Color.White, rotation, new Vector2(0, 0), 1f, SpriteEffects.None, 0);

            //draw selected text
            spritebatchIn.DrawString(font, menuText[selectedTextIndex], position + menuTextPositions[selectedTextIndex], selectedTextColor);

            //draw extra textures
            for (int i = 0; i < extraTextures.Count; i++)
            {
                spritebatchIn.Draw(extraTextures[i], position + extraTexturePositions[i], null, Color.White, 0f, new Vector2(0, 0), 0.35f, SpriteEffects.None, 0);
            }
        }
    }
}
