using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace MotSTLibrary
{
    /// <summary>
    /// The position of each entry sets its numeric value, so inserting a new one shifts every value
    /// after it.
    /// </summary>
    public enum PickUpType {
                           Loot, Health, BonusShipSpeed, BonusShipSlow, BonusRof, BonusRange, BonusProjectileSpeed, BonusDamage, 
                           WeaponBasicChainShot, WeaponBasicGrapeShot, WeaponBasicExplosiveShot,  WeaponSpecialShark, 
                           WeaponSpecialNinja, WeaponSpecialSquid, WeaponSpecialMine, WeaponSpecialTorpedo, WeaponSpecialKrakenBait,
                           WeaponSpecialRumMine, WeaponSpecialSeagull
                          };
    public enum PickUpSuperType { Loot, Health, Bonus, Shot, Special };
    public enum shipEffect { guvnor, shark, ninja, squid, NoEffect };
    /// <summary>
    /// These values are set by hand to keep in step with PickUpType: RoFBonus is 4, as
    /// PickUpType.BonusRof is, because the numbering there starts at Loot = 0.
    /// </summary>
    public enum HUDBonus { RoFBonus = 4, RangeBonus = 5, ProjectileSpeedBonus = 6, DamageBonus = 7 };
    /// <summary>
    /// The values 11 to 18 match the equally named members of WeaponLabel, so the two enums can be
    /// cast into each other.
    /// </summary>
    public enum HUDTagBonus { SharkSpecial = 11, NinjaSpecial = 12, SquidSpecial = 13, MineSpecial = 14, TorpedoSpecial =15, KrakenBaitSpecial = 16,
                                RumMineSpecial = 17, SeagullSpecial = 18 
                            };

    // types of ship weapons
    public enum WeaponType { Basic, Bonus, Special };
    //labels of ship weaopns for handling weapons by ai
    public enum WeaponLabel
    {
        /// <summary>
        /// CannonBall is 0 and the other labels start at 8, which keeps them equal to the
        /// HUDTagBonus values for the specials.
        /// </summary>
        CannonBall, ChainShot = 8, GrapeShot = 9, ExplosiveShot = 10, Shark = 11, Ninja = 12, Squid = 13, Mine = 14, Torpedo = 15, KrakenBait = 16, RumMine = 17,
        Seagull = 18
    };

    //so the ai can level up the basic weapon
    public struct shipWeapons
    {
        public WeaponLabel weaponType;
        public int rateOfFireIncrease;
        public float damageIncrease;
    }

    // struct for each iten
    public struct pickUpContents
    {
        /// <summary>
        /// pickUpSuperType and soundName are not set by addPickUpData and keep their defaults.
        /// </summary>
        public List<string> textureNames;
        public List<string> normalMapNames;
        public string modelName;
        public List<string> meshNames;
        public List<string> animationNames;
        public string soundName;
        public PickUpType pickUpType;
        public PickUpSuperType pickUpSuperType;
        public Vector3 scale;
        public Vector3 rotation;
        public float value;
        public int duration;
        public float collisionSphereRadius;
        public float floatHeight; // the height in the ocean the pickup will be placed.
    }

    public class PickUpData
    {

        // lists to contain data required by the gasmcontent manager class
        public List<pickUpContents> pickUpData;

        //private constructor
        private PickUpData()
        {
            
        }

        // instatiator
        public PickUpData(bool createWritable)
        {
            Initialize();
        }

        // memory initialiser
        public void Initialize()
        {
            pickUpData = new List<pickUpContents>();
        }

        //metod to add pickup data
        public void addPickUpData(List<string> textureNamesIn, List<string> normalMapNamesIn, List<string> animationNamesIn, 
            List<string> meshNamesIn, string modelNameIn,  PickUpType pickUpTypeIn, Vector3 scaleIn, Vector3 rotationIn, 
            float valueIn, int durationIn, float collisionSphereRadiusIn, float floatHeightIn)
        {
            // The struct is filled in before Add, since the list stores a copy.
            pickUpContents tempPickUp = new pickUpContents();
            tempPickUp.textureNames = textureNamesIn;
            tempPickUp.normalMapNames = normalMapNamesIn;
            tempPickUp.meshNames = meshNamesIn;
            tempPickUp.animationNames = animationNamesIn;
            tempPickUp.modelName = modelNameIn;
            tempPickUp.pickUpType = pickUpTypeIn;

            tempPickUp.scale = scaleIn;
            tempPickUp.rotation = rotationIn;
            tempPickUp.value = valueIn;
            tempPickUp.duration = durationIn;
            tempPickUp.collisionSphereRadius = collisionSphereRadiusIn;
            tempPickUp.floatHeight = floatHeightIn;
            pickUpData.Add(tempPickUp);
        }
    }
}
