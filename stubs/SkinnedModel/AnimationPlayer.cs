// Stand-in for the SkinnedModel library of the XNA skinning sample (outside code, not served):
// plays one clip at a time, looping, and gives the matrices a skinned shader takes.
using System;
using Microsoft.Xna.Framework;

namespace SkinnedModel
{
    public class AnimationPlayer
    {
        SkinningData skinningData;
        AnimationClip currentClip;
        int nextKeyframe;

        Matrix[] boneTransforms;
        Matrix[] worldTransforms;
        Matrix[] skinTransforms;

        public TimeSpan CurrentTime { get; private set; }

        public AnimationPlayer(SkinningData skinningDataIn)
        {
            if (skinningDataIn == null)
            {
                throw new ArgumentNullException("skinningDataIn");
            }
            skinningData = skinningDataIn;
            int bones = skinningData.BindPose.Count;
            boneTransforms = new Matrix[bones];
            worldTransforms = new Matrix[bones];
            skinTransforms = new Matrix[bones];
            skinningData.BindPose.CopyTo(boneTransforms, 0);
            // Poses the rest skeleton now, so skin transforms are set before any Update; the XNA
            // sample leaves them zero until then.
            updateWorldAndSkin(Matrix.Identity);
        }

        // starts a clip from its beginning, with the skeleton at rest
        public void StartClip(AnimationClip clip)
        {
            if (clip == null)
            {
                throw new ArgumentNullException("clip");
            }
            currentClip = clip;
            CurrentTime = TimeSpan.Zero;
            nextKeyframe = 0;
            skinningData.BindPose.CopyTo(boneTransforms, 0);
        }

        // moves the clip on by time (or to time), looping past its end, and poses the skeleton
        public void Update(TimeSpan time, bool relativeToCurrentTime, Matrix rootTransform)
        {
            // With no clip this stub only poses the skeleton again; the XNA sample throws
            // InvalidOperationException here.
            if (currentClip != null)
            {
                if (relativeToCurrentTime)
                {
                    time += CurrentTime;
                }
                // Wraps absolute times too; the XNA sample wraps only relative ones and throws
                // ArgumentOutOfRangeException outside zero to the clip's length.
                if (currentClip.Duration > TimeSpan.Zero)
                {
                    while (time >= currentClip.Duration)
                    {
                        time -= currentClip.Duration;
                    }
                }
                else
                {
                    time = TimeSpan.Zero;
                }
                if (time < CurrentTime)
                {
                    // looped or went back: replay the keyframes from the start
                    nextKeyframe = 0;
                    skinningData.BindPose.CopyTo(boneTransforms, 0);
                }
                CurrentTime = time;
                while (nextKeyframe < currentClip.Keyframes.Count && currentClip.Keyframes[nextKeyframe].Time <= CurrentTime)
                {
                    Keyframe keyframe = currentClip.Keyframes[nextKeyframe];
                    boneTransforms[keyframe.Bone] = keyframe.Transform;
                    nextKeyframe++;
                }
            }
            updateWorldAndSkin(rootTransform);
        }

        public Matrix[] GetSkinTransforms()
        {
            return skinTransforms;
        }

        private void updateWorldAndSkin(Matrix rootTransform)
        {
            for (int bone = 0; bone < boneTransforms.Length; bone++)
            {
                int parent = skinningData.SkeletonHierarchy[bone];
                if (parent < 0)
                {
                    worldTransforms[bone] = boneTransforms[bone] * rootTransform;
                }
                else
                {
                    worldTransforms[bone] = boneTransforms[bone] * worldTransforms[parent];
                }
                skinTransforms[bone] = skinningData.InverseBindPose[bone] * worldTransforms[bone];
            }
        }
    }
}
