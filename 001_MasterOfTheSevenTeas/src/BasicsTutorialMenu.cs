/*
 * Draws one tutorial menu page from state held by the TutorialMenu base. It draws the background,
 * then the extra image picked by currentTextureIndex at its own offset, then each menu line at its
 * offset. The line at selectedTextIndex uses the highlight colour. All offsets are added to the
 * menu's position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace MasterOfTheSevenTeas
{
    class BasicsTutorialMenu : TutorialMenu
    {
        public BasicsTutorialMenu(MenuManager managerIn)
            : base(managerIn)
        {
        }

        public override void drawScreen(SpriteBatch spritebatchIn)
        {
            spritebatchIn.Draw(background, position, null, Color.White, rotation, new Vector2(0, 0), 1, SpriteEffects.None, 0);
            spritebatchIn.Draw(extraTextures[currentTextureIndex], position + extraTexturePositions[currentTextureIndex], null, Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, 0);


            // Text is drawn after both images so it lands on top of them. menuTextPositions needs
            // at least as many entries as menuText.
            for (int i = 0; i < menuText.Count; i++)
            {
                Color colour;
                if (i == selectedTextIndex)
                {
                    colour = selectedTextColor;
                }
                else
                {
                    colour = textColor;
                }
                spritebatchIn.DrawString(font, menuText[i], position + menuTextPositions[i], colour);
            }
        }
    }
}
