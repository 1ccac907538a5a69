/*
 * Animates the main menu sliding and rotating between its off-screen and resting poses, and turns
 * gamepad input into menu navigation. Each transition method computes a per-call step once, as one
 * thirtieth of the distance, when the screen sits exactly on an endpoint, then adds it every call
 * and snaps to the target when near enough. transitionDirectionForward decides which side the menu
 * leaves to and enters from, and the snaps keep positions exactly on endpoints so the next
 * transition's equality test matches. Input fires on button release by comparing against
 * previousState, which each call stores at its end.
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
using Microsoft.Xna.Framework.Net;

namespace MasterOfTheSevenTeas
{
    public class MainMenu : MenusScreen
    {
        //movement variables
        private Vector2 transitionStep = new Vector2();
        private float transitionRotationStep;
        /// <summary>
        /// Number of update calls a full slide or turn takes; the step is the distance divided by
        /// this, so 30 calls cover the span.
        /// </summary>
        private int transitionTime = 30;
       
        //CONSTRUCTOR

        public MainMenu(MenuManager managerIn)
            : base(managerIn)
        {
        }

        //METHODS

        public override void updateTransitionOn()
        {
            // The step is recomputed only at the start of a move, which relies on the earlier
            // snaps leaving position exactly equal to an endpoint. Example: resting at (400, 300)
            // and entering from (-200, 300) gives a step of (20, 0) per call.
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

            // Arrival is tested with a tolerance of the step's larger component on both axes, so
            // the snap below catches the overshoot left by float rounding, on a slide along either
            // axis alone too.
            if(HelperFunctions.checkVector2InBoundary(Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)),Math.Max(Math.Abs(transitionStep.X), Math.Abs(transitionStep.Y)),stillPosition,position) == true)
            {
                position = stillPosition;
                rotation = stillRotation;

                finishedTransitionOn = true;
                userActive = true;
            }
        }
       

        public override void updateTransitionOff()
        {
            // A new step is computed only while the screen is still exactly at rest, that is, on
            // the first call of the exit.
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
                    // Leaving forward flips the direction, so the next updateTransitionOn finds
                    // the menu at the off-finish endpoint and brings it back from that side.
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
                    // Leaving backward restores forward, so a later entry starts again from
                    // transitionOnStartPosition.
                    transitionDirectionForward = true;
                }
            }
        }

        public override void updateControlInput(GamePadState controllingGamePadIn)
        {
            // Acts on the call where A goes from pressed to released, so holding A triggers it
            // once. The label text picks the destination, so these strings must match menuText
            // entries exactly; any other label does nothing.
            if (controllingGamePadIn.Buttons.A == ButtonState.Released && previousState.Buttons.A == ButtonState.Pressed)
            {
                switch (menuText[selectedTextIndex])
                {
                    case "Multiplayer":
                        manager.transitionMenus(screenType, menuScreenType.multiPlayerGameSelectMenu, true);
                        break;
                    case "Singleplayer":
                        manager.transitionMenus(screenType, menuScreenType.singlePlayerMenu, true);
                        break;
                    case "Tutorial":
                        manager.transitionMenus(screenType, menuScreenType.tutorialChoicesMenu, true); 
                        break;
                    case "Credits":
                        manager.transitionMenus(screenType, menuScreenType.creditsMenu, true); 
                        break;
                    case "Exit":
                        manager.exitGame();
                        break;
                    default:
                        break;
                }
            }
            //dpad up press or joystick up
            if (controllingGamePadIn.DPad.Up == ButtonState.Released && previousState.DPad.Up == ButtonState.Pressed ||
                (controllingGamePadIn.ThumbSticks.Left.Y == 0 && previousState.ThumbSticks.Left.Y > 0))
            {
                // The thumbstick counts as a press when it returns to exactly zero after pointing
                // up, so a push moves the selection once, on release.
                selectedTextIndex--;
                if (selectedTextIndex < 0)
                {
                    // Wraps from the top entry to the last: with five entries, index 0 moving up
                    // becomes 4.
                    selectedTextIndex = menuText.Count - 1;
                }
            }
            if (controllingGamePadIn.DPad.Down == ButtonState.Released && previousState.DPad.Down == ButtonState.Pressed ||
                (controllingGamePadIn.ThumbSticks.Left.Y == 0 && previousState.ThumbSticks.Left.Y < 0))
            {
                selectedTextIndex++;
                if (selectedTextIndex > menuText.Count - 1)
                {
                    selectedTextIndex = 0;
                }
            }

            // Stored last so every comparison above sees the previous call's state.
            previousState = controllingGamePadIn;
        }
        
    }
}
