// Stand-in for the ProjectMercury particle library (outside code that can't be had): an emitter
// releases a number of particles at a point, moves them, ages them over its term and applies its
// modifiers.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using ProjectMercury.Modifiers;

namespace ProjectMercury.Emitters
{
    public class Emitter
    {
        // the most particles alive at once
        public int Budget;
        // a particle's life in seconds
        public float Term;
        public int ReleaseQuantity;
        // the speed of release, in a random direction within ReleaseSpread of ReleaseDirection
        public float ReleaseSpeed;
        public Vector3 ReleaseDirection;
        public float ReleaseSpread;
        public float ReleaseScale;
        public Color ReleaseColour;
        public float ReleaseOpacity;
        public List<Modifier> Modifiers;

        [ContentSerializerIgnore]
        public Particle[] Particles;
        [ContentSerializerIgnore]
        public int ActiveParticlesCount;

        Random random = new Random();

        public void Initialise()
        {
            Particles = new Particle[Budget];
            ActiveParticlesCount = 0;
        }

        public void Trigger(Vector3 position)
        {
            for (int i = 0; i < ReleaseQuantity && ActiveParticlesCount < Budget; i++)
            {
                Vector3 direction = ReleaseDirection + ReleaseSpread * new Vector3((float)random.NextDouble() * 2 - 1, (float)random.NextDouble() * 2 - 1, (float)random.NextDouble() * 2 - 1);
                if (direction != Vector3.Zero)
                {
                    direction.Normalize();
                }
                Particle particle = new Particle();
                particle.Position = position;
                particle.Velocity = direction * ReleaseSpeed;
                particle.Age = 0;
                particle.Scale = ReleaseScale;
                particle.Opacity = ReleaseOpacity;
                particle.Colour = ReleaseColour;
                Particles[ActiveParticlesCount] = particle;
                ActiveParticlesCount++;
            }
        }

        public void Update(float elapsedSeconds)
        {
            for (int i = 0; i < ActiveParticlesCount; i++)
            {
                Particles[i].Age += elapsedSeconds / Term;
                if (Particles[i].Age >= 1)
                {
                    // the last live particle takes the dead one's place
                    ActiveParticlesCount--;
                    Particles[i] = Particles[ActiveParticlesCount];
                    i--;
                    continue;
                }
                Particles[i].Position += Particles[i].Velocity * elapsedSeconds;
            }
            foreach (Modifier modifier in Modifiers)
            {
                modifier.Process(elapsedSeconds, Particles, ActiveParticlesCount);
            }
        }
    }
}
