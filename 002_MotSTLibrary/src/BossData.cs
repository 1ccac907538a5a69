namespace MotSTLibrary
{
    public struct bossData
    {
        public shipName bossShipType;
        public shipName minionShipType;
        public int maxMinionsOnScreen;
        public int maxMinions;
        //boss and minions will recieve random upgrades to weapons when spawned in
        public shipWeapons bossWeapon; //add in name, rof increase damage increase data
        public shipWeapons minionWeapon;
        /// <summary>
        /// This is a percentage; for example, 5 means a 5% increase.
        /// </summary>
        public float bossLifeModifier; //this is a percentage modifier for the life of the ship when doing the boss comparisons (aka this is a 5% increase)
        public float minionLifeModifier; //this is a percentage modifier so that the minion isnt just weaker than the boss (aka this is a 5% increase)
    }
}
