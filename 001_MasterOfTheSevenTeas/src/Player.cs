/*
 * Player extends Ship with gamepad input, loot, score and kill tracking, HUD updates and
 * controller rumble. Each frame updateFloatingObject reads the pad only for a human player who
 * currently has control, passes the values to controllerInput, runs the base ship update, then
 * advances the vibration controller. collectedPickUp routes each pickup to loot, health, weapon
 * bonuses, a speed modifier or a new weapon, and tells the HUD where needed. setHUDManager must
 * run before any path that touches HUD, and setController binds the pad index that input, rumble
 * and sail textures use.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    public class Player : Ship
    {
        /// <summary>
        /// Selects which gamepad is read, which HUD slot is updated and which sail textures are
        /// drawn; until setController runs it holds the enum default, PlayerIndex.One.
        /// </summary>
        public PlayerIndex playerIndex;
        bool aiPlayer;//is this an AI player?
        bool hasControl;//does this player have control over the ship?
        /// <summary>
        /// Stays null until setHUDManager is called, and changeHealth, changeLoot with loot
        /// enabled, bonus and special pickups and fireingSpecialWeapon all call it without a check.
        /// </summary>
        HUDManager HUD;//reference to the HUD for updated the current loot value
        /// <summary>
        /// changeLoot never lets this fall below zero, while resetPlayer can set it straight to
        /// zero.
        /// </summary>
        public int currentLoot;//how much loot does the player have?
        /// <summary>
        /// Gates changeLoot: while false, loot pickups and the death penalty leave currentLoot and
        /// the HUD untouched.
        /// </summary>
        public bool useLoot;
        public int score;//current game score
        public int kills;//number of kills in the current session
        /// <summary>
        /// Pad state from the last read, kept so that fire buttons are detected on the frame they
        /// are released rather than while held.
        /// </summary>
        private GamePadState previousState;
        /// <summary>
        /// Rumble for this ship; the constructor binds it to PlayerIndex.One and setController
        /// moves it to the assigned pad.
        /// </summary>
        public VibrationController vibrationController;

        public Player(SurfaceManager surfaceManagerIn, EffectsManager effectsMangerIn, SoundManager soundManagerIn, ShipManager shipManagerIn):
            base(surfaceManagerIn, effectsMangerIn, soundManagerIn, shipManagerIn)
        {
            isPlayer = true;
            vibrationController = new VibrationController(PlayerIndex.One);
        }

        /// <summary>
        /// Binds this ship to a pad and marks it human or AI; the vibration controller follows the
        /// new index in both cases.
        /// </summary>
        public void setController(bool isAI, PlayerIndex playerIndexIn)
        {
            playerIndex = playerIndexIn;
            aiPlayer = isAI;

            if (aiPlayer == false)
            {
                // Refreshes the stored state from the newly assigned pad, so the first read never
                // compares against a state left over from a different index and reports a false
                // release.
                previousState = GamePad.GetState(playerIndex);
            }
            vibrationController.changePlayerIndex(playerIndex);
        }

        /// <summary>
        /// Input is read before the base update so that this frame's controller values take effect
        /// in the same update.
        /// </summary>
        public override void updateFloatingObject(GameTime gameTime, Random rNG)
        {
            //take input from the user
            if (hasControl == true && aiPlayer == false)
            {
                // AI ships and ships without control skip the pad entirely, so previousState is
                // not refreshed while control is off.
                getControllerValuesFromGamePad();
            }

            //do UPDATE function for everything in game
            base.updateFloatingObject(gameTime, rNG);

            // Runs for AI and human ships alike, every frame, after the ship has moved.
            vibrationController.updateVibrationController();
        }

        /// <summary>
        /// Turns one pad reading into a controllerInput call; the four fire flags are
        /// edge-triggered, so holding A for ten frames fires once, on the frame A comes up.
        /// </summary>
        public void getControllerValuesFromGamePad()
        {
            GamePadState currentState = GamePad.GetState(playerIndex);

            bool attemptToFireLeftWeapon = false;
            bool attemptToFireRightWeapon = false;
            bool attemptToFireFrontWeapon = false;
            bool attemptToFireSepcialWeapon = false;

            // A release is a button up now that was down on the previous read; X maps to the left
            // weapon, B to the right, A to the front and Y to the special.
            if (currentState.IsButtonDown(Buttons.X) == false && previousState.IsButtonDown(Buttons.X) == true)
            {
                attemptToFireLeftWeapon = true;
            }

            if (currentState.IsButtonDown(Buttons.B) == false && previousState.IsButtonDown(Buttons.B) == true)
            {
                attemptToFireRightWeapon = true;
            }

            if (currentState.IsButtonDown(Buttons.A) == false && previousState.IsButtonDown(Buttons.A) == true)
            {
                attemptToFireFrontWeapon = true;
            }

            if (currentState.IsButtonDown(Buttons.Y) == false && previousState.IsButtonDown(Buttons.Y) == true)
            {
                attemptToFireSepcialWeapon = true;
            }

            // The left stick is passed as is, the two triggers are packed into one Vector2 with
            // left in X and right in Y, and the shoulder buttons are passed as held state every
            // frame, not as edges.
            controllerInput(currentState.ThumbSticks.Left, new Vector2(currentState.Triggers.Left,
                currentState.Triggers.Right), attemptToFireFrontWeapon, attemptToFireRightWeapon, attemptToFireLeftWeapon, attemptToFireSepcialWeapon,
                currentState.IsButtonDown(Buttons.RightShoulder), currentState.IsButtonDown(Buttons.LeftShoulder));

            // Stored after controllerInput so the next frame's edge check compares against this
            // reading.
            previousState = currentState;
        }

        /// <summary>
        /// Adds a signed amount to loot, clamps at zero and refreshes the HUD; for example 60 loot
        /// and a change of -100 gives -40, which is clamped to 0.
        /// </summary>
        public void changeLoot(int lootIn)
        {
            if (useLoot == true)
            {
                //if the internal changeLoot value is true, then adjust total loot
                currentLoot += lootIn;

                if (currentLoot < 0)
                {
                    currentLoot = 0;
                }

                //update current loot value
                HUD.showLoot(playerIndex, currentLoot);//updates loot display
            }            
        }

        /// <summary>
        /// Dispatches on the pickup's super type; the same value and duration fields mean different
        /// things per branch.
        /// </summary>
        public void collectedPickUp(PickUp collectedPickUp)
        {

            switch (collectedPickUp.pickUpSuperType)
            {
                case PickUpSuperType.Loot:
                    // The value is cast to int, dropping any fraction, and the amount only lands
                    // if useLoot is true.
                    changeLoot((int)collectedPickUp.value);
                    break;

                case PickUpSuperType.Health:
                    changeHealth((int)collectedPickUp.value);
                    break;

                case PickUpSuperType.Bonus:
                    // Speed and slow pickups are handled before the inner switch, and the break
                    // inside this block leaves the outer switch so the inner switch never sees
                    // them.
                    if (collectedPickUp.pickUpType == PickUpType.BonusShipSpeed || collectedPickUp.pickUpType == PickUpType.BonusShipSlow)
                    {
                        // Speed pickups use the outboard visual; only BonusShipSlow switches to
                        // the anchor.
                        modifierVisualType visType=modifierVisualType.outBoard;//default to speed

                        if (collectedPickUp.pickUpType == PickUpType.BonusShipSlow)
                        {
                            visType=modifierVisualType.anchor;
                        }

                        // The second argument is a tenth of the pickup value, so a value of 20
                        // passes 2 alongside the full 20.
                        addShipSpeedBonus(collectedPickUp.value, collectedPickUp.value / 10,
                            collectedPickUp.duration, false, true, visType);
                        break;//the third value in the constructor here is the duration of the powerup
                    }

                    // The remaining bonus types each put the pickup value into a different slot of
                    // addBonus: rate of fire in the first, range in the second, damage in the
                    // third and projectile speed in the fourth.
                    switch (collectedPickUp.pickUpType)
                    {
                        case PickUpType.BonusDamage:
                            weapons.addBonus(0, 0, collectedPickUp.value, 0, collectedPickUp.duration);
                            HUD.addHUDBonus(playerIndex, collectedPickUp.pickUpType, collectedPickUp.duration);
                            break;
                        case PickUpType.BonusProjectileSpeed:
                            // Besides its own slot, the projectile speed bonus passes minus half
                            // the value into the slot BonusRange raises, so a value of 10 passes
                            // -5 there.
                            weapons.addBonus(0, -collectedPickUp.value/2, 1, collectedPickUp.value, collectedPickUp.duration);
                            HUD.addHUDBonus(playerIndex, collectedPickUp.pickUpType, collectedPickUp.duration);
                            break;
                        case PickUpType.BonusRange:
                            weapons.addBonus(0, collectedPickUp.value, 1, 0, collectedPickUp.duration);
                            HUD.addHUDBonus(playerIndex, collectedPickUp.pickUpType, collectedPickUp.duration);
                            break;
                        case PickUpType.BonusRof:
                            weapons.addBonus(collectedPickUp.value, 0, 1, 0, collectedPickUp.duration);
                            HUD.addHUDBonus(playerIndex, collectedPickUp.pickUpType, collectedPickUp.duration);
                            break;
                        // Bonus types not listed here are ignored, with no weapon change and no
                        // HUD icon.
                        default:
                            break;
                    }
                    break;

                case PickUpSuperType.Shot:
                    // The pickup type is cast straight to WeaponLabel by its numeric value, so the
                    // two enums must stay aligned; shot pickups do not notify the HUD.
                    weapons.addNewWeapon(WeaponType.Bonus, (WeaponLabel)collectedPickUp.pickUpType, collectedPickUp.duration);
                    break;

                case PickUpSuperType.Special:
                    weapons.addNewWeapon(WeaponType.Special, (WeaponLabel)collectedPickUp.pickUpType, collectedPickUp.duration);
                    // Special pickups also name the special on the HUD, which fireingSpecialWeapon
                    // later removes.
                    HUD.addHUDSpecial(playerIndex, collectedPickUp.pickUpType);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Restores the ship for a new round; with clearLoot false, loot, score and kills carry
        /// over.
        /// </summary>
        public void resetPlayer(bool clearLoot)
        {
            dead = false;//set dead to false

            surfaceInteract=true;
            isSinking = false;//IE the boat has not gone under the surface
            doBob = true; //allow the player to bob

            // Passes maxLife as a change through the overriding changeHealth, so the HUD also
            // receives it.
            changeHealth(maxLife);            

            if (clearLoot == true)
            {
                currentLoot = 0;
                score = 0;
                kills = 0;
            }

            // Clears speed bonuses and resets the weapon manager, dropping any pickups held from
            // the last round.
            shipSpeedBonus.clearSpeedModifier();//remove bonuses from last round

            //clear the weapons manager
            weapons.resetWeaponManager();

            //reset controllers
            setReverseControls(false, 0);

            //reset rotation
            rotation.X = 0;
            // X and Z tilt are zeroed while Y, the heading, is kept.
            rotation.Z = 0;

            // Resets alpha fully opaque, undoing any fade applied before the reset.
            objectAlpha = 1;
            
            dropAccel = 0;
            momentum = 0;

            // The effect manager is only touched when this ship has effects.
            if (hasShipEffects == true)
            {
                shipEffectManager.killEffect();
            }

            killBonusCollected = false;
            vibrationController.stopAllVibrations();
        }

        /// <summary>
        /// The HUD receives the same signed delta as the base class, not the resulting total.
        /// </summary>
        public override void changeHealth(int healthChange)
        {
            base.changeHealth(healthChange);
            HUD.changeHUDHealth(playerIndex, healthChange);
        }

        //add a reference to the HUD so the player can get access to HUD methods
        public void setHUDManager(HUDManager hudManager)
        {
            HUD = hudManager;
        }

        //draw function - override to keep the collision sphere and other stats hidden
        public override void drawFloatingObject(GraphicsDevice device, Matrix projectionMatrix, Matrix viewMatrix, Plane clipPlane, bool useClipPlane,
            string technique, Texture2D shadowMap, Vector3 cameraPosition)
        {
            // doDraw gates only the hull model; weapons, ship effects and the speed modifier below
            // are drawn either way.
            if (doDraw == true)
            {
                // NonPremultiplied blending lets xAlpha fade the hull; the state is set back to
                // Opaque after all meshes are drawn.
                device.BlendState = BlendState.NonPremultiplied;

                // Scale, then rotation about X, Y and Z, then translation, which is the XNA
                // row-vector order for placing the model in the world.
                Matrix localWorld = Matrix.CreateScale(scale) * Matrix.CreateRotationX(rotation.X) *
                    Matrix.CreateRotationY(rotation.Y) *
                    Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateTranslation(position);

                Matrix[] transforms = new Matrix[model.Bones.Count];
                // Absolute bone transforms place each mesh relative to the model root before
                // localWorld is applied.
                model.CopyAbsoluteBoneTransformsTo(transforms);

                foreach (ModelMesh mesh in model.Meshes)
                {
                    foreach (Effect currentEffect in mesh.Effects)
                    {
                        // The technique is looked up by name in each mesh effect, so the passed
                        // name must exist in all of them.
                        currentEffect.CurrentTechnique = currentEffect.Techniques[technique];

                        currentEffect.Parameters["xWorld"].SetValue(
                            transforms[mesh.ParentBone.Index] * localWorld);
                        currentEffect.Parameters["xView"].SetValue(viewMatrix);
                        currentEffect.Parameters["xProjection"].SetValue(projectionMatrix);
                        currentEffect.Parameters["xAlpha"].SetValue(objectAlpha);

                        switch (mesh.Name)
                        {
                            case "bigSail":
                            case "littleSail":
                                // Sails look up a per-player entry by appending the index name, so
                                // bigSail on pad Two matches the entry bigSailTwo; the loop does
                                // not stop at a match, so a later duplicate wins.
                                for (int i = 0; i < meshNames.Count; i++)
                                {
                                    if (mesh.Name + playerIndex.ToString() == meshNames[i])
                                    {
                                        currentEffect.Parameters["xTexture"].SetValue(textures[i]);
                                        currentEffect.Parameters["xNormalMap"].SetValue(normalMaps[i]);
                                    }
                                }
                                break;
                            default:
                                // Other meshes match by plain name; if none matches, the effect
                                // keeps whatever texture it last held.
                                for (int i = 0; i < meshNames.Count; i++)
                                {
                                    if (mesh.Name == meshNames[i])
                                    {
                                        currentEffect.Parameters["xTexture"].SetValue(textures[i]);
                                        currentEffect.Parameters["xNormalMap"].SetValue(normalMaps[i]);
                                    }
                                }
                                break;
                        }

                        // The clip plane is only written when clipping is requested; otherwise the
                        // parameter keeps its previous value.
                        if (useClipPlane == true)
                        {
                            currentEffect.Parameters["xClipPlane0"].SetValue(new Vector4(clipPlane.Normal, clipPlane.D));
                        }

                        currentEffect.Parameters["xEnableLighting"].SetValue(true);
                        // Light direction, ambient, light position and the light view-projection
                        // for the shadow map all come from the current scene, so currentScene must
                        // be set before drawing.
                        currentEffect.Parameters["xLightDirection"].SetValue(currentScene.sceneData.lightDirection);
                        currentEffect.Parameters["xAmbient"].SetValue(currentScene.sceneData.ambientLight);

                        currentEffect.Parameters["xLightPos"].SetValue(currentScene.sceneData.lightPosition);

                        currentEffect.Parameters["xSMapLightsViewProjection"].SetValue(currentScene.lightsViewProjection);
                        currentEffect.Parameters["xShadowMap"].SetValue(shadowMap); 
                    }
                    mesh.Draw();
                }

                device.BlendState = BlendState.Opaque;
            }

            // Weapons, effects and the modifier draw with this ship's stored device and effect,
            // not the device passed in.
            weapons.drawWeapons(projectionMatrix, viewMatrix, clipPlane, useClipPlane,
            technique, shadowMap, cameraPosition, effect, this.device);

            if (hasShipEffects == true)
            {
                shipEffectManager.drawShipEffectManager(projectionMatrix, viewMatrix, clipPlane, useClipPlane,
            technique, shadowMap, cameraPosition, effect, this.device);
            }

            shipSpeedBonus.drawShipModifier(projectionMatrix, viewMatrix, clipPlane, useClipPlane,
            technique, shadowMap, cameraPosition, effect, this.device);
        }

        /// <summary>
        /// Same hull drawing as drawFloatingObject, but without weapons, ship effects or the speed
        /// modifier.
        /// </summary>
        public override void drawShipOnly(GraphicsDevice device, Matrix projectionMatrix,
            Matrix viewMatrix, Plane clipPlane, bool useClipPlane,
            string technique, Texture2D shadowMap, Vector3 cameraPosition)
        {
            if (doDraw == true)
            {
                device.BlendState = BlendState.NonPremultiplied;

                Matrix localWorld = Matrix.CreateScale(scale) * Matrix.CreateRotationX(rotation.X) *
                    Matrix.CreateRotationY(rotation.Y) *
                    Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateTranslation(position);

                Matrix[] transforms = new Matrix[model.Bones.Count];
                model.CopyAbsoluteBoneTransformsTo(transforms);

                foreach (ModelMesh mesh in model.Meshes)
                {
                    foreach (Effect currentEffect in mesh.Effects)
                    {
                        currentEffect.CurrentTechnique = currentEffect.Techniques[technique];

                        currentEffect.Parameters["xWorld"].SetValue(
                            transforms[mesh.ParentBone.Index] * localWorld);
                        currentEffect.Parameters["xView"].SetValue(viewMatrix);
                        currentEffect.Parameters["xProjection"].SetValue(projectionMatrix);
                        currentEffect.Parameters["xAlpha"].SetValue(objectAlpha);

                        switch (mesh.Name)
                        {
                            case "bigSail":
                            case "littleSail":
                                for (int i = 0; i < meshNames.Count; i++)
                                {
                                    if (mesh.Name + playerIndex.ToString() == meshNames[i])
                                    {
                                        currentEffect.Parameters["xTexture"].SetValue(textures[i]);
                                        currentEffect.Parameters["xNormalMap"].SetValue(normalMaps[i]);
                                    }
                                }
                                break;
                            default:
                                for (int i = 0; i < meshNames.Count; i++)
                                {
                                    if (mesh.Name == meshNames[i])
                                    {
                                        currentEffect.Parameters["xTexture"].SetValue(textures[i]);
                                        currentEffect.Parameters["xNormalMap"].SetValue(normalMaps[i]);
                                    }
                                }
                                break;
                        }

                        if (useClipPlane == true)
                        {
                            currentEffect.Parameters["xClipPlane0"].SetValue(new Vector4(clipPlane.Normal, clipPlane.D));
                        }

                        currentEffect.Parameters["xEnableLighting"].SetValue(true);
                        currentEffect.Parameters["xLightDirection"].SetValue(currentScene.sceneData.lightDirection);
                        currentEffect.Parameters["xAmbient"].SetValue(currentScene.sceneData.ambientLight);

                        currentEffect.Parameters["xLightPos"].SetValue(currentScene.sceneData.lightPosition);

                        currentEffect.Parameters["xSMapLightsViewProjection"].SetValue(currentScene.lightsViewProjection);
                        currentEffect.Parameters["xShadowMap"].SetValue(shadowMap);

                        
                    }
                    mesh.Draw();
                }

                device.BlendState = BlendState.Opaque;
            }            
        }

        //turn on/off player control of the ship
        public void setControlActive(bool controlIn)
        {
            // While false, updateFloatingObject skips the pad, though the base update and rumble
            // keep running.
            hasControl = controlIn;
        }

        //overrided fire function - need to update power up name in HUD for when the player looses the PU
        public override void fireingSpecialWeapon()
        {            
            // Only clears the special from the HUD; the base implementation is not called.
            HUD.removeSpecial(playerIndex);
        }

        //set the useLoot var
        public void setLootActive(bool useLootIn)
        {
            useLoot = useLootIn;
        }

        protected override void onDeath()
        {
            // Dying costs 100 loot, clamped at zero and applied only when useLoot is true, then
            // stops any rumble.
            changeLoot(-100);
            vibrationController.stopAllVibrations();
        }

        public void changeScore(int scoreChangeIn)
        {
            // Score and kills are plain signed sums with no clamping.
            score += scoreChangeIn;
        }

        public void changeKills(int killChange)
        {
            kills += killChange;
        }

        public override void collisionWithObject(float newHeading, float newMagnitude)
        {
            base.collisionWithObject(newHeading, newMagnitude);

            // Collisions and weapon hits pass true for both vibration flags.
            vibrationController.addNewVibration(vibrationType.shipCollision, true, true);
        }

        public override void hitByWeapon(int weaponDamage)
        {
            base.hitByWeapon(weaponDamage);
            vibrationController.addNewVibration(vibrationType.shipHitByWeapon, true, true);
        }

        /// <summary>
        /// Fire from the left sets only the first vibration flag, and any other fire sets only the
        /// second.
        /// </summary>
        public override void firedWeapon(bool leftFire)
        {
            base.firedWeapon(leftFire);
            if (leftFire == true)
            {
                vibrationController.addNewVibration(vibrationType.weaponFired, true, false);
            }
            else
            {
                vibrationController.addNewVibration(vibrationType.weaponFired, false, true);
            }
        }
    }
}
