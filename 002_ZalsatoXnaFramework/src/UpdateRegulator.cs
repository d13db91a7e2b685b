/*
 * Decides, from game time, whether a throttled update should run this frame. CanUpdate returns
 * true on every call when UpdateFrequency is zero and never when it is negative. Otherwise it
 * returns true once each time TotalGameTime reaches a deadline that it reschedules itself.
 */
using System;
using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework
{
    /// <summary>
    /// Helps to control how often should Update be called.
    /// </summary>
    public sealed class UpdateRegulator
    {
        private static Random random = new Random();

        private TimeSpan nextUpdate;

        private TimeSpan updateFrequency = TimeSpan.Zero;
        private bool reset = true;

        public UpdateRegulator()
        {
            Variance = TimeSpan.FromMilliseconds(10);
        }

        public TimeSpan UpdateFrequency
        {
            get
            {
                return updateFrequency;
            }
            set
            {
                if (updateFrequency != value)
                {
                    updateFrequency = value;
                    // Makes the next CanUpdate set a new deadline from the current time instead of
                    // the old one.
                    reset = true;
                }
            }
        }

        public TimeSpan Variance { get; set; }

        public bool CanUpdate(GameTime gameTime)
        {
            if (updateFrequency == TimeSpan.Zero)
            {
                return true;
            }
            else if (updateFrequency < TimeSpan.Zero)
            {
                return false;
            }
            else if (reset || gameTime.TotalGameTime >= nextUpdate)
            {
                double variance = Variance.TotalMilliseconds;
                // The deadline is now plus the frequency plus a random offset drawn between minus
                // and plus Variance.
                nextUpdate = gameTime.TotalGameTime + updateFrequency + TimeSpan.FromMilliseconds(random.NextDouble(-variance, variance));

                if (reset)
                {
                    reset = false;
                    // The first call after construction or a frequency change only sets the
                    // deadline. For example, with 100 ms at 5 s it returns false, then returns
                    // true once time reaches about 5.1 s.
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }
    }
}
