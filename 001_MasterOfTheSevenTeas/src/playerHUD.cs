/*
 * Draws one player's HUD panel with a SpriteBatch and tracks what it shows: health as a fraction
 * of maximum, an optional loot line, the name, a special icon and timed bonus icons. setContent
 * must run before drawHUD or setPlayerName, which read its textures and font. setBonusTextures
 * must run before drawHUD, which enumerates bonusTextures. All bonus icons share one countdown and
 * one alpha: addBonusIcon starts or extends them, and updateHUD fades them on each call and clears
 * every flag when the countdown reaches zero.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    class playerHUD
    {
        Texture2D teabagTexture;
        Texture2D healthBarTexture;
        Texture2D backingTexture;
        Texture2D stringTexture;
        Texture2D tagTexture;
        Vector2 position2D;
        float healthMultiplier;
        int health;
        int maxHealth;
        SpriteFont hudFont;
        public string playerName;
        string lootString;
        bool useLootString;
        public Player player;
        Texture2D specialTexture;
        bool drawSpecialTexture;

        Dictionary<HUDBonus, Texture2D> bonusTextures;
        /// <summary>
        /// Keyed by PickUpType values cast from the HUDBonus keys, so the two enums must share
        /// numeric values for a pick-up to light its icon.
        /// </summary>
        Dictionary<PickUpType, bool> activeBonus;

        int bonusDuration;
        float bonusYOffset = 100;
        /// <summary>
        /// One slot per entry of bonusTextures in enumeration order, so at most four entries fit.
        /// </summary>
        float[] bonusXOffsets = { 40, 90, 140, 190 };

        float bonusAlpha;
        /// <summary>
        /// Alpha lost per updateHUD call, set so the icons fade from 1 to 0.3 over the countdown.
        /// </summary>
        float bonusAlphaChange;

        public playerHUD(Player playerIn, Vector2 positionIn)
        {
            player = playerIn;
            position2D = positionIn;
            activeBonus = new Dictionary<PickUpType, bool>();
        }

        public void changeMaxHealth(int maxHealthIn)
        {
            maxHealth = maxHealthIn;
            // A new maximum also refills health.
            health = maxHealth;
            healthMultiplier = 1;
        }

        public void setPlayer(Player playerIn)
        {
            player = playerIn;
        }

        public void setContent(Texture2D teabagIn, Texture2D stringIn, Texture2D tagIn, Texture2D healthTextureIn, Texture2D healthBackingTextureIn, SpriteFont hudFontIn)
        {
            teabagTexture = teabagIn;
            stringTexture = stringIn;
            tagTexture = tagIn;
            healthBarTexture = healthTextureIn;
            backingTexture = healthBackingTextureIn;
            hudFont = hudFontIn;
        }

        public void setBonusTextures(Dictionary<HUDBonus, Texture2D> bonusTexturesIn)
        {
            activeBonus.Clear();
            bonusTextures = bonusTexturesIn;
            foreach (KeyValuePair<HUDBonus, Texture2D> texture in bonusTextures)
            {
                activeBonus.Add((PickUpType)texture.Key, false);
            }

            bonusDuration = 0;
            bonusAlpha = 1;
        }

        /// <summary>
        /// For a first bonus, alpha starts full with a rate that reaches 0.3 after duration calls;
        /// 200 gives 0.0035 per call. While a bonus is running, a new one adds a quarter of its
        /// duration and undoes that many calls of fading. With 100 calls left at alpha 0.65, adding
        /// 200 gives 150 calls at alpha 0.825, which still ends at 0.3. If alpha would pass 1, it
        /// is capped and the rate is recomputed over the remaining calls.
        /// </summary>
        public void addBonusIcon(PickUpType pickUpIn, int duration)
        {
            if (bonusDuration > 0)
            {
                activeBonus[pickUpIn] = true;

                bonusAlpha += (bonusAlphaChange * (0.25f * duration));
                bonusDuration += (int)(0.25f * duration);

                if (bonusAlpha > 1)
                {
                    bonusAlpha = 1;
                    bonusAlphaChange = (0.7f / bonusDuration);
                }
            }
            else
            {
                bonusDuration = duration;
                activeBonus[pickUpIn] = true;

                bonusAlpha = 1;
                bonusAlphaChange = (0.7f / bonusDuration);
            }
        }

        public void addSpecialIcon(Texture2D textureIn)
        {
            specialTexture = textureIn;
            drawSpecialTexture = true;
        }
        public void removeSpecialIcon()
        {
            drawSpecialTexture = false;
        }

        public void drawHUD(SpriteBatch spriteBatch, Matrix spriteBatchScaleIn)
        {
            // Sprites are drawn in call order, so the backing sits under the health bar and the
            // teabag covers the tag.
            spriteBatch.Begin(SpriteSortMode.Immediate, null, null, null, null, null, spriteBatchScaleIn);

            spriteBatch.Draw(backingTexture, new Rectangle((int)position2D.X - teabagTexture.Width / 2 + 45, (int)position2D.Y + 183, backingTexture.Width, backingTexture.Height), Color.White);

            // The bar's width is scaled by healthMultiplier over the full-width backing; every
            // offset is relative to position2D, with the teabag centred on its X.
            spriteBatch.Draw(healthBarTexture, new Rectangle((int)position2D.X - teabagTexture.Width / 2 + 45, (int)position2D.Y + 183, (int)(healthBarTexture.Width * healthMultiplier), healthBarTexture.Height), Color.White);

            spriteBatch.Draw(tagTexture, new Rectangle((int)position2D.X + teabagTexture.Width / 2, (int)position2D.Y - tagTexture.Height + 200, tagTexture.Width, tagTexture.Height), Color.White);

            spriteBatch.Draw(teabagTexture, new Rectangle((int)position2D.X - teabagTexture.Width / 2, (int)position2D.Y, teabagTexture.Width, teabagTexture.Height), Color.White);

            spriteBatch.Draw(stringTexture, new Rectangle((int)position2D.X - stringTexture.Width / 2, (int)position2D.Y - stringTexture.Height + 15, stringTexture.Width, stringTexture.Height), Color.White);

            spriteBatch.Draw(stringTexture, new Rectangle((int)position2D.X - stringTexture.Width / 2 + teabagTexture.Width / 2 + tagTexture.Width / 2, (int)position2D.Y - stringTexture.Height + 200 - tagTexture.Height, stringTexture.Width, stringTexture.Height), Color.White);


            int i = 0;
            foreach (KeyValuePair<HUDBonus, Texture2D> icon in bonusTextures)
            {
                if (activeBonus[(PickUpType)icon.Key])
                {
                    spriteBatch.Draw(icon.Value, new Rectangle((int)(position2D.X - teabagTexture.Width / 2 + bonusXOffsets[i]), (int)(position2D.Y + bonusYOffset), 48, 48), Color.White * bonusAlpha);
                }
                // The slot index advances for every entry, active or not, so each bonus keeps a
                // fixed slot.
                i++;
            }

            // The loot line stays hidden until one of the loot setters first runs.
            if (useLootString)
            {
                spriteBatch.DrawString(hudFont, lootString, new Vector2(position2D.X - teabagTexture.Width / 2 + 75, position2D.Y + 70), Color.Black);
            }

            if (drawSpecialTexture)
            {
                spriteBatch.Draw(specialTexture, new Rectangle((int)(position2D.X + teabagTexture.Width / 2 + 25), (int)(position2D.Y + 120), 48, 48), Color.White);
            }

            spriteBatch.DrawString(hudFont, playerName, new Vector2(position2D.X - teabagTexture.Width / 2 + 75, position2D.Y + 35), Color.WhiteSmoke);

            spriteBatch.End();
        }

        public void setPlayerName(string newPlayerName)
        {
            // Names wider than thirteen 'M' characters in the HUD font are shortened with "..".
            playerName = checkStringFits(newPlayerName, "MMMMMMMMMMMMM", hudFont);
        }

        public void healthChange(int change)
        {
            if (health + change > maxHealth)
            {
                health = maxHealth;
                healthMultiplier = 1;
            }
            else
            {
                health += change;

                // For example, with max 100 and health 40, a change of -50 gives -10, which is
                // clamped to 0 with an empty bar.
                healthMultiplier = (float)health / (float)maxHealth;

                if (health < 0)
                {
                    health = 0;
                    healthMultiplier = 0;
                }
            }
        }

        public void lootStringChange(int lootValue)
        {
            lootString = "Loot: " + lootValue;
            if (!useLootString)
            {
                useLootString = true;
            }
        }

        public void customLootString(int valueIn, string preString, string postString)
        {
            lootString = preString + valueIn + postString;
            if (!useLootString)
            {
                useLootString = true;
            }
        }

        /// <summary>
        /// Each pass drops the two dots and the last real character, then adds the dots back, so
        /// "ABCDEF" becomes "ABCDEF..", then "ABCDE..", then "ABCD.." until its width fits.
        /// </summary>
        string checkStringFits(string testString, string maxLengthString, SpriteFont font)
        {
            if (font.MeasureString(testString).X > font.MeasureString(maxLengthString).X)
            {
                string newString = testString + "..";

                while (font.MeasureString(newString).X > font.MeasureString(maxLengthString).X)
                {
                    newString = newString.Remove(newString.Length - 3);
                    newString = newString + "..";
                }

                return newString;
            }
            else
            {
                return testString;
            }
        }

        public void updateHUD()
        {
            if (bonusDuration > 0)
            {
                bonusDuration--;
                bonusAlpha -= bonusAlphaChange;

                if (bonusDuration == 0)
                {
                    // A new dictionary is built because setting values while enumerating
                    // activeBonus would invalidate the enumerator.
                    Dictionary<PickUpType, bool> reset = new Dictionary<PickUpType, bool>();
                    foreach (KeyValuePair<PickUpType, bool> bonus in activeBonus)
                    {
                        reset.Add(bonus.Key, false);
                    }
                    activeBonus = reset;
                }
            }
        }

        /// <summary>
        /// Turns every icon off but leaves bonusDuration and the fade running.
        /// </summary>
        public void clearBonusIcons()
        {
            Dictionary<PickUpType, bool> reset = new Dictionary<PickUpType, bool>();
            foreach (KeyValuePair<PickUpType, bool> bonus in activeBonus)
            {
                reset.Add(bonus.Key, false);
            }
            activeBonus = reset;
        }
    }
}
