#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MotSTLibrary;
#endregion



namespace MasterOfTheSevenTeas
{
    // Ship manages the models position, speed and the frequency of shots, AI can also be specified, and collision detection is done here
    public class Ship : FloatingObject
    {
        //In-Game AI controller
        private AIShipController aI;
        //A bool which determines if the ai is controlling this ship
        public bool isAIControlled;

        // Input variables XY input controls movement, LR fire each cannon on that side (note : diag input is scaled so you cant go at max speed in diag)
        protected Vector2 movementXYNormalised;
        protected Vector2 leftRightTriggers;
        protected bool aButton;
        protected bool bButton;
        protected bool xButton;
        protected bool yButton;
        protected bool rightShoulder;
        protected bool leftShoulder;

        //life and max vars
        public int life;
        public int maxLife;

        // Vars to do with movement
        public float heading; // angle which the model is facing
        public float momentum; // Current speed and distance the ship has left over to move (due to momentum decay
        public float maxSpeed; // Max speed (obviously)
        private float momentumDecayRate; // percentage of speed left after one second.
        private float turnSpeed; // how sharply the ship can turn

        //Vars for cannons
        private int numberOfCannons; // number of cannons on each side
        private float[] cannonAngles; // angle cannons are facing (z rotation)
        private Vector3[] cannonPositions; //offsets of the cannons from the centre of the ship

        //sound effect variables
        private List<string> soundIDs; // sound effects IDs for ship collision, ship being shot, ship exploding and ship sinking

        // Weapon manager for this ship
        public WeaponManager weapons;
        public bool hasWeapons;
        
        //vars to draw weapons effects
        public Effect effect;
        public GraphicsDevice device;

        // Is ship sunk/sinking/colliding
        public bool dead;
        private bool collision; // is in collision 
        private float collisionHeading; // angle at which hit occured
        private int collisionDuration; // how long the model is pushed back for

        // managers passed in from game class
        public ShipSpeedModifier shipSpeedBonus; //ship speed bonus
        public EffectsManager effectsManager;
        public SoundManager soundManager;
        public ShipManager shipManager;

        protected bool reverseControls; //are ship controls reversed?
        protected int controlReversalCount; //how many update calls left of controls reversed

        public bool isSinking; // is the ship sinking (rotates over and decays)
        private Vector3 sinkRotationStep; // which way the ship should rotate by increments
        private Vector3 sinkRotationTarget; // to which rotation the ship should rotate

        protected bool isDropping;// has a fresh ship just dropped into the scene
        protected float dropAccel = 2f; // drop towards the surface accelerates

        // ship effect manager for guvnor and email crash things
        private int cannonElevationChangeCounter = 10;
        public ShipEffectManager shipEffectManager;
        public bool hasShipEffects;

        //is the ship a human controlled ship
        public bool isPlayer;

        //have we collected a kill bonus effect this collision
        public bool killBonusCollected;

        public string IDString = "";

        // model offset of the collisionsphere
        protected Vector3 collisionSphereOffset;

        // smoke effect bools
        protected bool hasDamageEffect;
        protected bool hasHeavyDamageEffect;
        // Constructor pulling in managers
        public Ship (SurfaceManager surfaceManagerIn, EffectsManager effectsManagerIn, SoundManager soundManagerIn, ShipManager shipManagerIn) : base (surfaceManagerIn)
        {
            // The speed modifier is created here so moveShip and the draw and update calls can
            // always read it.
            shipSpeedBonus = new ShipSpeedModifier(this);
            effectsManager = effectsManagerIn;
            soundManager = soundManagerIn;
            shipManager = shipManagerIn;
        }

