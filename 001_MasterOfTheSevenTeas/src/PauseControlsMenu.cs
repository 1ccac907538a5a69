/*
 * Shows a controls screen reached from the pause menu, sliding and rotating it in and out the way
 * the main menu does and drawing extra textures that move with it. Entry and exit each compute a
 * per-call step of one thirtieth of the distance when the screen sits exactly on an endpoint, then
 * snap to the target, which keeps later equality tests exact. The only input is B, which sends the
 * screen back to the pause menu.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    class PauseControlsMenu : MenusScreen
    {
        //movement variables
        private Vector2 transitionStep = new Vector2();
        private float transitionRotationStep;
        /// <summary>
        /// Calls per transition; a step is the distance divided by this.
        /// </summary>
        private int transitionTime = 30;

        public PauseControlsMenu(MenuManager managerIn)
            : base(managerIn)
        {
        }

        public override void updateTransitionOn()
        {
            // Only at an endpoint is a new step computed; the direction flag picks whether the
            // screen enters from the on-start or the off-finish side.
            if (position == transitionOnStartPosition || position == transitionOffFinishPosition)
            {
                if (transitionDirectionForward == true)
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

            // Tolerance is the step's larger component on both axes, so an overshoot from float
            // rounding still snaps into place.
            if (HelperFunctions.checkVector2InBoundary(Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), stillPosition, position) == true)
            {
                position = stillPosition;
                rotation = stillRotation;

                finishedTransitionOn = true;
                userActive = true;
            }
        }


        public override void updateTransitionOff()
        {
            // Computed once, on the first exit call while still exactly at rest.
            if (position == stillPosition)
            {
                if (transitionDirectionForward == true)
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

            if (transitionDirectionForward == true)
            {
                //check if position has reached transition off finish
                if (HelperFunctions.checkVector2InBoundary(Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), transitionOffFinishPosition, position) == true)
                {
                    position = transitionOffFinishPosition;
                    rotation = transitionOffFinishRotation;

                    finishedTransitionOff = true;
                    // Flips to backward so the next entry comes from the side it just left to.
                    transitionDirectionForward = false;
                }
            }
            else
            {
                //check if position has reached transition on start
                if (HelperFunctions.checkVector2InBoundary(Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), transitionOnStartPosition, position) == true)
                {
                    position = transitionOnStartPosition;
                    rotation = transitionOnStartRotation;

                    finishedTransitionOff = true;
                    // Leaving backward resets the flag so the next entry comes from
                    // transitionOnStartPosition.
                    transitionDirectionForward = true;
                }
            }
        }

        public override void updateControlInput(GamePadState controllingGamePadIn)
        {
            // Fires on the release of B after a press, so one tap triggers it once.
            if (controllingGamePadIn.Buttons.B == ButtonState.Released && previousState.Buttons.B == ButtonState.Pressed)
            {
                // Cleared before the transition call so that this screen's exit heads back to
                // transitionOnStartPosition instead of the off-finish side.
                transitionDirectionForward = false;

                manager.transitionMenus(screenType, menuScreenType.pauseMenu, false); 
            }

            previousState = controllingGamePadIn;
        }

        public override void drawScreen(SpriteBatch spritebatchIn)
        {
            base.drawScreen(spritebatchIn);
            //draw extra levelTextures
            for (int x = 0; x < extraTextures.Count; x++)
            {
                // Textures and extraTexturePositions are read by the same index, so the position
                // list needs at least as many entries. Each texture is placed at the screen
                // position plus its offset and turned about its own top-left corner, so the offset
                // itself is not rotated with the screen.
                spritebatchIn.Draw(extraTextures[x], position + extraTexturePositions[x],null, Color.White, rotation, new Vector2(0, 0), 1.0f, SpriteEffects.None, 0);
            }
           
        }

    }
}
