/*
 * Attaches a timed effect to one ship. The effect keeps its model and pose following the ship and
 * performs a periodic action. setContent stores the assets and value, setStartingAttributes sets
 * the timing, and setEffectActive switches it on. While the effect is active and unpaused,
 * updateShipEffect counts down the duration, calls the virtual doEffect every interval updates,
 * and re-anchors the model to the ship. It also advances the skinned animation once
 * setupAnimations has run. drawShipEffect renders only when the effect is both drawable and
 * active. removeEffect switches the effect off after a set number of calls.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using SkinnedModel;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    public class ShipEffect
    {
        /// <summary>
        /// The ship the effect follows and acts on; responsibleShip is tracked separately, for
        /// crediting.
        /// </summary>
        protected Ship effectedShip;
        protected bool isDrawable;

        public bool effectActive;
        public bool effectPaused;
        /// <summary>
        /// Decremented once per active, unpaused update, and the effect stops only when it lands
        /// exactly on 0. A start value of -1 (or 0) never reaches 0, so the effect runs until
        /// removed.
        /// </summary>
        protected int duration;
        protected int interval;
        /// <summary>
        /// Counts active updates since doEffect last ran; it is not reset by setStartingAttributes,
        /// so a reused effect carries its count forward.
        /// </summary>
        protected int intervalCount;
        private bool isRemovable;
        private int removeCount;
        private int removeTarget;
        /// <summary>
        /// Magnitude handed to the subclass's doEffect, which decides what it means; SharkEffect
        /// uses it as health lost per tick.
        /// </summary>
        protected float value;
        
        public Vector3 position;
        public Vector3 scale;
        public Vector3 rotation;

        public List<Texture2D> textures;
        public Model model;
        public List<Texture2D> normalMaps;
        public List<string> meshNames;
        public List<string> animationNames;

        public string soundName;

        public shipEffect shipEffectType;

        protected AnimationPlayer animationPlayer;
        protected Dictionary<string, AnimationClip> animationClips;
        protected bool usingAnimations;

        /// <summary>
        /// Offset in the ship's own frame: X runs along the heading, Z runs at heading plus a
        /// quarter turn, and Y is added straight up.
        /// </summary>
        private Vector3 offsetPosition;
        /// <summary>
        /// Captured from setContent's rotation; only its Y is used, added to the ship heading each
        /// update.
        /// </summary>
        private Vector3 offsetRotation;

        public Ship responsibleShip;

        public ShipEffect(Ship shipIn)
        {
            effectedShip = shipIn;
        }

        /// <summary>
        /// Set all required data for drawing and updating the shipEffect data
        /// </summary>
        /// <param name="texturesIn"></param>
        /// <param name="normalMapsIn"></param>
        /// <param name="modelIn"></param>
        /// <param name="meshNamesIn"></param>
        /// <param name="animationNamesIn"></param>
        /// <param name="positionIn"></param>
        /// <param name="scaleIn"></param>
        /// <param name="rotationIn"></param>
        /// <param name="soundNameIn"></param>
        /// <param name="valueIn"></param>
        /// <param name="shipEffectTypeIn"></param>
        public void setContent(List<Texture2D> texturesIn, List<Texture2D> normalMapsIn, Model modelIn, 
            List<string> meshNamesIn,List<string> animationNamesIn,Vector3 positionIn,Vector3 scaleIn,
            Vector3 rotationIn,  string soundNameIn, float valueIn, shipEffect shipEffectTypeIn)
        {
            position = positionIn;
            scale = scaleIn;
            rotation = rotationIn;
            // Kept as an offset so changePosition can re-add its Y to the ship's heading every
            // update; rotation X and Z stay as given.
            offsetRotation = rotationIn;

            textures = texturesIn;
            normalMaps = normalMapsIn;
            model = modelIn;

            meshNames = meshNamesIn;
            animationNames = animationNamesIn;

            soundName = soundNameIn;
            // This places the effect from the current offsetPosition, which is zero unless
            // setShipOffsetPosition was called first. It overwrites the position and rotation.Y
            // just assigned, so positionIn has no lasting effect.
            changePosition();
            value = valueIn;
            shipEffectType = shipEffectTypeIn;
        }

        public virtual void setupAnimations()
        {
            // Look up our custom skinning information.
            SkinningData skinningData = model.Tag as SkinningData;
            // setupAnimations needs a model whose Tag holds SkinningData; calling it on a static
            // model throws here.
            if (skinningData == null)
            {
                throw new System.InvalidOperationException
                    ("Model was loaded with Skinned model processor but contains no skinning data");
            }

            // Create an animation player, and start decoding an animation clip.
            animationPlayer = new AnimationPlayer(skinningData);

            animationClips = new Dictionary<string, AnimationClip>();
            for (int count = 0; count < animationNames.Count; count++)
            {
                // Each name must exist among the model's clips, and a repeated name in
                // animationNames makes Add throw because the dictionary is keyed by name.
                animationClips.Add(animationNames[count], skinningData.AnimationClips[animationNames[count]]);
            }

            // This switches drawing to the skinned technique and turns on animation updates in
            // updateShipEffect.
            usingAnimations = true;
        }

        /// <summary>
        /// Set the responsible ship to be used for if a ship is damaged.
        /// </summary>
        /// <param name="shipIn">Ship responsible for hitting exhange, if player this allows loot and kills to be awarded.</param>
        public void setResponsibleShip(Ship shipIn) {
            responsibleShip = shipIn;
        }

        public virtual void drawShipEffect(Matrix projectionMatrix, Matrix viewMatrix, Plane clipPlane, bool useClipPlane, string technique, Texture2D shadowMap, Vector3 cameraPosition, Effect effectIn, GraphicsDevice deviceIn)
        {
            //If drawable
            if (isDrawable && effectActive)
            {
                // One-element placeholder; it is only sent to the shader when animations are in
                // use, in which case it is replaced first.
                Matrix[] boneTransforms = new Matrix[1];

                if (usingAnimations == true)
                {
                    boneTransforms = animationPlayer.GetSkinTransforms();
                }

                // The world matrix applies scale first, then rotation about X, Y and Z in that
                // order, then moves to position.
                Matrix world = Matrix.CreateScale(scale) * Matrix.CreateRotationX(rotation.X) * Matrix.CreateRotationY(rotation.Y) *
                                   Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateTranslation(position);

                Matrix[] transforms = new Matrix[model.Bones.Count];
                model.CopyAbsoluteBoneTransformsTo(transforms);
                
                foreach (ModelMesh mesh in model.Meshes)
                {
                    foreach (Effect effect in mesh.Effects)
                    {
                        if (usingAnimations == true)
                        {
                            // The skinned technique name is the requested name plus "Skinned", so
                            // the shader must define both variants; for example "Shadow" becomes
                            // "ShadowSkinned".
                            effect.CurrentTechnique = effect.Techniques[technique + "Skinned"];
                            effect.Parameters["xBones"].SetValue(boneTransforms);
                        }
                        else
                        {
                            effect.CurrentTechnique = effect.Techniques[technique];
                        }

                        // The bone's absolute transform places the mesh within the model before
                        // world places the model in the scene.
                        effect.Parameters["xWorld"].SetValue(transforms[mesh.ParentBone.Index] * world);
                        effect.Parameters["xView"].SetValue(viewMatrix);
                        effect.Parameters["xProjection"].SetValue(projectionMatrix);

                        // A mesh's texture and normal map come from the index where its name
                        // appears in meshNames, so textures and normalMaps must line up with it. A
                        // mesh with no matching name keeps whatever values the effect last held.
                        for (int count = 0; count < meshNames.Count; count++)
                        {
                            if (mesh.Name == meshNames[count])
                            {
                                effect.Parameters["xTexture"].SetValue(textures[count]);
                                effect.Parameters["xNormalMap"].SetValue(normalMaps[count]);
                            }
                        }

                        // When no clip plane is requested, the parameter is not cleared, so the
                        // effect keeps the last plane set on it.
                        if (useClipPlane)
                        {
                            effect.Parameters["xClipPlane0"].SetValue(new Vector4(clipPlane.Normal, clipPlane.D));
                        }

                        effect.Parameters["xEnableLighting"].SetValue(true);
                        // Lighting and shadow data come from the affected ship's current scene, so
                        // the effect is lit like the ship it follows.
                        effect.Parameters["xLightDirection"].SetValue(effectedShip.currentScene.sceneData.lightDirection);
                        effect.Parameters["xAmbient"].SetValue(effectedShip.currentScene.sceneData.ambientLight);
                        effect.Parameters["xLightPos"].SetValue(effectedShip.currentScene.sceneData.lightPosition);
                        effect.Parameters["xSMapLightsViewProjection"].SetValue(effectedShip.currentScene.lightsViewProjection);
                        effect.Parameters["xShadowMap"].SetValue(shadowMap);
                    }
                    mesh.Draw();
                }
            }
        }

        public virtual void updateShipEffect(GameTime gameTimeIn)
        {
            if (effectActive && !effectPaused)
            {
                // Example: with duration 3, the third active update takes it to 0 and switches the
                // effect off. The rest of that update still runs, so doEffect can fire on the
                // final tick.
                duration--;

                if (duration == 0)
                {
                    effectActive = false;
                }

                intervalCount++;
                // Example: with interval 60, doEffect runs on the 60th, 120th and later active
                // updates. An interval of 0 or below never matches, since intervalCount is at
                // least 1 here.
                if (intervalCount == interval)
                {
                    intervalCount = 0;
                    doEffect();
                }

                changePosition();

                if (usingAnimations)
                {
                    // Passes the frame's elapsed time as relative to the current clip time, with
                    // no extra root transform.
                    animationPlayer.Update(gameTimeIn.ElapsedGameTime, true, Matrix.Identity);
                }
            }
        }

        protected virtual void doEffect()
        {

        }
        
        /// <summary>
        /// Set the initial values for the effect
        /// </summary>
        /// <param name="durationIn">Duration of the effect (-1 for indefinite)</param>
        /// <param name="intervalIn">Time between effect actions</param>
        /// <param name="isRemovableIn">True if effect can be removed by any given action (buff){true/false}</param>
        /// <param name="removeTargetIn">Number of removes relative to isRemovableIn variable</param>
        public virtual void setStartingAttributes(int durationIn, int intervalIn, bool isRemovableIn, int removeTargetIn)
        {
            // Only the timing and removal counters are set here; intervalCount and effectActive
            // are left as they were.
            duration = durationIn;
            interval = intervalIn;
            isRemovable = isRemovableIn;
            removeTarget = removeTargetIn; 
            removeCount = 0;
        }

        public virtual void removeEffect()
        {
            // Example: with removeTarget 3, the third call switches the effect off. The check is
            // exact equality and isRemovable is not consulted, so a target of 0 is never reached.
            removeCount++;
            if (removeCount == removeTarget)
            {
                effectActive = false;
            }
        }

        /// <summary>
        /// Update position with regards to ships position and heading
        /// </summary>
        public void changePosition() {
            
            Vector3 deltaX = new Vector3();
            // The offset is rotated by the ship heading. X goes along (cos h, 0, -sin h) and Z
            // along the same direction a quarter turn later. Example: heading 0 and offset (2, 1,
            // 3) give deltaX (2, 0, 0) and deltaZ about (0, 0, -3), so the effect sits at ship +
            // (2, 1, -3).
            deltaX.X = (offsetPosition.X) * (float)Math.Cos(effectedShip.heading);
            deltaX.Z = -1 * ((offsetPosition.X) * (float)Math.Sin(effectedShip.heading));

            Vector3 deltaZ = new Vector3();
            deltaZ.X = (offsetPosition.Z) * (float)Math.Cos(effectedShip.heading + MathHelper.PiOver2);
            deltaZ.Z = -1 * ((offsetPosition.Z) * (float)Math.Sin(effectedShip.heading + MathHelper.PiOver2));

            position = effectedShip.position + deltaX + deltaZ;
            this.position.Y += offsetPosition.Y;

            this.rotation.Y = effectedShip.heading + offsetRotation.Y;
            // A single wrap step: heading 6.0 plus offset 1.0 gives 7.0, which becomes about
            // 0.717. Only values within one turn of the range are brought back inside it.
            if (rotation.Y > MathHelper.TwoPi)
            {
                rotation.Y -= MathHelper.TwoPi;
            }
            if (rotation.Y < 0)
            {
                rotation.Y += MathHelper.TwoPi;
            }

        }

        /// <summary>
        /// Set the position relative to this ship
        /// </summary>
        public void setShipOffsetPosition(Vector3 offsetPositionIn) {
            this.offsetPosition = offsetPositionIn;
        }

        public virtual void setEffectActive()
        {
            // Only switches the effect on; duration, interval count and remove count are not
            // reset.
            effectActive = true;
        }

        /// <summary>
        /// Set whether this effect should be visually drawable
        /// </summary>
        /// <param name="isDrawableIn">True for drawable</param>
        public void setDrawable(bool isDrawableIn) {
            isDrawable = isDrawableIn;
        }

        public void pauseEffect(bool pauseEffectIn)
        {
            // A paused effect skips all of updateShipEffect, including position following, but is
            // still drawn if active and drawable.
            effectPaused = pauseEffectIn;
        }
    }
}