        //sets/copies all "public" variables over
        public void setShipSpecificContent (int maxLifeIn, float maxSpeedIn, float momentumDecayRateIn, float turnSpeedIn, int numberOfCannonsIn, float[] cannonAnglesIn, Vector3[] cannonPositionsIn, List<string> soundIDsIn, Vector3 collisionSphereOffsetIn)
        {
            dead = false;
            isSinking = false;
            maxLife = maxLifeIn;
            life = maxLife;
            maxSpeed = maxSpeedIn;
            momentumDecayRate = momentumDecayRateIn;
            turnSpeed = turnSpeedIn;

            soundIDs = soundIDsIn;
            collisionSphereOffset = collisionSphereOffsetIn;

            // The model's Y rotation and the movement heading differ by a quarter turn, so heading
            // is rotation.Y minus pi/2, wrapped into 0..2pi. moveShip applies the reverse when it
            // writes rotation.Y back.
            heading = rotation.Y - (float)(Math.PI / 2); // el rotation is the wrong way round and 90 degrees out
            if (heading < 0)
                heading += (float)(Math.PI * 2);

            numberOfCannons = numberOfCannonsIn;
            cannonAngles = cannonAnglesIn;
            cannonPositions = cannonPositionsIn;
            // hasWeapons follows the cannon count here, but generateWeapons sets it true
            // regardless. The elevation, special-arm and fire calls in update use weapons without
            // checking it.
            if (numberOfCannons == 0)
            {
                hasWeapons = false;
            }
            else
            {
                hasWeapons = true;
            }         
        }

         /// <summary>
         /// Setup the floating object with textures, model, and positions
         /// this also creates the collision sphere
         /// </summary>
         /// <param name="texturesIn"></param>
         /// <param name="modelIn"></param>
         /// <param name="meshNamesIn"></param>
         /// <param name="scaleIn"></param>
         /// <param name="rotationIn"></param>
         /// <param name="startPositionIn"></param>
         /// <param name="effectIn"></param>
         /// <param name="sphereRadiusIn"></param>
        public override void setContent(List<Texture2D> texturesIn, List<Texture2D> normalMapsIn, Model modelIn, List<string> meshNamesIn, Vector3 scaleIn, Vector3 rotationIn, Vector3 startPositionIn, Effect effectIn, float sphereRadiusIn)
        {
            base.setContent(texturesIn, normalMapsIn, modelIn, meshNamesIn, scaleIn, rotationIn, startPositionIn, effectIn, sphereRadiusIn);
            collisionSphere = new BoundingSphere(position + collisionSphereOffset, sphereRadius);
  
        }
        /// <summary>
        /// set the position and setup collisionsphere
        /// </summary>
        /// <param name="positionIn"></param>
        public override void setPosition(Vector3 positionIn)
        {
            position = positionIn;
            collisionSphere = new BoundingSphere(position + collisionSphereOffset, sphereRadius);
        }

        /// <summary>
        /// quick stab at getting random rotation when maintain == o done
        /// </summary>
        /// <param name="rotationIn"></param>
        /// <param name="maintain"></param>
        public override void setRotation(Vector3 rotationIn, Vector3 maintain)
        {
            if (maintain.X == 0) rotation.X = rotationIn.X;
            if (maintain.Y == 0) {
                rotation.Y = rotationIn.Y; 
                // Unlike setShipSpecificContent, this heading is not wrapped, so it can go
                // negative until moveShip bounds it on its next turn.
                heading = rotation.Y - (float)(Math.PI / 2); 
            }
            if (maintain.Z == 0) rotation.Z = rotationIn.Z;
        }

        public virtual void setAIController()
        {
            aI = new AIShipController(this); // create an an ai controller
            isAIControlled = true; // setup bool to tell ai not to listen to input and instead call its update
            // shipManager must already be assigned, since the AI controller takes its manager from
            // it.
            aI.setAIManager(shipManager.aIManager);
        }


        public void generateWeapons(WeaponCache weaponCacheIn, Random rNGIn)
        {
            hasWeapons = true;
            weapons = new WeaponManager( this, weaponCacheIn, rNGIn);
            weapons.addCannonData(numberOfCannons, cannonAngles, cannonPositions);
        }

        public void setupShipEffects(ShipEffectCache cacheIn)
        {
            shipEffectManager = new ShipEffectManager(cacheIn, this);
            hasShipEffects = true;
        }

        // provide a reference to use the sub models
        public void setWeaponDrawVariables (Effect effectIn, GraphicsDevice deviceIn)
        {
            effect = effectIn;
            device = deviceIn;
        }

        ////////////// Movement and controls ///////////////////

