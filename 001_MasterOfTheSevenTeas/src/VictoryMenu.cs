/*
 * Drives the victory screen's slide-in and slide-out, and turns a released B into leaving the
 * finished game for the main menu. Each transition is a straight-line move over 30 frames. Its
 * step is set on the first frame from the end that transitionDirectionForward picks and applied
 * every frame until the screen is close enough to snap to the target. The B handler requests the
 * main menu and then tears down the game in the same frame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    class VictoryMenu : MenusScreen
    {
        private Vector2 transitionStep;
        private float transitionRotationStep;
        /// <summary>
        /// Frames a transition takes; each step is the full distance divided by this.
        /// </summary>
        private int transitionTime = 30;
        private bool killOnTransitionOff;
        /// <summary>
        /// These methods read and flip this class's own field, which starts true, so the first
        /// entry slides in from transitionOnStartPosition.
        /// </summary>
        private bool transitionDirectionForward = true;

        public VictoryMenu(MenuManager managerIn) : base(managerIn)
        {
            selectedTextIndex = 0;            
        }

        public override void updateTransitionOn()
        {
            // The step is computed only on the first frame, while the screen sits exactly on a
            // start point; a 300-unit path moves 10 units per frame.
            if (position == transitionOnStartPosition || position == transitionOffFinishPosition)
            {
                if (transitionDirectionForward)
                {
                    transitionStep = (stillPosition - transitionOnStartPosition) / (transitionTime);
                    transitionRotationStep = (stillRotation - transitionOnStartRotation) / (transitionTime);
                }
                else
                {
                    transitionStep = (stillPosition - transitionOffFinishPosition) / (transitionTime);
                    transitionRotationStep = (stillRotation - transitionOffFinishRotation) / (transitionTime);
                }
            }
            position += transitionStep;
            rotation += transitionRotationStep;
            // Snap tolerance is 1.1 times the step's larger component here, which is a little wider
            // than the plain step the exit checks use.
            if (HelperFunctions.checkVector2InBoundary(Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)) * 1.1f, Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)) * 1.1f, stillPosition, position))
            {
                position = stillPosition;
                rotation = stillRotation;
                finishedTransitionOn = true;
                userActive = true;
            }
        }

        public override void updateTransitionOff()
        {
            // An exit starts from the still position, so its step is set on the first exit frame
            // only.
            if (position == stillPosition)
            {
                if (transitionDirectionForward)
                {
                    transitionStep = (transitionOffFinishPosition - stillPosition) / (transitionTime);
                    transitionRotationStep = (transitionOffFinishRotation - stillRotation) / (transitionTime);
                }
                else
                {
                    transitionStep = (transitionOnStartPosition - stillPosition) / (transitionTime);
                    transitionRotationStep = (transitionOnStartRotation - stillRotation) / (transitionTime);
                }
            }
            position += transitionStep;
            rotation += transitionRotationStep;
            if (transitionDirectionForward)
            {
                if (HelperFunctions.checkVector2InBoundary(Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), transitionOffFinishPosition, position))
                {
                    position = transitionOffFinishPosition;
                    rotation = transitionOffFinishRotation;
                    finishedTransitionOff = true;
                    // After this flip the next entry comes in from transitionOffFinishPosition,
                    // the point just reached.
                    transitionDirectionForward = false;
                    if (killOnTransitionOff)
                    {
                        return;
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
                    // After this flip the next exit is forward again, toward
                    // transitionOffFinishPosition.
                    transitionDirectionForward = true;
                }
            }
        }

        public override void updateControlInput(GamePadState controllingGamePadIn)
        {
            GamePadButtons buttons = controllingGamePadIn.Buttons;

            // Acts on a release after a press, so holding B fires only once.
            if (buttons.B == ButtonState.Released)
            {
                if (previousState.Buttons.B == ButtonState.Pressed)
                {
                    // The main-menu request goes first, then ships, scene, game mode and effects
                    // are cleared, menu music starts and the exit handler runs.
                    manager.transitionMenus(screenType, menuScreenType.mainMenu, true);
                    manager.clearShips();
                    manager.resetScene();
                    manager.playMenuMusic();
                    manager.stopGameMode();
                    manager.clearEffects();
                    manager.onExitGameMode();
                }
            }

            // Kept so the next call can detect the release.
            previousState = controllingGamePadIn;
        }
    }
}
