/*
 * Tutorial screens that page through a set of images and highlight lines of text under gamepad
 * control. TutorialMenu holds the slide-in and slide-out movement and the input handling. Left and
 * Right step through extraTextures without wrapping, Up and Down cycle the highlighted line with
 * wrapping, and B slides back to the tutorial choices menu. GameModesTutorialMenu adds the drawing
 * of the background, the current image and every text line.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    class TutorialMenu : MenusScreen
    {
        /// <summary>
        /// Index of the image shown; it starts at 0 and the input handler keeps it between 0 and
        /// extraTextures.Count - 1.
        /// </summary>
        protected int currentTextureIndex;

        #region transition
        /// <summary>
        /// Slides take this many updates; the step per update is the full offset divided by this
        /// value.
        /// </summary>
        protected int transitionTime = 30;
        Vector2 transitionStep;
        float transitionRotationStep;
        #endregion

        #region constructors
        public TutorialMenu(MenuManager managerIn)
            : base(managerIn)
        {
        }
        #endregion

        #region transition methods
        /// <summary>
        /// The step is set on the first call, while the screen sits at the start or off-screen
        /// point, and transitionDirectionForward picks which one; e.g. an offset of (0, 300) over
        /// 30 updates gives a step of (0, 10).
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
                    transitionStep = (stillPosition - transitionOffFinishPosition) / transitionTime;
                    transitionRotationStep = (stillRotation - transitionOffFinishRotation) / transitionTime;
                }
            }

            position = position + transitionStep;
            rotation = rotation + transitionRotationStep;

            // Snap box sized by the step's larger component, as in the other menus, since float
            // steps may not land exactly on the rest point.
            if (HelperFunctions.checkVector2InBoundary(Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), stillPosition, position))
            {
                position = stillPosition;
                rotation = stillRotation;
                finishedTransitionOn = true;
                // The screen is marked userActive only once it has snapped to rest.
                userActive = true;
            }
        }

        /// <summary>
        /// A forward exit ends at transitionOffFinishPosition and sets the direction to backward; a
        /// backward exit ends at transitionOnStartPosition and sets it to forward, so the next
        /// entry comes from the side the screen left by.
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

            if (transitionDirectionForward)
            {
                if (HelperFunctions.checkVector2InBoundary(Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), transitionOffFinishPosition, position))
                {
                    position = transitionOffFinishPosition;
                    rotation = transitionOffFinishRotation;
                    finishedTransitionOff = true;
                    transitionDirectionForward = false;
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
        /// Actions fire on release, compared against previousState; stick input counts when an axis
        /// returns to exactly 0 after being pushed.
        /// </summary>
        public override void updateControlInput(GamePadState controllingGamePadIn)
        {
            if (controllingGamePadIn.DPad.Left == ButtonState.Released && previousState.DPad.Left == ButtonState.Pressed ||
                controllingGamePadIn.ThumbSticks.Left.X == 0 && previousState.ThumbSticks.Left.X < 0)
            {
                // Paging stops at the first image instead of wrapping, and the Right branch
                // likewise stops at the last one. With three images the index stays within 0 to 2.
                if (currentTextureIndex != 0)
                {
                    currentTextureIndex--;
                }
            }

            if (controllingGamePadIn.DPad.Right == ButtonState.Released && previousState.DPad.Right == ButtonState.Pressed ||
                controllingGamePadIn.ThumbSticks.Left.X == 0 && previousState.ThumbSticks.Left.X > 0)
            {
                if (currentTextureIndex < extraTextures.Count - 1)
                {
                    currentTextureIndex++;
                }
            }

            if (controllingGamePadIn.Buttons.B == ButtonState.Released)
            {
                if (previousState.Buttons.B == ButtonState.Pressed)
                {
                    // The direction is set to backward before the transition, so the exit slides
                    // toward the start position.
                    transitionDirectionForward = false;
                    manager.transitionMenus(this.screenType, menuScreenType.tutorialChoicesMenu, false);
                }
            }

            if (controllingGamePadIn.DPad.Up == ButtonState.Released && previousState.DPad.Up == ButtonState.Pressed ||
                controllingGamePadIn.ThumbSticks.Left.Y == 0 && previousState.ThumbSticks.Left.Y > 0)
            {
                selectedTextIndex--;

                if (selectedTextIndex < 0)
                {
                    selectedTextIndex = menuText.Count - 1;
                }
            }

            if (controllingGamePadIn.DPad.Down == ButtonState.Released && previousState.DPad.Down == ButtonState.Pressed ||
                controllingGamePadIn.ThumbSticks.Left.Y == 0 && previousState.ThumbSticks.Left.Y < 0)
            {
                selectedTextIndex++;

                if (selectedTextIndex > menuText.Count - 1)
                {
                    selectedTextIndex = 0;
                }
            }

            // Saved last so the next call compares against this frame.
            previousState = controllingGamePadIn;
        }
        #endregion
    }

    /// <summary>
    /// Adds drawing only; input and transitions come from TutorialMenu.
    /// </summary>
    class GameModesTutorialMenu : TutorialMenu
    {
        #region constructors
        public GameModesTutorialMenu(MenuManager managerIn)
            : base(managerIn)
        {
        }
        #endregion

        #region draw methods
        public override void drawScreen(SpriteBatch spritebatchIn)
        {
            // The background uses the screen rotation; the page image and the text are drawn
            // unrotated and offset from the screen position.
            spritebatchIn.Draw(background, position, null, Color.White, rotation, new Vector2(0, 0), 1, SpriteEffects.None, 0);

            // Only the current page is drawn, at full scale, so extraTextures needs at least one
            // entry.
            spritebatchIn.Draw(extraTextures[currentTextureIndex], position + extraTexturePositions[currentTextureIndex], null, Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, 0);

            for (int i = 0; i < menuText.Count; i++)
            {
                Color color;

                if (i == selectedTextIndex)
                {
                    color = selectedTextColor;
                }
                else
                {
                    color = textColor;
                }

                // Unlike the game-select menu, text here keeps both the X and the Y of its stored
                // position, relative to the screen.
                spritebatchIn.DrawString(font, menuText[i], position + menuTextPositions[i], color);
            }
        }
        #endregion
    }
}
