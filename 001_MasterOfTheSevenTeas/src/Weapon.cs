/*
 * A single shot or weapon owned by a WeaponManager. setContent gives it a model and metadata,
 * setStartingAttributes places it on firing and builds its collision sphere, and each updateWeapon
 * call runs the fire-counter cooldown. checkShotOutOfBounds and the hit methods set destroy and
 * report sounds or surface hits back to the manager; drawWeapon is an empty hook for subclasses.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MotSTLibrary;


namespace MasterOfTheSevenTeas
{
    public class Weapon
    {
        //Position, Scale, Rotation
        public Vector3 position;
        public Vector3 scale;
        public Vector3 rotation;

        // 3D object data
        public List<Texture2D> textures;

        public Model model;
        public List<Texture2D> normalMaps;

        public List<string> meshNames;
        public List<string> animationNames;

        // Sound Data
        public string soundName;

        // Weapon Data
        public WeaponType weaponType;
        public WeaponLabel weaponName;

        /// <summary>
        /// -1 until setFired sets it to 0; nothing in this class advances it.
        /// </summary>
        public int firedLifetime = -1;
        public float rateOfFire;
        public float dropOffRate;
        public int damage;
        public float speed;
        public float heading;

        // Current drop off rate
        public float currentDropOfRate;

        // Left and right fire counters
        public int leftFireCounter;
        /// <summary>
        /// Both counters only fall, by at most one per updateWeapon call, and stop at zero.
        /// </summary>
        public int rightFireCounter;

        /// <summary>
        /// Starts at zero, so the first call after 16 ms of game time decrements.
        /// </summary>
        public TimeSpan lastUpdate;

        // Destruction bool
        public bool destroy;

        // Collision Sphere
        protected BoundingSphere collisionSphere;
        public float sphereRadius;

        public bool hitAll;

        // Parent reference
        protected WeaponManager weaponManager;

        public Weapon(WeaponManager weaponManagerIn)
        {
            // Initialise is virtual and runs inside the base constructor, so an override sees
            // derived field initialisers but not values set in the derived constructor body.
            Initialise(weaponManagerIn);
        }

        protected virtual void Initialise(WeaponManager weaponManagerIn)
        {
            weaponManager = weaponManagerIn;
        }

        public void setContent(List<Texture2D> texturesIn, List<Texture2D> normalMapsIn, Model modelIn,
                               List<string> meshNamesIn, List<string> animationNamesIn,
                               Vector3 positionIn, Vector3 scaleIn, Vector3 rotationIn, 
                               WeaponType weaponTypeIn, WeaponLabel weaponNameIn,
                               float collisionSphereRadiusIn, string soundNameIn)
        {
            position = positionIn;
            scale = scaleIn;
            rotation = rotationIn;
            textures = texturesIn;
            normalMaps = normalMapsIn;
            model = modelIn;
            meshNames = meshNamesIn;
            animationNames = animationNamesIn;
            weaponType = weaponTypeIn;
            weaponName = weaponNameIn;

            sphereRadius = collisionSphereRadiusIn;

            soundName = soundNameIn;
        }

        public virtual void setStartingAttributes(Vector3 startingPosition, float headingIn,
                                                  float dropOffRateIn, int damageIn, float speedIn,
                                                  float rateOfFireIn, float startingDropOffRate)
        {
            position = startingPosition;
            heading = headingIn;
            dropOffRate = dropOffRateIn;
            damage = damageIn;
            speed = speedIn;
            rateOfFire = rateOfFireIn;
            currentDropOfRate = startingDropOffRate;

            // The sphere is fixed here at the start position; getBoundingSpheres returns this
            // snapshot unless a subclass rebuilds it.
            collisionSphere = new BoundingSphere(position, sphereRadius);
        }

        public virtual BoundingSphere[] getBoundingSpheres()
        {
            BoundingSphere[] bSpheres = new BoundingSphere[1];
            bSpheres[0] = collisionSphere;
            return bSpheres;
        }

        public void setFired()
        {
            firedLifetime = 0;
        }

        public virtual void drawWeapon(Matrix projectionMatrix,
                                      Matrix viewMatrix, Plane clipPlane, bool useClipPlane,
                                      string technique, Texture2D shadowMap, 
                                      Vector3 cameraPosition, Effect effectIn,
                                      GraphicsDevice deviceIn)
        {

        }

        public virtual void updateWeapon(GameTime gameTimeIn)
        {
            decrementFireCounters(gameTimeIn);
            

        }

        private void decrementFireCounters(GameTime gameTimeIn)
        {
            // Strictly more than 16 ms must pass, and a long gap still takes off only one step. At
            // 60 updates per second, about 16.7 ms apart, each update counts.
            if (gameTimeIn.TotalGameTime - lastUpdate > TimeSpan.FromMilliseconds(16))
            {
                lastUpdate = gameTimeIn.TotalGameTime;
                // decrease left and right fire counters
                if (leftFireCounter > 0)
                {
                    leftFireCounter--;
                }

                if (rightFireCounter > 0)
                {
                    rightFireCounter--;
                }
            }
        }

        public virtual void checkShotOutOfBounds(ref Vector3 centrePoint, ref float maxRadius)
        {
            float distX = Math.Abs(position.X - (centrePoint.X));
            float distZ = Math.Abs(position.Z - (centrePoint.Z));

            // Compares squared distance on X and Z only, so height is ignored. Centre (0, 0) and
            // radius 10: a shot at (6, 8) gives 36 + 64 = 100, not above 100, and survives.
            if ((Math.Pow(distX, 2) + Math.Pow(distZ, 2)) > Math.Pow(maxRadius, 2))
            {
                destroy = true;
                weaponManager.playWeaponHitCupSound();
            }

            // if hits the water
            if (position.Y < 0)
            {
                // Independent of the radius check, so a shot both outside the circle and below Y 0
                // triggers both sounds.
                destroy = true;
                weaponManager.playWeaponHitWaterSound();
                weaponManager.weaponHitSurface(position, 1.0f);
            }
        }

        /// <summary>
        /// The base ignores which ship and shot were hit and only marks the weapon for removal.
        /// </summary>
        public virtual void hitTarget(Ship targetHit, int shotIndex)
        {
            destroy = true;            
        }

        public virtual void hitNonDamageableTarget()
        {
            destroy = true;
        }
    }

}
