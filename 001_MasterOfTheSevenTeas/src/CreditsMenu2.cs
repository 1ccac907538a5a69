/*
 * A credits page that slides and rotates between an off-screen start pose, a resting pose and an
 * off-screen finish pose, then draws centred menu text and reacts to the gamepad. Each call to
 * updateTransitionOn or updateTransitionOff works out a per-call step only when the menu sits at
 * the pose a slide begins from. After that it adds the stored step on each call until the position
 * is within a step of the target, then snaps there. transitionDirectionForward picks which
 * off-screen pose is used and is flipped when a slide off ends, so the menu comes back on from the
 * side it left. Releasing B returns to the main menu, and pushing left moves to the credits menu.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    class CreditsMenu2: MenusScreen
    {
        /// <summary>
        /// Example: a start pose 300 pixels right of the resting pose gives a step of -10 on X for
        /// each of the 30 ticks.
        /// </summary>
        private int transitionTime = 30; // how long it takes to transit on and off in ticks

        /// <summary>
        /// Recomputed only when a slide begins, so one value is reused for every tick of that
        /// slide.
        /// </summary>
        private Vector2 transitionStep = new Vector2(); // how much to move the position each tick in the transition

        private float transitionRotationStep = 0f; // how much to rotate by each tick in the transition

        /// <summary>
        /// When true, a finished forward slide off also asks the manager to kill its active menus.
        /// </summary>
        private bool killOnTransitionOff = false;

        public CreditsMenu2(MenuManager managerIn)
            : base(managerIn)
        {

        }

        public override void updateTransitionOn()
        {
            // Position equals an off-screen pose only on the first call of a slide, so later calls
            // keep reusing the step set here.
            if (position == transitionOnStartPosition || position == transitionOffFinishPosition)
            {
                if (transitionDirectionForward)
                {
                    //menu is transitioning on
                    transitionStep = (stillPosition - transitionOnStartPosition) / transitionTime;
                    transitionRotationStep = (stillRotation - transitionOnStartRotation) / transitionTime;
                }
                else
                {
                    //menu is transitioning off
                    transitionStep = (stillPosition - transitionOffFinishPosition) / transitionTime;
                    transitionRotationStep = (stillRotation - transitionOffFinishRotation) / transitionTime;
                }
            }
            position = position + transitionStep;
            rotation = rotation + transitionRotationStep;
            // The snap check uses the step's larger component as the tolerance on both axes, so a
            // slide along either axis alone still arrives.
            if (HelperFunctions.checkVector2InBoundary(Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), stillPosition, position))
            {
                // Snapping drops the leftover fraction of a step so the resting pose is exact,
                // which the equality test in updateTransitionOff needs before it can start its own
                // slide.
                position = stillPosition;
                rotation = stillRotation;
                finishedTransitionOn = true;
                userActive = true;
            }
        }

        public override void updateTransitionOff()
        {
            // This holds only on the first call, since updateTransitionOn snapped the menu exactly
            // onto stillPosition.
            if (position == stillPosition)
            {
                if (transitionDirectionForward)
                {
                    //we want to transition off
                    transitionStep = (transitionOffFinishPosition - stillPosition) / transitionTime;
                    transitionRotationStep = (transitionOffFinishRotation - stillRotation) / transitionTime;
                }
                else
                {
                    //we want to transition back on
                    transitionStep = (transitionOnStartPosition - stillPosition) / transitionTime;
                    transitionRotationStep = (transitionOnStartRotation - stillRotation) / transitionTime;
                }
            }
            position = position + transitionStep;
            rotation = rotation + transitionRotationStep;
            // Forward slides end at the finish pose and backward ones at the start pose. Either
            // way the flag is flipped, so the next slide on starts from the pose the menu now sits
            // at, matching the branch updateTransitionOn chooses.
            if (transitionDirectionForward)
            {
                if (HelperFunctions.checkVector2InBoundary(Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), transitionOffFinishPosition, position))
                {
                    position = transitionOffFinishPosition;
                    rotation = transitionOffFinishRotation;
                    finishedTransitionOff = true;
                    transitionDirectionForward = false;
                    if (killOnTransitionOff)
                    {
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

        public override void drawScreen(SpriteBatch spritebatchIn)
        {
            // The background is drawn with its top-left corner at position and rotated about that
            // corner, while the text below is offset from position but not rotated.
            spritebatchIn.Draw(background, position, null, Color.White, rotation, new Vector2(0f, 0f), 1f, SpriteEffects.None, 0.0f);

            //draw text items
            for (int i = 0; i < menuText.Count; i++)
            {
                Color colorToUse;
                if (i == selectedTextIndex)
                {
                    colorToUse = selectedTextColor;
                }
                else
                {
                    colorToUse = textColor;
                }
                // Each line is centred on the background's width, and only the Y of its stored
                // position is used. Example: an 800-pixel background and a 200-pixel string give
                // an X offset of 400 - 100 = 300. Width/2 is integer division, so an odd width
                // loses half a pixel.
                Vector2 currentTextSize = font.MeasureString(menuText[i]);
                spritebatchIn.DrawString(font, menuText[i], position + new Vector2(background.Width/2 - currentTextSize.X/2, menuTextPositions[i].Y), colorToUse);
            }
        }

        public override void updateControlInput(GamePadState controllingGamePadIn)
        {
            // Actions fire on release: the button must be pressed in previousState and released
            // now, so holding B triggers once.
            if(controllingGamePadIn.Buttons.B == ButtonState.Released && previousState.Buttons.B == ButtonState.Pressed)
            {
                // With the direction false, updateTransitionOff moves this screen back toward its
                // start pose.
                transitionDirectionForward = false;
                manager.resetMenu(menuScreenType.creditsMenu);
                manager.transitionMenus(this.screenType, menuScreenType.mainMenu, false);
            }
            // Left counts as the D-pad left being released, or the left stick's X returning to
            // exactly 0 after being negative; a stick resting just short of 0 does not trigger.
            if((controllingGamePadIn.DPad.Left == ButtonState.Released && previousState.DPad.Left == ButtonState.Pressed) || (controllingGamePadIn.ThumbSticks.Left.X == 0f && previousState.ThumbSticks.Left.X < 0f))
            {
                transitionDirectionForward = false;
                manager.transitionMenus(this.screenType, menuScreenType.creditsMenu, false);
            }
            // Stored last so both checks above compare this frame with the one before.
            previousState = controllingGamePadIn;
        }
    }
}
