/*
 * Moves one credits page on and off screen and draws and drives it while shown. When a transition
 * starts, each transition method computes a fixed per-update step in position and rotation from
 * where the page is to where it must go. It applies that step every update and snaps to the target
 * on arrival. The direction flag picks which side the page enters from or leaves to, and it is
 * flipped when a transition off finishes. Pad input asks the menu manager to go back to the main
 * menu or forward to the second credits page, with the direction set first.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    class CreditsMenu : MenusScreen
    {
        /// <summary>
        /// Number of updates one transition takes; each step covers one thirtieth of the distance
        /// and rotation to travel.
        /// </summary>
        int transitionTime = 30;
        /// <summary>
        /// Per-update position change, set once when a transition starts and reused on every update
        /// until the target is reached.
        /// </summary>
        Vector2 transitionStep;

        float transitionRotationStep;

        /// <summary>
        /// When true, finishing a forward transition off also asks the manager to kill its active
        /// menus.
        /// </summary>
        Boolean killOnTransitionOff;

        public CreditsMenu(MenuManager managerIn) : base(managerIn) { }

        public override void updateTransitionOn()
        {
            // A step is computed only while the page sits exactly on one of the two far positions.
            // The snaps on arrival keep these exact equality tests working. Example: still (0,0)
            // and start (1280,0) give a step of about (-42.7,0) per update.
            if (this.position == this.transitionOnStartPosition ||
                this.position == this.transitionOffFinishPosition)
            {
                // Forward means entering from the start side; backward means coming back from the
                // off-finish side after leaving that way.
                if (transitionDirectionForward)
                {
                    transitionStep = (this.stillPosition - this.transitionOnStartPosition) / transitionTime;
                    transitionRotationStep = (this.stillRotation - this.transitionOnStartRotation) / transitionTime;
                }
                else
                {
                    transitionStep = (this.stillPosition - this.transitionOffFinishPosition) / transitionTime;
                    transitionRotationStep = (this.stillRotation - this.transitionOffFinishRotation) / transitionTime;
                }
            }

            this.position += transitionStep;
            this.rotation += this.transitionRotationStep;

            // Arrival is judged to within one step's larger component of the target, then snapped,
            // so the last step cannot leave the page short or past it.
            if (HelperFunctions.checkVector2InBoundary(Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), this.stillPosition, this.position))
            {
                this.position = this.stillPosition;
                this.rotation = this.stillRotation;
                this.finishedTransitionOn = true;
                this.userActive = true;
            }
        }

        public override void updateTransitionOff()
        {
            // The step is computed on the first update off, while the page is still exactly at its
            // still position.
            if (this.position == this.stillPosition)
            {
                if (transitionDirectionForward)
                {
                    transitionStep = (this.transitionOffFinishPosition - this.stillPosition) / transitionTime;
                    transitionRotationStep = (this.transitionOffFinishRotation - this.stillRotation) / transitionTime;
                }
                else
                {
                    transitionStep = (this.transitionOnStartPosition - this.stillPosition) / transitionTime;
                    transitionRotationStep = (this.transitionOnStartRotation - this.stillRotation) / transitionTime;
                }
            }

            this.position += transitionStep;
            this.rotation += this.transitionRotationStep;

            // The arrival check and snap target follow the same direction that chose the step.
            if (transitionDirectionForward)
            {
                if (HelperFunctions.checkVector2InBoundary(Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), this.transitionOffFinishPosition, this.position))
                {
                    this.position = this.transitionOffFinishPosition;
                    this.rotation = this.transitionOffFinishRotation;
                    this.finishedTransitionOff = true;
                    // Flipped so that the next time this page comes on, it returns from the
                    // off-finish side it left by.
                    transitionDirectionForward = false;

                    if (killOnTransitionOff)
                    {
                        this.manager.killActiveMenus();
                    }
                }
            }
            else
            {
                if (HelperFunctions.checkVector2InBoundary(Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), this.transitionOnStartPosition, this.position))
                {
                    this.position = this.transitionOnStartPosition;
                    this.rotation = this.transitionOnStartRotation;
                    this.finishedTransitionOff = true;
                    // Reset so that the next entry comes from the start side again.
                    transitionDirectionForward = true;
                }
            }

        }

        public override void drawScreen(SpriteBatch spritebatchIn)
        {
            // The background is drawn rotated about its top-left corner, and the text below is
            // drawn with no rotation.
            spritebatchIn.Draw(background, this.position, null, Color.White, this.rotation, new Vector2(0, 0), 1.0f, SpriteEffects.None, 0);
            for (int i = 0; i < menuText.Count; i++)
            {
                Color colorToUse = new Color();
                if (i == selectedTextIndex)
                {
                    colorToUse = this.selectedTextColor;
                }
                else
                {
                    colorToUse = this.textColor;
                }

                Vector2 stringSize = font.MeasureString(menuText[i]);
                // Each line is centred across the background's width, and only the Y of its stored
                // position is used. A 1280-wide background and a 200-wide string put the text at X
                // 540 from the page position.
                spritebatchIn.DrawString(font, menuText[i], position + new Vector2((background.Width / 2) - (stringSize.X / 2), menuTextPositions[i].Y), colorToUse);
            }
        }

        public override void updateControlInput(GamePadState controllingGamePadIn)
        {
            GamePadButtons newButtons = controllingGamePadIn.Buttons;

            // Actions fire on release: B must be pressed in the previous state and released now,
            // which returns to the main menu moving backwards.
            if (newButtons.B == ButtonState.Released && previousState.Buttons.B == ButtonState.Pressed)
            {
                transitionDirectionForward = false;
                manager.transitionMenus(this.screenType, menuScreenType.mainMenu, false);
            }
            // && binds tighter than ||, so either a D-pad right release or the left stick's X
            // returning to exactly 0 from a positive value moves forward to the second credits
            // page.
            if (controllingGamePadIn.DPad.Right == ButtonState.Released && previousState.DPad.Right == ButtonState.Pressed ||
                controllingGamePadIn.ThumbSticks.Left.X == 0 && previousState.ThumbSticks.Left.X > 0)
            {
                transitionDirectionForward = true;
                manager.transitionMenus(this.screenType, menuScreenType.creditsMenu2, true);
            }
            // Stored last so that the next call compares against this call's pad state.
            this.previousState = controllingGamePadIn;
        }
    }
}
