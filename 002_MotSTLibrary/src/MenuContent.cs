using Microsoft.Xna.Framework;
using System.Collections.Generic;


namespace MotSTLibrary
{
    //menu structure, based upon actual screens
    public enum menuScreenType {mainMenu, multiPlayerGameSelectMenu, singlePlayerMenu, settingsMenu, pauseMenu,
                                    gameEndMenu,multiPlayerConfirmMenu, multiPlayerPlayerSelectMenu, tutorialMenu, tutorialChoicesMenu,
                                    basicsTutorialMenu, weaponsTutorialMenu, gameModesTutorialMenu, creditsMenu,
                                    tutorialControlsMenu, pauseControlsMenu, victoryMenu, creditsMenu2}
    //menuscreen has 4 types. main, settings, game and pause menu.
    public struct menuContent
    {
        //transition on and off bools are for chcekcing if the menu has valid transtions available to play on intalisation and after exitting
        public bool hasTransitionOn, hasTransitionOff;
        public string backgroundTextureName;   //back ground texture to place behind the menu
        public List<string> menuText;         //list of the text to be placed on the menu screen
        /// <summary>
        /// This list is matched to menuText by index.
        /// </summary>
        public List<Vector2> menuTextPositions; //list of the same size as the menu text holding the position of each text
        public Color textSelectedColor;         //overall theme colour of the selected text to be referenced whilst text drawn
        public Color textColor;                 // other text colour
        public menuScreenType screenType;   //screen type stored for logic checks and iterating to the next screen
        /// <summary>
        /// addMenuContent never sets these fields or the extra texture lists, so they stay at zero
        /// or null unless they are assigned elsewhere.
        /// </summary>
        public Vector2 transitionOffFinishPosition, transitionOnStartPosition, stillPosition; //screen position vectors for specifi screens
        public float transitionOffFinishRotation, transitionOnStartRotation, stillRotation;  //screen rotation floats for easing into transitions
        public string fontName; //the name of the font object
        public List<string> extraTextures;
        public List<Vector2> extraTexturePositions;
    }
}
