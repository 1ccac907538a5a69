/*
 * AnimatedHazard adds skeletal animation to a Hazard. setAnimationData stores the clip names, and
 * setupAnimations then reads the model's skinning data, maps each name to its clip and starts the
 * first one. updateHazard advances the animation each frame. drawHazard picks a skinned or plain
 * shader technique for every mesh effect, fills in the transform, texture, lighting and shadow
 * parameters, and draws each mesh. The model must be loaded and setAnimationData called before
 * setupAnimations.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SkinnedModel;
using MotSTLibrary;
using System.Collections.Generic;

namespace MasterOfTheSevenTeas
{
    class AnimatedHazard : Hazard
    {
        #region Declarations
        /// <summary>
        /// Created only in setupAnimations and null before then, so every use is guarded by
        /// usingAnimations.
        /// </summary>
        protected AnimationPlayer animationPlayer;
        /// <summary>
        /// Keys come from animationNames, and Dictionary.Add throws if the same name appears twice.
        /// </summary>
        protected Dictionary<string, AnimationClip> animationClips;
        /// <summary>
        /// Stays false until setupAnimations finishes, which keeps updates and the skinned draw
        /// path off for models without animation.
        /// </summary>
        protected bool usingAnimations;
        public List<string> animationNames;
        #endregion

        public AnimatedHazard(Scene sceneIn)
            :base(sceneIn)
        {
        }

        public virtual void setupAnimations()
        {
           
                SkinningData skinningData;

                // Look up our custom skinning information.
                skinningData = model.Tag as SkinningData;

                // The Tag holds SkinningData only when the model went through the skinned
                // processor, and the as-cast yields null for anything else.
                if (skinningData == null)
                {
                    throw new InvalidOperationException("Model was loaded with Skinned model processor but contains no skinning data");
                }

                // Create a player, and loop the first animation clip.
                animationPlayer = new AnimationPlayer(skinningData);

                animationClips = new Dictionary<string, AnimationClip>();
                // A null animationNames list throws here, so setAnimationData must run first.
                for (int i = 0; i < animationNames.Count; i++)
                {
                    animationClips.Add(animationNames[i], skinningData.AnimationClips[animationNames[i]]);
                }

                usingAnimations = true;

                // The first listed name is the clip that plays on start, and an empty list throws
                // on this index.
                animationPlayer.StartClip(animationClips[animationNames[0]]);
        }

        public virtual void setAnimationData(List<string> animationNamesIn)
        {
            animationNames = animationNamesIn;
        }

        public override void updateHazard (GameTime gameTime, Random rNG)
        {
            if (usingAnimations)
            {
                // The root transform is left as identity, so all placement in the world comes from
                // the world matrix built in drawHazard.
                animationPlayer.Update(gameTime.ElapsedGameTime, true, Matrix.Identity);
            }
        }

        public override void drawHazard(GraphicsDevice device, Matrix projectionMatrix,
                                        Matrix viewMatrix, Plane clipPlane, bool useClipPlane, string technique, Texture2D shadowMap, Vector3 cameraPosition)
        {

            if (doDraw)
            {

                if (objectAlpha != 1)
                {
                    device.BlendState = BlendState.NonPremultiplied;
                }

                // This one-element array is only a placeholder, because xBones is set only on the
                // animated path, where it is replaced by the real skin transforms.
                Matrix[] animTransforms = new Matrix[1];

                if (usingAnimations)
                {
                    animTransforms = animationPlayer.GetSkinTransforms();
                }

                //Setup world matrix
                Matrix worldMatrix = Matrix.CreateScale(scale) * Matrix.CreateRotationX(rotation.X)
                            * Matrix.CreateRotationY(rotation.Y) *
                                Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateTranslation(position);
                Matrix[] transforms = new Matrix[model.Bones.Count];
                model.CopyAbsoluteBoneTransformsTo(transforms);

                foreach (ModelMesh mesh in model.Meshes)
                {
                    foreach (Effect currentEffect in mesh.Effects)
                    {
                        if (usingAnimations)
                        {
                            //Specific Technique Calls
                            if (technique == "ShadowedScene")
                            {
                                // ShadowedScene is redirected to AlphaSceneSkinned, while any
                                // other technique name X looks up XSkinned.
                                currentEffect.CurrentTechnique = currentEffect.Techniques["AlphaSceneSkinned"];
                            }
                            else
                            {
                                currentEffect.CurrentTechnique = currentEffect.Techniques[technique + "Skinned"];
                            }

                            currentEffect.Parameters["xBones"].SetValue(animTransforms);
                        }
                        else
                        {
                            currentEffect.CurrentTechnique = currentEffect.Techniques[technique];
                        }

                        currentEffect.Parameters["xWorld"].SetValue(transforms[mesh.ParentBone.Index] * worldMatrix);
                        currentEffect.Parameters["xView"].SetValue(viewMatrix);
                        currentEffect.Parameters["xProjection"].SetValue(projectionMatrix);
                        currentEffect.Parameters["xAlpha"].SetValue(objectAlpha);

                        // meshNames, textures and normalMaps are parallel lists sharing one index,
                        // and a mesh with no matching name is left with its effect's previous
                        // texture and normal map.
                        for (int i = 0; i < meshNames.Count; i++)
                        {
                            if (mesh.Name == meshNames[i])
                            {
                                currentEffect.Parameters["xTexture"].SetValue(textures[i]);
                                currentEffect.Parameters["xNormalMap"].SetValue(normalMaps[i]);
                            }
                        }

                        // Without a clip plane the parameter is not touched, so it keeps whatever
                        // value was last set.
                        if (useClipPlane)
                        {
                            currentEffect.Parameters["xClipPlane0"].SetValue(new Vector4(clipPlane.Normal, clipPlane.D));
                        }

                        currentEffect.Parameters["xEnableLighting"].SetValue(true);
                        currentEffect.Parameters["xLightDirection"].SetValue(parentScene.sceneData.lightDirection);
                        currentEffect.Parameters["xAmbient"].SetValue(parentScene.sceneData.ambientLight);
                        currentEffect.Parameters["xLightPos"].SetValue(parentScene.sceneData.lightPosition);
                        currentEffect.Parameters["xSMapLightsViewProjection"].SetValue(parentScene.lightsViewProjection);
                        currentEffect.Parameters["xShadowMap"].SetValue(shadowMap);
                    }

                    //This is the actual drawing call
                    mesh.Draw();
                }
                // Resets blending so that later draws are not affected by this object's alpha.
                device.BlendState = BlendState.Opaque;
            }
        }
    }
}
