/*
 * A bonus sprite whose texture is a line of text drawn into an off-screen target. After
 * construction and setStartingAttributes, callers pass text, font, colour and rectangle to
 * setTextPointSpriteData, then call drawFrameTexture once with a SpriteBatch; only then does
 * DrawSprite draw, rising and shrinking as BonusPointSprite does.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace MasterOfTheSevenTeas
{
    class TextPointSprite : BonusPointSprite
    {
        /// <summary>
        /// Set by drawFrameTexture; DrawSprite draws nothing before that.
        /// </summary>
        public bool drawReady;

        private Texture2D background;
        
        private RenderTarget2D renderTarget;
        private Rectangle destRectangle;
        private string text;
        private SpriteFont textFont;
        private Color fontColour;

        public TextPointSprite(Texture2D spriteIn, float scaleIn, int lifeSpanIn, Vector3 currentPositionIn)
            : base(spriteIn, scaleIn, lifeSpanIn, currentPositionIn)
        {
            drawReady = false;
            // Keeps the constructor's texture, because drawFrameTexture replaces sprite with the
            // text target.
            background = sprite;
        }

        public void setTextPointSpriteData(string textIn,SpriteFont fontIn, Microsoft.Xna.Framework.Color colourIn , Rectangle destinationRectangleIn)
        {
            text = textIn;
            textFont = fontIn;
            destRectangle = destinationRectangleIn;
            fontColour = colourIn;
        }

        public void drawFrameTexture(GraphicsDevice device, SpriteBatch spriteBatch)
        {
            // Only the rectangle's width and height are used, as the target size; text is drawn
            // from the top-left corner and anything past the edges is cut off.
            renderTarget = new RenderTarget2D(device, destRectangle.Width, destRectangle.Height);
            device.SetRenderTarget(renderTarget);
            // Cleared to transparent so only the glyphs show when the sprite is alpha-blended.
            device.Clear(Color.Transparent);
     
            spriteBatch.Begin();
            spriteBatch.DrawString(textFont, text, new Vector2(0, 0), fontColour);
            spriteBatch.End();
 
            sprite = renderTarget;
            // Switches back to the back buffer; SpriteBatch.Begin changed blend and depth states,
            // so they are reset for later 3D drawing.
            device.SetRenderTarget(null);
            device.BlendState = BlendState.Opaque;
            device.DepthStencilState = DepthStencilState.Default;

            drawReady = true;
        }

        public override void DrawSprite(GraphicsDevice device, Matrix viewMatrix, Matrix projectionMatrix,
                                        Vector3 lightDirection, Effect effect, Vector3 cameraPosition)
        {
            // Same point-sprite draw as PointSprite, with the extra drawReady gate so nothing
            // appears before drawFrameTexture has produced the text texture.
            if (doDraw && drawReady)
            {
                VertexPositionTexture[] points = new VertexPositionTexture[6];
                Vector3 topLeftPosition = new Vector3(0.0f, 1.0f, 0.0f);

                topLeftPosition.X = currentPosition.X;
                topLeftPosition.Z = currentPosition.Z;
                topLeftPosition.Y = currentPosition.Y;

                points[0] = new VertexPositionTexture(topLeftPosition, new Vector2(1, 1));
                points[1] = new VertexPositionTexture(topLeftPosition, new Vector2(0, 0));
                points[2] = new VertexPositionTexture(topLeftPosition, new Vector2(1, 0));
                points[3] = new VertexPositionTexture(topLeftPosition, new Vector2(1, 1));
                points[4] = new VertexPositionTexture(topLeftPosition, new Vector2(0, 1));
                points[5] = new VertexPositionTexture(topLeftPosition, new Vector2(0, 0));

                effect.CurrentTechnique = effect.Techniques["PointSprites"];
                effect.Parameters["xWorld"].SetValue(Matrix.Identity);
                effect.Parameters["xProjection"].SetValue(projectionMatrix);
                effect.Parameters["xView"].SetValue(viewMatrix);
                effect.Parameters["xTexture"].SetValue(sprite);

                effect.Parameters["xPointSpriteSize"].SetValue(scale);

                effect.Parameters["xCamPos"].SetValue(cameraPosition);
                effect.Parameters["xCamUp"].SetValue(new Vector3(0, 1, 0));

                device.BlendState = BlendState.AlphaBlend;

                foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                {
                    pass.Apply();
                    device.DrawUserPrimitives(PrimitiveType.TriangleList, points, 0, 2);
                }

                device.BlendState = BlendState.Opaque;
                device.DepthStencilState = DepthStencilState.Default;
            }
        }
    }

}
