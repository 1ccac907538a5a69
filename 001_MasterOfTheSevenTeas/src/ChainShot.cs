using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MasterOfTheSevenTeas
{
    /// <summary>
    /// Bonus shot of two balls chained together: it flies like a cannon ball, spinning about its
    /// upright axis, and is destroyed on a hit, past the rim of the cup or in the water.
    /// </summary>
    class ChainShot : BonusWeapon
    {
        // radians the chain turns each update
        const float spinSpeed = 0.3f;

        public ChainShot(WeaponManager weaponManagerIn) : base(weaponManagerIn)
        {

        }

        public override void drawWeapon(Matrix projectionMatrix, Matrix viewMatrix, Plane clipPlane, bool useClipPlane, string technique, Texture2D shadowMap, Vector3 cameraPosition, Effect effectIn, GraphicsDevice deviceIn)
        {
            Matrix worldMatrix = Matrix.CreateScale(scale) * Matrix.CreateRotationX(rotation.X) * Matrix.CreateRotationY(rotation.Y) * Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateTranslation(position);
            Cannon.drawShotModel(model, meshNames, textures, normalMaps, worldMatrix, projectionMatrix, viewMatrix, clipPlane, useClipPlane, technique, shadowMap, weaponManager.ship.currentScene);
        }

        public override void updateWeapon(GameTime gameTimeIn)
        {
            base.updateWeapon(gameTimeIn);

            if (firedLifetime >= 0)
            {
                firedLifetime++;
            }
            currentDropOfRate += dropOffRate * ((float)Math.Pow(firedLifetime, 2.0) / 1000.0f);

            float xChange = speed * (float)Math.Cos(heading);
            float zChange = -1.0f * speed * (float)Math.Sin(heading);
            position += new Vector3(xChange, currentDropOfRate, zChange);
            rotation.Y += spinSpeed;

            collisionSphere = new BoundingSphere(position, sphereRadius);
        }
    }
}
