using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace MotSTLibrary
{

    //menu class and struct for containing data required by the stand alone application to place data in the opengl window
     
    public class MenuData
    {

        // list of menu struct types
        public List<menuContent> menuContent;
        public List<string> generalMenuSoundNames;
        public List<string> menuMusicNames;

        // private constructor
        private MenuData()
        {
            
        }

        // constructor with memory intialisation
        public MenuData(bool createWritable)
        {
            // The flag is never read; it only separates this constructor from the private empty
            // one.
            Initialize();
        }

        // memory initilisation of in memory containers that are loaded to the standalone and shared with game data application.
        public void Initialize()
        {
            // Calling Initialize again replaces all three lists with empty ones and drops any
            // content already added.
            this.menuContent = new List<menuContent>();
            generalMenuSoundNames = new List<string>();
            menuMusicNames = new List<string>();
        }

        // method to add the menu context for each inidvidual menu screen
        public void addMenuContent (bool hasTransitionOnIn, bool hasTransitionOffIn, string backgroundTextureNameIn, 
            List <string> menuTextIn, List <Vector2> menuTextPositionsIn, Color textSelectedColorIn, Color textColorIn,
            menuScreenType screenTypeIn, string fontNameIn) 
        {
            // menuContent is a struct, so the copy is filled in completely before Add; changing
            // tempMenuContent afterwards would not change the stored entry.
            menuContent tempMenuContent = new menuContent();
            tempMenuContent.hasTransitionOn = hasTransitionOnIn;
            tempMenuContent.hasTransitionOff = hasTransitionOffIn;
            tempMenuContent.backgroundTextureName = backgroundTextureNameIn;
            // menuText and menuTextPositions are stored by reference and should be the same
            // length, since each position belongs to the text at the same index.
            tempMenuContent.menuText = menuTextIn;
            tempMenuContent.menuTextPositions = menuTextPositionsIn;
            tempMenuContent.textSelectedColor = textSelectedColorIn;
            tempMenuContent.textColor = textColorIn;
            tempMenuContent.screenType = screenTypeIn;
            tempMenuContent.fontName = fontNameIn;

            // The transition positions, rotations and extra textures are not set here, so they
            // keep their default zero or null values.
            this.menuContent.Add(tempMenuContent);
        }

        // method to add the sounds from the sound manager in the application.
        public void addGeneralSound(string soundNameIn)
        {
            generalMenuSoundNames.Add(soundNameIn);
        }

        // add music from the sound manager in tyhe application.
        public void addMusic(string musicNameIn)
        {
            menuMusicNames.Add(musicNameIn);
        }
    }

}
