/*
 * Tutorial topic menu with its own slide-and-rotate transitions and gamepad navigation. Each
 * transition call moves the screen one step, so 30 calls carry it between an off-screen pose and
 * its still pose. transitionDirectionForward decides which off-screen pose is used. Moving
 * forward, the menu arrives from the start pose and leaves toward the finish pose. Going back
 * reverses both, so the menu returns from the side it left. Input picks a topic and moves the
 * selection, and the A and B presses set the direction before asking the manager to switch menus.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    class TutorialChoicesMenu : MenusScreen
    {
        /// <summary>
        /// Movement per call, computed at the start of a transition and reused until the menu snaps
        /// into place.
        /// </summary>
        Vector2 transitionStep;
        float transitionRotationStep;

        bool killOnTransitionOff;

        /// <summary>
        /// Number of calls a transition takes.
        /// </summary>
        int transitionTime = 30;

        /// <summary>
        /// Set to false after a forward exit and back to true after a backward exit; the A and B
        /// presses also set it.
        /// </summary>
        bool transitionDirectionForward = true;
        public TutorialChoicesMenu(MenuManager managerIn):base(managerIn)
        {
        }

        /// <summary>
        /// The step is recomputed only while the menu sits exactly on one of the off-screen poses,
        /// which the snaps at the end of each transition ensure. Example: still (100, 0) and start
        /// (-500, 0) give a step of (20, 0), reaching the still pose after 30 calls.
        /// </summary>
        public override void updateTransitionOn()
        {
            if (position == transitionOnStartPosition || position == transitionOffFinishPosition)
            {
                //Work out transition step
                if (transitionDirectionForward)
                {
                    //Work out transition step
                    transitionStep = (stillPosition - transitionOnStartPosition) / transitionTime;
                    transitionRotationStep = (stillRotation - transitionOnStartRotation) / transitionTime;
                }
                else
                {
                    // A backward arrival starts from the finish pose, where the last forward exit
                    // left the menu.
                    transitionStep = (stillPosition - transitionOffFinishPosition) / transitionTime;
                    transitionRotationStep = (stillRotation - transitionOffFinishRotation) / transitionTime;
                }
            }
            position += transitionStep;
            rotation += transitionRotationStep;

            // Snaps in once the menu is within one step of the still pose: the step's larger
            // component is the tolerance on both axes.
            if (HelperFunctions.checkVector2InBoundary(Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), stillPosition, position))
            {
                // The exact assignment removes rounding drift so the equality tests at the next
                // transition hold; from here the menu accepts input.
                position = stillPosition;
                rotation = stillRotation;
                finishedTransitionOn = true;
                userActive = true;
            }
        }
        /// <summary>
        /// Starts from the still pose that updateTransitionOn snapped to; forward heads to the
        /// finish pose, backward to the start pose.
        /// </summary>
        public override void updateTransitionOff()
        {
            if (position == stillPosition)
            {
                if (transitionDirectionForward)
                {
                    //Work out transition step
                    transitionStep = (transitionOffFinishPosition - stillPosition) / transitionTime;
                    transitionRotationStep = (transitionOffFinishRotation - stillRotation) / transitionTime;
                }
                else{
                    transitionStep = (transitionOnStartPosition - stillPosition) / transitionTime;
                    transitionRotationStep = (transitionOnStartRotation- stillRotation) / transitionTime;
                }
            }
            
            position += transitionStep;
            rotation += transitionRotationStep;

            if (transitionDirectionForward)
            {
                // Uses the same one-step tolerance as on arrival. A forward exit flips the
                // direction, so the next arrival comes from the finish side.
                if (HelperFunctions.checkVector2InBoundary(Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), transitionOffFinishPosition, position))
                {
                    position = transitionOffFinishPosition;
                    rotation = transitionOffFinishRotation;
                    finishedTransitionOff = true;
                    transitionDirectionForward = false;
                    // When killOnTransitionOff is set, the manager's active menus are removed once
                    // this exit completes.
                    if (killOnTransitionOff)
                    {
                        manager.killActiveMenus();
                    }
                }
            }
            else
            {
                // A backward exit ends at the start pose and restores the forward direction for
                // the next arrival.
                if (HelperFunctions.checkVector2InBoundary(Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)), transitionOnStartPosition, position))
                {
                    position = transitionOnStartPosition;
                    rotation = transitionOnStartRotation;
                    finishedTransitionOff = true;
                    transitionDirectionForward = true;
                }
            }
        }
        /// <summary>
        /// Draws the background at the current pose, then each item centred across the background
        /// width at its stored Y. For example, width 400 and text 120 wide give an X offset of 140.
        /// The selected item uses the highlight colour.
        /// </summary>
        public override void drawScreen(SpriteBatch spritebatchIn)
        {
            spritebatchIn.Draw(background, position, null, Color.White,
                 rotation, new Vector2(0, 0), 1.0f, SpriteEffects.None, 0);

            for (int i = 0; i < menuText.Count; i++)
            {
                Color textUseColor;

                if (i == selectedTextIndex)
                {
                    textUseColor = selectedTextColor;
                }
                else
                {
                    textUseColor = textColor;
                }

                Vector2 textSize = font.MeasureString(menuText[i]);
                spritebatchIn.DrawString(font, menuText[i],
                       position+new Vector2(background.Width/2 - textSize.X/2, menuTextPositions[i].Y),
                       textUseColor);
            }
        }

        public override void updateControlInput(GamePadState controllingGamePadIn)
        {
            GamePadState currentState = controllingGamePadIn;

            // Each action fires only on the call where a button goes from released to pressed,
            // judged against previousState from the call before.
            if (currentState.Buttons.A == ButtonState.Pressed && previousState.Buttons.A == ButtonState.Released)
            {
                
                menuScreenType screenTypeToShow;

                // Chooses the tutorial screen by the selected item's text; any other text falls
                // back to the basics tutorial.
                switch(menuText[selectedTextIndex])
                {
                    case "Basics": screenTypeToShow = menuScreenType.basicsTutorialMenu;
                        break;
                    case "Bounty": screenTypeToShow = menuScreenType.weaponsTutorialMenu;
                        break;
                    case "Game Modes": screenTypeToShow = menuScreenType.gameModesTutorialMenu;
                        break;
                    case "Controls": screenTypeToShow = menuScreenType.tutorialControlsMenu;
                        break;
                    default: screenTypeToShow = menuScreenType.basicsTutorialMenu;
                        break;
                }

                manager.transitionMenus(screenType, screenTypeToShow, true);
                // A forward setting sends this menu out toward its finish pose.
                transitionDirectionForward = true;
            }
            if (currentState.Buttons.B == ButtonState.Pressed && previousState.Buttons.B == ButtonState.Released)
            {
                // Set before the transition request so this menu exits back toward its start pose
                // on the way to the main menu.
                transitionDirectionForward = false;
                manager.transitionMenus(screenType, menuScreenType.mainMenu,false);

            }

            // Moves up on a D-pad press, or when the stick returns to exactly 0 after pointing up;
            // index 0 wraps to the last item.
            if ((currentState.DPad.Up == ButtonState.Pressed && previousState.DPad.Up == ButtonState.Released) || (currentState.ThumbSticks.Left.Y == 0 && previousState.ThumbSticks.Left.Y > 0))
            {
                selectedTextIndex--;

                if (selectedTextIndex < 0)
                {
                    selectedTextIndex = (menuText.Count - 1);
                }
            }
            
            // Mirrors the up case and wraps from the last item back to index 0.
            if ((currentState.DPad.Down == ButtonState.Pressed && previousState.DPad.Down == ButtonState.Released) || (currentState.ThumbSticks.Left.Y == 0 && previousState.ThumbSticks.Left.Y < 0))
            {
                selectedTextIndex++;

                if (selectedTextIndex > (menuText.Count - 1))
                {
                    selectedTextIndex = 0;
                }
            }

            // Stored last so every check above compares against the state from the previous call.
            previousState = currentState;

        }

        
    }
}
