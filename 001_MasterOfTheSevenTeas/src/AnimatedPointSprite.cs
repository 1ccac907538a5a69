/*
 * Plays a flipbook animation on a point sprite by swapping its texture through a frame list, one
 * frame every fixed number of updates. Callers set the frames with setAnimationParameters, call
 * startAnimation to turn on drawing and animation at a position, then call updateSprite each tick.
 * A non-looping animation hides itself and sets destroy once it has passed its last frame.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ProjectMercury.Renderers;
using ProjectMercury;


namespace MasterOfTheSevenTeas
{
    class AnimatedPointSprite : PointSprite
    {
        List<Texture2D> frames;
        int currentFrameIndex;

        bool loop;

        // How long should each frame of the animation remain on screen before switching to the next?
        int frameTimeOffset;
        int frameTimeOffsetCounter;

        // If set, the base sprite's lifespan update also runs each frame
        bool useLifeSpan;

        /// <summary>
        /// frames stays null until setAnimationParameters runs, so that call must come before any
        /// update that advances a frame.
        /// </summary>
        public AnimatedPointSprite(Texture2D spriteIn, float scaleIn, int lifeSpanIn, Vector3 currentPositionIn)
            : base(spriteIn, scaleIn, lifeSpanIn, currentPositionIn)
        {
            loop = false;
        }

        // Set some basic animation properties
        public void setAnimationParameters(bool loopIn, int frameStartIndex, int frameTimeOffsetIn, bool useLifeSpanIn, List<Texture2D> framesIn)
        {
            loop = loopIn;
            currentFrameIndex = frameStartIndex;
            frameTimeOffset = frameTimeOffsetIn;
            // The counter starts full, so the first frame change comes after frameTimeOffset
            // updates; with frameTimeOffset 3 the texture changes on every third update. The value
            // must be positive, because the check below looks for exactly zero.
            frameTimeOffsetCounter = frameTimeOffsetIn;
            useLifeSpan = useLifeSpanIn;

            frames = framesIn;
        }

        public void startAnimation(Vector3 currentPositionIn)
        {
            doDraw = true;
            doAnimation = true;
            currentPosition = currentPositionIn;
        }

        public override void updateSprite(GameTime gameTime)
        {
            if (useLifeSpan)
            {
                base.updateSprite(gameTime);
            }

            if (doAnimation)
            {

                frameTimeOffsetCounter--;
                if (frameTimeOffsetCounter == 0)
                {
                    currentFrameIndex++;
                    if (currentFrameIndex > frames.Count - 1)
                    {
                        currentFrameIndex = 0;
                        // The wrap to zero still happens when not looping, but the sprite is
                        // hidden and flagged for destroy instead of replaying.
                        if (!loop)
                        {
                            doAnimation = false;
                            doDraw = false;
                            destroy = true;
                        }
                    }

                    // The texture is only replaced here, so the constructor's texture shows until
                    // the first advance, and the start frame itself is skipped: with
                    // frameStartIndex 0, frames[1] is the first one shown.
                    sprite = frames[currentFrameIndex];
                    frameTimeOffsetCounter = frameTimeOffset;
                }

            }
        }

        public void setPosition(Vector3 newPosition)
        {
            currentPosition = newPosition;
        }
    }
}
