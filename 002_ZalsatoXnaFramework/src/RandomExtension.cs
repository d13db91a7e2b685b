using System;
using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework
{
    public static class RandomExtension
    {
        /// <summary>
        /// A uniform value from min up to max.
        /// </summary>
        public static double NextDouble(this Random random, double min, double max)
        {
            return min + random.NextDouble() * (max - min);
        }

        /// <summary>
        /// Each component is uniform from min up to max.
        /// </summary>
        public static Vector3 NextVector3(this Random random, float min, float max)
        {
            return new Vector3((float)random.NextDouble(min, max), (float)random.NextDouble(min, max), (float)random.NextDouble(min, max));
        }
    }
}
