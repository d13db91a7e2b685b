/*
 * Builds rotation quaternions and reads a rotation's basis axes without forming a matrix.
 * CreateRotationTo turns one direction into another by the shortest arc, with separate cases for
 * directions that already match and directions that are opposite. The axis methods work from a
 * unit quaternion: forward is where the rotation takes unit Z, right is where it takes unit X, and
 * up is where it takes unit Y. The by-value, ref and out overloads use the same formulas and
 * differ only in how the quaternion and the result are passed.
 */
#region Using Directives

using System;
using Microsoft.Xna.Framework;

#endregion

namespace Zalsato.Xna.Framework
{
    public static class QuaternionExtension
    {
        /// <summary>
        /// Both vectors are expected to have unit length, because their dot product is used as the
        /// cosine of the angle between them.
        /// </summary>
        public static Quaternion CreateRotationTo(Vector3 source, Vector3 destination)
        {
            Quaternion q;

            float d = Vector3Extension.Dot(ref source, ref destination);
            // The directions already match (d = 1); rounding can push d slightly above 1, and that
            // case also ends here.
            if (d >= 1)
            {
                return Quaternion.Identity;
            }

            // The directions are nearly opposite (d below -0.999999), so the cross product is too
            // short to give an axis. Instead the rotation is a half turn about any axis
            // perpendicular to source.
            if (d < (1e-6f - 1.0f))
            {
                // Crossing with unit X gives a perpendicular axis unless source lies along X; in
                // that case unit Y is used instead.
                Vector3 axis = Vector3.Cross(Vector3.UnitX, source);
                if (Vector3Extension.IsZeroLength(ref axis))
                {
                    axis = Vector3.Cross(Vector3.UnitY, source);
                }

                axis.Normalize();
                q = Quaternion.CreateFromAxisAngle(axis, (float)Math.PI);
            }
            else
            {
                // Half-angle form: s = sqrt(2(1 + d)) equals 2cos(θ/2), and the cross product has
                // length sin θ. Dividing the cross product by s gives sin(θ/2) times the axis, and
                // w = s/2 gives cos(θ/2). Example: source (1,0,0) and destination (0,1,0) give d =
                // 0, s ≈ 1.4142 and cross = (0,0,1), so q ≈ (0,0,0.7071,0.7071), a quarter turn
                // about Z.
                float s = (float)Math.Sqrt((1.0f + d) * 2);
                float invs = 1f / s;

                Vector3 c = Vector3.Cross(source, destination);

                q.X = c.X * invs;
                q.Y = c.Y * invs;
                q.Z = c.Z * invs;
                q.W = s * 0.5f;
                // Normalizing corrects the quaternion's length when the inputs were not exactly of
                // unit length.
                q.Normalize();
            }

            return q;
        }
        #region GetAxis

        /// <summary>
        /// Computes all three axes from one shared set of products, using the same formulas as the
        /// single-axis methods below. Here sqw holds X², sqx holds Y² and sqy holds Z². The
        /// quaternion must have unit length for the three axes to be orthonormal.
        /// </summary>
        public static void Decompose(ref Quaternion quaternion, out Vector3 forward, out Vector3 right, out Vector3 up)
        {
            float sqw = quaternion.X * quaternion.X;
            float sqx = quaternion.Y * quaternion.Y;
            float sqy = quaternion.Z * quaternion.Z;
            float xy = quaternion.X * quaternion.Y;
            float zw = quaternion.Z * quaternion.W;
            float zx = quaternion.Z * quaternion.X;
            float yw = quaternion.Y * quaternion.W;
            float yz = quaternion.Y * quaternion.Z;
            float xw = quaternion.X * quaternion.W;

            // Forward is where the rotation takes unit Z.
            forward = new Vector3(
                2.0f * (zx + yw),
                2.0f * (yz - xw),
                (1.0f - 2.0f * (sqx + sqw)));

            right = new Vector3(
                1.0f - 2.0f * (sqx + sqy),
                2.0f * (xy + zw),
                2.0f * (zx - yw));

            up = new Vector3(
                2.0f * (xy - zw),
                (1.0f - 2.0f * (sqy + sqw)),
                2.0f * (yz + xw));
        }

