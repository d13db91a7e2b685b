/*
 * Vector2 helpers that normalize without dividing by zero, test for near-zero length, limit a
 * vector's length and lift a 2D vector onto the XZ plane of 3D space.
 */
using System;
using Microsoft.Xna.Framework;


namespace Zalsato.Xna.Framework
{
    public static class Vector2Extension
    {
        public static Vector2 SafeNormalize(Vector2 vector)
        {
            float lengthSquared = vector.X * vector.X + vector.Y * vector.Y;
            // Only an exact zero vector is returned unchanged; a tiny nonzero vector is still
            // scaled to unit length.
            if (lengthSquared == 0)
            {
                return vector;
            }

            float inverseLength = 1f / (float)Math.Sqrt(lengthSquared);
            vector.X = vector.X * inverseLength;
            vector.Y = vector.Y * inverseLength;

           return vector;
        }

        public static void SafeNormalize(ref Vector2 vector)
        {
            float lengthSquared = vector.X * vector.X + vector.Y * vector.Y;
            if (lengthSquared == 0)
            {
                return;
            }

            float inverseLength = 1f / (float)Math.Sqrt(lengthSquared);
            vector.X = vector.X * inverseLength;
            vector.Y = vector.Y * inverseLength;
        }
        public static bool IsZeroLength(this Vector2 vector)
        {
            // A squared length below 1e-12 means a length below 1e-6, and comparing squared
            // lengths avoids a square root.
            return vector.LengthSquared() < 1e-12f;
        }

        public static bool IsZeroLength(ref Vector2 vector)
        {
            return vector.LengthSquared() < 1e-12f;
        }

        public static Vector2 Truncate(Vector2 vector, float length)
        {
            // Comparing squared lengths avoids a square root. Example: for (3, 4) with length 2,
            // 25 > 4, so the vector is normalized to (0.6, 0.8) and scaled to (1.2, 1.6). A vector
            // already within the limit is returned unchanged.
            if (vector.LengthSquared() > length * length)
            {
                Vector2.Normalize(ref vector, out vector);
                vector *= length;
            }
            return vector;
        }

        public static void Truncate(ref Vector2 vector, float length, out Vector2 result)
        {
            if (vector.LengthSquared() > length * length)
            {
                Vector2.Normalize(ref vector, out result);
                result = result * length;
            }
            else
            {
                result = vector;
            }
        }

        #region ToVector3

        public static Vector3 ToVector3(this Vector2 source)
        {
            // The 2D Y becomes the 3D Z and the new Y is 0, so (2, 5) becomes (2, 0, 5).
            return new Vector3(source.X, 0, source.Y);
        }

        public static Vector3 ToVector3(ref Vector2 source)
        {
            return new Vector3(source.X, 0, source.Y);
        }

        public static void ToVector3(ref Vector2 source, out Vector3 result)
        {
            result = new Vector3(source.X, 0, source.Y);
        }

        #endregion
    }
    
}