        //Every update call this function modifies the current heading of the ship and current momentum
        public void moveShip()
        {
            
            float xMovement;
            float yMovement;
            float movementMagNorm;
            float movementMag;
            float tempShipHeading;
            float speedScaleConstant = 0.15f; //change this to change speed in general

            // get vector magnitude to compare with maxSpeed
            movementMagNorm = (float)(Math.Sqrt(Math.Pow(movementXYNormalised.X, 2) + Math.Pow(movementXYNormalised.Y, 2)) * speedScaleConstant);
           
            // work out this frames momentum based on vector magnitude and decay rate and compare with maximum sailing speed
            movementMag = movementMagNorm + (momentum * momentumDecayRate);
            // Capping uses maxSpeed plus the bonus, so a speed boost only shows once the uncapped
            // value passes maxSpeed; below it the boost adds nothing.
            if (movementMag > maxSpeed)
                movementMag = maxSpeed + shipSpeedBonus.speedBoost;

            //if we are not in collision
            if (!collision)
            {

                // if we are actually moving in some direction
                if (movementXYNormalised.X != 0 || movementXYNormalised.Y != 0)
                {
                    tempShipHeading = (float)Math.Atan2(movementXYNormalised.Y, movementXYNormalised.X);
                    if (tempShipHeading < 0) tempShipHeading += (float)(Math.PI * 2);
                    // if the requested heading is on the right hand side (-1.5f to check angle in terms of X,Y in 2d)
                    if (HelperFunctions.checkHeadingInRange((float)Math.PI, 0f, heading, tempShipHeading))
                    {
                        heading += turnSpeed + shipSpeedBonus.turnSpeedBoost;
                    }
                    else
                    {
                        heading -= (turnSpeed + shipSpeedBonus.turnSpeedBoost);
                    }

                    // keep bounded
                    if (heading > (float)(Math.PI * 2))
                        heading = heading - (float)(Math.PI * 2);
                    if (heading < 0)
                        heading = heading + (float)(Math.PI * 2);
                }

                //move ship forward in whichever direction heading is telling, by magnitude distance
                xMovement = (float)(movementMag * (Math.Cos(heading)));
                // Screen Y maps to world Z with the sign flipped, so a positive sine moves the
                // ship towards negative Z.
                yMovement = (float)(-1 * (movementMag * (Math.Sin(heading))));
            }
            else // we are in a collision
            {
                // move us back in the direction that we hit
                xMovement = (float)(movementMag * (Math.Cos(collisionHeading)));
                yMovement = (float)(-1 * (movementMag * (Math.Sin(collisionHeading))));
                
                // if we turn we wont turn as sharply as normal
                if (movementXYNormalised.X != 0 || movementXYNormalised.Y != 0)
                {
                    tempShipHeading = (float)Math.Atan2(movementXYNormalised.Y, movementXYNormalised.X);
                    if (tempShipHeading < 0) tempShipHeading += (float)(Math.PI * 2);
                    // if the requested heading is on the right hand side (-1.5f to check angle in terms of X,Y in 2d)
                    if (HelperFunctions.checkHeadingInRange((float)Math.PI, 0f, heading, tempShipHeading))
                    {
                        heading += turnSpeed + shipSpeedBonus.turnSpeedBoost;
                    }
                    else
                    {
                        heading -= (turnSpeed + shipSpeedBonus.turnSpeedBoost);
                    }

                    // keep bounded
                    if (heading > (float)(Math.PI * 2))
                        heading = heading - (float)(Math.PI * 2);
                    if (heading < 0)
                        heading = heading + (float)(Math.PI * 2);
                }

                // decrement collision duration, if == 0 return control to player
                collisionDuration--;
                if (collisionDuration == 0)
                    collision = false;
            }

            //get new x and z values and see if the object has gone past the playboundary
            float newXPosition = Math.Abs(position.X + xMovement - currentScene.sceneData.centreOfScene.X);
            float newZPosition = Math.Abs(position.Z + yMovement - currentScene.sceneData.centreOfScene.Z);

            // check if the new position would be going outside of the play boundary, dont let it if so. otherwise change the position and momentum val
            if ((Math.Pow(newXPosition, 2) + Math.Pow(newZPosition, 2)) < Math.Pow(currentScene.sceneData.playRadius, 2))
            {
                position.X += xMovement;
                position.Z += yMovement;
                momentum = movementMag;         
            }
            else
            {
                momentum = 0;
            }

            // rotate the object so its facing where its heading 
            rotation.Y = heading + (float)(Math.PI / 2); // el rotation is the wrong way round and 90 degrees out
            if (rotation.Y > Math.PI * 2)
                rotation.Y -= (float)(Math.PI * 2);

            //set a new collision sphere (base class func)
            collisionSphere = new BoundingSphere(position + collisionSphereOffset, sphereRadius);             
        }

