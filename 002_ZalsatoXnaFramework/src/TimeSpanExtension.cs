/*
 * Clamps a TimeSpan between a minimum and a maximum by ticks; when min exceeds max, min wins.
 */
using System;

namespace Zalsato.Xna.Framework
{
    public static class TimeSpanExtension
    {
        #region Methods

        public static TimeSpan Clamp(TimeSpan value, TimeSpan min, TimeSpan max)
        {
            return TimeSpan.FromTicks(Math.Max(Math.Min(value.Ticks, max.Ticks), min.Ticks));
        }
        #endregion
    }
}
