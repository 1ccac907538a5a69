/*
 * Keeps registries of hazards, ships, players, pickups and floating objects, plus at most one
 * Guvnor, and on each unpaused call to updateCollisionManager tests their bounding spheres for
 * overlap and applies a response to every overlapping pair. Weapon shots are resolved first, then
 * hazards against everything, then ships against players, floating objects and the Guvnor, and
 * last players against each other, pickups, floating objects and the Guvnor. Responses are worked
 * out on the XZ plane: getResultantVector gives new velocities for a bounce, and
 * getDisplacementVector gives a push-apart vector. Both are handed back to each object as a
 * heading and a magnitude. Objects only enter or leave the checks through the add, remove and
 * clear methods. setEffectsManager must be called before any player can touch a pickup, because
 * that branch calls straight into the effects manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ProjectMercury;

using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    /// <summary>
    /// Holds references to the objects it tests; it never creates or destroys them itself, and it
    /// moves them only through the objects' own response methods.
    /// </summary>
    public class CollisionManager
    {
        /// <summary>
        /// Hazards are the only objects checked against every other category, including each other.
        /// </summary>
        List<Hazard> hazards;
        /// <summary>
        /// Ships are tested against each other, players, floating objects and the Guvnor, and their
        /// fired shots are tested against everything.
        /// </summary>
        List<Ship> ships;
        /// <summary>
        /// Players share the ship response API (collisionWithObject, checkShipShift, shiftShip,
        /// hitByWeapon), so the ship and player branches mirror each other.
        /// </summary>
        List<Player> players;
        /// <summary>
        /// Pickups only react to hazards and players; the shot loops test them but ignore the
        /// result.
        /// </summary>
        List<PickUp> pickUps;
        /// <summary>
        /// Floating objects act either as fixed obstacles or as movable ones, depending on their
        /// isXZStatic flag.
        /// </summary>
        List<FloatingObject> floatingObjects;

        /// <summary>
        /// Used only when a player collects a pickup, to spawn the text or bonus sprite at the
        /// player.
        /// </summary>
        EffectsManager effectsManager;
        /// <summary>
        /// A single optional object; while it is null, every Guvnor check is skipped.
        /// </summary>
        Guvnor theGuvnor;

        /// <summary>
        /// Public, so it can be set directly as well as through pauseCollisionManager and
        /// unPauseCollisionManager.
        /// </summary>
        public bool paused;

        /// <summary>
        /// Starts with five empty lists, unpaused, and with no effects manager or Guvnor set.
        /// </summary>
        public CollisionManager()
        {
            Initialize();
        }

        private void Initialize()
        {
            hazards = new List<Hazard>();
            ships = new List<Ship>();
            players = new List<Player>();
            pickUps = new List<PickUp>();
            floatingObjects = new List<FloatingObject>();
            paused = false;
        }

        /// <summary>
        /// Keeps only the reference; a later call replaces it.
        /// </summary>
        public void setEffectsManager(EffectsManager effectsManagerIn) { effectsManager = effectsManagerIn; }

        /// <summary>
        /// No duplicate check is made: adding the same hazard twice makes it appear twice, so it is
        /// also tested against its own copy.
        /// </summary>
        public void addHazard(Hazard hazard)
        {
            hazards.Add(hazard);
        }

        /// <summary>
        /// Removes every entry that is this exact instance, not merely an equal one. The i-- after
        /// RemoveAt re-tests the element that slid into slot i. For example, removing a from [a, a,
        /// b] removes index 0, steps back, then removes the second a at index 0 again, leaving [b].
        /// An instance that is not in the list leaves it unchanged.
        /// </summary>
        public void removeHazard(Hazard hazard)
        {
            for (int i = 0; i < hazards.Count; i++)
            {
                if (object.ReferenceEquals(hazards[i], hazard)) { hazards.RemoveAt(i); i--; }
            }
        }

        /// <summary>
        /// Like addHazard, no duplicate check is made.
        /// </summary>
        public void addShip(Ship shipIn)
        {
            ships.Add(shipIn);
        }

        /// <summary>
        /// Same reference-based removal as removeHazard, so every copy of this instance goes.
        /// </summary>
        public void removeShip(Ship shipIn)
        {
            for (int i = 0; i < ships.Count; i++)
            {
                if (object.ReferenceEquals(ships[i], shipIn)) { ships.RemoveAt(i); i--; }
            }
        }

        /// <summary>
        /// Like addHazard, no duplicate check is made.
        /// </summary>
        public void addPlayer(Player playerIn)
        {
            players.Add(playerIn);
        }

        /// <summary>
        /// Same reference-based removal as removeHazard, so every copy of this instance goes.
        /// </summary>
        public void removePlayer(Player playerIn)
        {
            for (int i = 0; i < players.Count; i++)
            {
                if (object.ReferenceEquals(players[i], playerIn)) { players.RemoveAt(i); i--; }
            }
        }

        /// <summary>
        /// Like addHazard, no duplicate check is made.
        /// </summary>
        public void addPickUp(PickUp pickUpIn)
        {
            pickUps.Add(pickUpIn);
        }

        /// <summary>
        /// Same reference-based removal as removeHazard, so every copy of this instance goes.
        /// </summary>
        public void removePickUp(PickUp pickUpIn)
        {
            for (int i = 0; i < pickUps.Count; i++)
            {
                if (object.ReferenceEquals(pickUps[i], pickUpIn)) { pickUps.RemoveAt(i); i--; }
            }
        }

        /// <summary>
        /// Like addHazard, no duplicate check is made.
        /// </summary>
        public void addFloatingObject(FloatingObject floatingObjectIn)
        {
            floatingObjects.Add(floatingObjectIn);
        }

        /// <summary>
        /// Same reference-based removal as removeHazard, so every copy of this instance goes.
        /// </summary>
        public void removeFloatingObject(FloatingObject floatingObjectIn)
        {
            for (int i = 0; i < floatingObjects.Count; i++)
            {
                if (object.ReferenceEquals(floatingObjects[i], floatingObjectIn)) { floatingObjects.RemoveAt(i); i--; }
            }
        }

        /// <summary>
        /// Replaces any Guvnor set before; only one is tracked at a time.
        /// </summary>
        public void addGuvnor(Guvnor guvnorIn){ theGuvnor = guvnorIn; }
        /// <summary>
        /// The argument is not compared with the stored Guvnor; any call empties the slot.
        /// </summary>
        public void removeGuvnor(Guvnor guvnorIn){ theGuvnor = null; }

        /// <summary>
        /// Meant to be called once per frame. The order matters: shots are resolved before any
        /// bodies are bounced or shifted in the same frame.
        /// </summary>
        public void updateCollisionManager()
        {
            // While paused, nothing is tested, so objects that overlap stay overlapping until the
            // manager is unpaused.
            if (!paused)
            {
                checkWeaponCollisions();
                checkHazardCollisions();
                checkShipCollisions();
                checkPlayerCollisions();
            }
        }

        /// <summary>
        /// For each hazard, handles hazard pairs, then floating objects, ships, players, pickups
        /// and the Guvnor. A hazard counts as in the band when its Y lies strictly between -5 and
        /// 5; that decides whether it bounces or is only pushed aside.
        /// </summary>
        private void checkHazardCollisions()
        {
            for (int i = 0; i < hazards.Count; i++)
            {
                // Starting j at i + 1 visits each unordered pair once, so the i != j test below
                // always holds.
                for (int j = i + 1; j < hazards.Count; j++)
                {
                    if (i != j && objectsCollided(hazards[i].getCollisionSphere(), hazards[j].getCollisionSphere()))
                    {
                        // Both hazards are in the band, so they bounce off each other, using their
                        // collision sphere radii as masses.
                        if (hazards[i].position.Y < 5 && hazards[i].position.Y > -5 && hazards[j].position.Y < 5 && hazards[j].position.Y > -5)
                        {
                            Vector2 velocityA = HelperFunctions.getVelocity(hazards[i].heading, hazards[i].momentum);
                            Vector2 velocityB = HelperFunctions.getVelocity(hazards[j].heading, hazards[j].momentum);
                            Vector2[] newVelocities = getResultantVector(new Vector2(hazards[i].position.X, hazards[i].position.Z), new Vector2(hazards[j].position.X, hazards[j].position.Z), velocityA, velocityB, hazards[i].collisionSphereRadius, hazards[j].collisionSphereRadius);
                            hazards[i].collisionWithObject(HelperFunctions.getHeading(newVelocities[0]), HelperFunctions.getMagnitude(newVelocities[0]));
                            hazards[j].collisionWithObject(HelperFunctions.getHeading(newVelocities[1]), HelperFunctions.getMagnitude(newVelocities[1]));
                        }
                        else if (hazards[i].position.Y < 5 && hazards[i].position.Y > -5 || hazards[j].position.Y < 5 && hazards[j].position.Y > -5)
                        {
                            if (hazards[i].position.Y < 5 && hazards[i].position.Y > -5)
                            {
                                hazards[j].moveHazardXZ(getDisplacementVector(new Vector2(hazards[j].position.X, hazards[j].position.Z), new Vector2(hazards[i].position.X, hazards[i].position.Z), hazards[j].collisionSphereRadius, hazards[i].collisionSphereRadius));
                            }
                            else
                            {
                                hazards[i].moveHazardXZ(getDisplacementVector(new Vector2(hazards[i].position.X, hazards[i].position.Z), new Vector2(hazards[j].position.X, hazards[j].position.Z), hazards[i].collisionSphereRadius, hazards[j].collisionSphereRadius));
                            }
                        }
                        else
                        {
                            // Neither hazard is in the band. The vector points from i toward j; i
                            // gets it unchanged and j gets it negated.
                            Vector2 displacement = getDisplacementVector(new Vector2(hazards[i].position.X, hazards[i].position.Z), new Vector2(hazards[j].position.X, hazards[j].position.Z), hazards[i].collisionSphereRadius, hazards[j].collisionSphereRadius);
                            hazards[i].moveHazardXZ(displacement);
                            hazards[j].moveHazardXZ(-1 * displacement);
                        }
                    }
                }

                for (int j = 0; j < floatingObjects.Count; j++)
                {
                    if (objectsCollided(hazards[i].getCollisionSphere(), floatingObjects[j].getCollisionSphere()))
                    {
                        // The hazard bounces when its Y is below the floating object's radius + 2
                        // and above -(its own radius) - 2. For example, radii 3 and 4 give a band
                        // of -5 to 6.
                        if (hazards[i].position.Y < floatingObjects[j].sphereRadius + 2 && hazards[i].position.Y > -1 * hazards[i].collisionSphereRadius - 2)
                        {
                            Vector2 velocityA = HelperFunctions.getVelocity(hazards[i].heading, hazards[i].momentum);
                            Vector2 velocityB = new Vector2(0, 0);
                            // A velocity of zero and a mass of 10000 make the floating object
                            // behave as an almost immovable wall. For example, a size of 2 changes
                            // by only 2/10000 of the impulse.
                            Vector2[] newVelocities = getResultantVector(new Vector2(hazards[i].position.X, hazards[i].position.Z), new Vector2(floatingObjects[j].position.X, floatingObjects[j].position.Z), velocityA, velocityB, hazards[i].collisionSphereRadius, 10000);
                            hazards[i].collisionWithObject(HelperFunctions.getHeading(newVelocities[0]), HelperFunctions.getMagnitude(newVelocities[0]));
                            floatingObjects[j].collisionWithObject(0, 0);
                        }
                        else
                        {
                            // Outside that height band, there is no bounce. The hazard gets the
                            // vector pointing from itself toward the floating object.
                            hazards[i].moveHazardXZ(getDisplacementVector(new Vector2(hazards[i].position.X, hazards[i].position.Z), new Vector2(floatingObjects[j].position.X, floatingObjects[j].position.Z), hazards[i].collisionSphereRadius, floatingObjects[j].sphereRadius));
                        }
                    }
                }

                for (int j = 0; j < ships.Count; j++)
                {
                    if (objectsCollided(hazards[i].getCollisionSphere(), ships[j].getCollisionSphere()))
                    {
                        // Only the ship's velocity is bounced, off the hazard treated as a fixed
                        // mass of 10000. The hazard is stopped with collisionWithObject(0, 0).
                        if (hazards[i].position.Y < 5 && hazards[i].position.Y > -5)
                        {
                            Vector2 velocityA = HelperFunctions.getVelocity(ships[j].heading, ships[j].momentum);
                            Vector2 velocityB = new Vector2(0, 0);
                            Vector2[] newVelocities = getResultantVector(new Vector2(ships[j].position.X, ships[j].position.Z), new Vector2(hazards[i].position.X, hazards[i].position.Z), velocityA, velocityB, ships[j].sphereRadius, 10000);
                            // The bounce speed is raised by 5%. The damage is applied again on
                            // every update while the overlap lasts.
                            ships[j].collisionWithObject(HelperFunctions.getHeading(newVelocities[0]), HelperFunctions.getMagnitude(newVelocities[0]) * 1.05f);
                            ships[j].changeHealth(-hazards[i].damage);
                            hazards[i].collisionWithObject(0, 0);
                        }
                        else
                        {
                            // Pushed from the hazard towards the ship, off it; a ship's heading
                            // counts Z the other way round.
                            Vector2 displacement = getDisplacementVector(new Vector2(hazards[i].position.X, hazards[i].position.Z), new Vector2(ships[j].position.X, ships[j].position.Z), hazards[i].collisionSphereRadius, ships[j].sphereRadius);
                            // Unlike the hazard and Guvnor pushes, the Y of the vector is negated
                            // before getHeading, so that the heading matches the ship's Z
                            // convention.
                            ships[j].collisionWithObject(HelperFunctions.getHeading(new Vector2(displacement.X, -displacement.Y)), HelperFunctions.getMagnitude(displacement) * 1.05f);
                            ships[j].changeHealth(-hazards[i].damage);
                            hazards[i].collisionWithObject(0, 0);
                        }
                    }
                }

                for (int j = 0; j < players.Count; j++)
                {
                    if (objectsCollided(hazards[i].getCollisionSphere(), players[j].getCollisionSphere()))
                    {
                        // Mirrors the ship case, with the same bounce or push and the same
                        // repeated damage while the overlap lasts.
                        if (hazards[i].position.Y < 5 && hazards[i].position.Y > -5)
                        {
                            Vector2 velocityA = HelperFunctions.getVelocity(players[j].heading, players[j].momentum);
                            Vector2 velocityB = new Vector2(0, 0);
                            Vector2[] newVelocities = getResultantVector(new Vector2(players[j].position.X, players[j].position.Z), new Vector2(hazards[i].position.X, hazards[i].position.Z), velocityA, velocityB, players[j].sphereRadius, 10000);
                            // A player also gets a flat 0.75 added to the speed. For example, a
                            // bounce speed of 2 becomes 2 * 1.05 + 0.75 = 2.85.
                            players[j].collisionWithObject(HelperFunctions.getHeading(newVelocities[0]), HelperFunctions.getMagnitude(newVelocities[0]) * 1.05f + 0.75f);
                            players[j].changeHealth(-hazards[i].damage);
                            hazards[i].collisionWithObject(0, 0);
                        }
                        else
                        {
                            Vector2 displacement = getDisplacementVector(new Vector2(hazards[i].position.X, hazards[i].position.Z), new Vector2(players[j].position.X, players[j].position.Z), hazards[i].collisionSphereRadius, players[j].sphereRadius);
                            // Same Y-negated heading as in the ship branch, with the player's
                            // extra 0.75 speed.
                            players[j].collisionWithObject(HelperFunctions.getHeading(new Vector2(displacement.X, -displacement.Y)), HelperFunctions.getMagnitude(displacement) * 1.05f + 0.75f);
                            players[j].changeHealth(-hazards[i].damage);
                            hazards[i].collisionWithObject(0, 0);
                        }
                    }
                }

                for (int j = 0; j < pickUps.Count; j++)
                {
                    if (objectsCollided(hazards[i].getCollisionSphere(), pickUps[j].getCollisionSphere()))
                    {
                        // Any pickup that overlaps any hazard is destroyed, whatever the hazard's
                        // height.
                        pickUps[j].destroyPickUp();
                    }
                }

                if (theGuvnor != null)
                {
                    if (objectsCollided(hazards[i].getCollisionSphere(), theGuvnor.getCollisionSphere()))
                    {
                        Vector2 displacement = getDisplacementVector(new Vector2(hazards[i].position.X, hazards[i].position.Z), new Vector2(theGuvnor.position.X, theGuvnor.position.Z), hazards[i].collisionSphereRadius, theGuvnor.sphereRadius);
                        // The Guvnor gets the vector pointing from the hazard toward itself. Here
                        // the Y is not negated before getHeading, unlike the ship and player
                        // pushes.
                        theGuvnor.collisionWithObject(HelperFunctions.getHeading(displacement), HelperFunctions.getMagnitude(displacement));
                    }
                }
            }
        }

        /// <summary>
        /// Each overlapping pair first gets new bounce velocities and then an immediate position
        /// shift that separates it, so that the pair does not stay overlapped into the next frame.
        /// </summary>
        private void checkShipCollisions()
        {
            for (int i = 0; i < ships.Count; i++)
            {
                // j starts at i + 1, so each ship pair is handled once and i != j always holds.
                for (int j = i+1; j < ships.Count; j++)
                {
                    if (i != j && objectsCollided(ships[i].getCollisionSphere(), ships[j].getCollisionSphere()))
                    {
                        Vector2 velocityA = HelperFunctions.getVelocity(ships[i].heading, ships[i].momentum);
                        Vector2 velocityB = HelperFunctions.getVelocity(ships[j].heading, ships[j].momentum);
                        Vector2[] newVelocities = getResultantVector(new Vector2(ships[i].position.X, ships[i].position.Z), new Vector2(ships[j].position.X, ships[j].position.Z), velocityA, velocityB, ships[i].sphereRadius, ships[j].sphereRadius);
                        ships[i].collisionWithObject(HelperFunctions.getHeading(newVelocities[0]), HelperFunctions.getMagnitude(newVelocities[0]));
                        ships[j].collisionWithObject(HelperFunctions.getHeading(newVelocities[1]), HelperFunctions.getMagnitude(newVelocities[1]));
                        
                        // The displacement points from ship i toward ship j. Negating it for i and
                        // keeping it for j moves them apart, each by 0.6 of it, so the total shift
                        // is 1.2 times the displacement. Each shift goes through checkShipShift
                        // first, and the vector it returns is what shiftShip applies.
                        Vector2 displacement = getDisplacementVector(new Vector2(ships[i].position.X, ships[i].position.Z), new Vector2(ships[j].position.X, ships[j].position.Z), ships[i].sphereRadius, ships[j].sphereRadius);
                        Vector3 adjustmentI = ships[i].checkShipShift(new Vector3(displacement.X * -0.6f, 0, displacement.Y * -0.6f));
                        Vector3 adjustmentJ = ships[j].checkShipShift(new Vector3(displacement.X * 0.6f, 0, displacement.Y * 0.6f));
                        ships[i].shiftShip(adjustmentI);
                        ships[j].shiftShip(adjustmentJ);
                    }
                }

                for (int j = 0; j < players.Count; j++)
                {
                    if (objectsCollided(ships[i].getCollisionSphere(), players[j].getCollisionSphere()))
                    {
                        Vector2 velocityA = HelperFunctions.getVelocity(ships[i].heading, ships[i].momentum);
                        Vector2 velocityB = HelperFunctions.getVelocity(players[j].heading, players[j].momentum);
                        Vector2[] newVelocities = getResultantVector(new Vector2(ships[i].position.X, ships[i].position.Z), new Vector2(players[j].position.X, players[j].position.Z), velocityA, velocityB, ships[i].sphereRadius, players[j].sphereRadius);
                        ships[i].collisionWithObject(HelperFunctions.getHeading(newVelocities[0]), HelperFunctions.getMagnitude(newVelocities[0]));
                        players[j].collisionWithObject(HelperFunctions.getHeading(newVelocities[1]), HelperFunctions.getMagnitude(newVelocities[1]));

                        // Same separation as the ship pairs, but each side moves by half the
                        // displacement instead of 0.6.
                        Vector2 displacement = getDisplacementVector(new Vector2(ships[i].position.X, ships[i].position.Z), new Vector2(players[j].position.X, players[j].position.Z), ships[i].sphereRadius, players[j].sphereRadius);
                        Vector3 adjustmentI = ships[i].checkShipShift(new Vector3(displacement.X * -0.5f, 0, displacement.Y * -0.5f));
                        Vector3 adjustmentJ = players[j].checkShipShift(new Vector3(displacement.X * 0.5f, 0, displacement.Y * 0.5f));
                        ships[i].shiftShip(adjustmentI);
                        players[j].shiftShip(adjustmentJ);
                    }
                }

                for (int j = 0; j < floatingObjects.Count; j++)
                {
                    if (objectsCollided(ships[i].getCollisionSphere(), floatingObjects[j].getCollisionSphere()))
                    {
                        Vector2 velocityA = HelperFunctions.getVelocity(ships[i].heading, ships[i].momentum);
                        Vector2[] newVelocities;
                        // A static floating object is a fixed mass of 10000 that the ship bounces
                        // off. A non-static one gives the ship a zero velocity, which stops it. In
                        // both cases the floating object is given (0, 0).
                        if (floatingObjects[j].isXZStatic)
                        {
                            newVelocities = getResultantVector(new Vector2(ships[i].position.X, ships[i].position.Z), new Vector2(floatingObjects[j].position.X, floatingObjects[j].position.Z), velocityA, new Vector2(0, 0), ships[i].sphereRadius, 10000);
                        }
                        else
                        {
                            newVelocities = new Vector2[2];
                            newVelocities[0] = new Vector2(0, 0);
                            newVelocities[1] = new Vector2(0,0);
                        }
                        ships[i].collisionWithObject(HelperFunctions.getHeading(newVelocities[0]), HelperFunctions.getMagnitude(newVelocities[0]));
                        floatingObjects[j].collisionWithObject(0, 0);
                    }
                }

                if (theGuvnor != null)
                {
                    if (objectsCollided(ships[i].getCollisionSphere(), theGuvnor.getCollisionSphere()))
                    {
                        // The Guvnor is pushed along the vector pointing from the ship toward it.
                        // The ship itself gets no response.
                        Vector2 displacement = getDisplacementVector(new Vector2(ships[i].position.X, ships[i].position.Z), new Vector2(theGuvnor.position.X, theGuvnor.position.Z), ships[i].sphereRadius, theGuvnor.sphereRadius);
                        theGuvnor.collisionWithObject(HelperFunctions.getHeading(displacement), HelperFunctions.getMagnitude(displacement));
                    }
                }
            }
        }

        /// <summary>
        /// Handles player pairs, then pickups, floating objects and the Guvnor, using the same
        /// bounce-and-separate steps as checkShipCollisions.
        /// </summary>
        private void checkPlayerCollisions()
        {
            for (int i = 0; i < players.Count; i++)
            {
                // Starting at i + 1 visits each pair of players once, so the i != j test always
                // holds.
                for (int j = i + 1; j < players.Count; j++)
                {
                    if (i != j && objectsCollided(players[i].getCollisionSphere(), players[j].getCollisionSphere()))
                    {
                        Vector2 velocityA = HelperFunctions.getVelocity(players[i].heading, players[i].momentum);
                        Vector2 velocityB = HelperFunctions.getVelocity(players[j].heading, players[j].momentum);
                        Vector2[] newVelocities = getResultantVector(new Vector2(players[i].position.X, players[i].position.Z), new Vector2(players[j].position.X, players[j].position.Z), velocityA, velocityB, players[i].sphereRadius, players[j].sphereRadius);
                        players[i].collisionWithObject(HelperFunctions.getHeading(newVelocities[0]), HelperFunctions.getMagnitude(newVelocities[0]));
                        players[j].collisionWithObject(HelperFunctions.getHeading(newVelocities[1]), HelperFunctions.getMagnitude(newVelocities[1]));

                        // Each player moves by half the displacement, in opposite directions.
                        // Player i moves against the vector and player j along it.
                        Vector2 displacement = getDisplacementVector(new Vector2(players[i].position.X, players[i].position.Z), new Vector2(players[j].position.X, players[j].position.Z), players[i].sphereRadius, players[j].sphereRadius);
                        Vector3 adjustmentI = players[i].checkShipShift(new Vector3(displacement.X * -0.5f, 0, displacement.Y * -0.5f));
                        Vector3 adjustmentJ = players[j].checkShipShift(new Vector3(displacement.X * 0.5f, 0, displacement.Y * 0.5f));
                        players[i].shiftShip(adjustmentI);
                        players[j].shiftShip(adjustmentJ);
                    }
                }

                for (int j = 0; j < pickUps.Count; j++)
                {
                    if (objectsCollided(players[i].getCollisionSphere(), pickUps[j].getCollisionSphere()))
                    {
                        // The player records the pickup before the pickup marks itself collected.
                        // The pickup is not removed from the list here; that is left to
                        // removePickUp.
                        players[i].collectedPickUp(pickUps[j]);
                        pickUps[j].pickUpCollected();
                        // Loot shows its value as text at the player's sphere centre. Shot,
                        // Health, Bonus and Special show a sprite chosen by pickup type. Any other
                        // super type shows nothing.
                        switch (pickUps[j].pickUpSuperType)
                        {
                            case PickUpSuperType.Loot:
                                effectsManager.addNewTextPointSprite(players[i].getCollisionSphere().Center, pickUps[j].value.ToString());
                                break;
                            case PickUpSuperType.Shot:
                                effectsManager.addNewBonusPointSprite(pickUps[j].pickUpType, players[i].getCollisionSphere().Center);
                                break;
                            case PickUpSuperType.Health:
                                effectsManager.addNewBonusPointSprite(pickUps[j].pickUpType, players[i].getCollisionSphere().Center);
                                break;
                            case PickUpSuperType.Bonus:
                                effectsManager.addNewBonusPointSprite(pickUps[j].pickUpType, players[i].getCollisionSphere().Center);
                                break;
                            case PickUpSuperType.Special:
                                effectsManager.addNewBonusPointSprite(pickUps[j].pickUpType, players[i].getCollisionSphere().Center);
                                break;
                        }
                    }
                }

                for (int j = 0; j < floatingObjects.Count; j++)
                {
                    if (objectsCollided(players[i].getCollisionSphere(), floatingObjects[j].getCollisionSphere()))
                    {
                        Vector2 velocityA = HelperFunctions.getVelocity(players[i].heading, players[i].momentum);
                        Vector2[] newVelocities;
                        // Same rule as for ships: bounce off a static object treated as a mass of
                        // 10000, or stop dead against a movable one.
                        if(floatingObjects[j].isXZStatic)
                        {
                            newVelocities = getResultantVector(new Vector2(players[i].position.X, players[i].position.Z), new Vector2(floatingObjects[j].position.X, floatingObjects[j].position.Z), velocityA, new Vector2(0, 0), players[i].sphereRadius, 10000);
                        }
                        else{
                            newVelocities = new Vector2[2];
                            newVelocities[0] = new Vector2(0, 0);
                            newVelocities[1] = new Vector2(0,0);
                        }
                        players[i].collisionWithObject(HelperFunctions.getHeading(newVelocities[0]), HelperFunctions.getMagnitude(newVelocities[0]));
                        floatingObjects[j].collisionWithObject(0, 0);
                    }
                }

                if (theGuvnor != null)
                {
                    if (objectsCollided(players[i].getCollisionSphere(), theGuvnor.getCollisionSphere()))
                    {
                        // The Guvnor's own collisionWithPlayer decides the response; this method
                        // changes no velocities here.
                        theGuvnor.collisionWithPlayer(players[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Tests every sphere of every fired shot, first for ships' shots and then for players'
        /// shots, against every target category. The index k of the sphere that hit is passed to
        /// hitTarget. hitByWeapon runs once per overlapping sphere, so a shot with two spheres over
        /// the same target applies its damage twice in one pass.
        /// </summary>
        private void checkWeaponCollisions()
        {
            for (int i = 0; i < ships.Count; i++)
            {
                for (int j = 0; j < ships[i].weapons.firedShots.Count; j++)
                {
                    BoundingSphere[] shotSpheres = ships[i].weapons.firedShots[j].getBoundingSpheres();
                    for (int k = 0; k < shotSpheres.Length; k++)
                    {
                        for (int l = 0; l < ships.Count; l++)
                        {
                            // A ship's shot skips the ship that fired it, unless the shot is
                            // marked hitAll.
                            if (i != l || ships[i].weapons.firedShots[j].hitAll)
                            {
                                if (objectsCollided(shotSpheres[k], ships[l].getCollisionSphere()))
                                {
                                    ships[i].weapons.firedShots[j].hitTarget(ships[l], k);
                                    ships[l].hitByWeapon(ships[i].weapons.firedShots[j].damage);
                                }
                            }
                        }
                        // Ship shots damage players but award nothing to the firing ship.
                        for (int l = 0; l < players.Count; l++)
                        {
                            if (objectsCollided(shotSpheres[k], players[l].getCollisionSphere()))
                            {
                                ships[i].weapons.firedShots[j].hitTarget(players[l], k);
                                players[l].hitByWeapon(ships[i].weapons.firedShots[j].damage);
                            }
                        }
                        // Hazards take no damage; the shot is only told that it hit a
                        // non-damageable target.
                        for (int l = 0; l < hazards.Count; l++)
                        {
                            if (objectsCollided(shotSpheres[k], hazards[l].getCollisionSphere()))
                            {
                                ships[i].weapons.firedShots[j].hitNonDamageableTarget();
                            }
                        }
                        for (int l = 0; l < pickUps.Count; l++)
                        {
                            // The result is discarded, so shots have no effect on pickups.
                            objectsCollided(shotSpheres[k], pickUps[l].getCollisionSphere());
                        }
                        // Floating objects both stop the shot as non-damageable and take its
                        // damage.
                        for (int l = 0; l < floatingObjects.Count; l++)
                        {
                            if (objectsCollided(shotSpheres[k], floatingObjects[l].getCollisionSphere()))
                            {
                                ships[i].weapons.firedShots[j].hitNonDamageableTarget();
                                floatingObjects[l].hitByWeapon(ships[i].weapons.firedShots[j].damage);
                            }
                        }
                        // The Guvnor is treated like a hazard: the shot is informed and nothing is
                        // damaged.
                        if (theGuvnor != null)
                        {
                            if (objectsCollided(shotSpheres[k], theGuvnor.getCollisionSphere()))
                            {
                                ships[i].weapons.firedShots[j].hitNonDamageableTarget();
                            }
                        }
                    }
                }
            }

            for (int i = 0; i < players.Count; i++)
            {
                for (int j = 0; j < players[i].weapons.firedShots.Count; j++)
                {
                    BoundingSphere[] shotSpheres = players[i].weapons.firedShots[j].getBoundingSpheres();
                    for (int k = 0; k < shotSpheres.Length; k++)
                    {
                        for (int l = 0; l < ships.Count; l++)
                        {
                            if (objectsCollided(shotSpheres[k], ships[l].getCollisionSphere()))
                            {
                                players[i].weapons.firedShots[j].hitTarget(ships[l], k);
                                ships[l].hitByWeapon(players[i].weapons.firedShots[j].damage);
                                // The shooter earns loot of a tenth of the damage dealt, for
                                // example 5 for damage 50. This happens on every overlapping
                                // sphere and every update, not once per shot.
                                players[i].changeLoot(players[i].weapons.firedShots[j].damage / 10);
                                // The kill bonus of 100 loot and one kill is paid only when life
                                // is exactly 0 and killBonusCollected is still false. Setting the
                                // flag stops it from being paid again on later frames or by a
                                // second shot.
                                if (ships[l].life == 0 && !ships[l].killBonusCollected)
                                {
                                    players[i].changeLoot(100);
                                    players[i].changeKills(1);
                                    ships[l].killBonusCollected = true;
                                }
                            }
                        }
                        for (int l = 0; l < players.Count; l++)
                        {
                            // A player's shot can hit its own player only when it is marked
                            // hitAll.
                            if (i != l || players[i].weapons.firedShots[j].hitAll)
                            {
                                if (objectsCollided(shotSpheres[k], players[l].getCollisionSphere()))
                                {
                                    players[i].weapons.firedShots[j].hitTarget(players[l], k);
                                    players[l].hitByWeapon(players[i].weapons.firedShots[j].damage);
                                    // A self-hit still deals damage but earns no loot and no kill.
                                    if (i != l)
                                    {
                                        players[i].changeLoot(players[i].weapons.firedShots[j].damage / 10);
                                        if (players[l].life == 0 && !players[l].killBonusCollected)
                                        {
                                            players[i].changeLoot(100);
                                            players[i].changeKills(1);
                                            players[l].killBonusCollected = true;
                                        }
                                    }
                                }
                            }
                        }
                        for (int l = 0; l < hazards.Count; l++)
                        {
                            if (objectsCollided(shotSpheres[k], hazards[l].getCollisionSphere()))
                            {
                                players[i].weapons.firedShots[j].hitNonDamageableTarget();
                            }
                        }
                        for (int l = 0; l < pickUps.Count; l++)
                        {
                            objectsCollided(shotSpheres[k], pickUps[l].getCollisionSphere());
                        }
                        for (int l = 0; l < floatingObjects.Count; l++)
                        {
                            if (objectsCollided(shotSpheres[k], floatingObjects[l].getCollisionSphere()))
                            {
                                players[i].weapons.firedShots[j].hitNonDamageableTarget();
                                floatingObjects[l].hitByWeapon(players[i].weapons.firedShots[j].damage);
                            }
                        }
                        if (theGuvnor != null)
                        {
                            if (objectsCollided(shotSpheres[k], theGuvnor.getCollisionSphere()))
                            {
                                players[i].weapons.firedShots[j].hitNonDamageableTarget();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any result other than Disjoint counts, so touching, partial overlap and one sphere
        /// containing the other are all collisions.
        /// </summary>
        private bool objectsCollided(BoundingSphere object1, BoundingSphere object2)
        {
            if (object1.Contains(object2) != ContainmentType.Disjoint)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        // The mass of each object is taken to be its collision sphere radius.
        private Vector2[] getResultantVector(Vector2 positionA, Vector2 positionB, Vector2 velA, Vector2 velB, float sizeA, float sizeB)
        {
            // Works on XZ positions packed as Vector2 (X, Z). The two positions must differ, or
            // the denominator below is zero.
            Vector2 relativeVel = (velA - velB);
            Vector2 position = (positionA - positionB);
            float constant = 1 / sizeA + 1 / sizeB;
            // An impulse along the line between the centres, with -1.9 = -(1 + 0.9), which
            // reverses the normal part of the relative velocity and scales it by 0.9. For example,
            // A at (0,0) moving (1,0) and B at (2,0) at rest, both size 1: the constant is 2, the
            // product is 3.8 / 8 = 0.475, so A ends at (0.05, 0) and B at (0.95, 0).
            float product = ((float)(-1.9 * Vector2.Dot(relativeVel, position))) / Vector2.Dot(position, position * constant);

            Vector2[] newVelocities = new Vector2[2];
            // Each object changes speed in inverse proportion to its size, so passing 10000 for a
            // fixed obstacle leaves it practically unmoved. Callers also read back only index 0 in
            // that case.
            newVelocities[0] = velA + product / sizeA * position;
            newVelocities[1] = velB - product / sizeB * position;

            return newVelocities;
        }

        /// <summary>
        /// Returns a vector pointing from A toward B. Its length is derived from the overlap of the
        /// two radii in the XZ plane.
        /// </summary>
        private Vector2 getDisplacementVector(Vector2 positionA, Vector2 positionB, float sizeA, float sizeB)
        {
            float totalSize = sizeA + sizeB;
            Vector2 position = positionA - positionB;
            float resultant = (float)Math.Sqrt(Math.Pow(position.X, 2) + Math.Pow(position.Y, 2));
            // Negating both components gives the angle of B − A rather than A − B.
            float angle = (float)(Math.Atan2(-position.Y, -position.X));
            // Collisions are only resolved after objectsCollided, so this overlap is normally
            // non-negative.
            float displacement = totalSize - resultant;
            displacement *= 1.5f;
            // The overlap is scaled by 1.5, and any result above 1 is halved. For example, radii 3
            // and 2 at a distance of 4 give an overlap of 1, then 1.5, then 0.75. An overlap of
            // 0.6 gives 0.9, which stays as it is.
            if (displacement > 1) { displacement *= 0.5f; }

            return new Vector2((float)(displacement * Math.Cos(angle)), (float)(displacement * Math.Sin(angle)));
        }

        /// <summary>
        /// Stops every player from being tested, including the players' fired shots, until they are
        /// added again.
        /// </summary>
        public void clearPlayers()
        {
            players.Clear();
        }

        /// <summary>
        /// Also stops ships' fired shots from being tested, since those are reached through the
        /// ship list.
        /// </summary>
        public void clearShips()
        {
            ships.Clear();
        }

        public void clearHazards()
        {
            hazards.Clear();
        }

        public void clearFloatingObjects()
        {
            floatingObjects.Clear();
        }

        public void clearPickups()
        {
            pickUps.Clear();
        }

        /// <summary>
        /// Empties the five object lists. The Guvnor, the effects manager and the paused flag are
        /// kept.
        /// </summary>
        public void clearAll()
        {
            clearFloatingObjects();
            clearHazards();
            clearPickups();
            clearPlayers();
            clearShips();
        }

        /// <summary>
        /// Only makes updateCollisionManager return without testing; no list is changed.
        /// </summary>
        public void pauseCollisionManager() { paused = true; }
        public void unPauseCollisionManager() { paused = false; }
    }
}
