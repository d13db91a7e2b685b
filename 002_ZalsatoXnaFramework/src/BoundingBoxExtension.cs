using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework
{
    public static class BoundingBoxExtension
    {
        /// <summary>
        /// Gives the centre of the box and its half sizes.
        /// </summary>
        public static void GetCenterAndExtents(ref BoundingBox box, out Vector3 center, out Vector3 extents)
        {
            center = (box.Max + box.Min) * 0.5f;
            extents = (box.Max - box.Min) * 0.5f;
        }
    }
}
