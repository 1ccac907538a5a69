// Stand-in for the art pipeline's model processing: MonoGame 3.8.6's OpenAssetImporter gives each
// mesh a plain MaterialContent, which the game could not read back. The game replaces every mesh
// part's effect with a clone of its master effect, so each part gets a plain BasicEffect here.
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;

namespace ContentPipeline
{
    [ContentProcessor(DisplayName = "Placeholder Model - stand-in")]
    public class PlaceholderModelProcessor : ModelProcessor
    {
        protected override MaterialContent ConvertMaterial(MaterialContent material, ContentProcessorContext context)
        {
            return base.ConvertMaterial(new BasicMaterialContent { Name = material.Name }, context);
        }
    }
}
