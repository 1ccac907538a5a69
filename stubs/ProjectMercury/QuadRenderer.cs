// Stand-in for the ProjectMercury particle library (outside code that can't be had): draws the
// live particles of an effect as camera-facing quads with a texture, through MonoGame's BasicEffect.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ProjectMercury.Emitters;

namespace ProjectMercury.Renderers
{
    public class QuadRenderer
    {
        GraphicsDeviceManager graphics;
        BasicEffect basicEffect;
        VertexPositionColorTexture[] vertices = new VertexPositionColorTexture[0];

        public QuadRenderer(GraphicsDeviceManager graphicsIn)
        {
            graphics = graphicsIn;
        }

        public void LoadContent()
        {
            basicEffect = new BasicEffect(graphics.GraphicsDevice);
            basicEffect.TextureEnabled = true;
            basicEffect.VertexColorEnabled = true;
        }

        // draws the effect's particles; blend and depth states are put back afterwards
        public void RenderEffect(ParticleEffect effect, Texture2D texture, Matrix world, Matrix view, Matrix projection, Vector3 cameraPosition)
        {
            int count = effect.ActiveParticlesCount;
            if (count == 0 || texture == null)
            {
                return;
            }
            if (vertices.Length < count * 6)
            {
                vertices = new VertexPositionColorTexture[count * 6];
            }
            Matrix cameraWorld = Matrix.Invert(view);
            Vector3 right = cameraWorld.Right;
            Vector3 up = cameraWorld.Up;
            int v = 0;
            foreach (Emitter emitter in effect.Emitters)
            {
                for (int i = 0; i < emitter.ActiveParticlesCount; i++)
                {
                    Particle particle = emitter.Particles[i];
                    Vector3 r = right * particle.Scale * 0.5f;
                    Vector3 u = up * particle.Scale * 0.5f;
                    Color colour = particle.Colour * particle.Opacity;
                    vertices[v++] = new VertexPositionColorTexture(particle.Position - r + u, colour, new Vector2(0, 0));
                    vertices[v++] = new VertexPositionColorTexture(particle.Position + r + u, colour, new Vector2(1, 0));
                    vertices[v++] = new VertexPositionColorTexture(particle.Position - r - u, colour, new Vector2(0, 1));
                    vertices[v++] = new VertexPositionColorTexture(particle.Position + r + u, colour, new Vector2(1, 0));
                    vertices[v++] = new VertexPositionColorTexture(particle.Position + r - u, colour, new Vector2(1, 1));
                    vertices[v++] = new VertexPositionColorTexture(particle.Position - r - u, colour, new Vector2(0, 1));
                }
            }
            GraphicsDevice device = graphics.GraphicsDevice;
            BlendState blend = device.BlendState;
            DepthStencilState depth = device.DepthStencilState;
            RasterizerState rasterizer = device.RasterizerState;
            device.BlendState = BlendState.AlphaBlend;
            device.DepthStencilState = DepthStencilState.DepthRead;
            device.RasterizerState = RasterizerState.CullNone;
            basicEffect.World = world;
            basicEffect.View = view;
            basicEffect.Projection = projection;
            basicEffect.Texture = texture;
            foreach (EffectPass pass in basicEffect.CurrentTechnique.Passes)
            {
                pass.Apply();
                device.DrawUserPrimitives(PrimitiveType.TriangleList, vertices, 0, v / 3);
            }
            device.BlendState = blend;
            device.DepthStencilState = depth;
            device.RasterizerState = rasterizer;
        }
    }
}
