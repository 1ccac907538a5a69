/*
 * Holds one menu screen's background, menu entries, text colours, current selection and transition
 * settings, and draws them. setContent loads what to show and resets the selection.
 * setTransitionData places the screen either at its transition start point or straight at its
 * still point. updateMenuScreen calls the virtual transition hooks only while a transition is
 * enabled and not yet finished. The base hooks do nothing, so a transition only moves or ends
 * through an override. startTransitionOn and startTransitionOff reopen a transition and clear
 * userActive.
 */
using System.Collections.Generic;
using System.Linq;
using MotSTLibrary;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace MasterOfTheSevenTeas
{
    public class MenusScreen
    {

        /// <summary>
        /// The finished flags start true, so a screen that never had transitions set up never
        /// reaches the hooks in updateMenuScreen.
        /// </summary>
        public bool hasTransitionOn = false;
        public bool finishedTransitionOn = true;
        public bool hasTransitionOff = false;
        public bool finishedTransitionOff = true;
        /// <summary>
        /// Cleared by both startTransition methods; nothing in this class sets it back to true.
        /// </summary>
        public bool userActive = false;

        /// <summary>
        /// These endpoints, with the still pose below, are the poses the current position and
        /// rotation move between during transitions.
        /// </summary>
        protected Vector2 transitionOffFinishPosition;
        protected Vector2 transitionOnStartPosition;
        protected Vector2 stillPosition;

        protected float transitionOffFinishRotation;
        protected float transitionOnStartRotation;
        protected float stillRotation;

        protected Texture2D background;
        
        /// <summary>
        /// Paired by index with menuTextPositions: drawScreen reads both lists with the same
        /// counter, so there must be at least one position per entry.
        /// </summary>
        public List<string> menuText;
        protected List<Vector2> menuTextPositions;

        protected List<Texture2D> extraTextures;
        protected List<string> extraTextureIdentifiers;
        protected List<Vector2> extraTexturePositions;

        /// <summary>
        /// Current draw origin of the whole screen; menu text positions are offsets added to it.
        /// </summary>
        protected Vector2 position;
        protected float rotation;

        protected SpriteFont font;
        /// <summary>
        /// Index of the entry drawn in selectedTextColor; every other entry uses textColor.
        /// </summary>
        protected int selectedTextIndex = 0;
        protected Color textColor;
        protected Color selectedTextColor;

        protected GamePadState previousState;

        public menuScreenType screenType;

        /// <summary>
        /// Defaults to forward; set by startTransitionOff or setTransitionDirection for the
        /// transition hooks to read.
        /// </summary>
        protected bool transitionDirectionForward = true;

        public bool destroy = false;

        public MenuManager manager;

        public MenusScreen(MenuManager managerIn) {
            manager = managerIn;
        }

        public virtual void setContent(Texture2D backgroundTextureIn, List<string> menuTextIn, List<Vector2> menuTextPositionsIn, SpriteFont fontIn, Color textColorIn, Color selectedTextColorIn, menuScreenType menuScreenTypeIn)
        {
            //Initialises general data
            background = backgroundTextureIn;
            menuText = menuTextIn;
            menuTextPositions = menuTextPositionsIn;
            font = fontIn;
            textColor = textColorIn;
            selectedTextColor = selectedTextColorIn;
            // Resetting to the first entry stops a selection from earlier content carrying over to
            // the new list.
            selectedTextIndex = 0;
            screenType = menuScreenTypeIn;
        }

        public virtual void setTransitionData(bool hasTransitionOnI,Vector2 transitionOnStartPositionI,float transitionOnStartRotationI,bool hasTransitionOffI,Vector2 transitionOffEndPositionI, float transitionOffEndRotationI,Vector2 stillPositionIn, float stillRotationIn)
        {
            //Sets various switches and data points that will be used to transition the menu on and off
            hasTransitionOn = hasTransitionOnI;
            hasTransitionOff = hasTransitionOffI;

            transitionOnStartPosition = transitionOnStartPositionI;
            transitionOffFinishPosition = transitionOffEndPositionI;
            stillPosition = stillPositionIn;

            transitionOnStartRotation = transitionOnStartRotationI;
            transitionOffFinishRotation = transitionOffEndRotationI;
            stillRotation = stillRotationIn;

            //If transition on, set the position to start position and apply transition update
            //i.e. screen transitions onto the screen from the start position
            //alternatively set menuScreenPosition to the stillPosition i.e. no transition
            if (hasTransitionOn == true)
            {
                // Starting at the transition's start pose and clearing finishedTransitionOn makes
                // the next updateMenuScreen call run updateTransitionOn.
                position = transitionOnStartPosition;
                rotation = transitionOnStartRotation;

                finishedTransitionOn = false;
            }
            else
            {
                // With no transition-on, the screen appears at once in its still pose, and
                // finishedTransitionOn keeps its current value.
                position = stillPosition;
                rotation = stillRotation;
            }
        }

        public virtual void updateTransitionOn() {

        }

        public virtual void updateTransitionOff() {

        }

        public virtual void updateControlInput(GamePadState controllingGamePadIn)
        {

        }

        /// <summary>
        /// The two checks are independent: if both transitions are enabled and unfinished, both
        /// hooks run in one call, on before off.
        /// </summary>
        public void updateMenuScreen()
        {
            //Update transisition methods if screen transition enabled

            if (hasTransitionOn == true && finishedTransitionOn == false)
            {
                updateTransitionOn();
            }

            if (hasTransitionOff == true && finishedTransitionOff == false)
            {
                updateTransitionOff();
            }
        }
        
        public virtual void drawScreen(SpriteBatch spritebatchIn)
        {

            //Draw background
            spritebatchIn.Draw(background, position, null, Color.White, rotation, new Vector2(0, 0), 1.0f, SpriteEffects.None, 0.0f);
            
            //Draw menu text
            for (int count = 0; count < menuText.Count; count++)
            {
                Color colour;
                // Example: with three entries and selectedTextIndex 1, entry 1 gets
                // selectedTextColor and entries 0 and 2 get textColor.
                if (count == this.selectedTextIndex) { colour = this.selectedTextColor; }
                else { colour = textColor; }

                // Text offsets are added to position but not rotated, so a rotated screen turns
                // its background while the text stays upright.
                spritebatchIn.DrawString(font, menuText[count], position + menuTextPositions[count], colour);

            }
        }

        public virtual void startTransitionOn()
        {
            // Only the flags change; position is not moved back to transitionOnStartPosition here.
            finishedTransitionOn = false;
            userActive = false;
        }

        public virtual void startTransitionOff(bool transitionDirection)
        {
            finishedTransitionOff = false;
            userActive = false;

            transitionDirectionForward = transitionDirection;
        }
        
        /// <summary>
        /// Some menus may use extra textures, each menu type will decide how to use them.
        /// </summary>
        /// <param name="extraTexturesIn"></param>
        /// <param name="extraTexturePositionsIn"></param>
        public virtual void setExtraTextures(List<Texture2D> extraTexturesIn,List<Vector2> extraTexturePositionsIn)
        {
            extraTextures = extraTexturesIn;
            extraTexturePositions = extraTexturePositionsIn;
        }

        /// <summary>
        /// Set the position of the menu screen (mostly used for overlay and backgrounds)
        /// </summary>
        public void setPosition(Vector2 positionIn) {
            // Moves only the current draw origin; the still and transition poses are left
            // unchanged.
            position = positionIn;
        }

        public void setTransitionDirection(bool transitionDirectionForwardIn)
        {
            transitionDirectionForward = transitionDirectionForwardIn;
        }
    }
}
