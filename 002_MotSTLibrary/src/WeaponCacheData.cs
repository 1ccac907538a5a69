using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;


namespace MotSTLibrary
{
    //structure to hold the data for one type of weapon to be placed in a list
    //list of strings to hold texture names to be applied to weapon
    //list of strings to hold normal map names to be applied to weapon
    //list of strings to hold animation names to be applied to weapon
    //list of srings to hold child mesh names that the weapons model is comprised of      
    //string to hold the model name for the weapon
    //vector3 to hold scale of the weapon
    //vector3 to hold rotation of the weapon
    //float to hold the rate of fire value for the weapon in miliseconds
    //float to hold how quick the speed of the projectile reduces over time
    //int to hold base damage value for the weapon projectiles
    //float to hold the projectiles base muzzle velocity
    //float to hold the collision area size of the weapon
    public struct WeaponData { public List<string> textureNames; public List<string> normalMapNames; public string modelName;
        /// <summary>
        /// WeaponData is a struct, so reading an entry from weaponData gives a copy, and changing
        /// that copy does not change the list.
        /// </summary>
        public List<string> meshNames; public List<string> animationNames; public string soundName;
        /// <summary>
        /// weaponType and weaponName are not set by addWeaponData, so entries added that way keep
        /// the first value of each enum.
        /// </summary>
        public Vector3 scale; public Vector3 rotation; public WeaponType weaponType; public WeaponLabel weaponName;
        public float rateOfFire; public float dropOffRate; public int damage; public float speed; public float collisionSphereRadius; }

    public class WeaponCacheData
    {
        //list to store weapon data in
        public List<WeaponData> weaponData;
        /// <summary>
        /// generalWeaponSounds is not created by Initialize and stays null until it is assigned.
        /// </summary>
        public List<string> generalWeaponSounds;

        //private constructor
        private WeaponCacheData()
        {
            
        }

        //memory intiaizer
        public WeaponCacheData(bool createWritable)
        {
            Initialize();
        }

        //memory creation for cache objects created above i.e lists
        public void Initialize()
        {
            // Calling Initialize again discards every weapon already added.
            weaponData = new List<WeaponData>();
           
        }

        //method to add weapon data to the wewapon class so that it can be accessed by the xml writer object
        public void addWeaponData(List<string> textureNamesIn, List<string> normalMapNamesIn, List<string> animationNamesIn, List<string> meshNamesIn, string modelNameIn,
            Vector3 scaleIn, Vector3 rotationIn,float rateOfFireIn, float dropOffRateIn, int damageIn, float speedIn, float collisionSphereRadiusIn, string soundNameIn)
        {
            // The struct is filled in full before Add, because the list keeps its own copy.
            WeaponData tempWeaponData = new WeaponData();
            tempWeaponData.textureNames = textureNamesIn;
            tempWeaponData.normalMapNames = normalMapNamesIn;

            tempWeaponData.meshNames = meshNamesIn;
            tempWeaponData.animationNames = animationNamesIn;
            tempWeaponData.modelName = modelNameIn;

            tempWeaponData.scale = scaleIn;
            tempWeaponData.rotation = rotationIn;
            tempWeaponData.rateOfFire = rateOfFireIn;
            tempWeaponData.dropOffRate = dropOffRateIn;
            tempWeaponData.damage = damageIn;
            tempWeaponData.speed = speedIn;
            tempWeaponData.collisionSphereRadius = collisionSphereRadiusIn;
            tempWeaponData.soundName = soundNameIn;
            
            weaponData.Add(tempWeaponData);
        }
    }
}
