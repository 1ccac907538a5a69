/*
 * Drives one pad's rumble motors from a single current vibration. addNewVibration clones one of
 * three fixed templates and keeps or drops the motors the caller asks for. By precedence, the new
 * vibration replaces, refreshes or is ignored against the one already running.
 * updateVibrationController must run once per update. It counts elapsed updates, lowers both
 * strengths by the decay rate, sends them to the pad and stops when elapsed reaches the duration.
 * While nothing is active, each update sends zero strengths.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using MotSTLibrary;

namespace MasterOfTheSevenTeas
{
    /// <summary>
    /// One rumble's state; duration, elapsed and decay are counted in calls to
    /// updateVibrationController.
    /// </summary>
    public class gameVibration
    {
        public float leftMotorStrength;
        public float rightMotorStrength;
        public int duration;
        public int elapsed;
        /// <summary>
        /// Higher values replace a running vibration, equal values refresh it, and lower values are
        /// ignored.
        /// </summary>
        public int precedence;
        /// <summary>
        /// Amount taken from each non-zero motor strength per update, with the result clamped at
        /// zero.
        /// </summary>
        public float decayRate;

        public gameVibration(float leftMotorStrengthIn, float rightMotorStrengthIn, int durationIn, int elapsedTimeIn, int precedenceIn, float decayRateIn)
        {
            this.leftMotorStrength = leftMotorStrengthIn;
            this.rightMotorStrength = rightMotorStrengthIn;
            this.duration = durationIn;
            this.elapsed = elapsedTimeIn;
            this.precedence = precedenceIn;
            this.decayRate = decayRateIn;
        }
        /// <summary>
        /// Templates are cloned because gameVibration is a class, and updates would otherwise decay
        /// the shared static template itself.
        /// </summary>
        public gameVibration cloneGameVibration()
        {
            gameVibration newGameVibration = new gameVibration(this.leftMotorStrength, this.rightMotorStrength, this.duration, this.elapsed, this.precedence, this.decayRate);
            return newGameVibration;
        }
    }

    public class VibrationController
    {
        /// <summary>
        /// Worked numbers: a collision starts at 1.0 and loses 1/32 per update, reaching 0 after 32
        /// updates and stopping on the 33rd. A weapon hit loses 0.0357 over 14 updates and ends
        /// near 0.5. A shot holds 0.75 for 8 updates.
        /// </summary>
        static readonly gameVibration weaponFired = new gameVibration(0.75f, 0.75f, 8, 0, 3, 0.0f);
        static readonly gameVibration shipCollision = new gameVibration(1.0f, 1.0f, 32, 0, 1, 0.03125f);
        static readonly gameVibration shipHitByWeapon = new gameVibration(1.0f, 1.0f, 14, 0, 2, 0.0357f);

        public PlayerIndex playerIndex;

        /// <summary>
        /// Always holds an object, with all zeros when nothing has played yet or after a stop.
        /// </summary>
        gameVibration currentVibration;

        Boolean vibrationActive;

            public VibrationController(PlayerIndex playerIndexIn)
            {
                this.playerIndex = playerIndexIn;
                this.vibrationActive = false;
                this.currentVibration = new gameVibration(0, 0, 0, 0, 0, 0);
            }

            /// <summary>
            /// Elapsed is raised before decaying, so a vibration sends exactly duration non-zero
            /// updates before the check at the top stops it.
            /// </summary>
            public void updateVibrationController()
            {
                if (vibrationActive)
                {
                    if (currentVibration.elapsed >= currentVibration.duration)
                    {
                        stopAllVibrations();
                    }
                    else
                    {
                        currentVibration.elapsed++;

                        // Motors already at zero are left alone, so a motor the caller turned off
                        // stays off.
                        if (currentVibration.leftMotorStrength != 0)
                        {
                            currentVibration.leftMotorStrength -= currentVibration.decayRate;
                            if (currentVibration.leftMotorStrength < 0.0f)
                            {
                                currentVibration.leftMotorStrength = 0.0f;
                            }
                        }
                        if (currentVibration.rightMotorStrength != 0)
                        {
                            currentVibration.rightMotorStrength -= currentVibration.decayRate;
                            if (currentVibration.rightMotorStrength < 0.0f)
                            {
                                currentVibration.rightMotorStrength = 0.0f;
                            }
                        }

                        GamePad.SetVibration(playerIndex, currentVibration.leftMotorStrength, currentVibration.rightMotorStrength);
                    }
                }
                else
                {
                    // Resent every update while idle, so the pad keeps receiving zero strengths.
                    GamePad.SetVibration(playerIndex, 0.0f, 0.0f);
                }
            }

            public void addNewVibration(vibrationType typeIn, Boolean useLeftMotor, Boolean useRightMotor)
            {
                gameVibration newVibration;
                switch (typeIn)
                {
                    case (vibrationType.shipCollision):
                        newVibration = shipCollision.cloneGameVibration();
                        break;
                    case (vibrationType.shipHitByWeapon):
                        newVibration = shipHitByWeapon.cloneGameVibration();
                        break;
                    case (vibrationType.weaponFired):
                        newVibration = weaponFired.cloneGameVibration();
                        break;
                    // Reached only by values outside the three named ones, which then act as a
                    // weapon hit.
                    default:
                        newVibration = shipHitByWeapon.cloneGameVibration();
                        break;
                }

                if (vibrationActive)
                {
                    // A higher-precedence vibration replaces the current one outright, including
                    // its duration and decay.
                    if (newVibration.precedence > currentVibration.precedence)
                    {
                        this.currentVibration = newVibration;
                        if (!useLeftMotor)
                        {
                            this.currentVibration.leftMotorStrength = 0.0f;
                        }
                        if (!useRightMotor)
                        {
                            this.currentVibration.rightMotorStrength = 0.0f;
                        }
                    }
                    else if (newVibration.precedence == currentVibration.precedence)
                    {
                        // With equal precedence, only the motors asked for take the new strength,
                        // motors not asked for keep their current strength, and elapsed restarts
                        // if either motor was asked for.
                        if (useLeftMotor)
                        {
                            this.currentVibration.leftMotorStrength = newVibration.leftMotorStrength;
                            this.currentVibration.elapsed = 0;
                        }
                        if (useRightMotor)
                        {
                            this.currentVibration.rightMotorStrength = newVibration.rightMotorStrength;
                            this.currentVibration.elapsed = 0;
                        }
                    }
                }
                else
                {
                    // With nothing running, any vibration starts, whatever its precedence.
                    this.currentVibration = newVibration;
                    if (!useLeftMotor)
                    {
                        this.currentVibration.leftMotorStrength = 0.0f;
                    }
                    if (!useRightMotor)
                    {
                        this.currentVibration.rightMotorStrength = 0.0f;
                    }
                    vibrationActive = true;
                }
            }

            /// <summary>
            /// Zeroes the pad at once and resets the current vibration, so the next one starts
            /// whatever its precedence.
            /// </summary>
            public void stopAllVibrations()
            {
                GamePad.SetVibration(playerIndex, 0.0f, 0.0f);
                vibrationActive = false;
                this.currentVibration.decayRate = 0;
                this.currentVibration.duration = 0;
                this.currentVibration.elapsed = 0;
                this.currentVibration.leftMotorStrength = 0;
                this.currentVibration.rightMotorStrength = 0;
                this.currentVibration.precedence = 0;
            }

            public void changePlayerIndex(PlayerIndex playerIndexIn)
            {
                // Stops first so that the old pad is zeroed before the index changes.
                stopAllVibrations();
                playerIndex = playerIndexIn;
            }
    }

    public enum vibrationType { shipCollision, shipHitByWeapon, weaponFired }
}
