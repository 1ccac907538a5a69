/*
 * Builds each hazard by reflection from its class name, passing one null constructor argument, and
 * calls updateHazard on it directly with a seeded Random and a GameTime that never changes.
 * Private state is read and set through the GameFixture field helpers, so no game instance or
 * fixture is involved.
 */
using System;
using MasterOfTheSevenTeas;
using Microsoft.Xna.Framework;
using Xunit;

namespace MotST.Tests
{
    // The hazards' drop cycles, each hazard on its own: no scene is needed until one reaches the water.
    public class HazardTests
    {
        static Hazard make(string type)
        {
            // If the type name is not found, GetType returns null and CreateInstance throws, so a
            // misspelt hazard name fails the test.
            return (Hazard)Activator.CreateInstance(typeof(Hazard).Assembly.GetType("MasterOfTheSevenTeas." + type), new object[] { null });
        }

        [Fact]
        public void ACherryBlossomTurnsToItsFloatingAngleOnceBelowItsTumble()
        {
            Hazard blossom = make("CherryBlossom");
            // The fixed seed 7 makes the hazard's random draws the same on every run.
            Random rNG = new Random(7);
            GameTime time = new GameTime();
            blossom.setActive(true);
            // placed high up on its first update, then down out of its tumble
            blossom.updateHazard(time, rNG);
            // Stops once the blossom is below a height of 150; the 5000 cap ends the loop if it
            // never gets there.
            for (int i = 0; i < 5000 && blossom.position.Y >= 150; i++)
            {
                blossom.updateHazard(time, rNG);
            }
            Assert.True(GameFixture.Field<bool>(blossom, "hasReorientated"));
            Vector3 floatRotation = GameFixture.Field<Vector3>(blossom, "floatRotation");
            // Records the distance to the floating angle now, so the next 20 updates can be shown
            // to bring the rotation closer.
            float before = Vector3.Distance(blossom.rotation, floatRotation);
            for (int i = 0; i < 20; i++)
            {
                blossom.updateHazard(time, rNG);
            }
            Assert.True(Vector3.Distance(blossom.rotation, floatRotation) < before);
        }

        [Theory]
        [InlineData("CherryBlossom")]
        [InlineData("LemonSlice")]
        public void AHazardSwitchedOffAndOnWhileItSplashesDownLeavesTheSurfaceAlone(string type)
        {
            Hazard hazard = make(type);
            // as it is while it splashes down and floats
            GameFixture.SetField(hazard, "surfaceInteract", true);
            GameFixture.SetField(hazard, "isFloating", true);
            // Any non-zero value will do, so that a reset to 0 can be seen.
            GameFixture.SetField(hazard, "surfaceInteractMultiplier", -3.5f);
            // Switching off and then on again is the order under test.
            hazard.setActive(false);
            hazard.setActive(true);
            Assert.False(GameFixture.Field<bool>(hazard, "surfaceInteract"));
            Assert.False(GameFixture.Field<bool>(hazard, "isFloating"));
            Assert.Equal(0f, GameFixture.Field<float>(hazard, "surfaceInteractMultiplier"));
        }
    }
}
