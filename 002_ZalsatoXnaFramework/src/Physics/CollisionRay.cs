/*
 * Describes a segment as a start point plus a vector, so parameter 0 gives the start and 1 gives
 * the end, and tests that segment against an axis-aligned box. The box test shifts everything to
 * the segment's midpoint and checks separating axes: first the three box axes, then the three
 * cross products of the segment direction with those axes. The segment misses the box as soon as
 * any one axis separates them.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Physics {
    #pragma warning disable 169
    [SuppressMessage("Microsoft.Style", "SA1214:StaticReadonlyFieldsMustAppearBeforeStaticNonReadonlyFields")]
    public struct CollisionRay {
        public Vector3 Position;
        public Vector3 Vector;

        public static readonly CollisionRay Empty = new CollisionRay(Vector3.Zero, Vector3.Zero);

        public CollisionRay(ref Vector3 position, ref Vector3 vector) {
            Position = position;
            Vector = vector;
        }

        public CollisionRay(Vector3 position, Vector3 vector) {
            Position = position;
            Vector = vector;
        }

        /// <summary>
        /// t is not clamped, so values outside 0 to 1 give points on the line beyond the segment;
        /// for Position (1,0,0), Vector (2,0,0) and t 0.5 the result is (2,0,0).
        /// </summary>
        public Vector3 GetPointAt(float t) {
            Vector3 result = Vector3.Zero;
            result.X = Position.X + (Vector.X * t);
            result.Y = Position.Y + (Vector.Y * t);
            result.Z = Position.Z + (Vector.Z * t);
            return result;
        }

        public void GetPointAt(float t, out Vector3 result) {
            result = Vector3.Zero;
            result.X = Position.X + (Vector.X * t);
            result.Y = Position.Y + (Vector.Y * t);
            result.Z = Position.Z + (Vector.Z * t);
        }

        public Vector3 GetEndPoint() {
            Vector3 result = Vector3.Zero;
            result.X = Position.X + Vector.X;
            result.Y = Position.Y + Vector.Y;
            result.Z = Position.Z + Vector.Z;
            return result;
        }

        public void GetEndPoint(out Vector3 result) {
            result = Vector3.Zero;
            result.X = Position.X + Vector.X;
            result.Y = Position.Y + Vector.Y;
            result.Z = Position.Z + Vector.Z;
        }

        /// <summary>
        /// Returns true when the segment from Position to Position + Vector overlaps the box; with
        /// a zero Vector every cross term is zero and the test reduces to a point-in-box check.
        /// </summary>
        public bool Intersects(ref BoundingBox aabb) {
            Vector3 a;
            Vector3 b;
            // a is used as the box centre and b as its half-size on each axis in the comparisons
            // below.
            BoundingBoxExtension.GetCenterAndExtents(ref aabb, out a, out b);

            Vector3 rayMid;
            GetPointAt(0.5f, out rayMid);

            // rayDelta is half of Vector, the distance from the midpoint to either end.
            Vector3 rayDelta;
            rayDelta.X = rayMid.X - Position.X;
            rayDelta.Y = rayMid.Y - Position.Y;
            rayDelta.Z = rayMid.Z - Position.Z;

            rayMid.X = rayMid.X - a.X;
            rayMid.Y = rayMid.Y - a.Y;
            rayMid.Z = rayMid.Z - a.Z;

            float adx = Math.Abs(rayDelta.X);
            // For example, Position (0,0,0), Vector (4,0,0) and a box centred at (10,0,0) with
            // half-size 1 give a midpoint offset of -8 against a bound of 1 + 2, so the box is
            // rejected here.
            if (Math.Abs(rayMid.X) > b.X + adx) {
                return false;
            }

            float ady = Math.Abs(rayDelta.Y);
            if (Math.Abs(rayMid.Y) > b.Y + ady) {
                return false;
            }

            float adz = Math.Abs(rayDelta.Z);
            if (Math.Abs(rayMid.Z) > b.Z + adz) {
                return false;
            }

            // Widens the cross-product bounds slightly so that near-zero direction components,
            // where the cross terms are dominated by rounding, do not cause a false rejection.
            adx = adx + 0.000001f;
            ady = ady + 0.000001f;
            adz = adz + 0.000001f;

            // Each remaining test projects onto the cross product of the segment direction with
            // one box axis, taking X, then Y, then Z.
            if (Math.Abs(rayMid.Y * rayDelta.Z - rayMid.Z * rayDelta.Y) > (b.Y * adz + b.Z * ady)) {
                return false;
            }

            if (Math.Abs(rayMid.Z * rayDelta.X - rayMid.X * rayDelta.Z) > (b.X * adz + b.Z * adx)) {
                return false;
            }

            if (Math.Abs(rayMid.X * rayDelta.Y - rayMid.Y * rayDelta.X) > (b.X * ady + b.Y * adx)) {
                return false;
            }

            return true;
        }
    }
    #pragma warning restore 169
}
