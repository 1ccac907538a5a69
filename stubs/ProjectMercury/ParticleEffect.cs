// Stand-in for the ProjectMercury particle library (outside code that can't be had): a particle
// effect, a set of emitters read from an XML content file, triggered at points and aged by time.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using ProjectMercury.Emitters;

namespace ProjectMercury
{
    public class ParticleEffect
    {
        public List<Emitter> Emitters;

        public void Initialise()
        {
            foreach (Emitter emitter in Emitters)
            {
                emitter.Initialise();
            }
        }

        // releases each emitter's particles at a position
        public void Trigger(Vector3 position)
        {
            foreach (Emitter emitter in Emitters)
            {
                emitter.Trigger(position);
            }
        }

        public void Update(float elapsedSeconds)
        {
            foreach (Emitter emitter in Emitters)
            {
                emitter.Update(elapsedSeconds);
            }
        }

        public int ActiveParticlesCount
        {
            get
            {
                int count = 0;
                foreach (Emitter emitter in Emitters)
                {
                    count += emitter.ActiveParticlesCount;
                }
                return count;
            }
        }
    }

    // one live particle; Age runs from 0 at release to 1 at the end of its emitter's term
    public struct Particle
    {
        public Vector3 Position;
        public Vector3 Velocity;
        public float Age;
        public float Scale;
        public float Opacity;
        public Color Colour;
    }
}
