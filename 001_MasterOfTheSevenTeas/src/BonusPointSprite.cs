/*
 * A point sprite that, after setStartingAttributes, starts 15 units higher, then rises by a fixed
 * step and shrinks on each update until the lifespan countdown it shares with PointSprite runs
 * out.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MasterOfTheSevenTeas
{
    class BonusPointSprite : PointSprite
    {
        private float scaleChange;
        private float riseSpeed;

        public BonusPointSprite(Texture2D spriteIn, float scaleIn, int lifeSpanIn, Vector3 currentPositionIn) 
            : base(spriteIn, scaleIn, lifeSpanIn, currentPositionIn)
        {
        }

        public void setStartingAttributes(float riseSpeedIn)
        {
            riseSpeed = riseSpeedIn;

            // Reads lifeSpan at call time, so call after construction: scale 10 and lifeSpan 40
            // give 0.2 per update, and 39 shrinking updates leave 2.2 before the 40th hides the
            // sprite.
            scaleChange = scale * 0.8f / lifeSpan;

            doAnimation = true;

            currentPosition.Y += 15.0f;
        }

        public override void updateSprite(GameTime gameTime)
        {
            if (lifeSpan >= 0)
            {
                lifeSpan--;

                if (lifeSpan == 0)
                {
                    destroy = true;
                    doAnimation = false;
                    doDraw = false;
                }
                else
                {
                    if (doAnimation)
                    {
                        currentPosition.Y += riseSpeed;
                        scale -= scaleChange;
                    }
                }
            }
        }


    }
}
