using System;
using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework
{
    public static class Vector3Extension
    {
        /// <summary>
        /// Normalizes the vector in place. Exact zero is left unchanged instead of dividing by zero
        /// and producing NaN. Serves both v.SafeNormalize() and Vector3Extension.SafeNormalize(ref v).
        /// </summary>
        public static void SafeNormalize(ref this Vector3 vector)
        {
            float lengthSquared = vector.X * vector.X + vector.Y * vector.Y + vector.Z * vector.Z;
            if (lengthSquared == 0)
            {
                return;
            }

            float inverseLength = 1f / (float)Math.Sqrt(lengthSquared);
            vector.X = vector.X * inverseLength;
            vector.Y = vector.Y * inverseLength;
            vector.Z = vector.Z * inverseLength;
        }

        public static bool IsZeroLength(this Vector3 vector)
        {
            // The squared-length threshold 1e-12 means a length below 1e-6.
            return vector.LengthSquared() < 1e-12f;
        }

        public static bool IsZeroLength(ref Vector3 vector)
        {
            return vector.LengthSquared() < 1e-12f;
        }

        public static float Dot(ref Vector3 vector1, ref Vector3 vector2)
        {
            return vector1.X * vector2.X + vector1.Y * vector2.Y + vector1.Z * vector2.Z;
        }

        /// <summary>
        /// Reads X, Y or Z by index.
        /// </summary>
        public static float GetComponent(this Vector3 vector, VectorIndex index)
        {
            switch (index)
            {
                case VectorIndex.X:
                    return vector.X;
                case VectorIndex.Y:
                    return vector.Y;
                case VectorIndex.Z:
                    return vector.Z;
                default:
                    throw new ArgumentOutOfRangeException("index");
            }
        }
    }
}
