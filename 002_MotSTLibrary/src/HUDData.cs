/*
 * Groups texture and font names for the heads-up display; the constructor leaves every list and
 * string null until assigned.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace MotSTLibrary
{
    public class HUDData
    {
        //list to store HUD data in
        public List<string> teaBagTextures; public List<string> bonusTextures; public List<string> specialTextures;
        public string teabagStringTexture;  public string teabagTagTexture;  public string healthTexture;  public string healthBackingTexture;
        public string hudFont;

        public HUDData() { }
    }
}
