using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    /// <summary>
    /// End-of-game screen. On release, A slides the screen off and restarts the match, and B
    /// returns to the main menu. Extra text lines from the manager are added on top.
    /// </summary>
    public class GameEndMenu : MenusScreen
    {
        private Vector2 transitionStep;

        private float transitionRotationStep;

        private bool killOnTransitionOff;

        private int extraText;

        private bool drawExtraTextures;

        private int transitionTime = 30;

        private bool transitionDirectionForward = true;

        public GameEndMenu(MenuManager managerIn) : base(managerIn) { }

        public override void updateTransitionOn()
        {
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
            rotation += transitionRotationStep;

            // The snap tolerance equals the step's larger component, on both axes, so a single
            // frame cannot jump past the target.
            if (HelperFunctions.checkVector2InBoundary(Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), stillPosition, position))
            {
                // when we've reached the surrounding boundary then set the position to exact same as the original to ensure
                // not difference between buttons in terms of where they have stopped, and make it an option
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
            rotation += transitionRotationStep;

            if (transitionDirectionForward)
            {
                if (HelperFunctions.checkVector2InBoundary(Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), transitionOffFinishPosition, position))
                {
                    // when we've reached the surrounding boundary then set the position to exact same as the original to ensure
                    // not difference between buttons in terms of where they have stopped, and make it an option
                    position = transitionOffFinishPosition;
                    rotation = transitionOffFinishRotation;
                    finishedTransitionOff = true;

                    // The direction flips after each exit, so the next entry comes back from the
                    // finish side.
                    transitionDirectionForward = false;

                    // A restart is only set off once the screen has fully left, not when A is
                    // released.
                    if (killOnTransitionOff)
                    {
                        killOnTransitionOff = false;
                        manager.resumeGameMode(true);
                        manager.sendGameEvent("ResetToStart");
                        manager.killActiveMenus();
                    }

                    // Extra lines are taken off on each exit so they do not pile up over repeated
                    // games.
                    clearExtraText();
                }
            }
            else
            {
                if (HelperFunctions.checkVector2InBoundary(Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), transitionOnStartPosition, position))
                {
                    // when we've reached the surrounding boundary then set the position to exact same as the original to ensure
                    // not difference between buttons in terms of where they have stopped, and make it an option
                    position = transitionOnStartPosition;
                    rotation = transitionOnStartRotation;
                    finishedTransitionOff = true;
                    transitionDirectionForward = true;

                    clearExtraText();
                }
            }
        }

        public override void updateControlInput(GamePadState controllingGamePadIn)
        {
            // Read the input from the gamepad
            GamePadButtons buttons = controllingGamePadIn.Buttons;

            // if the a button has been released
            if (buttons.A == ButtonState.Released && previousState.Buttons.A == ButtonState.Pressed)
            {
                // This class keeps its own direction, so it is set forward here for the exit
                // that restarts the game.
                transitionDirectionForward = true;
                killOnTransitionOff = true;
                startTransitionOff(true);
            }

            if (buttons.B == ButtonState.Released && previousState.Buttons.B == ButtonState.Pressed)
            {
                manager.transitionMenus(screenType, menuScreenType.mainMenu, true);
                manager.clearShips();
                manager.resetScene();
                manager.playMenuMusic();
                manager.onExitGameMode();
            }

            previousState = controllingGamePadIn;
        }

        public override void startTransitionOn()
        {
            base.startTransitionOn();
            drawExtraTextures = false;
            if (manager.useExtraMenuText)
            {
                // Relies on extraMenuTextPositions having at least as many entries as
                // extraMenuText.
                for (int i = 0; i < manager.extraMenuText.Count; i++)
                {
                    menuText.Add(manager.extraMenuText[i]);
                    menuTextPositions.Add(manager.extraMenuTextPositions[i]);
                    extraText++;
                    // This exact string switches on the extra textures, for this showing of
                    // the screen.
                    if (manager.extraMenuText[i] == "You have been defeated")
                    {
                        drawExtraTextures = true;
                    }
                }
                // The shared list is emptied so that the lines are added only once.
                manager.clearExtraMenuText();
            }
        }

        private void clearExtraText()
        {
            if (extraText > 0)
            {
                while (extraText > 0)
                {
                    // The extra lines were appended last, so taking from the end removes only
                    // them.
                    menuText.RemoveAt(menuText.Count - 1);
                    menuTextPositions.RemoveAt(menuTextPositions.Count - 1);
                    extraText--;
                }
            }
        }

        public override void drawScreen(SpriteBatch spritebatchIn)
        {
            // draw background
            spritebatchIn.Draw(background, position, null, Color.White, rotation, new Vector2(0, 0), 1.0f, SpriteEffects.None, 0.0f);

            if (drawExtraTextures)
            {
                for (int i = 0; i < extraTextures.Count; i++)
                {
                    spritebatchIn.Draw(extraTextures[i], position + extraTexturePositions[i], null, Color.White, 0, new Vector2(0, 0), 1.0f, SpriteEffects.None, 0.0f);
                }
            }

            // draw texts
            for (int i = 0; i < menuText.Count; i++)
            {
                Color textThisColor;
                if (i == selectedTextIndex)
                {
                    textThisColor = selectedTextColor;
                }
                else
                {
                    textThisColor = textColor;
                }
                spritebatchIn.DrawString(font, menuText[i], position + menuTextPositions[i], textThisColor);
            }
        }
    }
}