        public void fireWeapon()
        {
            weapons.fireWeapons(leftRightTriggers);
        }


        public override void updateFloatingObject(GameTime gameTime, Random rNG)
        {
            // update clipplane and float
            if (!isDropping)
            {
                base.updateFloatingObject(gameTime, rNG);

                // update weapons i.e. shoots!
                if (hasWeapons)
                    weapons.updateWeaponManager(gameTime);
                // if im not sinking, i.e. not dead allow me to move and all that jazz
                if (!isSinking)
                {
                    if (isAIControlled)
                        aI.updateAIController();
                    
                    // After a raise or lower, the elevation buttons are ignored for the next 10
                    // updates, so holding a button steps the cannons once every 11 updates instead
                    // of every frame.
                    if (cannonElevationChangeCounter == 0)
                    {
                        if (yButton)
                        {
                            weapons.raiseCannons();
                            cannonElevationChangeCounter = 10;
                        }

                        if (aButton)
                        {
                            weapons.lowerCannons();
                            cannonElevationChangeCounter = 10;
                        }
                    }
                    else
                    {
                        cannonElevationChangeCounter--;
                    }

                    if (xButton)
                        weapons.armSpecial();

                    // The reversal counts down only while the ship is updating and not sinking. It
                    // flips the stick before moveShip reads it, and it still applies on the frame
                    // the count reaches zero.
                    if (reverseControls && controlReversalCount > 0)
                    {
                        controlReversalCount--;
                        if (controlReversalCount == 0)
                            reverseControls = false;

                        movementXYNormalised *= -1;
                    }

                    // move us
                    moveShip();

                    //if there is some selected
                    if (leftRightTriggers.X != 0 || leftRightTriggers.Y != 0)
                        fireWeapon();

                    // update ssb
                    shipSpeedBonus.updateShipEffect(gameTime);

                    if (hasShipEffects)
                    {
                        shipEffectManager.updateShipEffectManager(gameTime);

                        if (bButton)// remove effect?
                            shipEffectManager.removeCurrentEffect();

                    }

                }
                else // we are sinking!
                {
                    // sink the ship!
                    sinkShip();
                    if (hasShipEffects)
                    {
                        shipEffectManager.killEffect();
                    }
                }

                //clear controls until next update as we use them all
                clearControls();
            }
            else
            {
                dropping();
            }

        }

        private void dropping()
        {
            // The fall speeds up by 0.001 each update, starting from the dropAccel reset in
            // dropShip.
            dropAccel += 0.001f;
            if (position.Y > 5)
            {
                position.Y -= dropAccel;
            }
            else if (position.Y < 5 && position.Y > 0)
            {
                position.Y -= dropAccel;
                // start lapping at bottom of ship
                surfaceInteract = true;
            }
            else
            {
                // soundIDs is read by index: 0 collision, 1 hit, 2 sinking, 3 landing. The list
                // must hold at least four entries.
                soundManager.playSound(soundIDs[3]);
                //start bobbing
                doBob = true;
                isDropping = false;
                position.Y = 0;
            }

            collisionSphere = new BoundingSphere(position + collisionSphereOffset, sphereRadius);
        }

        public override void drawFloatingObject(GraphicsDevice device, Matrix projectionMatrix, Matrix viewMatrix, Plane clipPlane, bool useClipPlane, string technique, Texture2D shadowMap, Vector3 cameraPosition)
        {
            base.drawFloatingObject(device, projectionMatrix, viewMatrix, clipPlane, useClipPlane, technique, shadowMap, cameraPosition);
            // The weapons are drawn with the device stored by setWeaponDrawVariables, not the
            // device parameter, so that method must have been called first.
            weapons.drawWeapons(projectionMatrix, viewMatrix, clipPlane, useClipPlane, technique, shadowMap, cameraPosition, effect, this.device);

            if (hasShipEffects)
                shipEffectManager.drawShipEffectManager(projectionMatrix, viewMatrix, clipPlane, useClipPlane, technique, shadowMap, cameraPosition, effect, this.device);

            shipSpeedBonus.drawShipModifier(projectionMatrix, viewMatrix, clipPlane, useClipPlane, technique, shadowMap, cameraPosition, effect, this.device);

        }