        /// <summary>
        /// Example: a quarter turn about Y, q ≈ (0, 0.7071, 0, 0.7071), gives X = 2(0.7071·0.7071)
        /// = 1, Y = 0 and Z = 1 − 2(0.5) = 0, so forward is (1, 0, 0).
        /// </summary>
        public static Vector3 GetForwardAxis(Quaternion quaternion)
        {
            return new Vector3
            {
                X = 2 * ((quaternion.Z * quaternion.X) + (quaternion.Y * quaternion.W)),
                Y = 2 * ((quaternion.Y * quaternion.Z) - (quaternion.X * quaternion.W)),
                Z = 1.0f - (2 * ((quaternion.Y * quaternion.Y) + (quaternion.X * quaternion.X)))
            };
        }

        /// <summary>
        /// Uses the same formula as the by-value overload and writes the result through the out
        /// parameter.
        /// </summary>
        public static void GetForwardAxis(ref Quaternion quaternion, out Vector3 result)
        {
            result = new Vector3();
            result.X = 2 * ((quaternion.Z * quaternion.X) + (quaternion.Y * quaternion.W));
            result.Y = 2 * ((quaternion.Y * quaternion.Z) - (quaternion.X * quaternion.W));
            result.Z = 1.0f - (2 * ((quaternion.Y * quaternion.Y) + (quaternion.X * quaternion.X)));
        }

        /// <summary>
        /// Right is where the rotation takes unit X; for the identity quaternion it is (1, 0, 0).
        /// </summary>
        public static Vector3 GetRightAxis(Quaternion quaternion)
        {
            return new Vector3
            {
                X = 1.0f - (2 * ((quaternion.Y * quaternion.Y) + (quaternion.Z * quaternion.Z))),
                Y = 2 * ((quaternion.X * quaternion.Y) + (quaternion.Z * quaternion.W)),
                Z = 2 * ((quaternion.Z * quaternion.X) - (quaternion.Y * quaternion.W))
            };
        }

        public static void GetRightAxis(ref Quaternion quaternion, out Vector3 result)
        {
            result = new Vector3();
            result.X = 1.0f - (2 * ((quaternion.Y * quaternion.Y) + (quaternion.Z * quaternion.Z)));
            result.Y = 2 * ((quaternion.X * quaternion.Y) + (quaternion.Z * quaternion.W));
            result.Z = 2 * ((quaternion.Z * quaternion.X) - (quaternion.Y * quaternion.W));
        }

        /// <summary>
        /// Up is where the rotation takes unit Y; for the identity quaternion it is (0, 1, 0).
        /// </summary>
        public static Vector3 GetUpAxis(Quaternion quaternion)
        {
            return new Vector3
            {
                X = 2 * ((quaternion.X * quaternion.Y) - (quaternion.Z * quaternion.W)),
                Y = 1.0f - (2 * ((quaternion.Z * quaternion.Z) + (quaternion.X * quaternion.X))),
                Z = 2 * ((quaternion.Y * quaternion.Z) + (quaternion.X * quaternion.W))
            };
        }

        public static void GetUpAxis(ref Quaternion quaternion, out Vector3 result)
        {
            result = new Vector3();
            result.X = 2 * ((quaternion.X * quaternion.Y) - (quaternion.Z * quaternion.W));
            result.Y = 1.0f - (2 * ((quaternion.Z * quaternion.Z) + (quaternion.X * quaternion.X)));
            result.Z = 2 * ((quaternion.Y * quaternion.Z) + (quaternion.X * quaternion.W));
        }

