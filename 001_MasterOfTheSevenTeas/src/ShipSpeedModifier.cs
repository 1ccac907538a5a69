/*
 * Holds one ship's temporary speed and turn-speed bonus, plus an optional 3D visual that rides
 * along with the ship while the bonus lasts. Visuals are registered per modifierVisualType through
 * setNewVisual, and setupAnimations gives a registered visual a skinned animation player.
 * changeSpeedBoost starts, stacks or refreshes the bonus and picks the visual to show.
 * updateShipEffect runs each update to count the duration down, keep visuals placed by the ship's
 * heading and play the deploy animation, and drawShipModifier renders the current visual. Visual
 * data lives in the modifierVisual struct, so every change is made on a copy and written back into
 * the dictionary.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using SkinnedModel;
using ProjectMercury;
using ProjectMercury.Emitters;
using ProjectMercury.Modifiers;
using ProjectMercury.Renderers;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    public class ShipSpeedModifier
    {
        //Varibles for Speed Modifier Effects
        protected Ship effectedShip;
        /// <summary>
        /// Set by changeSpeedBoost when a visual is chosen and cleared when the duration runs out.
        /// Drawing needs it together with effectActive and usingVisual.
        /// </summary>
        protected bool isDrawable;
        public bool effectActive;
        public bool effectPaused;
        /// <summary>
        /// Both bonus values are reset to 0 when the duration expires or clearSpeedModifier runs.
        /// </summary>
        public float speedBoost;
        public float turnSpeedBoost;
        /// <summary>
        /// Updates left for the bonus. updateShipEffect counts it down, and each changeSpeedBoost
        /// call replaces it rather than extending it.
        /// </summary>
        public int remainingDuration;
        /// <summary>
        /// Number of incremental bonuses stacked so far; changeSpeedBoost caps it at 4.
        /// </summary>
        public int increments;
        public Dictionary<modifierVisualType, modifierVisual> modifierVisuals;
        /// <summary>
        /// Only meaningful while usingVisual is true.
        /// </summary>
        private modifierVisualType currentVisualType;
        private bool usingVisual;
        /// <summary>
        /// True while the first pass of a deploy clip is playing.
        /// </summary>
        private bool showingDeployAnim;
        /// <summary>
        /// Animation clip times from the previous and current update. A drop between them means the
        /// deploy clip has wrapped back to its start.
        /// </summary>
        private TimeSpan previousTime;
        private TimeSpan deployTime;

        public ShipSpeedModifier(Ship shipIn)
        {
            this.effectedShip = shipIn;
            this.modifierVisuals = new Dictionary<modifierVisualType, modifierVisual>();
        }

        public void setNewVisual(List<Texture2D> texturesIn, List<Texture2D> normalMapsIn, Model modelIn, List<string> meshNamesIn, List<string> animationNamesIn, Vector3 positionIn, Vector3 scaleIn, Vector3 rotationIn, string soundNameIn, modifierVisualType visualTypeIn, Vector3 offsetPositionIn)
        {
            // A type that is already registered is kept as it is, and the new arguments are
            // dropped.
            if (!modifierVisuals.ContainsKey(visualTypeIn))
            {
                modifierVisual newModifierVisual = new modifierVisual();

                newModifierVisual.position = positionIn;
                newModifierVisual.scale = scaleIn;
                newModifierVisual.rotation = rotationIn;
                // rotationOffset keeps the given rotation so that changePosition can add the
                // ship's heading to it each update.
                newModifierVisual.rotationOffset = rotationIn;
                newModifierVisual.textures = texturesIn;
                newModifierVisual.normalMaps = normalMapsIn;
                newModifierVisual.model = modelIn;
                newModifierVisual.meshNames = meshNamesIn;
                newModifierVisual.animationNames = animationNamesIn;
                newModifierVisual.soundName = soundNameIn;
                newModifierVisual.offsetPosition = offsetPositionIn;
                newModifierVisual.usingAnimations = false;

                modifierVisuals.Add(visualTypeIn, newModifierVisual);
                // Places the new visual on the ship straight away instead of waiting for the next
                // update.
                this.changePosition();
            }
        }

        public virtual void setupAnimations(modifierVisualType visualTypeIn)
        {
            // Must follow setNewVisual for the same type; unregistered types are ignored. The
            // model's Tag must hold SkinningData, and every name in animationNames must be a clip
            // in it, or the dictionary lookup throws. A name listed twice makes Add throw.
            if (modifierVisuals.ContainsKey(visualTypeIn))
            {
                modifierVisual currentModifierVisual = modifierVisuals[visualTypeIn];
                // Look up our custom skinning information.
                SkinningData skinningData = currentModifierVisual.model.Tag as SkinningData;

                if (skinningData == null)
                    throw new InvalidOperationException("Model was loaded with Skinned model processor but contains no skinning data");

                currentModifierVisual.animationPlayer = new AnimationPlayer(skinningData);
                currentModifierVisual.animationClips = new Dictionary<string,AnimationClip>();

                for (int i = 0; i < currentModifierVisual.animationNames.Count; i++)
                {
                    currentModifierVisual.animationClips.Add(currentModifierVisual.animationNames[i], skinningData.AnimationClips[currentModifierVisual.animationNames[i]]);
                }
                currentModifierVisual.usingAnimations = true;
                // The struct was read as a copy, so it is stored back for the new player and
                // usingAnimations to take effect.
                modifierVisuals[visualTypeIn] = currentModifierVisual;
            }
        }

        public virtual void drawShipModifier(Matrix projectionMatrix, Matrix viewMatrix, Plane clipPlane, bool useClipPlane, string technique, Texture2D shadowMap, Vector3 cameraPosition, Effect effectIn, GraphicsDevice deviceIn)
        {
            // All three flags must hold; isDrawable and effectActive both go false when the
            // duration expires.
            if (this.isDrawable && this.effectActive && this.usingVisual)
            {
                // Applies scale, then the X, Y and Z rotations, then translation to the position
                // set by changePosition. Each mesh applies this after its own absolute bone
                // transform.
                Matrix extraTransforms = Matrix.CreateScale(modifierVisuals[currentVisualType].scale) * Matrix.CreateRotationX(modifierVisuals[currentVisualType].rotation.X) * Matrix.CreateRotationY(modifierVisuals[currentVisualType].rotation.Y) * Matrix.CreateRotationZ(modifierVisuals[currentVisualType].rotation.Z) * Matrix.CreateTranslation(modifierVisuals[currentVisualType].position);

                Matrix[] transforms;
                int i;
                // Placeholder matrix. It is only sent to the effect when the visual is animated,
                // and in that case it has already been replaced by the player's skin transforms.
                Matrix[] bones = new Matrix[1]{new Matrix()};

                if (modifierVisuals[currentVisualType].usingAnimations)
                {
                    bones = modifierVisuals[currentVisualType].animationPlayer.GetSkinTransforms();
                }
                transforms = new Matrix[modifierVisuals[currentVisualType].model.Bones.Count];
                modifierVisuals[currentVisualType].model.CopyAbsoluteBoneTransformsTo(transforms);
                foreach (ModelMesh mesh in modifierVisuals[currentVisualType].model.Meshes)
                {
                    foreach (Effect currentEffect in mesh.Effects)
                    {
                        if (modifierVisuals[currentVisualType].usingAnimations)
                        {
                            // Animated visuals use the technique name with a "Skinned" suffix, so
                            // the effect must define both names.
                            currentEffect.CurrentTechnique = currentEffect.Techniques[technique + "Skinned"];
                            currentEffect.Parameters["xBones"].SetValue(bones);
                        }
                        else
                        {
                            currentEffect.CurrentTechnique = currentEffect.Techniques[technique];
                        }
                        currentEffect.Parameters["xWorld"].SetValue(transforms[mesh.ParentBone.Index] * extraTransforms);
                        currentEffect.Parameters["xView"].SetValue(viewMatrix);
                        currentEffect.Parameters["xProjection"].SetValue(projectionMatrix);
                        // meshNames, textures and normalMaps are parallel lists: the mesh whose
                        // name matches entry i gets texture i and normal map i. A mesh with no
                        // match keeps whatever the effect last held.
                        for (i = 0; i < modifierVisuals[currentVisualType].meshNames.Count; i++)
                        {
                            if (mesh.Name == modifierVisuals[currentVisualType].meshNames[i])
                            {
                                currentEffect.Parameters["xTexture"].SetValue(modifierVisuals[currentVisualType].textures[i]);
                                currentEffect.Parameters["xNormalMap"].SetValue(modifierVisuals[currentVisualType].normalMaps[i]);
                            }
                        }
                        if (useClipPlane)
                        {
                            currentEffect.Parameters["xClipPlane0"].SetValue(new Vector4(clipPlane.Normal, clipPlane.D));
                        }
                        currentEffect.Parameters["xEnableLighting"].SetValue(true);
                        // Lighting and the shadow view-projection come from the ship's current
                        // scene.
                        currentEffect.Parameters["xLightDirection"].SetValue(this.effectedShip.currentScene.sceneData.lightDirection);
                        currentEffect.Parameters["xAmbient"].SetValue(this.effectedShip.currentScene.sceneData.ambientLight);
                        currentEffect.Parameters["xLightPos"].SetValue(this.effectedShip.currentScene.sceneData.lightPosition);
                        currentEffect.Parameters["xSMapLightsViewProjection"].SetValue(this.effectedShip.currentScene.lightsViewProjection);
                        currentEffect.Parameters["xShadowMap"].SetValue(shadowMap);
                    }
                    mesh.Draw();
                }
            }
        }

        public virtual void updateShipEffect(GameTime gameTimeIn)
        {
            if (effectActive && !effectPaused)
            {
                // While an outboard visual is showing, the ship's momentum is set to its max speed
                // on every update.
                if (this.currentVisualType == modifierVisualType.outBoard || this.currentVisualType == modifierVisualType.outBoardStill)
                {
                    if (this.usingVisual)
                    {
                        this.effectedShip.momentum = this.effectedShip.maxSpeed;
                    }
                }
                if (this.remainingDuration > 0)
                {
                    this.remainingDuration--;
                    // When the count reaches 0 on this update, every bonus value and flag is
                    // cleared, which also stops drawing.
                    if (this.remainingDuration == 0)
                    {
                        this.speedBoost = 0;
                        this.turnSpeedBoost = 0;
                        this.increments = 0;
                        this.usingVisual = false;
                        this.isDrawable = false;
                        this.effectActive = false;
                    }
                }
                // Runs even on the update where the bonus ended, so the visuals stay placed on the
                // ship.
                this.changePosition();
                if (this.usingVisual)
                {
                    if (this.modifierVisuals[this.currentVisualType].usingAnimations)
                    {
                        // Advances the clip by the elapsed time. The check below treats a drop in
                        // the clip time as the clip having wrapped, meaning the deploy pass is
                        // over.
                        this.modifierVisuals[currentVisualType].animationPlayer.Update(gameTimeIn.ElapsedGameTime, true, Matrix.Identity);
                        if (showingDeployAnim)
                        {
                            this.previousTime = this.deployTime;
                            this.deployTime = this.modifierVisuals[currentVisualType].animationPlayer.CurrentTime;
                            if (this.previousTime > this.deployTime)
                            {
                                // Only outBoard and anchor switch to still variants; any other
                                // type replays its own first clip. The still type must be
                                // registered with animations, since its player and clips are used
                                // directly.
                                switch (this.currentVisualType)
                                {
                                    case modifierVisualType.outBoard:
                                        this.currentVisualType = modifierVisualType.outBoardStill;
                                        break;

                                    case modifierVisualType.anchor:
                                        this.currentVisualType = modifierVisualType.anchorStill;
                                        break;
                                }
                                this.modifierVisuals[currentVisualType].animationPlayer.StartClip(this.modifierVisuals[currentVisualType].animationClips[this.modifierVisuals[this.currentVisualType].animationNames[0]]);
                                this.showingDeployAnim = false;
                            }
                        }
                    }
                }
            }
        }

        public void changePosition()
        {
            // Keys are copied first because a dictionary cannot be assigned to while it is being
            // enumerated.
            Vector3 deltaX = new Vector3();
            Vector3 deltaZ = new Vector3();
            modifierVisual visual;
            List<modifierVisualType> visualTypes = new List<modifierVisualType>();
            foreach (KeyValuePair<modifierVisualType, modifierVisual> keyValuePair in this.modifierVisuals)
            {
                visualTypes.Add(keyValuePair.Key);
            }
            for (int i = 0; i < visualTypes.Count; i++)
            {
                // The X offset runs along (cos h, -sin h), and the Z offset runs along the heading
                // turned a quarter turn, which works out to (-sin h, -cos h). Example: heading 0
                // and offset (2, 1, 3) put the visual at the ship position + (2, 1, -3).
                deltaX.X = this.modifierVisuals[visualTypes[i]].offsetPosition.X * (float)Math.Cos(this.effectedShip.heading);
                deltaX.Z = -1f * (this.modifierVisuals[visualTypes[i]].offsetPosition.X * (float)Math.Sin(this.effectedShip.heading));
                deltaZ.X = this.modifierVisuals[visualTypes[i]].offsetPosition.Z * (float)Math.Cos(this.effectedShip.heading + (MathHelper.Pi / 2));
                deltaZ.Z = -1f * (this.modifierVisuals[visualTypes[i]].offsetPosition.Z * (float)Math.Sin(this.effectedShip.heading + (MathHelper.Pi / 2)));
                visual = this.modifierVisuals[visualTypes[i]];
                visual.position = this.effectedShip.position + deltaX + deltaZ;
                visual.position.Y += this.modifierVisuals[visualTypes[i]].offsetPosition.Y;
                // Yaw follows the ship heading plus the stored offset, and a single turn pulls it
                // back into the range 0 to 2π.
                visual.rotation.Y = this.effectedShip.heading + visual.rotationOffset.Y;
                if (visual.rotation.Y > MathHelper.TwoPi)
                {
                    visual.rotation.Y -= MathHelper.TwoPi;
                }
                if (visual.rotation.Y < 0)
                {
                    visual.rotation.Y += MathHelper.TwoPi;
                }
                this.modifierVisuals[visualTypes[i]] = visual;
            }
        }

        public void setDrawable(bool isDrawableIn)
        {
            this.isDrawable = isDrawableIn;
        }

        public void changeSpeedBoost(float speedBonusIn, float turnSpeedBonusIn, int duration, Boolean incrementalType, bool isVisual, modifierVisualType usingVisualType)
        {
            // While time remains, a non-incremental bonus keeps the larger of the current and new
            // value, for speed and turn separately. An incremental bonus adds on, up to 4 stacks
            // in all. Example: an incremental 0.5 from nothing gives 0.5 with 1 increment; three
            // more calls give 2.0 with 4, and further calls only refresh the duration.
            if (this.remainingDuration > 0)
            {
                if (!incrementalType)
                {
                    if (this.speedBoost < speedBonusIn)
                    {
                        this.speedBoost = speedBonusIn;
                    }
                    if (this.turnSpeedBoost < turnSpeedBonusIn)
                    {
                        this.turnSpeedBoost = turnSpeedBonusIn;
                    }
                }
                else
                {
                    if (this.increments < 4)
                    {
                        this.speedBoost = this.speedBoost + speedBonusIn;
                        this.turnSpeedBoost = this.turnSpeedBoost + turnSpeedBonusIn;
                        this.increments++;
                    }
                }
            }
            else
            {
                // With no time left, the new bonus replaces the old one and counts as the first of
                // the four increments.
                this.speedBoost = speedBonusIn;
                this.turnSpeedBoost = turnSpeedBonusIn;
                this.increments = 1;
            }
            // The duration is replaced, so a shorter new duration can cut the bonus short.
            this.remainingDuration = duration;
            this.effectActive = true;

            // Visuals are used only for types registered through setNewVisual.
            if (isVisual && this.modifierVisuals.ContainsKey(usingVisualType))
            {
                // Switches visuals only when one is showing and it isn't an outboard one, so an
                // outboard visual stays until the bonus ends. Asking for the type already shown
                // changes nothing.
                if (this.usingVisual && this.currentVisualType != usingVisualType && (this.currentVisualType != modifierVisualType.outBoard && this.currentVisualType != modifierVisualType.outBoardStill))
                {
                    this.currentVisualType = usingVisualType;
                    if (this.modifierVisuals[currentVisualType].usingAnimations)
                    {
                        this.modifierVisuals[currentVisualType].animationPlayer.StartClip(this.modifierVisuals[currentVisualType].animationClips[this.modifierVisuals[currentVisualType].animationNames[0]]);
                        // Both times start equal, so the first update sees no wrap and the deploy
                        // clip plays through once.
                        this.deployTime = this.modifierVisuals[currentVisualType].animationPlayer.CurrentTime;
                        this.previousTime = this.deployTime;
                        this.showingDeployAnim = true;
                    }
                }
                else if (!this.usingVisual)
                {
                    // With no visual showing, the requested one is shown and its first clip is
                    // started as the deploy animation.
                    this.usingVisual = true;
                    this.currentVisualType = usingVisualType;
                    if (this.modifierVisuals[currentVisualType].usingAnimations)
                    {
                        this.modifierVisuals[currentVisualType].animationPlayer.StartClip(this.modifierVisuals[currentVisualType].animationClips[this.modifierVisuals[currentVisualType].animationNames[0]]);
                        this.deployTime = this.modifierVisuals[currentVisualType].animationPlayer.CurrentTime;
                        this.previousTime = this.deployTime;
                        this.showingDeployAnim = true;
                    }
                }
                this.changePosition();
                this.isDrawable = true;
            }
        }

        public void clearSpeedModifier()
        {
            // Ends the bonus at once. usingVisual and isDrawable keep their values, but updating
            // and drawing both stop because effectActive is false.
            this.remainingDuration = 0;
            this.effectActive = false;
            this.speedBoost = 0;
            this.turnSpeedBoost = 0;
            this.increments = 0;
        }
    }

    // one speed modifier visual with its placement and animation state
    public struct modifierVisual
    {
        /// <summary>
        /// changePosition rewrites position and rotation from offsetPosition, rotationOffset and
        /// the ship's heading; scale is applied as given.
        /// </summary>
        public Vector3 position;
        public Vector3 scale;
        public Vector3 rotation;
        public Vector3 rotationOffset;
        public List<Texture2D> textures;
        public List<Texture2D> normalMaps;
        public Model model;
        public List<string> meshNames;
        public List<string> animationNames;
        public string soundName;
        public Vector3 offsetPosition;
        public bool usingAnimations;
        /// <summary>
        /// Only setupAnimations sets these two fields, and usingAnimations becomes true only there.
        /// </summary>
        public AnimationPlayer animationPlayer;
        public Dictionary<string, AnimationClip> animationClips;
    }
}