        public virtual void drawShipOnly(GraphicsDevice device, Matrix projectionMatrix, Matrix viewMatrix, Plane clipPlane, bool useClipPlane, string technique, Texture2D shadowMap, Vector3 cameraPosition)
        {
            // update clipplane and float
            base.drawFloatingObject(device, projectionMatrix, viewMatrix, clipPlane, useClipPlane, technique, shadowMap, cameraPosition);
        }

        public virtual void drawShipWeapons(Matrix projectionMatrix, Matrix viewMatrix, Plane clipPlane, bool useClipPlane, string technique, Texture2D shadowMap, Vector3 cameraPosition)
        {
            weapons.drawWeapons(projectionMatrix, viewMatrix, clipPlane, useClipPlane, technique, shadowMap, cameraPosition, effect, device);
        }

        // inoperation is the controll setup and change health functions : )
        public void controllerInput(Vector2 leftThumbstickIn, Vector2 triggersIn, bool aButtonIn, bool bButtonIn, bool xButtonIn, bool yButtonIn, bool rightShoulderIn, bool leftShoulderIn)
        {
            // Input is ignored once the ship is dead, so stale controls cannot move a sunk ship.
            if (!dead)
            {
                movementXYNormalised = leftThumbstickIn;
                leftRightTriggers = triggersIn;
                aButton = aButtonIn;
                bButton = bButtonIn;
                xButton = xButtonIn;
                yButton = yButtonIn;
                rightShoulder = rightShoulderIn;
                leftShoulder = leftShoulderIn;
            }
                     
        }

        /// <summary>
        /// Clears controll input, done every update call just in case we arent told we dont want to move
        /// </summary>
        public void clearControls()
        {
            movementXYNormalised = new Vector2(0, 0);
            leftRightTriggers = new Vector2(0, 0);
            aButton = false;
            bButton = false;
            xButton = false;
            yButton = false;
            rightShoulder = false;
            leftShoulder = false;
        }

        public virtual void changeHealth(int healthChange)
        {
            // only care if we arent sinking like a drifter
            if (!isSinking)
            {
                // add the health
                life += healthChange;
                // upper limit
                if (life > maxLife)
                {
                    life = maxLife;
                }

                // if we are at 0
                if (life <= 0)
                {
                    // ari we sinking?
                    life = 0;
                    isSinking = true;
                    doBob = false;

                    // if we have the special kill property
                    ejectGuvnor();

                    // if we have the ssb, clear it
                    shipSpeedBonus.clearSpeedModifier();
                            
                    // select a direction in which to sink
                    int randomRotation = weapons.rNG.Next(0, 4);
                    switch (randomRotation)
                    {
                        // forwards
                        case 0:
                            sinkRotationStep = new Vector3(-0.0085f, 0, 0);
                            sinkRotationTarget = rotation + new Vector3((float)(Math.PI / -2), 0, 0);
                            break;
                        // backwards
                        case 1:
                            sinkRotationStep = new Vector3(0.0085f, 0, 0);
                            sinkRotationTarget = rotation + new Vector3((float)(Math.PI / 2), 0, 0);
                            break;
                        // right
                        case 2:
                            sinkRotationStep = new Vector3(0, 0, -0.0085f);
                            sinkRotationTarget = rotation + new Vector3(0, 0, (float)(Math.PI / -2));
                            break;
                        // left
                        case 3:
                            sinkRotationStep = new Vector3(0, 0, 0.0085f);
                            sinkRotationTarget = rotation + new Vector3(0, 0, (float)(Math.PI / 2));
                            break;
                    }

                    // remove damage effects
                    if (hasDamageEffect == true)
                    {
                        effectsManager.removeSmokeEffectFromShip(this);
                        hasDamageEffect = false;
                    }

                    if (hasHeavyDamageEffect == true)
                    {
                        effectsManager.removeHeavySmokeEffectFromShip(this);
                        hasHeavyDamageEffect = false;
                    }
                }

                else if (life < (maxLife * 0.33))
                {
                    if (hasDamageEffect == true)
                    {
                        effectsManager.removeSmokeEffectFromShip(this);
                        hasDamageEffect = false;
                    }
                    if (hasHeavyDamageEffect == false)
                    {
                        effectsManager.addHeavySmokeEffectToShip(this);
                        hasHeavyDamageEffect = true;
                    }
                }
                else if (life < (maxLife * 0.66))
                {
                    if (hasDamageEffect == false)
                    {
                        effectsManager.addSmokeEffectToShip(this);
                        hasDamageEffect = true;
                    }
                    if (hasHeavyDamageEffect == true)
                    {
                        effectsManager.removeHeavySmokeEffectFromShip(this);
                        hasHeavyDamageEffect = false;
                    }
                }
                else
                {
                    if (hasDamageEffect == true)
                    {
                        effectsManager.removeSmokeEffectFromShip(this);
                        hasDamageEffect = false;
                    }
                    if (hasHeavyDamageEffect == true)
                    {
                        effectsManager.removeHeavySmokeEffectFromShip(this);
                        hasHeavyDamageEffect = false;
                    }
                }
            }
        }

