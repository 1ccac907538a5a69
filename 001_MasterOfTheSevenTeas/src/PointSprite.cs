/*
 * A textured sprite at one 3D point with a frame countdown: each updateSprite call lowers lifeSpan
 * and, when it reaches zero, stops drawing and animation and sets destroy for the owner to act on.
 * DrawSprite passes the point, size and camera data to the effect's PointSprites technique and
 * restores blend and depth states afterwards.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MasterOfTheSevenTeas
{
    class PointSprite
    {
        protected Texture2D sprite;
        protected float scale;
        protected Vector3 currentPosition;

        protected bool doDraw;
        protected bool doAnimation;

        public bool destroy;

        /// <summary>
        /// Counts updates, not time; see updateSprite for the zero and negative cases.
        /// </summary>
        protected int lifeSpan;

        public PointSprite(Texture2D spriteIn, float scaleIn,int lifeSpanIn, Vector3 currentPositionIn)
        {
            sprite = spriteIn;
            scale = scaleIn;
            doDraw = true;
            doAnimation = false;
            destroy = false;

            currentPosition = currentPositionIn;

            lifeSpan = lifeSpanIn;
        }

        public virtual void DrawSprite(GraphicsDevice device, Matrix viewMatrix, Matrix projectionMatrix,
                                        Vector3 lightDirection, Effect effect, Vector3 cameraPosition)
        {
            if (doDraw)
            {
                VertexPositionTexture[] points = new VertexPositionTexture[6];
                Vector3 topLeftPosition = new Vector3(0.0f, 1.0f, 0.0f);
               
                topLeftPosition.X = currentPosition.X;
                topLeftPosition.Z = currentPosition.Z;
                topLeftPosition.Y = currentPosition.Y;

                // All six vertices share the sprite's position and differ only in texture
                // coordinates, so the effect, which receives size, camera position and up vector,
                // has to spread them into the two triangles of a quad.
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

                // Alpha blending lets transparent texels show what is behind; opaque blending and
                // the default depth state are restored after the draw.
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

        public virtual void updateSprite(GameTime gameTime)
        {
            // Example: lifeSpan 3 becomes 2, 1, then 0 on the third update, which flags destroy. A
            // starting value of 0 drops to -1 on the first call, never equals 0, and every later
            // call is skipped, so such a sprite is never destroyed.
            if (lifeSpan >= 0)
            {
                lifeSpan--;

                if (lifeSpan == 0)
                {
                    destroy = true;
                    doAnimation = false;
                    doDraw = false;
                }
            }
        }

    }
}
