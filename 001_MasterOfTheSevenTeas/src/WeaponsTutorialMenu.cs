/*
 * Draws a weapons tutorial page. It draws the background at the page position and rotation, then
 * the current extra texture at its offset from the page, then each text line at its stored offset.
 * The selected line is drawn in the selected colour. currentTextureIndex must be a valid index
 * into both extraTextures and extraTexturePositions.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MasterOfTheSevenTeas
{
    class WeaponsTutorialMenu : TutorialMenu
    {
        public WeaponsTutorialMenu(MenuManager managerIn)
            : base(managerIn) { }

        public override void drawScreen(SpriteBatch spritebatchIn)
        {
            spritebatchIn.Draw(background, this.position, null, Color.White, this.rotation, new Vector2(0, 0), 1.0f, SpriteEffects.None, 0);
            spritebatchIn.Draw(extraTextures[this.currentTextureIndex], position + extraTexturePositions[this.currentTextureIndex], null, Color.White, 0, new Vector2(0, 0), 1.0f, SpriteEffects.None, 0);
            for (int i = 0; i < menuText.Count; i++)
            {
                Color colorToUse = new Color();
                if (i == selectedTextIndex)
                {
                    colorToUse = this.selectedTextColor;
                }
                else
                {
                    colorToUse = this.textColor;
                }

                spritebatchIn.DrawString(font, menuText[i], position + menuTextPositions[i], colorToUse);
            }
        }
    }
}
