/*
 * Loads the HUD's textures and font and keeps one on-screen HUD per player. The constructor reads
 * an XML description of the assets. loadHUDContent then queues the textures with a background
 * Loader under the identifier "HUDAssets". updateHUDManager polls the loader until that batch is
 * ready, sorts the textures into dictionaries, and only then starts updating HUDs. addPlayerHUD
 * reads those dictionaries, so HUDs can only be created after contentLoaded becomes true. Most
 * other public methods forward to a player's HUD and quietly do nothing for a player that has
 * none.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    public class HUDManager
    {
        /// <summary>
        /// Asset names read from HUD/HUDContentXML; every later texture and font path comes from
        /// here.
        /// </summary>
        public HUDData hudData;
        /// <summary>
        /// This manager owns its own ContentManager, so HUD assets load separately from other
        /// content.
        /// </summary>
        public ContentManager content;
        public Loader loader;
        public Effect effect;
        public Dictionary<PlayerIndex, Texture2D> teabagTextures;
        public Dictionary<HUDBonus, Texture2D> hudBonusTextures;
        public Dictionary<HUDTagBonus, Texture2D> hudSpecialTextures;
        public Texture2D tagTexture, stringTexture, healthTexture, healthBackingTexture;
        public SpriteFont hudFont;
        /// <summary>
        /// Stays false until updateHUDManager has copied the loaded textures; until then no HUD is
        /// updated.
        /// </summary>
        public bool contentLoaded;
        /// <summary>
        /// Keyed by PlayerIndex, so each player has at most one HUD.
        /// </summary>
        Dictionary<PlayerIndex, playerHUD> activePlayerHUDs;

        public HUDManager(Loader loaderIn, Effect effectIn, IServiceProvider services, string rootDirectory)
        {
            Initialise(loaderIn, effectIn, services, rootDirectory);
        }

        private void Initialise(Loader loaderIn, Effect effectIn, IServiceProvider services, string rootDirectory)
        {
            content = new ContentManager(services, rootDirectory);
            hudData = content.Load<HUDData>("./HUD/HUDContentXML");
            hudFont = content.Load<SpriteFont>(hudData.hudFont);
            loader = loaderIn;
            effect = effectIn;
            teabagTextures = new Dictionary<PlayerIndex, Texture2D>();
            hudBonusTextures = new Dictionary<HUDBonus, Texture2D>();
            hudSpecialTextures = new Dictionary<HUDTagBonus, Texture2D>();
            activePlayerHUDs = new Dictionary<PlayerIndex, playerHUD>();
        }

        public void loadHUDContent()
        {
            List<List<string>> textureStrings = new List<List<string>>();
            List<List<string>> normalMapStrings = new List<List<string>>();
            List<string> modelStrings = new List<string>();
            List<string> songStrings = new List<string>();
            List<string> soundStrings = new List<string>();
            List<List<string>> extraTextureStrings = new List<List<string>>();

            // The order of these groups fixes the indices used in updateHUDManager. Index 0 holds
            // teabags, 1 bonus icons, 2 special icons and 3 the four single textures.
            textureStrings.Add(hudData.teaBagTextures);
            textureStrings.Add(hudData.bonusTextures);
            textureStrings.Add(hudData.specialTextures);

            List<string> otherTextures = new List<string>();
            otherTextures.Add(hudData.teabagTagTexture);
            otherTextures.Add(hudData.teabagStringTexture);
            otherTextures.Add(hudData.healthTexture);
            otherTextures.Add(hudData.healthBackingTexture);

            textureStrings.Add(otherTextures);

            // The model, sound, song, normal map and extra lists stay empty; only textures are
            // requested, tagged "HUDAssets" so the result can be found later.
            loader.loadData(textureStrings, normalMapStrings, modelStrings, soundStrings, songStrings,
                            "HUDAssets", content, extraTextureStrings);
        }

        public void updateHUDManager()
        {
            //check loader to see if necessary data has been loaded
            if (!contentLoaded)
            {
                // Results are read only when the loader thread is idle, and only for an item
                // tagged "HUDAssets" whose counter equals 3.
                if (!loader.threadActive)
                {
                    for (int i = 0; i < loader.loadedItems.Count; i++)
                    {
                        //check identifiers and count
                        if (loader.loadedItems[i].identifier == "HUDAssets" && loader.loadedItems[i].counter == 3)
                        {
                            //assign loaded content to HUD manager
                            List<List<Texture2D>> loadedTextures = loader.loadedItems[i].loadedTextures;
                            
                            //teabag
                            teabagTextures.Add(PlayerIndex.One, loadedTextures[0][(int)PlayerIndex.One]);
                            // PlayerIndex One to Four cast to 0 to 3, so group 0 needs at least
                            // four textures in player order.
                            teabagTextures.Add(PlayerIndex.Two, loadedTextures[0][(int)PlayerIndex.Two]);
                            teabagTextures.Add(PlayerIndex.Three, loadedTextures[0][(int)PlayerIndex.Three]);
                            teabagTextures.Add(PlayerIndex.Four, loadedTextures[0][(int)PlayerIndex.Four]);
                            //bonus textures
                            for (int j = 0; j < loadedTextures[1].Count; j++)
                            {
                                // The j-th bonus texture is keyed by the enum value j places after
                                // RoFBonus. The HUDBonus values must therefore run in the same
                                // order as the list, with no gaps.
                                hudBonusTextures.Add((HUDBonus)j + (int)HUDBonus.RoFBonus, loadedTextures[1][j]);
                            }
                            //special textures
                            for (int j = 0; j < loadedTextures[2].Count; j++)
                            {
                                // The same offset scheme applies here: the j-th special texture
                                // maps to SharkSpecial + j.
                                hudSpecialTextures.Add((HUDTagBonus)j + (int)HUDTagBonus.SharkSpecial, loadedTextures[2][j]);
                            }

                            tagTexture = loadedTextures[3][0];
                            stringTexture = loadedTextures[3][1];
                            healthTexture = loadedTextures[3][2];
                            healthBackingTexture = loadedTextures[3][3];

                            // The item is read into a local, flagged and written back, so the
                            // change reaches the list entry even if loadedData is a value type.
                            loadedData temp = loader.loadedItems[i];
                            temp.dataRetrieved = true;
                            loader.loadedItems[i] = temp;

                            contentLoaded = true;

                        }
                    }
                }
            }
            else
            {
                // After loading, this runs once per call for every active HUD. HUDs added before
                // loading exist but are not updated until then.
                foreach(KeyValuePair<PlayerIndex, playerHUD> pair in activePlayerHUDs)
                {
                    pair.Value.updateHUD();
                }
            }
        }

        public void addPlayerHUD(Player playerIn)
        {
            // A player who already has a HUD keeps its position, textures and icons; only the
            // Player object it reads from is swapped.
            if (activePlayerHUDs.ContainsKey(playerIn.playerIndex))
            {
                activePlayerHUDs[playerIn.playerIndex].setPlayer(playerIn);
            } 
            else
            {
                // These x positions space the four HUDs about 425 to 450 units apart along the
                // top. An index outside One to Four would leave the position at (0, 0).
                Vector2 position = new Vector2();

                switch (playerIn.playerIndex)
                {
                    case PlayerIndex.One:
                        position = new Vector2(225.0f, 20.0f);
                        break;
                    case PlayerIndex.Two:
                        position = new Vector2(675.0f, 20.0f);
                        break;
                    case PlayerIndex.Three:
                        position = new Vector2(1100.0f, 20.0f);
                        break;
                    case PlayerIndex.Four:
                        position = new Vector2(1525.0f, 20.0f);
                        break;
                }

                playerHUD temp = new playerHUD(playerIn, position);
                // This indexes teabagTextures directly, so calling it before content has loaded
                // throws KeyNotFoundException.
                temp.setContent(teabagTextures[playerIn.playerIndex], stringTexture, tagTexture, healthTexture,
                                healthBackingTexture, hudFont);
                temp.changeMaxHealth(playerIn.maxLife);
                temp.setBonusTextures(hudBonusTextures);
                activePlayerHUDs.Add(playerIn.playerIndex, temp);
            }
        }

        public void drawHUDS(SpriteBatch spriteBatch, Matrix spriteBatchScaleIn)
        {
            foreach (KeyValuePair<PlayerIndex, playerHUD> pair in activePlayerHUDs)
            {
                pair.Value.drawHUD(spriteBatch, spriteBatchScaleIn);
            }
        }

        public void changeHUDHealth(PlayerIndex playerIn, int healthChange)
        {
            if (activePlayerHUDs.ContainsKey(playerIn))
            {
                activePlayerHUDs[playerIn].healthChange(healthChange);
            }
        }

        public void showLoot(PlayerIndex playerIn, int lootValue)
        {
            if (activePlayerHUDs.ContainsKey(playerIn))
            {
                activePlayerHUDs[playerIn].lootStringChange(lootValue);
            }
        }

        public void showCustomLoot(PlayerIndex playerIn, int value, string preString, string postString)
        {
            if (activePlayerHUDs.ContainsKey(playerIn))
            {
                activePlayerHUDs[playerIn].customLootString(value, preString, postString);
            }
        }

        public void setHUDPlayerName(PlayerIndex playerIn, string nameIn)
        {
            if (activePlayerHUDs.ContainsKey(playerIn))
            {
                activePlayerHUDs[playerIn].setPlayerName(nameIn);
            }
        }

        public void addHUDBonus(PlayerIndex playerIn, PickUpType pickUpTypeIn, int duration)
        {
            if (activePlayerHUDs.ContainsKey(playerIn))
            {
                activePlayerHUDs[playerIn].addBonusIcon(pickUpTypeIn, duration);
            }
        }

        public void addHUDSpecial(PlayerIndex playerIn, PickUpType pickUpTypeIn)
        {
            if (activePlayerHUDs.ContainsKey(playerIn))
            {
                // The PickUpType is cast straight to HUDTagBonus. Its numeric value must equal a
                // loaded special's key, or the indexer throws KeyNotFoundException.
                activePlayerHUDs[playerIn].addSpecialIcon(hudSpecialTextures[(HUDTagBonus)pickUpTypeIn]);
            }
        }

        public void removeSpecial(PlayerIndex playerIn)
        {
            if (activePlayerHUDs.ContainsKey(playerIn))
            {
                activePlayerHUDs[playerIn].removeSpecialIcon();
            }
        }

        /// <summary>
        /// Decide if all loot is to be removed along with status changes
        /// </summary>
        public void resetPlayerHUD(PlayerIndex playerIn, bool clearLoot)
        {
            if (activePlayerHUDs.ContainsKey(playerIn))
            {
                activePlayerHUDs[playerIn].removeSpecialIcon();
                activePlayerHUDs[playerIn].clearBonusIcons();
                if (clearLoot)
                {
                    // Loot is reset by sending a value of 0 through the normal loot update.
                    activePlayerHUDs[playerIn].lootStringChange(0);
                }
            }

        }

        public void removeHUDS()
        {
            // Only the per-player HUDs are dropped. The loaded textures and contentLoaded remain,
            // so addPlayerHUD can rebuild HUDs without reloading.
            activePlayerHUDs.Clear();
        }
    }
}