        // we have been hit / or knock something else!
        public override void hitByWeapon(int weaponDamage)
        {
            base.hitByWeapon(weaponDamage);
            changeHealth(-weaponDamage);
            soundManager.playSound(soundIDs[1]);
        }

        // we have been in a collision, push us back, play a sound, and block input
        public override void collisionWithObject(float newHeading, float newMagnitude)
        {
            collision = true;
            // For 40 updates moveShip pushes the ship along newHeading, and momentum is replaced
            // by newMagnitude.
            collisionDuration = 40;
            collisionHeading = newHeading;
            momentum = newMagnitude;
            soundManager.playSound(soundIDs[0]);

            //eject the guvnor!
            if (hasShipEffects && shipEffectManager.effectActive && shipEffectManager.currentShipEffect.shipEffectType == shipEffect.guvnor)
            {
                ejectGuvnor();
            }
        }

        // check a proposed shift vector wont move the ship over the edge of the map
        public Vector3 checkShipShift(Vector3 shiftVector)
        {
            // xmovement
            Vector3 tempPosition = position + shiftVector;

            //get new x and z values and see if the object has gone past the playboundary
            float newXPosition = Math.Abs(tempPosition.X - currentScene.sceneData.centreOfScene.X);
            float newZPosition = Math.Abs(tempPosition.Z - currentScene.sceneData.centreOfScene.Z);

            // check if the new position would be going outside of the play boundary, dont let it if so
            if ((Math.Pow(newXPosition, 2) + Math.Pow(newZPosition, 2)) < Math.Pow(currentScene.sceneData.playRadius, 2))
            {
                return shiftVector;
            }

            // if we are still here then lets shift on reduced scales
            int shiftBy = 2;
            bool foundScaleOfShift = false;

            while (!foundScaleOfShift)
            {
                // scale position by 1 / shiftBy and try again
                tempPosition = position + (shiftVector * (1 / (float)shiftBy));

                //get new x and z values and see if the object has gone past the playboundary
                newXPosition = Math.Abs(tempPosition.X - currentScene.sceneData.centreOfScene.X);
                newZPosition = Math.Abs(tempPosition.Z - currentScene.sceneData.centreOfScene.Z);

                // check if the new position would be going outside of the play boundary, dont let it if so
                if ((Math.Pow(newXPosition, 2) + Math.Pow(newZPosition, 2)) < Math.Pow(currentScene.sceneData.playRadius, 2))
                {
                    foundScaleOfShift = true;
                }
                else
                {
                    //otherwise move by smaller amount and try again
                    shiftBy += 1;

                    // if we can never find a shift just return a vector of 0's
                    if (shiftBy > 10)
                    {
                        return new Vector3(0, 0, 0);
                    }
                }
            }

            // if we found the shift lets move by the appropriate amount
            return (shiftVector * (1 / (float)shiftBy));         
        }

