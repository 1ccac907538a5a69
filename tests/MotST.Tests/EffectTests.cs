/*
 * Checks that the master effect, read from the game's private effect field on the one game the
 * game collection shares, exposes each named technique and parameter with the class, type or width
 * the game code gives it. A missing technique fails its NotNull check, and a missing parameter
 * fails at its lookup, so a renamed shader input is caught here and not at draw time.
 */
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace MotST.Tests
{
    // The master effect the game loads: every technique and parameter the code reaches, with the
    // type the code sets.
    [Collection("game")]
    public class EffectTests
    {
        /// <summary>
        /// Shared with every other test class in the game collection, so this test sees the game in
        /// whatever state the last test left it.
        /// </summary>
        readonly GameFixture fixture;

        public EffectTests(GameFixture fixtureIn)
        {
            fixture = fixtureIn;
        }

        [Fact]
        public void EffectsHasEveryTechniqueAndParameterTheCodeSets()
        {
            // Steps whole frames until the menu manager exists, and only then reads the effect
            // field.
            fixture.StepUntil(() => fixture.Game.menuManager != null);
            // Field looks for the private field on the game's own class first, then on each base
            // class in turn.
            Effect effect = GameFixture.Field<Effect>(fixture.Game, "effect");

            foreach (string technique in new[] { "TexturedClipped", "ShadowMap", "AlphaScene", "TexturedClippedSkinned", "ShadowMapSkinned",
                                                 "AlphaSceneSkinned", "PointSprites", "ColoredNoShading", "LiquidShader", "ReflectTexturedColored" })
            {
                Assert.NotNull(effect.Techniques[technique]);
            }

            foreach (string matrix in new[] { "xWorld", "xView", "xProjection", "xSMapLightsViewProjection", "xReflectionView" })
            {
                // Only the matrix class is checked here, not the size of the matrix.
                Assert.Equal(EffectParameterClass.Matrix, effect.Parameters[matrix].ParameterClass);
            }
            foreach (string texture in new[] { "xTexture", "xNormalMap", "xShadowMap", "xReflectionMap", "xRefractionMap" })
            {
                Assert.Equal(EffectParameterType.Texture2D, effect.Parameters[texture].ParameterType);
            }
            foreach (string flag in new[] { "xEnableLighting", "xUseRefraction" })
            {
                Assert.Equal(EffectParameterType.Bool, effect.Parameters[flag].ParameterType);
            }
            foreach (string scalar in new[] { "xAmbient", "xAlpha", "xPointSpriteSize", "xReflectColourSaturation" })
            {
                Assert.Equal(EffectParameterClass.Scalar, effect.Parameters[scalar].ParameterClass);
                Assert.Equal(EffectParameterType.Single, effect.Parameters[scalar].ParameterType);
            }
            foreach (string vector in new[] { "xLightDirection", "xLightPos", "xCamPos", "xCamUp", "xRLightDirection" })
            {
                // Three columns means a three-component vector, which takes a Vector3.
                Assert.Equal(3, effect.Parameters[vector].ColumnCount);
            }
            Assert.Equal(4, effect.Parameters["xClipPlane0"].ColumnCount);
            Assert.Equal(4, effect.Parameters["xReflectColor"].ColumnCount);
            // xBones takes a skeleton's skin transforms
            Assert.True(effect.Parameters["xBones"].Elements.Count >= 2);
            Assert.Equal(EffectParameterClass.Matrix, effect.Parameters["xBones"].ParameterClass);
        }
    }
}
