// Stand-in for the ProjectMercury particle library (outside code that can't be had): modifiers
// change every live particle of an emitter as it ages.
using Microsoft.Xna.Framework;

namespace ProjectMercury.Modifiers
{
    public abstract class Modifier
    {
        public abstract void Process(float elapsedSeconds, Particle[] particles, int count);
    }

    // opacity from Initial at release to Ultimate at the end of the particle's life
    public class OpacityModifier : Modifier
    {
        public float Initial;
        public float Ultimate;

        public override void Process(float elapsedSeconds, Particle[] particles, int count)
        {
            for (int i = 0; i < count; i++)
            {
                particles[i].Opacity = MathHelper.Lerp(Initial, Ultimate, particles[i].Age);
            }
        }
    }

    // scale from Initial at release to Ultimate at the end of the particle's life
    public class ScaleModifier : Modifier
    {
        public float Initial;
        public float Ultimate;

        public override void Process(float elapsedSeconds, Particle[] particles, int count)
        {
            for (int i = 0; i < count; i++)
            {
                particles[i].Scale = MathHelper.Lerp(Initial, Ultimate, particles[i].Age);
            }
        }
    }
}
