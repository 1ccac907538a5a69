using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ProjectMercury;
using ProjectMercury.Renderers;

namespace MasterOfTheSevenTeas
{
    /// <summary>
    /// One particle effect (smoke or heavy smoke) shared by every ship in the group: each update
    /// it is released at each ship's position, and the live particles are aged and drawn.
    /// </summary>
    class ShipParticleEffectGroup
    {
        List<Ship> ships;
        ParticleEffect particleEffect;
        QuadRenderer renderer;
        List<Texture2D> textures;

        public ShipParticleEffectGroup(GraphicsDeviceManager graphicsDeviceManagerIn)
        {
            ships = new List<Ship>();
            renderer = new QuadRenderer(graphicsDeviceManagerIn);
            renderer.LoadContent();
        }

        public void setParticleContent(string particleEffectXMLPath, ContentManager content, List<Texture2D> texturesIn)
        {
            particleEffect = content.Load<ParticleEffect>(particleEffectXMLPath);
            particleEffect.Initialise();
            textures = texturesIn;
        }

        public void updateParticleEffectGroup(GameTime gameTime, Matrix viewMatrix, Matrix projectionMatrix)
        {
            // With no effect data the group keeps its ships but shows nothing.
            if (particleEffect != null)
            {
                for (int i = 0; i < ships.Count; i++)
                {
                    particleEffect.Trigger(ships[i].position);
                }
                particleEffect.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
            }
        }

        public void drawEffectGroup(GraphicsDevice device, Matrix worldMatrix, Matrix viewMatrix, Matrix projectionMatrix, Vector3 cameraPosition)
        {
            if (particleEffect != null && textures.Count > 0)
            {
                renderer.RenderEffect(particleEffect, textures[0], worldMatrix, viewMatrix, projectionMatrix, cameraPosition);
            }
        }

        public void addEffectToGroup(Ship shipIn)
        {
            if (!ships.Contains(shipIn))
            {
                ships.Add(shipIn);
            }
        }

        // Called for every ship that sinks or heals, in the group or not.
        public void removeEffect(Ship shipIn)
        {
            ships.Remove(shipIn);
        }
    }
}
