/*
 * Base for scene objects that can hurt the player: it holds a model with per-mesh textures and
 * normal maps, a pose, a collision sphere and a damage value. setContent must run before
 * drawHazard, since it supplies the model, attaches a cloned effect to every mesh part and parks
 * the object at Y -1000. drawHazard builds the world matrix and feeds each effect the shared
 * lighting and shadow data from parentScene. Update, point-sprite drawing and collision response
 * are empty virtual hooks that subclasses such as TeaStalk fill in.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MotSTLibrary;
using ProjectMercury;
using ProjectMercury.Emitters;


namespace MasterOfTheSevenTeas
{
    public class Hazard
    {
        public Vector3 position;
        public Vector3 scale;
        public Vector3 rotation;

        //Actual Content
        protected List<Texture2D> textures;
        /// <summary>
        /// textures, normalMaps and meshNames run in parallel: entry j of each list belongs to the
        /// mesh named meshNames[j].
        /// </summary>
        protected Model model;
        protected List<Texture2D> normalMaps;

        //Scene Reference
        public Scene parentScene;

        //State functions
        public bool doDraw;
        public bool contentLoaded;
        /// <summary>
        /// Only stored here; TeaStalk's update does nothing while it is false.
        /// </summary>
        public bool active;

        // Startup Variables
        public bool startHazard;

        // Collision Attributes
        protected List<string> meshNames;
        protected List<Texture2D> pointSpriteTextures;

        public bool isXZStatic;

        /// <summary>
        /// Built in setContent and rebuilt only by subclasses; moveHazardXZ moves position alone,
        /// so the sphere stays put until a subclass refreshes it.
        /// </summary>
        protected BoundingSphere collisionSphere;
        public float collisionSphereRadius;
        /// <summary>
        /// Any value other than exactly 1 switches drawing to non-premultiplied blending; it is
        /// also passed to the shader as xAlpha.
        /// </summary>
        public float objectAlpha = 1.0f;
        public int damage;

        // Hazard Attributes
        public float heading;
        public float momentum;


        /// <summary>
        /// doDraw, active and contentLoaded start false, so nothing is drawn until doDraw is set.
        /// </summary>
        public Hazard(Scene parentSceneIn)
        {
            parentScene = parentSceneIn;
            heading = 0.0f;
            momentum = 0.0f;
        }

        public void setContent(List<Texture2D> texturesIn, List<Texture2D> normalMapsIn, Model modelIn,
                                List<string> meshNamesIn, Vector3 scaleIn, Vector3 rotationIn,
                                       List<Texture2D> pointSpriteTexturesIn, Microsoft.Xna.Framework.Graphics.Effect effectIn,
                                       float collisionSphereRadiusIn, int damageIn)
        {
            textures = texturesIn;
            model = modelIn;
            normalMaps = normalMapsIn;
            meshNames = meshNamesIn;
            scale = scaleIn;
            rotation = rotationIn;

            contentLoaded = true;
            position = new Vector3(96.0f, -1000.0f, 96.0f);
            pointSpriteTextures = pointSpriteTexturesIn;

            foreach (ModelMesh modelMesh in model.Meshes)
            {
                foreach (ModelMeshPart currentMeshPart in modelMesh.MeshParts)
                {
                    // Each part gets its own copy of the effect, so the textures and matrices set
                    // in drawHazard stay with that mesh instead of overwriting one shared effect.
                    currentMeshPart.Effect = effectIn.Clone();
                }
            }

            collisionSphereRadius = collisionSphereRadiusIn;
            collisionSphere = new BoundingSphere(position, collisionSphereRadius);

            damage = damageIn;
        }


        public virtual BoundingSphere getCollisionSphere()
        {
            return collisionSphere;
        }

        public virtual void updateHazard(GameTime gameTime, Random rNG)
        {
            
        }

        public virtual void drawHazard(GraphicsDevice device, Matrix projectionMatrix,
                                      Matrix viewMatrix, Plane clipPlane, bool useClipPlane,
                                      string technique, Texture2D shadowMap, Vector3 cameraPosition)
        {

            if (doDraw)
            {
                int j;

                if (objectAlpha != 1.0f)
                {
                    device.BlendState = BlendState.NonPremultiplied;
                }

                // XNA multiplies row vectors left to right, so the model is scaled, turned about
                // X, then Y, then Z, and only then moved to position.
                Matrix localWorld = Matrix.CreateScale(scale) * Matrix.CreateRotationX(rotation.X) * Matrix.CreateRotationY(rotation.Y) *
                                     Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateTranslation(position);

                Matrix[] transforms = new Matrix[model.Bones.Count];
                // Bone transforms place each mesh relative to the model root; each is combined
                // with localWorld per mesh below.
                model.CopyAbsoluteBoneTransformsTo(transforms);
                foreach (ModelMesh mesh in model.Meshes)
                {

                    foreach (Effect currentEffect in mesh.Effects)
                    {

                        currentEffect.CurrentTechnique = currentEffect.Techniques[technique];

                        currentEffect.Parameters["xWorld"].SetValue(transforms[mesh.ParentBone.Index] * localWorld);
                        currentEffect.Parameters["xView"].SetValue(viewMatrix);
                        currentEffect.Parameters["xProjection"].SetValue(projectionMatrix);
                        currentEffect.Parameters["xAlpha"].SetValue(objectAlpha);

                        // A mesh whose name is not listed keeps whatever texture its effect last
                        // held; if a name appears twice, the later entry wins.
                        for (j = 0; j < meshNames.Count; j++)
                        {
                            if (mesh.Name == meshNames[j])
                            {
                                currentEffect.Parameters["xTexture"].SetValue(textures[j]);                          
                                currentEffect.Parameters["xNormalMap"].SetValue(normalMaps[j]);
                            }

                        }

                        // With useClipPlane false the parameter is left untouched, so the effect
                        // keeps any plane set on an earlier call.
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


                    }//end foreach currentEffect

                    mesh.Draw();

                }//end ModelMesh

                // Blending is set back to opaque whether or not it was changed above, so later
                // draws start from the default.
                device.BlendState = BlendState.Opaque;
            }

        }

        /// <summary>
        /// Empty in the base class; subclasses override it as needed.
        /// </summary>
        public virtual void drawHazardPointSprites(GraphicsDevice device, Matrix projectionMatrix,
                                      Matrix viewMatrix, Vector3 cameraPosition)
        {

        }

        public virtual void setActive(bool activeIn)
        {
            active = activeIn;
        }

        public virtual void collisionWithObject(float newHeading, float newMagnitude)
        {

        }

        /// <summary>
        /// The 2D displacement maps X to X and Y to Z; height is unchanged.
        /// </summary>
        public virtual void moveHazardXZ(Vector2 displacementIn)
        {
            position.X += displacementIn.X;
            position.Z += displacementIn.Y;
        }
    }

}
