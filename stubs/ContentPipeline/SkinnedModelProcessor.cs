// Stand-in for the skinned model processor of the XNA skinning sample (outside code, not served):
// builds a model as MonoGame's ModelProcessor does, and puts its skeleton and named animation
// clips into Model.Tag as SkinnedModel.SkinningData.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using SkinnedModel;

namespace ContentPipeline
{
    [ContentProcessor(DisplayName = "Skinned Model - stand-in")]
    public class SkinnedModelProcessor : PlaceholderModelProcessor
    {
        public override ModelContent Process(NodeContent input, ContentProcessorContext context)
        {
            BoneContent skeleton = MeshHelper.FindSkeleton(input);
            if (skeleton == null)
            {
                throw new InvalidContentException("Input skeleton not found.");
            }
            // There is no check of the bone count against SkinnedEffect.MaxBones here, though the
            // XNA sample's processor throws when a skeleton has more bones.
            IList<BoneContent> bones = MeshHelper.FlattenSkeleton(skeleton);

            List<Matrix> bindPose = new List<Matrix>();
            List<Matrix> inverseBindPose = new List<Matrix>();
            List<int> skeletonHierarchy = new List<int>();
            Dictionary<string, int> boneIndices = new Dictionary<string, int>();
            foreach (BoneContent bone in bones)
            {
                boneIndices[bone.Name] = bindPose.Count;
                bindPose.Add(bone.Transform);
                inverseBindPose.Add(Matrix.Invert(bone.AbsoluteTransform));
                skeletonHierarchy.Add(bones.IndexOf(bone.Parent as BoneContent));
            }

            Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
            foreach (KeyValuePair<string, AnimationContent> animation in skeleton.Animations)
            {
                List<Keyframe> keyframes = new List<Keyframe>();
                foreach (KeyValuePair<string, AnimationChannel> channel in animation.Value.Channels)
                {
                    int boneIndex;
                    if (!boneIndices.TryGetValue(channel.Key, out boneIndex))
                    {
                        // A channel for a bone outside the skeleton is skipped here, where the XNA
                        // sample's processor throws instead.
                        continue;
                    }
                    foreach (AnimationKeyframe keyframe in channel.Value)
                    {
                        keyframes.Add(new Keyframe(boneIndex, keyframe.Time, keyframe.Transform));
                    }
                }
                keyframes.Sort((a, b) => a.Time.CompareTo(b.Time));
                if (keyframes.Count < 2 || animation.Value.Duration <= TimeSpan.Zero)
                {
                    throw new InvalidContentException("Animation " + animation.Key + " needs two keyframes and a length.");
                }
                clips.Add(animation.Key, new AnimationClip(animation.Value.Duration, keyframes));
            }

            ModelContent model = base.Process(input, context);
            model.Tag = new SkinningData(clips, bindPose, inverseBindPose, skeletonHierarchy);
            return model;
        }
    }
}
