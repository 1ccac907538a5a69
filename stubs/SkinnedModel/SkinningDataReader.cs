// Stand-in for the SkinnedModel library of the XNA skinning sample (outside code, not served):
// reads back the SkinningData that stubs/ContentPipeline's SkinningDataWriter puts in a model's .xnb.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace SkinnedModel
{
    public class SkinningDataReader : ContentTypeReader<SkinningData>
    {
        protected override SkinningData Read(ContentReader input, SkinningData existingInstance)
        {
            Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
            int clipCount = input.ReadInt32();
            for (int i = 0; i < clipCount; i++)
            {
                string name = input.ReadString();
                TimeSpan duration = TimeSpan.FromTicks(input.ReadInt64());
                int keyframeCount = input.ReadInt32();
                List<Keyframe> keyframes = new List<Keyframe>(keyframeCount);
                for (int j = 0; j < keyframeCount; j++)
                {
                    int bone = input.ReadInt32();
                    TimeSpan time = TimeSpan.FromTicks(input.ReadInt64());
                    keyframes.Add(new Keyframe(bone, time, input.ReadMatrix()));
                }
                clips.Add(name, new AnimationClip(duration, keyframes));
            }
            int boneCount = input.ReadInt32();
            List<Matrix> bindPose = new List<Matrix>(boneCount);
            List<Matrix> inverseBindPose = new List<Matrix>(boneCount);
            List<int> hierarchy = new List<int>(boneCount);
            for (int i = 0; i < boneCount; i++)
            {
                bindPose.Add(input.ReadMatrix());
                inverseBindPose.Add(input.ReadMatrix());
                hierarchy.Add(input.ReadInt32());
            }
            return new SkinningData(clips, bindPose, inverseBindPose, hierarchy);
        }
    }
}
