/*
 * Keeps one set of loaded textures, model and normal maps per speed modifier visual type, in a
 * dictionary keyed by that type and filled through addLoadedContent.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    public class ShipSpeedModifierCache
    {
        /// <summary>
        /// Callers read this directly; it starts empty, and nothing in this class removes entries.
        /// </summary>
        public Dictionary<modifierVisualType, shipSpeedModifierContentCache> shipSpeedModifierContent;

        public ShipSpeedModifierCache()
        {
            shipSpeedModifierContent = new Dictionary<modifierVisualType, shipSpeedModifierContentCache>();
        }

        public void addLoadedContent(List<Texture2D> texturesIn, Model modelIn, List<Texture2D> normalMapsIn, modifierVisualType typeIn)
        {
            // A type that is already present is skipped without an exception, so the first assets
            // added for a type stay and later calls for it change nothing.
            if(!shipSpeedModifierContent.ContainsKey(typeIn))
            {
                shipSpeedModifierContentCache content;
                content.textures = texturesIn;
                content.model = modelIn;
                content.normalMaps = normalMapsIn;
                shipSpeedModifierContent.Add(typeIn, content);
            }
        }
    }

    // the loaded assets of one speed modifier visual
    public struct shipSpeedModifierContentCache
    {
        public List<Texture2D> textures;
        public Model model;
        public List<Texture2D> normalMaps;
    }
}
