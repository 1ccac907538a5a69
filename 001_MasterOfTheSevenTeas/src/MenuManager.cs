/*
 * Builds, updates and draws the game's list of menu screens, and relays menu choices to the main
 * game object. Construction reads the menu configuration and its fonts at once. loadMenuContent
 * then hands background textures, extra textures, sound effects and music to the Loader under the
 * identifier "MenuAssets". updateMenuManager polls each frame until the loader is idle and that
 * batch is present, files the assets by screen type and sets menuContentLoaded. Only after that do
 * frame updates run, giving one gamepad state to each user-active screen and dropping screens that
 * set destroy. createMenu builds screens from the configuration entry of their type and so must
 * not run before loading completes; the other public methods forward requests to the game object
 * and its managers.
 */
using System;
using System.Collections.Generic;


using Microsoft.Xna.Framework.Graphics;

using SkinnedModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    public class MenuManager
    {



        /*
         * FIELDS
         */

        #region Fields

        MenuData menuDataToLoad;
        /// <summary>
        /// A content manager of the menus' own, rooted at the directory given to the constructor.
        /// It loads the menu configuration and the fonts here, and is passed to the Loader for the
        /// rest of the menu assets.
        /// </summary>
        ContentManager menuContentManager;
        /// <summary>
        /// Shared sound manager. Menu sounds and music are registered into it by name once the menu
        /// batch is collected, and playMenuMusic plays through it.
        /// </summary>
        public SoundManager soundManager;
        /// <summary>
        /// False until updateMenuManager has filed the loaded menu assets. While it is false, that
        /// method only polls the loader, and screens get neither input nor updates. Nothing in this
        /// class sets it back to false.
        /// </summary>
        public bool menuContentLoaded;

        /// <summary>
        /// updateMenuManager checks this loader's threadActive flag before it reads its loadedItems
        /// list.
        /// </summary>
        private Loader loader;


        /// <summary>
        /// Background texture per screen type, filled when the menu batch is collected. createMenu
        /// reads every named type from here, so asking for a type with no configuration entry, or
        /// asking before loading finishes, raises KeyNotFoundException.
        /// </summary>
        private Dictionary<menuScreenType, Texture2D> menuTextures;
        /// <summary>
        /// Font per screen type, loaded in Initialise straight from the content manager, so fonts
        /// exist before any other menu asset does.
        /// </summary>
        private Dictionary<menuScreenType, SpriteFont> menuFonts;
        /// <summary>
        /// Extra textures per screen type, with one list per configuration entry. Only some screen
        /// types pass theirs on to the screen in createMenu.
        /// </summary>
        private Dictionary<menuScreenType, List<Texture2D>> menuExtraTextures;
        /// <summary>
        /// Positions for the extra textures, filed under the same screen-type key as the textures
        /// they go with. The lists are the configuration's own List objects, stored by reference.
        /// </summary>
        private Dictionary<menuScreenType, List<Vector2>> menuExtraTexturePositions;
        /// <summary>
        /// Name of the first configured music track. It is set when the menu batch is collected and
        /// stays null until then.
        /// </summary>
        private string standardMenuMusicName;

        /// <summary>
        /// Screens currently alive, in the order they were added. Update and draw both walk the
        /// list from front to back, so a screen added later is drawn after the earlier ones.
        /// </summary>
        private List<MenusScreen> activeMenuScreens;
        /// <summary>
        /// The pad whose state is read each frame and handed to the user-active screens. The field
        /// is public, so it can also be set without setControllingPlayer.
        /// </summary>
        public PlayerIndex controllingPlayer;

        /// <summary>
        /// The game object that every communicator method forwards to.
        /// </summary>
        private MotST gameClass;

        /// <summary>
        /// Game mode chosen in the menus. It starts as GAME_MODE_LAST_MAN and is replaced only by
        /// setGameMode.
        /// </summary>
        public GameModeEnum selectedGameMode;

        /// <summary>
        /// Count of screens in activeMenuScreens. It is kept by hand wherever a screen is added,
        /// removed or cleared, not read from the list.
        /// </summary>
        public int numberOfActiveMenus;


        /// <summary>
        /// Extra text lines and their positions, held as parallel lists so index k of one goes with
        /// index k of the other. setExternalMenuText fills them and clearExtraMenuText empties
        /// them, and useExtraMenuText says whether they are in use.
        /// </summary>
        public List<string> extraMenuText;
        public List<Vector2> extraMenuTextPositions;
        public bool useExtraMenuText;

        #endregion


        /*
         * CONSTRUCTORS
         */

        #region Constructors


        public MenuManager(Loader loaderIn, Effect effectIn, IServiceProvider services, string rootDirectory, SoundManager soundManagerIn, MotST gameClassIn)
        {
            // The menu configuration and all fonts load during construction, so that content must
            // exist under rootDirectory by then. Textures, sounds and music wait for
            // loadMenuContent.
            Initialise(loaderIn, effectIn, services, rootDirectory, soundManagerIn, gameClassIn);
        }

        #endregion


        /*
         * INITIALISERS
         */

        #region Initialisers


        private void Initialise(Loader loaderIn,Effect effectIn, IServiceProvider services, string rootDirectory, SoundManager soundManagerIn, MotST gameClassIn)
        {

            // A new ContentManager used only by the menus, so menu assets live in it rather than
            // in the game's main content manager.
            menuContentManager = new ContentManager(services, rootDirectory);
            // This configuration drives everything else. The order of menuContent fixes the order
            // of the asset lists built in loadMenuContent, and so the indices used when those
            // assets come back.
            menuDataToLoad = menuContentManager.Load<MenuData>("./Menus/MenuDataXML");

            loader = loaderIn;

            menuTextures = new Dictionary<menuScreenType, Texture2D>();
            menuFonts = new Dictionary<menuScreenType, SpriteFont>();
            for (int i = 0; i < menuDataToLoad.menuContent.Count; i++)
            {
                // Dictionary.Add throws ArgumentException when two configuration entries share a
                // screen type, so each type may appear only once. The texture dictionaries filled
                // later depend on the same rule.
                menuFonts.Add(menuDataToLoad.menuContent[i].screenType, menuContentManager.Load<SpriteFont>(menuDataToLoad.menuContent[i].fontName));
            }

            soundManager = soundManagerIn;


            activeMenuScreens = new List<MenusScreen>();

            gameClass = gameClassIn;


            selectedGameMode = GameModeEnum.GAME_MODE_LAST_MAN;

            // Created empty here so that later Add and Clear calls never meet null; they are
            // filled only by setExternalMenuText.
            extraMenuText = new List<string>();
            extraMenuTextPositions = new List<Vector2>();

            // Left empty here. Both dictionaries are filled together with menuTextures when the
            // menu batch is collected.
            menuExtraTextures = new Dictionary<menuScreenType, List<Texture2D>>();
            menuExtraTexturePositions = new Dictionary<menuScreenType, List<Vector2>>();

        }

        #endregion


        /*
         * LOADERS
         */

        #region Loaders


        public void loadMenuContent()
        {
            //menus have no normal maps
            List<List<string>> normalMapsToLoad = new List<List<string>>();

            //menus have no models
            List<string> modelsToLoad = new List<string>();

            // Sound and music names are copied in configuration order. That lets
            // loadedSoundEffects[j] and loadedSongs[j] be matched back to generalMenuSoundNames[j]
            // and menuMusicNames[j] when the batch is collected.
            List<string> soundEffectsToLoad = new List<string>();
            List<string> musicToLoad = new List<string>();

            // Each menu entry contributes a list with one element, its background texture name,
            // which is why the collection step reads loadedTextures[j][0]. With three entries, the
            // outer list holds three lists of one name each, in menuContent order.
            List<List<string>> textureNamesToLoad = new List<List<string>>();
            List<List<string>> extraTextureNamesToLoad = new List<List<string>>();
            for (int i = 0; i < menuDataToLoad.menuContent.Count; i++)
            {
                List<string> newTexture = new List<string>();
                newTexture.Add(menuDataToLoad.menuContent[i].backgroundTextureName);
                textureNamesToLoad.Add(newTexture);
            }

            for (int i = 0; i < menuDataToLoad.generalMenuSoundNames.Count; i++)
            {
                soundEffectsToLoad.Add(menuDataToLoad.generalMenuSoundNames[i]);
            }
            for (int i = 0; i < menuDataToLoad.menuMusicNames.Count; i++)
            {
                musicToLoad.Add(menuDataToLoad.menuMusicNames[i]);
            }

            for (int i = 0; i < menuDataToLoad.menuContent.Count; i++)
            {
                // The entry's own extraTextures list is added as it is, without copying. This
                // gives one inner list per entry, in the same order as the backgrounds.
                extraTextureNamesToLoad.Add(menuDataToLoad.menuContent[i].extraTextures);
            }


            // Queues the load under the identifier "MenuAssets", the same string updateMenuManager
            // looks for. Nothing from this batch can be used until the loader reports it is idle
            // and that item appears in loadedItems.
            loader.loadData(textureNamesToLoad, normalMapsToLoad, modelsToLoad, soundEffectsToLoad, musicToLoad, "MenuAssets", menuContentManager, extraTextureNamesToLoad);

        }

        #endregion



        /*
        * UPDATE & DRAW METHODS
        */

        #region Update And Draw Methods


        public void updateMenuManager()
        {

            // This method has two phases. Until the menu batch is collected, this branch only
            // polls the loader; from the next call after that, the else branch handles screen
            // input and updates.
            if (!menuContentLoaded)
            {
                // Nothing is read while threadActive is true; the check simply repeats on the next
                // frame.
                if (!loader.threadActive)
                {
                    for (int i = 0; i < loader.loadedItems.Count; i++)
                    {

                        // Only an item tagged "MenuAssets" whose counter equals 3 is collected.
                        // Other entries in loadedItems are left untouched.
                        if (loader.loadedItems[i].identifier == "MenuAssets" && loader.loadedItems[i].counter == 3)
                        {
                            // Sound j is registered under generalMenuSoundNames[j], which relies
                            // on the loader returning sounds in the order they were requested. The
                            // loop runs from the last index down to 0.
                            for (int j = loader.loadedItems[i].loadedSoundEffects.Count - 1; j > -1; j--)
                            {
                                soundManager.addSound(loader.loadedItems[i].loadedSoundEffects[j], menuDataToLoad.generalMenuSoundNames[j]);
                            }
                            for (int j = loader.loadedItems[i].loadedSongs.Count - 1; j > -1; j--)
                            {
                                // Songs are paired with menuMusicNames by index in the same way as
                                // the sounds.
                                soundManager.addMusic(loader.loadedItems[i].loadedSongs[j], menuDataToLoad.menuMusicNames[j]);
                            }
                            // Takes the first configured track as the standard menu music.
                            // menuMusicNames must not be empty, or this line throws
                            // ArgumentOutOfRangeException.
                            standardMenuMusicName = (menuDataToLoad.menuMusicNames[0]);

                            for (int j = loader.loadedItems[i].loadedTextures.Count - 1; j > -1; j--)
                            {
                                // loadedTextures[j] is the one-element list built for
                                // menuContent[j], so element 0 is that entry's background. For
                                // example, with entries mainMenu then pauseMenu,
                                // loadedTextures[1][0] is filed under pauseMenu.
                                menuTextures.Add(menuDataToLoad.menuContent[j].screenType, loader.loadedItems[i].loadedTextures[j][0]);
                            }
                            for (int j = loader.loadedItems[i].loadedExtraTextures.Count - 1; j > -1; j--)
                            {
                                // Textures and positions are filed under the same key. A screen
                                // given menuExtraTextures[t] in createMenu therefore also gets the
                                // positions configured for t.
                                menuExtraTextures.Add(menuDataToLoad.menuContent[j].screenType, loader.loadedItems[i].loadedExtraTextures[j]);
                                menuExtraTexturePositions.Add(menuDataToLoad.menuContent[j].screenType, menuDataToLoad.menuContent[j].extraTexturePositions);
                            }

                            // The flag is set on a local copy and written back at the same index.
                            // When the entries are value types, setting it on the copy alone would
                            // leave the list unchanged.
                            loadedData newData = loader.loadedItems[i];
                            newData.dataRetrieved = true;
                            loader.loadedItems[i] = newData;

                            // Once set, later calls go to the else branch, so this batch is
                            // collected only once.
                            menuContentLoaded = true;
                        }

                    }
                }
            }
            else
            {
                // The pad is read once per frame, and the same state goes to each user-active
                // screen, so two active screens see the same button presses.
                GamePadState currentState = GamePad.GetState(this.controllingPlayer);
                for (int i = 0; i < activeMenuScreens.Count; i++)
                {
                    // Only screens with userActive receive input. transitionMenus clears that flag
                    // on the leaving screen, so a screen moving away ignores the pad.
                    if (activeMenuScreens[i].userActive)
                    {
                        activeMenuScreens[i].updateControlInput(currentState);
                    }

                    // A destroyed screen is removed before it gets its update. It may already have
                    // received input above in the same pass.
                    if (activeMenuScreens[i].destroy)
                    {
                        activeMenuScreens.RemoveAt(i);
                        // Stepping i back keeps the next screen from being skipped. For example,
                        // with [A, B, C] and B destroyed at i = 1, RemoveAt leaves [A, C], i
                        // becomes 0, and the loop's increment lands on C at index 1.
                        i--;
                        // numberOfActiveMenus is kept in step with the list by hand.
                        numberOfActiveMenus--;
                    }
                    else
                    {
                        // Screens that are not user-active, such as ones transitioning off, are
                        // still updated here every frame.
                        activeMenuScreens[i].updateMenuScreen();
                    }

                  
                }
            }
        }


        /// <summary>
        /// Draws every active screen in list order with the caller's sprite batch, including
        /// screens that are mid-transition. This method does not call Begin or End on the batch.
        /// </summary>
        public void drawMenus(SpriteBatch spriteBatchIn)
        {
            for (int i = 0; i < activeMenuScreens.Count; i++)
            {
                activeMenuScreens[i].drawScreen(spriteBatchIn);
            }
        }


        #endregion


        /*
         * MENU MANAGEMENT METHODS
         */

        #region Menu Management Methods


        public void transitionMenus(menuScreenType menuLeaving, menuScreenType menuEntering, bool leavingForwardDirection)
        {
            // A screen of the entering type that is already in the list is reused. Returning to an
            // earlier menu then restarts its on transition instead of building a second copy.
            bool preExisting = false;
            for (int i = 0; i < activeMenuScreens.Count; i++)
            {
                // Each screen of the leaving type starts its off transition and stops taking
                // input, but stays in the list until it sets destroy. If the leaving and entering
                // types are the same, that screen gets both calls, with the on transition last.
                if (activeMenuScreens[i].screenType == menuLeaving)
                {
                    activeMenuScreens[i].startTransitionOff(leavingForwardDirection);
                    activeMenuScreens[i].userActive = false;
                }
                if (activeMenuScreens[i].screenType == menuEntering)
                {
                    activeMenuScreens[i].startTransitionOn();
                    preExisting = true;
                }
            }
            // A new screen is built only when none of the entering type exists. It is then
            // transitioned on, appended so it draws last, and counted.
            if (!preExisting)
            {
                MenusScreen newMenu = this.createMenu(menuEntering);
                newMenu.startTransitionOn();
                activeMenuScreens.Add(newMenu);
                numberOfActiveMenus++;
            }

        }

        public MenusScreen createMenu(menuScreenType createType)
        {

            MenusScreen newMenu;

            int selectedMenuIndex;
            // Linear search for the configuration entry of the requested type. If none matches,
            // the index ends equal to menuContent.Count, and each named case below fails on its
            // texture lookup; only the default case avoids that.
            for (selectedMenuIndex = 0; selectedMenuIndex < menuDataToLoad.menuContent.Count; selectedMenuIndex++)
            {
                if (menuDataToLoad.menuContent[selectedMenuIndex].screenType == createType)
                {
                    break;
                }
            }

            // Every named case fills setContent and setTransitionData from the same configuration
            // entry. The cases differ only in which screen class they build and whether they call
            // setExtraTextures.
            switch (createType)
            {
                case menuScreenType.mainMenu:
                    {
                        // The main menu gets background, text, font, colours and transition data,
                        // but no extra textures.
                        MainMenu menu = new MainMenu(this);
                        menu.setContent(
                            this.menuTextures[createType],
                            menuDataToLoad.menuContent[selectedMenuIndex].menuText,
                            menuDataToLoad.menuContent[selectedMenuIndex].menuTextPositions,
                            this.menuFonts[createType],
                            menuDataToLoad.menuContent[selectedMenuIndex].textColor,
                            menuDataToLoad.menuContent[selectedMenuIndex].textSelectedColor,
                            createType);
                        menu.setTransitionData(
                            menuDataToLoad.menuContent[selectedMenuIndex].hasTransitionOn,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOnStartPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOnStartRotation,
                            menuDataToLoad.menuContent[selectedMenuIndex].hasTransitionOff,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOffFinishPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOffFinishRotation,
                            menuDataToLoad.menuContent[selectedMenuIndex].stillPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].stillRotation);
                        newMenu = menu;
                        break;
                    }
                case menuScreenType.gameEndMenu:
                    {
                        GameEndMenu menu = new GameEndMenu(this);
                        menu.setContent(
                            this.menuTextures[createType],
                            menuDataToLoad.menuContent[selectedMenuIndex].menuText,
                            menuDataToLoad.menuContent[selectedMenuIndex].menuTextPositions,
                            this.menuFonts[createType],
                            menuDataToLoad.menuContent[selectedMenuIndex].textColor,
                            menuDataToLoad.menuContent[selectedMenuIndex].textSelectedColor,
                            createType);
                        menu.setTransitionData(
                            menuDataToLoad.menuContent[selectedMenuIndex].hasTransitionOn,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOnStartPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOnStartRotation,
                            menuDataToLoad.menuContent[selectedMenuIndex].hasTransitionOff,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOffFinishPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOffFinishRotation,
                            menuDataToLoad.menuContent[selectedMenuIndex].stillPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].stillRotation);
                        // Extra textures and their positions come from the dictionaries filled at
                        // load time. The key is written out, but it equals createType in this
                        // case.
                        menu.setExtraTextures(this.menuExtraTextures[menuScreenType.gameEndMenu], this.menuExtraTexturePositions[menuScreenType.gameEndMenu]);
                        newMenu = menu;
                        break;
                    }
                case menuScreenType.multiPlayerGameSelectMenu:
                    {
                        // The font key is written as the literal type, which here is the same as
                        // createType.
                        MultiplayerMenuGameSelect menu = new MultiplayerMenuGameSelect(this);
                        menu.setContent(
                            this.menuTextures[createType],
                            menuDataToLoad.menuContent[selectedMenuIndex].menuText,
                            menuDataToLoad.menuContent[selectedMenuIndex].menuTextPositions,
                            this.menuFonts[menuScreenType.multiPlayerGameSelectMenu],
                            menuDataToLoad.menuContent[selectedMenuIndex].textColor,
                            menuDataToLoad.menuContent[selectedMenuIndex].textSelectedColor,
                            createType);
                        menu.setTransitionData(
                            menuDataToLoad.menuContent[selectedMenuIndex].hasTransitionOn,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOnStartPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOnStartRotation,
                            menuDataToLoad.menuContent[selectedMenuIndex].hasTransitionOff,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOffFinishPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOffFinishRotation,
                            menuDataToLoad.menuContent[selectedMenuIndex].stillPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].stillRotation);
                        // The game-select screen receives extra textures; the player-select screen
                        // built next does not.
                        menu.setExtraTextures(this.menuExtraTextures[menuScreenType.multiPlayerGameSelectMenu], this.menuExtraTexturePositions[menuScreenType.multiPlayerGameSelectMenu]);
                        newMenu = menu;
                        break;
                    }
                case menuScreenType.multiPlayerPlayerSelectMenu:
                    {
                        // Built with content and transition data only; setExtraTextures is not
                        // called for this screen.
                        MultiplayerMenuPlayerSelect menu = new MultiplayerMenuPlayerSelect(this);
                        menu.setContent(
                            this.menuTextures[createType],
                            menuDataToLoad.menuContent[selectedMenuIndex].menuText,
                            menuDataToLoad.menuContent[selectedMenuIndex].menuTextPositions,
                            this.menuFonts[menuScreenType.multiPlayerPlayerSelectMenu],
                            menuDataToLoad.menuContent[selectedMenuIndex].textColor,
                            menuDataToLoad.menuContent[selectedMenuIndex].textSelectedColor,
                            createType);
                        menu.setTransitionData(
                            menuDataToLoad.menuContent[selectedMenuIndex].hasTransitionOn,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOnStartPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOnStartRotation,
                            menuDataToLoad.menuContent[selectedMenuIndex].hasTransitionOff,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOffFinishPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOffFinishRotation,
                            menuDataToLoad.menuContent[selectedMenuIndex].stillPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].stillRotation);

                        newMenu = menu;
                        break;
                    }
                case menuScreenType.pauseMenu:
                    {
                        // The pause menu is built like the main menu, with no extra textures.
                        GamePauseMenu menu = new GamePauseMenu(this);
                        menu.setContent(
                            this.menuTextures[createType],
                            menuDataToLoad.menuContent[selectedMenuIndex].menuText,
                            menuDataToLoad.menuContent[selectedMenuIndex].menuTextPositions,
                            this.menuFonts[createType],
                            menuDataToLoad.menuContent[selectedMenuIndex].textColor,
                            menuDataToLoad.menuContent[selectedMenuIndex].textSelectedColor,
                            createType);
                        menu.setTransitionData(
                            menuDataToLoad.menuContent[selectedMenuIndex].hasTransitionOn,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOnStartPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOnStartRotation,
                            menuDataToLoad.menuContent[selectedMenuIndex].hasTransitionOff,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOffFinishPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOffFinishRotation,
                            menuDataToLoad.menuContent[selectedMenuIndex].stillPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].stillRotation);
                        newMenu = menu;
                        break;
                    }
                case menuScreenType.singlePlayerMenu:
                    {
                        SinglePlayerDifficultyMenu menu = new SinglePlayerDifficultyMenu(this);
                        menu.setContent(
                            this.menuTextures[createType],
                            menuDataToLoad.menuContent[selectedMenuIndex].menuText,
                            menuDataToLoad.menuContent[selectedMenuIndex].menuTextPositions,
                            this.menuFonts[createType],
                            menuDataToLoad.menuContent[selectedMenuIndex].textColor,
                            menuDataToLoad.menuContent[selectedMenuIndex].textSelectedColor,
                            createType);
                        menu.setTransitionData(
                            menuDataToLoad.menuContent[selectedMenuIndex].hasTransitionOn,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOnStartPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOnStartRotation,
                            menuDataToLoad.menuContent[selectedMenuIndex].hasTransitionOff,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOffFinishPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOffFinishRotation,
                            menuDataToLoad.menuContent[selectedMenuIndex].stillPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].stillRotation);
                        // Adds the extra textures and positions configured for singlePlayerMenu.
                        menu.setExtraTextures(this.menuExtraTextures[menuScreenType.singlePlayerMenu], this.menuExtraTexturePositions[menuScreenType.singlePlayerMenu]);
                        newMenu = menu;
                        break;
                    }
                 case menuScreenType.tutorialChoicesMenu:
                    {
                        // The tutorial choices screen gets no extra textures.
                        TutorialChoicesMenu menu = new TutorialChoicesMenu(this);
                        menu.setContent(
                            this.menuTextures[createType],
                            menuDataToLoad.menuContent[selectedMenuIndex].menuText,
                            menuDataToLoad.menuContent[selectedMenuIndex].menuTextPositions,
                            this.menuFonts[createType],
                            menuDataToLoad.menuContent[selectedMenuIndex].textColor,
                            menuDataToLoad.menuContent[selectedMenuIndex].textSelectedColor,
                            createType);
                        menu.setTransitionData(
                            menuDataToLoad.menuContent[selectedMenuIndex].hasTransitionOn,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOnStartPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOnStartRotation,
                            menuDataToLoad.menuContent[selectedMenuIndex].hasTransitionOff,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOffFinishPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOffFinishRotation,
                            menuDataToLoad.menuContent[selectedMenuIndex].stillPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].stillRotation);
                        newMenu = menu;
                        break;
                    }
                 case menuScreenType.basicsTutorialMenu:
                    {
                        BasicsTutorialMenu menu = new BasicsTutorialMenu(this);
                        menu.setContent(
                            this.menuTextures[createType],
                            menuDataToLoad.menuContent[selectedMenuIndex].menuText,
                            menuDataToLoad.menuContent[selectedMenuIndex].menuTextPositions,
                            this.menuFonts[createType],
                            menuDataToLoad.menuContent[selectedMenuIndex].textColor,
                            menuDataToLoad.menuContent[selectedMenuIndex].textSelectedColor,
                            createType);
                        menu.setTransitionData(
                            menuDataToLoad.menuContent[selectedMenuIndex].hasTransitionOn,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOnStartPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOnStartRotation,
                            menuDataToLoad.menuContent[selectedMenuIndex].hasTransitionOff,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOffFinishPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOffFinishRotation,
                            menuDataToLoad.menuContent[selectedMenuIndex].stillPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].stillRotation);
                        // Each tutorial page built here and in the next two cases is handed the
                        // extra textures configured under its own type.
                        menu.setExtraTextures(this.menuExtraTextures[menuScreenType.basicsTutorialMenu], this.menuExtraTexturePositions[menuScreenType.basicsTutorialMenu]);
                        newMenu = menu;
                        break;
                    }
                case menuScreenType.weaponsTutorialMenu:
                    {
                        WeaponsTutorialMenu menu = new WeaponsTutorialMenu(this);
                        menu.setContent(
                            this.menuTextures[createType],
                            menuDataToLoad.menuContent[selectedMenuIndex].menuText,
                            menuDataToLoad.menuContent[selectedMenuIndex].menuTextPositions,
                            this.menuFonts[createType],
                            menuDataToLoad.menuContent[selectedMenuIndex].textColor,
                            menuDataToLoad.menuContent[selectedMenuIndex].textSelectedColor,
                            createType);
                        menu.setTransitionData(
                            menuDataToLoad.menuContent[selectedMenuIndex].hasTransitionOn,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOnStartPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOnStartRotation,
                            menuDataToLoad.menuContent[selectedMenuIndex].hasTransitionOff,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOffFinishPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOffFinishRotation,
                            menuDataToLoad.menuContent[selectedMenuIndex].stillPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].stillRotation);
                        menu.setExtraTextures(this.menuExtraTextures[menuScreenType.weaponsTutorialMenu], this.menuExtraTexturePositions[menuScreenType.weaponsTutorialMenu]);
                        newMenu = menu;
                        break;
                    }
                case menuScreenType.gameModesTutorialMenu:
                    {
                        GameModesTutorialMenu menu = new GameModesTutorialMenu(this);
                        menu.setContent(
                            this.menuTextures[createType],
                            menuDataToLoad.menuContent[selectedMenuIndex].menuText,
                            menuDataToLoad.menuContent[selectedMenuIndex].menuTextPositions,
                            this.menuFonts[createType],
                            menuDataToLoad.menuContent[selectedMenuIndex].textColor,
                            menuDataToLoad.menuContent[selectedMenuIndex].textSelectedColor,
                            createType);
                        menu.setTransitionData(
                            menuDataToLoad.menuContent[selectedMenuIndex].hasTransitionOn,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOnStartPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOnStartRotation,
                            menuDataToLoad.menuContent[selectedMenuIndex].hasTransitionOff,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOffFinishPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOffFinishRotation,
                            menuDataToLoad.menuContent[selectedMenuIndex].stillPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].stillRotation);
                        menu.setExtraTextures(this.menuExtraTextures[menuScreenType.gameModesTutorialMenu], this.menuExtraTexturePositions[menuScreenType.gameModesTutorialMenu]);
                        newMenu = menu;
                        break;
                    }
                 case menuScreenType.creditsMenu:
                    {
                        // Neither credits screen receives extra textures.
                        CreditsMenu menu = new CreditsMenu(this);
                        menu.setContent(
                            this.menuTextures[createType],
                            menuDataToLoad.menuContent[selectedMenuIndex].menuText,
                            menuDataToLoad.menuContent[selectedMenuIndex].menuTextPositions,
                            this.menuFonts[createType],
                            menuDataToLoad.menuContent[selectedMenuIndex].textColor,
                            menuDataToLoad.menuContent[selectedMenuIndex].textSelectedColor,
                            createType);
                        menu.setTransitionData(
                            menuDataToLoad.menuContent[selectedMenuIndex].hasTransitionOn,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOnStartPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOnStartRotation,
                            menuDataToLoad.menuContent[selectedMenuIndex].hasTransitionOff,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOffFinishPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOffFinishRotation,
                            menuDataToLoad.menuContent[selectedMenuIndex].stillPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].stillRotation);
                        newMenu = menu;
                        break;
                    }
                 case  menuScreenType.creditsMenu2:
                    {
                        CreditsMenu2 menu = new CreditsMenu2(this);
                        menu.setContent(
                            this.menuTextures[createType],
                            menuDataToLoad.menuContent[selectedMenuIndex].menuText,
                            menuDataToLoad.menuContent[selectedMenuIndex].menuTextPositions,
                            this.menuFonts[createType],
                            menuDataToLoad.menuContent[selectedMenuIndex].textColor,
                            menuDataToLoad.menuContent[selectedMenuIndex].textSelectedColor,
                            createType);
                        menu.setTransitionData(
                            menuDataToLoad.menuContent[selectedMenuIndex].hasTransitionOn,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOnStartPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOnStartRotation,
                            menuDataToLoad.menuContent[selectedMenuIndex].hasTransitionOff,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOffFinishPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOffFinishRotation,
                            menuDataToLoad.menuContent[selectedMenuIndex].stillPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].stillRotation);
                        newMenu = menu;
                        break;
                    }
                 case menuScreenType.tutorialControlsMenu:
                    {
                        TutorialControlsMenu menu = new TutorialControlsMenu(this);
                        menu.setContent(
                            this.menuTextures[createType],
                            menuDataToLoad.menuContent[selectedMenuIndex].menuText,
                            menuDataToLoad.menuContent[selectedMenuIndex].menuTextPositions,
                            this.menuFonts[createType],
                            menuDataToLoad.menuContent[selectedMenuIndex].textColor,
                            menuDataToLoad.menuContent[selectedMenuIndex].textSelectedColor,
                            createType);
                        menu.setTransitionData(
                            menuDataToLoad.menuContent[selectedMenuIndex].hasTransitionOn,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOnStartPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOnStartRotation,
                            menuDataToLoad.menuContent[selectedMenuIndex].hasTransitionOff,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOffFinishPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOffFinishRotation,
                            menuDataToLoad.menuContent[selectedMenuIndex].stillPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].stillRotation);
                        // Both controls screens, the tutorial one here and the pause one below,
                        // receive their configured extra textures.
                        menu.setExtraTextures(this.menuExtraTextures[menuScreenType.tutorialControlsMenu], this.menuExtraTexturePositions[menuScreenType.tutorialControlsMenu]);
                        newMenu = menu;
                        break;
                    }
                 case menuScreenType.pauseControlsMenu:
                    {
                        PauseControlsMenu menu = new PauseControlsMenu(this);
                        menu.setContent(
                            this.menuTextures[createType],
                            menuDataToLoad.menuContent[selectedMenuIndex].menuText,
                            menuDataToLoad.menuContent[selectedMenuIndex].menuTextPositions,
                            this.menuFonts[createType],
                            menuDataToLoad.menuContent[selectedMenuIndex].textColor,
                            menuDataToLoad.menuContent[selectedMenuIndex].textSelectedColor,
                            createType);
                        menu.setTransitionData(
                            menuDataToLoad.menuContent[selectedMenuIndex].hasTransitionOn,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOnStartPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOnStartRotation,
                            menuDataToLoad.menuContent[selectedMenuIndex].hasTransitionOff,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOffFinishPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOffFinishRotation,
                            menuDataToLoad.menuContent[selectedMenuIndex].stillPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].stillRotation);
                        menu.setExtraTextures(this.menuExtraTextures[menuScreenType.pauseControlsMenu], this.menuExtraTexturePositions[menuScreenType.pauseControlsMenu]);
                        newMenu = menu;
                        break;
                    }
                  case menuScreenType.victoryMenu:
                    {
                        // The victory screen is built with content and transition data only.
                        VictoryMenu menu = new VictoryMenu(this);
                        menu.setContent(
                            this.menuTextures[createType],
                            menuDataToLoad.menuContent[selectedMenuIndex].menuText,
                            menuDataToLoad.menuContent[selectedMenuIndex].menuTextPositions,
                            this.menuFonts[createType],
                            menuDataToLoad.menuContent[selectedMenuIndex].textColor,
                            menuDataToLoad.menuContent[selectedMenuIndex].textSelectedColor,
                            createType);
                        menu.setTransitionData(
                            menuDataToLoad.menuContent[selectedMenuIndex].hasTransitionOn,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOnStartPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOnStartRotation,
                            menuDataToLoad.menuContent[selectedMenuIndex].hasTransitionOff,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOffFinishPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].transitionOffFinishRotation,
                            menuDataToLoad.menuContent[selectedMenuIndex].stillPosition,
                            menuDataToLoad.menuContent[selectedMenuIndex].stillRotation);
                        newMenu = menu;
                        break;
                    }
                default:
                    {
                        // Any other type gets a bare MenusScreen with no content or transition
                        // data set. No configuration lookup happens on this path, so a missing
                        // entry does not throw here.
                        newMenu = new MenusScreen(this);
                        break;
                    }
            }

            // The screen is returned without being started and without being added to
            // activeMenuScreens. Callers add it and adjust numberOfActiveMenus themselves.
            return newMenu;
        }

        #endregion


        /*
         * COMMUNICATORS
         */

        #region Communicators


        public void exitGame()
        {
            gameClass.exitGame();
        }


        //with target for Single Player only
        public void gameStart(int target)
        {
            // The scene ID comes from the game mode manager and is normally set earlier through
            // setGameMode. When it is empty, the fixed scene ID "English" is loaded instead.
            string requestedScene = gameClass.gameModeManager.getGameModeSceneID();
            if (requestedScene == "")
            {
                requestedScene = "English";
            }
            gameClass.loadGameContent(requestedScene);
        }


        public void setGameMode(GameModeEnum gameModeIn, string sceneIDIn)
        {
            // Stores the choice here, then passes its integer value to the mode manager along with
            // the game's main content manager. The ship, pickup, weapon and collision managers are
            // handed over after changeMode, and the scene ID is set last.
            selectedGameMode = gameModeIn;
            gameClass.gameModeManager.changeMode((int)selectedGameMode, gameClass.Content);
            gameClass.gameModeManager.setManagers(gameClass.shipManager, gameClass.pickupManager, gameClass.weaponCache, gameClass.collisionManager);
            gameClass.gameModeManager.setGameModeSceneID(sceneIDIn);
        }


        //with target for Single Player only
        public void setGameMode(GameModeEnum gameModeIn, string sceneIDIn, int target)
        {
            // Same steps as the two-argument overload, with the target given to the mode manager
            // at the end.
            selectedGameMode = gameModeIn;
            gameClass.gameModeManager.changeMode((int)selectedGameMode, gameClass.Content);
            gameClass.gameModeManager.setManagers(gameClass.shipManager, gameClass.pickupManager, gameClass.weaponCache, gameClass.collisionManager);
            gameClass.gameModeManager.setGameModeSceneID(sceneIDIn);
            gameClass.gameModeManager.setTarget(target);
        }

        //for single player only
        public void setGameModeTarget(int target)
        {
            // Changes only the target; the mode and scene stay as they were.
            gameClass.gameModeManager.setTarget(target);
        }


        public void createMainMenu()
        {
            // Unlike transitionMenus, this does not call startTransitionOn or look for an existing
            // main menu. Calling it twice leaves two main menus, so killActiveMenus is the way to
            // empty the list first.
            MenusScreen newMenu = this.createMenu(menuScreenType.mainMenu);
            activeMenuScreens.Add(newMenu);
            numberOfActiveMenus++;
        }


        public void setControllingPlayer(PlayerIndex controllingPlayerIn)
        {
            controllingPlayer = controllingPlayerIn;
        }


        public void killActiveMenus()
        {
            //kill all menus when returning to main menu as a safety measure
            activeMenuScreens.Clear();
            // Clearing the list and zeroing the counter together keeps numberOfActiveMenus in step
            // with the list. Screens are dropped at once, without their off transitions.
            numberOfActiveMenus = 0;
        }


        public void setPlayersInGameMode(Dictionary<PlayerIndex, bool> players)
        {
            gameClass.gameModeManager.setGameModeActivePlayers(players);
        }


        public bool checkReadyToLoad()
        {
            // The mode manager gives the answer; this class keeps no state of its own for it.
            return gameClass.gameModeManager.checkGameReadyToBeginLoading();
        }


        public void resumeGameMode(bool withReset)
        {
            // With withReset, the mode manager resets the game before play resumes. Without it,
            // only the game's play state is set.
            if (withReset)
            {
                gameClass.gameModeManager.resetGame();
            }
            gameClass.setPlayState();
        }

        public void transitionMenuOnFromPlayState(menuScreenType menuEntering)
        {

            // Uses the same reuse-or-create logic as transitionMenus, but with no screen sent off.
            // Afterwards, player vibrations are stopped and the game is switched to its menu
            // state.
            bool preExisting = false;
            for (int i = 0; i < activeMenuScreens.Count; i++)
            {
                if (activeMenuScreens[i].screenType == menuEntering)
                {
                    activeMenuScreens[i].startTransitionOn();
                    preExisting = true;
                }
            }
            if (!preExisting)
            {
                MenusScreen newMenu = this.createMenu(menuEntering);
                newMenu.startTransitionOn();
                activeMenuScreens.Add(newMenu);
                numberOfActiveMenus++;
            }

            gameClass.shipManager.stopAllPlayerVibrations();
            gameClass.setMenuState();
        }


        public void clearShips()
        {
            // Players are cleared before ships.
            gameClass.shipManager.clearPlayers();
            gameClass.shipManager.clearShips();
        }

        public void setExternalMenuText(List<string> textIn, List<Vector2> positionsIn)
        {

            // Appends rather than replaces. Two calls with three lines each leave six lines unless
            // clearExtraMenuText runs between them. positionsIn needs at least as many entries as
            // textIn; otherwise indexing it throws ArgumentOutOfRangeException after some lines
            // have already been added.
            useExtraMenuText = true;
            for (int i = 0; i < textIn.Count; i++)
            {
                extraMenuText.Add(textIn[i]);
                extraMenuTextPositions.Add(positionsIn[i]);
            }
        }

        public void clearExtraMenuText()
        {
            // Turns the extra text off and empties both lists together, so they stay the same
            // length.
            useExtraMenuText = false;
            extraMenuText.Clear();
            extraMenuTextPositions.Clear();
        }


        public void resetScene()
        {
            gameClass.currentScene.resetHazards();
        }

        public void playMenuMusic()
        {
            // Plays the first configured music track. Before the menu batch is collected, the name
            // is still null.
            soundManager.playMusic(standardMenuMusicName);
        }

        public void startGameCountdown()
        {
            gameClass.gameModeManager.startGameCountdown();
        }


        public void onExitGameMode()
        {
            gameClass.gameModeManager.onExitGameMode();
        }


        public void changeGameScene(string sceneID)
        {
            // The false argument is passed through unchanged to the game's changeScene.
            gameClass.changeScene(sceneID, false);
        }

        public void stopGameMode()
        {
            gameClass.gameModeManager.stopGameMode();
        }

        public void clearEffects()
        {
            gameClass.effectsManager.clearMovingAnimatedPointSprites();
        }

        public void sendGameEvent(string eventID)
        {
            gameClass.gameModeManager.onGameEvent(eventID);
        }

        public void clearSurface()
        {
            gameClass.clearSurfaceManagerSurface();
        }

        public void unPauseGame()
        {
            // Resumes only the collision manager; the game's state is not changed here.
            gameClass.collisionManager.unPauseCollisionManager();
        }


        public void resetMenu(menuScreenType menuScreen)
        {
            // For each active screen of the given type, reapplies the transition data from its
            // configuration entry. It then marks the on transition as finished and sets the
            // direction flag to true, leaving the screen in its fully arrived state.
            for (int i = 0; i < activeMenuScreens.Count; i++)
            {
                if (activeMenuScreens[i].screenType == menuScreen)
                {
                    for (int j = 0; j < menuDataToLoad.menuContent.Count; j++)
                    {
                        // The inner search does not stop at the first match, so duplicate entries
                        // would each be applied and the last would win. Initialise already rejects
                        // duplicate screen types through Dictionary.Add.
                        if (menuDataToLoad.menuContent[j].screenType == menuScreen)
                        {
                            activeMenuScreens[i].setTransitionData(
                                menuDataToLoad.menuContent[j].hasTransitionOn,
                                menuDataToLoad.menuContent[j].transitionOnStartPosition,
                                menuDataToLoad.menuContent[j].transitionOnStartRotation,
                                menuDataToLoad.menuContent[j].hasTransitionOff,
                                menuDataToLoad.menuContent[j].transitionOffFinishPosition,
                                menuDataToLoad.menuContent[j].transitionOffFinishRotation,
                                menuDataToLoad.menuContent[j].stillPosition,
                                menuDataToLoad.menuContent[j].stillRotation);
                            activeMenuScreens[i].finishedTransitionOn = true;
                            activeMenuScreens[i].setTransitionDirection(true);
                        }
                    }
                }
            }
        }

        #endregion



    }
}
