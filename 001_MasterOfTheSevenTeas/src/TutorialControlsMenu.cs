/*
 * Animates the tutorial controls screen in and out along straight lines, and lets a released B
 * send it back to the tutorial choices menu. Each transition computes a per-frame position and
 * rotation step on its first frame and moves by it until it is within a step of the target. It
 * then snaps there and raises the matching finished flag. transitionDirectionForward picks which
 * end of the path is used, and each exit flips it so the next entry comes from the side the screen
 * left by.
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
    class TutorialControlsMenu : MenusScreen
    {
        private Vector2 transitionStep;
        private float transitionRotationStep;
        /// <summary>
        /// Frames a transition takes; each step is the full distance divided by this.
        /// </summary>
        private int transitionTime = 30;

        public TutorialControlsMenu(MenuManager managerIn) : base(managerIn)
        { }

        public override void updateTransitionOn()
        {
            // The step is computed only while the screen sits exactly on a start point, which is
            // true on the transition's first frame; after that the stored step is reused. From
            // (-600, 0) to a still position of (0, 0) the step is (20, 0), arriving in about 30
            // frames.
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
            // Snapping needs a tolerance because float steps rarely land exactly on stillPosition.
            // The tolerance is the step's larger component on both axes.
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
            // An exit starts from the still position, so the step is set on its first frame only.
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
                    position = transitionOffFinishPosition;
                    rotation = transitionOffFinishRotation;
                    finishedTransitionOff = true;
                    // After a forward exit the next entry comes in from
                    // transitionOffFinishPosition, which updateTransitionOn accepts as a start
                    // point.
                    transitionDirectionForward = false;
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

        public override void updateControlInput(GamePadState controllingGamePadIn)
        {
            GamePadButtons buttons = controllingGamePadIn.Buttons;

            // Acts on the release that follows a press, so one push triggers once however long it
            // is held.
            if (buttons.B == ButtonState.Released)
            {
                if (previousState.Buttons.B == ButtonState.Pressed)
                {
                    // With this false, updateTransitionOff sends the screen back toward
                    // transitionOnStartPosition, where it came in from.
                    transitionDirectionForward = false;
                    manager.transitionMenus(screenType, menuScreenType.tutorialChoicesMenu, false);
                }
            }

            // Stored on every call so the next call can compare against these button states.
            previousState = controllingGamePadIn;
        }

        public override void drawScreen(SpriteBatch spritebatchIn)
        {
            base.drawScreen(spritebatchIn);

            // Extra textures move and rotate with the screen, each turning about its own top-left
            // corner; extraTexturePositions needs an entry for every texture.
            for (int i = 0; i < extraTextures.Count; i++)
                spritebatchIn.Draw(extraTextures[i], position + extraTexturePositions[i], null, Color.White, rotation, new Vector2(0, 0), 1, SpriteEffects.None, 0);
        }
    }
}
