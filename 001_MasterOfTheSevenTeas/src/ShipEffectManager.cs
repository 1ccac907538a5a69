/*
 * Keeps at most one current effect on a ship, built from a shared cache of templates, and drives
 * its update, drawing, removal and pausing. addNewEffect decides whether an incoming effect
 * replaces the current one, then setupNewEffect builds the new effect from the first template
 * whose type matches. The manager's effectActive flag gates every call passed on to the effect and
 * follows it: it goes true when an effect is set up and false once the effect reports itself
 * inactive after an update or removal.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    public class ShipEffectManager
    {
        public ShipEffectCache shipEffectCache;

        /// <summary>
        /// May stay set after its effect ends; whether it still counts is decided by effectActive
        /// here and by the effect's own effectActive.
        /// </summary>
        public ShipEffect currentShipEffect;
        public Ship ship;

        /// <summary>
        /// Checked before each call into currentShipEffect; it must be true only while
        /// currentShipEffect is non-null.
        /// </summary>
        public bool effectActive = false;

        //CONSTRUCTOR

        public ShipEffectManager(ShipEffectCache cacheIn, Ship parentShip)
        {
            shipEffectCache = cacheIn;
            ship = parentShip;
        }

        //METHODS
        public void addNewEffect(shipEffect effectType, Ship effectedShip, Ship responsibleShipIn)
        {
            if (currentShipEffect == null)
            {
                for (int x = 0; x < shipEffectCache.shipEffectTemplates.Count; x++)
                {
                    if (shipEffectCache.shipEffectTemplates[x].shipEffectType == effectType)
                    {
                        setupNewEffect(effectType, x, responsibleShipIn);
                        break;
                    }
                }
            }
            else if(currentShipEffect != null && currentShipEffect.effectActive == false)
            {
                for (int x = 0; x < shipEffectCache.shipEffectTemplates.Count; x++)
                {
                    if (shipEffectCache.shipEffectTemplates[x].shipEffectType == effectType)
                    {
                        setupNewEffect(effectType, x, responsibleShipIn);
                        break;
                    }
                }
            }
            else if (currentShipEffect.shipEffectType == shipEffect.guvnor)
            {
                ship.ejectGuvnor();
                effectActive = false;

                for (int x = 0; x < shipEffectCache.shipEffectTemplates.Count; x++)
                {
                    if (shipEffectCache.shipEffectTemplates[x].shipEffectType == effectType)
                    {
                        setupNewEffect(effectType, x, responsibleShipIn);
                        break;
                    }
                }
            }
            else if (effectType == shipEffect.guvnor)
            {
                ship.shipManager.theGuvnor.ejectGuvnor(ship.position);
            }
            else
            {
                // The old effect gets no removeEffect call; it is simply overwritten when
                // setupNewEffect assigns currentShipEffect.
                effectActive = false;

                for (int x = 0; x < shipEffectCache.shipEffectTemplates.Count; x++)
                {
                    if (shipEffectCache.shipEffectTemplates[x].shipEffectType == effectType)
                    {
                        setupNewEffect(effectType, x, responsibleShipIn);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the effect for effectType from the template at templateIndex, which the caller
        /// found by matching type, so both describe the same entry. Each effect gets its content,
        /// offset and timing before it is switched on, made drawable and told which ship caused it;
        /// guvnor alone skips setupAnimations.
        /// </summary>
        private void setupNewEffect(shipEffect effectType, int templateIndex, Ship responsibleShipIn)
        {
            switch (effectType)
            {
                case shipEffect.guvnor:

                    GuvnorEffect guvnorEffect = new GuvnorEffect(ship);
                    
                    guvnorEffect.setContent(shipEffectCache.shipEffectTemplates[templateIndex].textures, shipEffectCache.shipEffectTemplates[templateIndex].normalMaps, shipEffectCache.shipEffectTemplates[templateIndex].model, shipEffectCache.shipEffectTemplates[templateIndex].meshNames, shipEffectCache.shipEffectTemplates[templateIndex].animationNames, shipEffectCache.shipEffectTemplates[templateIndex].position, shipEffectCache.shipEffectTemplates[templateIndex].scale
                        , shipEffectCache.shipEffectTemplates[templateIndex].rotation, shipEffectCache.shipEffectTemplates[templateIndex].shipEffectSoundID, shipEffectCache.shipEffectTemplates[templateIndex].value, shipEffectCache.shipEffectTemplates[templateIndex].shipEffectType);

                    guvnorEffect.setShipOffsetPosition(shipEffectCache.shipEffectTemplates[templateIndex].offsetPosition);
                    guvnorEffect.setStartingAttributes(shipEffectCache.shipEffectTemplates[templateIndex].duration, shipEffectCache.shipEffectTemplates[templateIndex].interval, shipEffectCache.shipEffectTemplates[templateIndex].isRemovable, shipEffectCache.shipEffectTemplates[templateIndex].removeTarget);
                    guvnorEffect.setEffectActive();
                    guvnorEffect.setDrawable(true);
                    guvnorEffect.setResponsibleShip(responsibleShipIn);
                    currentShipEffect = guvnorEffect;

                    break;
                case shipEffect.ninja:

                    NinjaEffect ninjaEffect = new NinjaEffect(ship);
                    ninjaEffect.setContent(shipEffectCache.shipEffectTemplates[templateIndex].textures, shipEffectCache.shipEffectTemplates[templateIndex].normalMaps, shipEffectCache.shipEffectTemplates[templateIndex].model, shipEffectCache.shipEffectTemplates[templateIndex].meshNames, shipEffectCache.shipEffectTemplates[templateIndex].animationNames, shipEffectCache.shipEffectTemplates[templateIndex].position, shipEffectCache.shipEffectTemplates[templateIndex].scale
                        , shipEffectCache.shipEffectTemplates[templateIndex].rotation, shipEffectCache.shipEffectTemplates[templateIndex].shipEffectSoundID, shipEffectCache.shipEffectTemplates[templateIndex].value, shipEffectCache.shipEffectTemplates[templateIndex].shipEffectType);

                    ninjaEffect.setShipOffsetPosition(shipEffectCache.shipEffectTemplates[templateIndex].offsetPosition);
                    ninjaEffect.setStartingAttributes(shipEffectCache.shipEffectTemplates[templateIndex].duration, shipEffectCache.shipEffectTemplates[templateIndex].interval, shipEffectCache.shipEffectTemplates[templateIndex].isRemovable, shipEffectCache.shipEffectTemplates[templateIndex].removeTarget);
                    // Animations are prepared after the timing attributes and before activation,
                    // in the same order for shark and squid.
                    ninjaEffect.setupAnimations();
                    ninjaEffect.setEffectActive();
                    ninjaEffect.setDrawable(true);
                    ninjaEffect.setResponsibleShip(responsibleShipIn);
                    currentShipEffect = ninjaEffect;
                                        
                    break;
                case shipEffect.shark:

                    SharkEffect sharkEffect = new SharkEffect(ship);
                    sharkEffect.setContent(shipEffectCache.shipEffectTemplates[templateIndex].textures, shipEffectCache.shipEffectTemplates[templateIndex].normalMaps, shipEffectCache.shipEffectTemplates[templateIndex].model, shipEffectCache.shipEffectTemplates[templateIndex].meshNames, shipEffectCache.shipEffectTemplates[templateIndex].animationNames, shipEffectCache.shipEffectTemplates[templateIndex].position, shipEffectCache.shipEffectTemplates[templateIndex].scale
                        , shipEffectCache.shipEffectTemplates[templateIndex].rotation, shipEffectCache.shipEffectTemplates[templateIndex].shipEffectSoundID, shipEffectCache.shipEffectTemplates[templateIndex].value, shipEffectCache.shipEffectTemplates[templateIndex].shipEffectType);

                    sharkEffect.setShipOffsetPosition(shipEffectCache.shipEffectTemplates[templateIndex].offsetPosition);
                    sharkEffect.setStartingAttributes(shipEffectCache.shipEffectTemplates[templateIndex].duration, shipEffectCache.shipEffectTemplates[templateIndex].interval, shipEffectCache.shipEffectTemplates[templateIndex].isRemovable, shipEffectCache.shipEffectTemplates[templateIndex].removeTarget);
                    sharkEffect.setupAnimations();
                    sharkEffect.setEffectActive();
                    sharkEffect.setDrawable(true);
                    sharkEffect.setResponsibleShip(responsibleShipIn);
                    currentShipEffect = sharkEffect;
                                                
                    break;

                case shipEffect.squid:

                    SquidEffect squidEffect = new SquidEffect(ship);
                    squidEffect.setContent(shipEffectCache.shipEffectTemplates[templateIndex].textures, shipEffectCache.shipEffectTemplates[templateIndex].normalMaps, shipEffectCache.shipEffectTemplates[templateIndex].model, shipEffectCache.shipEffectTemplates[templateIndex].meshNames, shipEffectCache.shipEffectTemplates[templateIndex].animationNames, shipEffectCache.shipEffectTemplates[templateIndex].position, shipEffectCache.shipEffectTemplates[templateIndex].scale
                        , shipEffectCache.shipEffectTemplates[templateIndex].rotation, shipEffectCache.shipEffectTemplates[templateIndex].shipEffectSoundID, shipEffectCache.shipEffectTemplates[templateIndex].value, shipEffectCache.shipEffectTemplates[templateIndex].shipEffectType);

                    squidEffect.setShipOffsetPosition(shipEffectCache.shipEffectTemplates[templateIndex].offsetPosition);
                    squidEffect.setStartingAttributes(shipEffectCache.shipEffectTemplates[templateIndex].duration, shipEffectCache.shipEffectTemplates[templateIndex].interval, shipEffectCache.shipEffectTemplates[templateIndex].isRemovable, shipEffectCache.shipEffectTemplates[templateIndex].removeTarget);
                    squidEffect.setupAnimations();
                    squidEffect.setEffectActive();
                    squidEffect.setDrawable(true);
                    squidEffect.setResponsibleShip(responsibleShipIn);
                    currentShipEffect = squidEffect;
                                                
                    break;
                default:
                    break;
            }

            // Set after the switch so update and draw start passing calls to the new effect from
            // the next frame.
            effectActive = true;
        }

        /// <summary>
        /// Runs the effect for one frame; an effect ends itself by clearing its own effectActive,
        /// and the manager copies that here so later calls stop.
        /// </summary>
        public void updateShipEffectManager(GameTime gameTimeIn)
        {
            if(effectActive == true)
            {
                currentShipEffect.updateShipEffect(gameTimeIn);

                if (currentShipEffect.effectActive == false)
                {
                    effectActive = false;
                }
            }
        }

        /// <summary>
        /// Draws only while active; the parameters pass straight through to the effect.
        /// </summary>
        public void drawShipEffectManager(Matrix projectionMatrix, Matrix viewMatrix, Plane clipPlane, bool useClipPlane, string technique,Texture2D shadowMap, Vector3 cameraPosition, Effect effectIn, GraphicsDevice deviceIn)
        {
            if (effectActive == true)
            {
                currentShipEffect.drawShipEffect(projectionMatrix,viewMatrix,clipPlane,useClipPlane,technique,shadowMap,cameraPosition, effectIn,deviceIn);
            }
        }

        /// <summary>
        /// Asks the effect to remove itself and clears the manager's flag only if the effect then
        /// reports inactive, so an effect that stays active keeps being updated and drawn.
        /// </summary>
        public void removeCurrentEffect()
        {
            if (effectActive == true)
            {
                currentShipEffect.removeEffect();

                if (currentShipEffect == null || currentShipEffect.effectActive == false)
                {
                    effectActive = false;
                }
            }
        }

        /// <summary>
        /// Drops the effect without calling removeEffect, so whatever that method does is skipped;
        /// the null test in addNewEffect then treats the ship as having no effect.
        /// </summary>
        public void killEffect()
        {
            if (effectActive == true)
            {
                currentShipEffect = null;

                effectActive = false;
            }
        }

        /// <summary>
        /// Passes the pause flag on only while an effect is active; effectActive itself is left as
        /// it is.
        /// </summary>
        public void pauseCurrentEffect(bool pauseEffectIn)
        {
            if (effectActive == true)
            {
                currentShipEffect.pauseEffect(pauseEffectIn);
            }
        }
    }
}
