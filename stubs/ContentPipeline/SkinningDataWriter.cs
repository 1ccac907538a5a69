// Stand-in for the content writer of the XNA skinning sample (outside code, not served): writes
// the SkinningData that SkinnedModel.SkinningDataReader reads back at run time.
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;
using SkinnedModel;

namespace ContentPipeline
{
    [ContentTypeWriter]
    public class SkinningDataWriter : ContentTypeWriter<SkinningData>
    {
        protected override void Write(ContentWriter output, SkinningData value)
        {
            // Writes its own flat layout rather than the sample writer's WriteObject calls, so the
            // runtime reader must read fields in exactly this order.
            output.Write(value.AnimationClips.Count);
            foreach (KeyValuePair<string, AnimationClip> clip in value.AnimationClips)
            {
                output.Write(clip.Key);
                output.Write(clip.Value.Duration.Ticks);
                output.Write(clip.Value.Keyframes.Count);
                foreach (Keyframe keyframe in clip.Value.Keyframes)
                {
                    output.Write(keyframe.Bone);
                    output.Write(keyframe.Time.Ticks);
                    output.Write(keyframe.Transform);
                }
            }
            output.Write(value.BindPose.Count);
            for (int i = 0; i < value.BindPose.Count; i++)
            {
                output.Write(value.BindPose[i]);
                output.Write(value.InverseBindPose[i]);
                output.Write(value.SkeletonHierarchy[i]);
            }
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            return "SkinnedModel.SkinningDataReader, SkinnedModel";
        }

        public override string GetRuntimeType(TargetPlatform targetPlatform)
        {
            return "SkinnedModel.SkinningData, SkinnedModel";
        }
    }
}
