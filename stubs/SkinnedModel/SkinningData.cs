// Stand-in for the SkinnedModel library of the XNA skinning sample (outside code, not served):
// the skeleton and the named animation clips that the skinned model processor puts in Model.Tag.
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace SkinnedModel
{
    public class SkinningData
    {
        // clips by name
        public Dictionary<string, AnimationClip> AnimationClips { get; private set; }
        // each bone's transform relative to its parent, at rest
        public List<Matrix> BindPose { get; private set; }
        // from model space into each bone's space, at rest
        public List<Matrix> InverseBindPose { get; private set; }
        // the parent index of each bone, -1 for the root
        public List<int> SkeletonHierarchy { get; private set; }

        public SkinningData(Dictionary<string, AnimationClip> animationClips, List<Matrix> bindPose,
            List<Matrix> inverseBindPose, List<int> skeletonHierarchy)
        {
            AnimationClips = animationClips;
            BindPose = bindPose;
            InverseBindPose = inverseBindPose;
            SkeletonHierarchy = skeletonHierarchy;
        }
    }
}