        // shift the ship by the value sent in
        public void shiftShip(Vector3 shiftVector)
        {
            // This goes through setPosition so the collision sphere follows the shift. No boundary
            // check happens here; callers pass the result of checkShipShift.
            setPosition(position + shiftVector);
        }

        public void ejectGuvnor()
        {
            if (hasShipEffects && shipEffectManager.effectActive && shipEffectManager.currentShipEffect.shipEffectType == shipEffect.guvnor)
            {
                shipManager.theGuvnor.ejectGuvnor(position);
                shipEffectManager.killEffect();
            }
        }

        // add a ssb
        public virtual void addShipSpeedBonus(float speedBonusIn, float turnSpeedBonusIn, int duration, bool incrementalType, bool isVisual, modifierVisualType typeIn)
        {
            shipSpeedBonus.changeSpeedBoost(speedBonusIn, turnSpeedBonusIn, duration, incrementalType, isVisual, typeIn);
        }

        public void setReverseControls(bool reverseControlsIn, int duration)
        {
            reverseControls = reverseControlsIn;
            controlReversalCount = duration;
        }

        // sink the ship
        private void sinkShip()
        {
            // first we rotate over
            if (rotation.X != sinkRotationTarget.X || rotation.Z != sinkRotationTarget.Z)
            {
                rotation += sinkRotationStep;
                if (HelperFunctions.checkFloatInBoundary(0.0175f, 0.0175f, sinkRotationTarget.X, rotation.X) && HelperFunctions.checkFloatInBoundary(0.0175f, 0.0175f, sinkRotationTarget.Z, rotation.Z))
                {
                    rotation.X = sinkRotationTarget.X;
                    rotation.Z = sinkRotationTarget.Z;
                    // play a sinking sound effect!
                    soundManager.playSound(soundIDs[2]);
                }
            }
            else if (surfaceInteract)
            {
                // Surface interaction stops once the ship is below its own sphere radius.
                if (position.Y < sphereRadius)
                {
                    // surface interaction done when half way, stop as we're sinking
                    surfaceInteract = false;
                }
            }
            // then we get rid of the model!
            // sink into the ground
            position.Y -= 0.05f;
            // fade away into nothingness!
            objectAlpha -= 0.0025f;
            // once sunk we are dead and dont draw
            if (position.Y < -20 || objectAlpha < 0.0025f)
            {
                // we are dead!
                dead = true;

                // remove any bullets
                weapons.clearFiredShots();
                onDeath();
            }
        }

        // deathflags for overriding in boss ships
        protected virtual void onDeath() { }


        public virtual void fireingSpecialWeapon()
        {
        }

        // this is sent to us when we get created, have to set up variables and get the other ship to fall on top of the spot!
        public virtual void dropShip(Vector3 positionIn)
        {
            isDropping = true;
            // reset all bools from last time as we arent in the scene
            dead = false;
            isSinking = false;
            killBonusCollected = false;

            position = positionIn;
            //reset all values
            objectAlpha = 1f;
            rotation.X = 0;
            rotation.Z = 0;
            dropAccel = 2f;
            momentum = 0;
            shipSpeedBonus.clearSpeedModifier();
            // A huge positive change, clamped to maxLife, refills life and, through changeHealth,
            // removes any smoke. It has no effect if isSinking is still true, which is why it is
            // reset first.
            changeHealth(999999999);

        }

        // used on enemies that we want to reset at the end of the scene :=
        public void clearParticleEffect()
        {
            // Both removals are called without checking the smoke flags, and the flags keep their
            // old values.
            effectsManager.removeHeavySmokeEffectFromShip(this);
            effectsManager.removeSmokeEffectFromShip(this);
        }

        public void changeMaxLife(int maxLifeIn, bool setLifeToMax)
        {
            maxLife = maxLifeIn;
            if (setLifeToMax)
            {
                // Refilling goes through changeHealth so life is clamped to the new maxLife and
                // the smoke state is updated.
                changeHealth(999999999);
            }
        }

        public void setIDString(string IDIn)
        {
            IDString = IDIn;
        }

        public void clearIDString()
        {
            IDString = "";
        }

        public virtual void firedWeapon(bool leftFire)
        {
            
        }
    }
}