        /// <summary>
        /// Extension form that chooses one axis by enum value; any value other than Forward, Right
        /// or Up throws ArgumentException.
        /// </summary>
        public static Vector3 GetAxis(this Quaternion quaternion, QuaternionAxis axis)
        {
            Vector3 result = new Vector3();
            switch (axis)
            {
                case QuaternionAxis.Forward:
                    result.X = 2 * ((quaternion.Z * quaternion.X) + (quaternion.Y * quaternion.W));
                    result.Y = 2 * ((quaternion.Y * quaternion.Z) - (quaternion.X * quaternion.W));
                    result.Z = 1.0f - (2 * ((quaternion.Y * quaternion.Y) + (quaternion.X * quaternion.X)));
                    return result;

                case QuaternionAxis.Right:
                    result.X = 1.0f - (2 * ((quaternion.Y * quaternion.Y) + (quaternion.Z * quaternion.Z)));
                    result.Y = 2 * ((quaternion.X * quaternion.Y) + (quaternion.Z * quaternion.W));
                    result.Z = 2 * ((quaternion.Z * quaternion.X) - (quaternion.Y * quaternion.W));
                    return result;

                case QuaternionAxis.Up:
                    result.X = 2 * ((quaternion.X * quaternion.Y) - (quaternion.Z * quaternion.W));
                    result.Y = 1.0f - (2 * ((quaternion.Z * quaternion.Z) + (quaternion.X * quaternion.X)));
                    result.Z = 2 * ((quaternion.Y * quaternion.Z) + (quaternion.X * quaternion.W));
                    return result;

                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Ref overload that gives the same results as the extension form.
        /// </summary>
        public static Vector3 GetAxis(ref Quaternion quaternion, QuaternionAxis axis)
        {
            Vector3 result = new Vector3();
            switch (axis)
            {
                case QuaternionAxis.Forward:
                    result.X = 2 * ((quaternion.Z * quaternion.X) + (quaternion.Y * quaternion.W));
                    result.Y = 2 * ((quaternion.Y * quaternion.Z) - (quaternion.X * quaternion.W));
                    result.Z = 1.0f - (2 * ((quaternion.Y * quaternion.Y) + (quaternion.X * quaternion.X)));
                    return result;

                case QuaternionAxis.Right:
                    result.X = 1.0f - (2 * ((quaternion.Y * quaternion.Y) + (quaternion.Z * quaternion.Z)));
                    result.Y = 2 * ((quaternion.X * quaternion.Y) + (quaternion.Z * quaternion.W));
                    result.Z = 2 * ((quaternion.Z * quaternion.X) - (quaternion.Y * quaternion.W));
                    return result;

                case QuaternionAxis.Up:
                    result.X = 2 * ((quaternion.X * quaternion.Y) - (quaternion.Z * quaternion.W));
                    result.Y = 1.0f - (2 * ((quaternion.Z * quaternion.Z) + (quaternion.X * quaternion.X)));
                    result.Z = 2 * ((quaternion.Y * quaternion.Z) + (quaternion.X * quaternion.W));
                    return result;

                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Out overload. Because result is assigned before the switch, it already holds the zero
        /// vector when an unknown axis value throws.
        /// </summary>
        public static void GetAxis(ref Quaternion quaternion, QuaternionAxis axis, out Vector3 result)
        {
            result = new Vector3();
            switch (axis)
            {
                case QuaternionAxis.Forward:
                    result.X = 2 * ((quaternion.Z * quaternion.X) + (quaternion.Y * quaternion.W));
                    result.Y = 2 * ((quaternion.Y * quaternion.Z) - (quaternion.X * quaternion.W));
                    result.Z = 1.0f - (2 * ((quaternion.Y * quaternion.Y) + (quaternion.X * quaternion.X)));
                    break;

                case QuaternionAxis.Right:
                    result.X = 1.0f - (2 * ((quaternion.Y * quaternion.Y) + (quaternion.Z * quaternion.Z)));
                    result.Y = 2 * ((quaternion.X * quaternion.Y) + (quaternion.Z * quaternion.W));
                    result.Z = 2 * ((quaternion.Z * quaternion.X) - (quaternion.Y * quaternion.W));
                    break;

                case QuaternionAxis.Up:
                    result.X = 2 * ((quaternion.X * quaternion.Y) - (quaternion.Z * quaternion.W));
                    result.Y = 1.0f - (2 * ((quaternion.Z * quaternion.Z) + (quaternion.X * quaternion.X)));
                    result.Z = 2 * ((quaternion.Y * quaternion.Z) + (quaternion.X * quaternion.W));
                    break;

                default:
                    throw new ArgumentException();
            }
        }

        #endregion
    }
}
