/*
 * Drives the in-game pause menu: it slides and rotates the menu between an off-screen pose and its
 * resting pose over a fixed number of frames, and turns gamepad releases into selection moves and
 * the Resume, Controls and Quit actions. Each transition computes its per-frame step only when the
 * menu sits exactly at a pose, and that step is then reused until it snaps.
 * transitionDirectionForward links the two transitions: finishing a forward exit flips it, so the
 * next entry starts from the side the menu left by. Every menu action sets it back to forward
 * before exiting. Input is compared against the stored previous gamepad state, so actions fire on
 * release.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    public class GamePauseMenu: MenusScreen
    {
        /// <summary>
        /// Per-frame position increment, fixed when a transition starts and reused every frame
        /// until the menu snaps.
        /// </summary>
        private Vector2 transitionStep;
        private float transitionRotationStep;
        /// <summary>
        /// Number of frames a transition takes; the whole distance and rotation are divided by it.
        /// </summary>
        private int transitionTime = 30;
        /// <summary>
        /// killOnTransitionOff is set only by Resume, and makes a finished forward exit resume the
        /// game and remove the active menus.
        /// </summary>
        private bool transitionDirectionForward = true, killOnTransitionOff = false;
        public GamePauseMenu(MenuManager managerIn)
            : base(managerIn)
        {
            selectedTextIndex = 0;
        }


        public override void updateTransitionOn()
        {
            // The step is computed only while the menu sits at an off-screen pose, i.e. on the
            // entry's first frame. Example: still (400,300) and start (400,-300) over 30 frames
            // give a step of (0,20).
            if (this.position == transitionOnStartPosition ||
                this.position == transitionOffFinishPosition)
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

            // Snap onto the resting pose once within one step's larger component of it, so
            // rounding in the step cannot leave the menu drifting past it.
            if (HelperFunctions.checkVector2InBoundary(Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), stillPosition, position))
            {
                position = stillPosition;
                rotation = stillRotation;
                finishedTransitionOn = true;
                // userActive is set only once the resting pose is reached.
                userActive = true;
            }
        }


        public override void updateTransitionOff()
        {
            // Exit steps are fixed on the first frame, while the menu still sits at rest.
            if (this.position == stillPosition)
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
                // The tolerance is the larger step component, as on entry, so with a step of
                // (0,20) the snap happens within 20 units of the target.
                if (HelperFunctions.checkVector2InBoundary(Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), transitionOffFinishPosition, position))
                {
                    position = transitionOffFinishPosition;
                    rotation = transitionOffFinishRotation;
                    finishedTransitionOff = true;
                    // Flipped so the next entry comes back in from this exit side.
                    transitionDirectionForward = false;
                    if (killOnTransitionOff)
                    {
                        // Only after Resume: control returns to the game and the menus are removed
                        // once the slide-out has finished.
                        this.manager.resumeGameMode(false);
                        this.manager.killActiveMenus();
                    }
                    
                }
            }
            else
            {
                // A backward exit ends at the entry start pose and flips the direction back to
                // forward.
                if (HelperFunctions.checkVector2InBoundary(Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), transitionOnStartPosition, position))
                {
                    position = transitionOnStartPosition;
                    rotation = transitionOnStartRotation;
                    finishedTransitionOff = true;
                    transitionDirectionForward = true;
                }
            }
        }

        public override void updateControlInput(GamePadState controllingGamePadIn)
        {
            // Acts on the frame A goes from pressed to released, so holding A triggers only once.
            if (controllingGamePadIn.Buttons.A == ButtonState.Released && this.previousState.Buttons.A == ButtonState.Pressed)
            {
                // Dispatches on the label text; a label matching no case does nothing.
                switch (menuText[selectedTextIndex])
                {
                    
                    case "Resume":
                        transitionDirectionForward = true;
                        killOnTransitionOff = true;
                        // Resume exits forward with the kill flag set, so the menus are removed
                        // when the slide-out ends.
                        this.startTransitionOff(true);
                        manager.unPauseGame();
                        break;
                    case "Controls":
                        transitionDirectionForward = true;
                        manager.transitionMenus(this.screenType, menuScreenType.pauseControlsMenu, true);
                        break;
                    case "Quit":
                        transitionDirectionForward = true;
                        // Quit goes back to the main menu and tears down the game: ships, scene,
                        // music, game mode, effects, then unpauses.
                        manager.transitionMenus(this.screenType, menuScreenType.mainMenu, true);
                        manager.clearShips();
                        manager.resetScene();
                        manager.playMenuMusic();
                        manager.stopGameMode();
                        manager.clearEffects();
                        manager.onExitGameMode();
                        manager.unPauseGame();
                        break;
                }
            }
            // && binds tighter than ||, so this moves down on a D-pad Down release or when the
            // stick returns to zero from a downward (negative Y) push; the index wraps from last
            // to first.
            if (controllingGamePadIn.DPad.Down == ButtonState.Released && this.previousState.DPad.Down == ButtonState.Pressed ||
                    controllingGamePadIn.ThumbSticks.Left.Y == 0 && this.previousState.ThumbSticks.Left.Y < 0)
            {
                selectedTextIndex++;
                if (selectedTextIndex > menuText.Count - 1)
                {
                    selectedTextIndex = 0;
                }
            }
            // Mirrors the Down handling, wrapping from the first item to the last.
            if (controllingGamePadIn.DPad.Up == ButtonState.Released && previousState.DPad.Up == ButtonState.Pressed ||
                    controllingGamePadIn.ThumbSticks.Left.Y == 0 && this.previousState.ThumbSticks.Left.Y > 0)
            {
                selectedTextIndex--;
                if (selectedTextIndex < 0)
                {
                    selectedTextIndex = menuText.Count - 1;
                }
            }
            // Stored last so the next call detects releases against this frame.
            this.previousState = controllingGamePadIn;
        }
    }
}
