using System;
using Microsoft.Xna.Framework;

namespace MyZalsatoGame
{
    /// <summary>
    /// Plane stored both as origin plus normal and as the equation ax + by + cz + d = 0.
    /// </summary>
    public class PLANE
    {
        private float[] equation = new float[4];
        private Vector3 origin;
        private Vector3 normal;

        public float[] getEquation()
        {
            return equation;
        }

        public Vector3 getOrigin()
        {
            return origin;
        }

        public Vector3 getNormal()
        {
            return normal;
        }

        /// <summary>
        /// The normal is stored as given, so the distance methods return true lengths only for a
        /// unit normal.
        /// </summary>
        public PLANE(Vector3 origin, Vector3 normal)
        {
            this.normal = normal;
            this.origin = origin;
            equation[0] = normal.X;
            equation[1] = normal.Y;
            equation[2] = normal.Z;
            // d = -dot(normal, origin); for example, normal (0,1,0) and origin (0,2,0) give d =
            // -2.
            equation[3] = -(normal.X * origin.X + normal.Y * origin.Y + normal.Z * origin.Z);
        }

        public PLANE(Vector3 p1, Vector3 p2, Vector3 p3)
        {
            normal = Vector3.Cross(p2 - p1, p3 - p1);
            // Collinear points give a zero cross product, and normalizing that would divide by
            // zero, so the normal is left as zero.
            if (normal != Vector3.Zero)
                normal.Normalize();
            this.origin = p1;
            equation[0] = normal.X;
            equation[1] = normal.Y;
            equation[2] = normal.Z;
            equation[3] = -(normal.X * origin.X + normal.Y * origin.Y + normal.Z * origin.Z);
        }

        /** Returns true if the given direction is heading towards the positive side of the plane.
         * @param direction the direction
         * @return True if the direction is heading towards the positive side.
         */
        public bool isFrontFacingTo(Vector3 direction)
        {
            double dot = Vector3.Dot(normal, direction);
            // True when the direction points against the normal or runs along the plane (dot
            // exactly zero).
            return (dot <= 0);
        }

        /** Returns the shortest distance from the given point to the plane.
         * @param point the point
         * @return the signed distance from the plane to the point
         */
        public double signedDistanceTo(Vector3 point)
        {
            return Vector3.Dot(point, normal) + equation[3];
        }

        public Vector3 PointOnPlane(Vector3 point)
        {
            // With a unit normal, k is the signed distance. For example, n (0,1,0), d = -2 and
            // point (1,5,0) give k = 3 and the result (1,2,0).
            float k = Vector3.Dot(normal, (point + (normal * equation[3])));
            return point - normal * k;
        }

        public float PlaneDistance(Vector3 point)
        {
            return Vector3.Distance(point, PointOnPlane(point));
        }



    }
}
