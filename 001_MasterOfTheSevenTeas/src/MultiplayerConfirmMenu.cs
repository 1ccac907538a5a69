using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    /// <summary>
    /// Menu screen that slides and rotates between its off-screen positions and its still position
    /// over transitionTime frames. It takes no input.
    /// </summary>
    public class MultiplayerConfirmMenu : MenusScreen
    {
        private Vector2 transitionStep;

        private float transitionRotationStep;

        private int transitionTime = 30;

        private bool transitionDirectionForward = true;

        public MultiplayerConfirmMenu(MenuManager managerIn) : base(managerIn) { }

        public override void updateTransitionOn()
        {
            // The step is only worked out while the screen sits exactly at an end point, so the
            // first frame fixes a constant step. Example: an offset of 300 px gives 10 px per
            // frame over 30 frames.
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

            // The screen snaps once it is within 1 px on each axis. A step larger than 2 px could
            // jump over that window.
            if (HelperFunctions.checkVector2InBoundary(1.0f, 1.0f, stillPosition, position))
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
            // The step is worked out only at the exact still position, which the snap above always
            // sets.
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
                if (HelperFunctions.checkVector2InBoundary(1.0f, 1.0f, transitionOffFinishPosition, position))
                {
                    // when we've reached the surrounding boundary then set the position to exact same as the original to ensure
                    // not difference between buttons in terms of where they have stopped, and make it an option
                    position = transitionOffFinishPosition;
                    rotation = transitionOffFinishRotation;
                    finishedTransitionOff = true;
                    // The next slide on comes back from this side.
                    transitionDirectionForward = false;
                }
            }
            else
            {
                if (HelperFunctions.checkVector2InBoundary(1.0f, 1.0f, transitionOnStartPosition, position))
                {
                    // when we've reached the surrounding boundary then set the position to exact same as the original to ensure
                    // not difference between buttons in terms of where they have stopped, and make it an option
                    position = transitionOnStartPosition;
                    rotation = transitionOnStartRotation;
                    finishedTransitionOff = true;
                    transitionDirectionForward = true;
                }
            }
        }

        public override void updateControlInput(GamePadState controllingGamePadIn)
        {
        }
    }
}
