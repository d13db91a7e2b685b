/*
 * Detects contact between two oriented boxes with the separating axis test and reports the contact
 * normal, depth and points. Detect checks fifteen axes: the three face axes of each box and the
 * nine cross products of their edges. It leaves as soon as one axis shows a gap wider than the
 * context's tolerance, and otherwise keeps the axis of least overlap. When the boxes overlap, each
 * box's edges are clipped against the other box's faces to collect points in a shared static list.
 * If that yields nothing, a single point is built from the corners or edges lying furthest along
 * the chosen axis, and the points go to the context's OnCollided with the normal.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Physics.CollisionDetectors
{
    public class BoxBoxCollisionDetector : CollisionDetector
    {
        #region Static Methods

        /// <summary>
        /// Returns true only when the boxes are separated along the axis beyond the tolerance. Axis
        /// and depth are normalized to unit length, except for a near-zero axis, which is left as
        /// is.
        /// </summary>
        private static bool GetPenetrationDepth(
            CollisionBox box0,
            CollisionBox box1,
            ref Vector3 axis,
            ref Vector3 difference,
            float collisionTolerance,
            out float depth)
        {
            // Working with the squared length lets the degenerate test run before any square root
            // is taken.
            float axisLengthSquared =
                (axis.X * axis.X) +
                (axis.Y * axis.Y) +
                (axis.Z * axis.Z);

            // Cross products of parallel edges come out near zero. Such an axis cannot separate
            // the boxes, so it gets the largest depth and is never picked as the minimum.
            if (axisLengthSquared < 0.000001f)
            {
                depth = float.MaxValue;

                return false;
            }

            // Signed distance between the box centers along the axis, which is still unnormalized
            // here.
            float distance =
                (difference.X * axis.X) +
                (difference.Y * axis.Y) +
                (difference.Z * axis.Z);

            // Each box's projected radius is the sum of its half extents, each times the absolute
            // dot product of the axis with the matching orientation row. Overlap is both radii
            // minus the center distance. Example: two axis-aligned boxes with extents of 1 whose
            // centers are 1.5 apart along X give 1 + 1 - 1.5 = 0.5 on the X axis.
            depth =
                ((box0.Extents.X * System.Math.Abs(
                    (axis.X * box0.Orientation.M11) +
                    (axis.Y * box0.Orientation.M12) +
                    (axis.Z * box0.Orientation.M13))) +
                (box0.Extents.Y * System.Math.Abs(
                    (axis.X * box0.Orientation.M21) +
                    (axis.Y * box0.Orientation.M22) +
                    (axis.Z * box0.Orientation.M23))) +
                (box0.Extents.Z * System.Math.Abs(
                    (axis.X * box0.Orientation.M31) +
                    (axis.Y * box0.Orientation.M32) +
                    (axis.Z * box0.Orientation.M33))) +
                ((box1.Extents.X * System.Math.Abs(
                    (axis.X * box1.Orientation.M11) +
                    (axis.Y * box1.Orientation.M12) +
                    (axis.Z * box1.Orientation.M13))) +
                (box1.Extents.Y * System.Math.Abs(
                    (axis.X * box1.Orientation.M21) +
                    (axis.Y * box1.Orientation.M22) +
                    (axis.Z * box1.Orientation.M23))) +
                (box1.Extents.Z * System.Math.Abs(
                    (axis.X * box1.Orientation.M31) +
                    (axis.Y * box1.Orientation.M32) +
                    (axis.Z * box1.Orientation.M33))))) -
                System.Math.Abs(distance);

            // Dividing by the length turns the depth into world units, so depths from different
            // axes can be compared with each other and with the tolerance.
            float inverseLength = 1.0f / (float)System.Math.Sqrt(axisLengthSquared);
            axis.X *= inverseLength;
            axis.Y *= inverseLength;
            axis.Z *= inverseLength;
            depth *= inverseLength;

            // A negative depth is a gap. Gaps no wider than the tolerance still count as touching.
            if (depth < -(collisionTolerance + 0.000001f))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Yields the box point farthest in the direction opposite to the axis. For each local
        /// axis, the extent is added when the axis points against that row and subtracted when it
        /// points along it. If the axis is nearly perpendicular to a row, the point stays at the
        /// center on that row, which gives the middle of an edge or face instead of a corner.
        /// </summary>
        private static void GetExtremePoint(CollisionBox box, Vector3 axis, out Vector3 result)
        {
            result = Vector3.Zero;
            result.X = box.Position.X;
            result.Y = box.Position.Y;
            result.Z = box.Position.Z;

            float distance =
                (axis.X * box.Orientation.M11) +
                (axis.Y * box.Orientation.M12) +
                (axis.Z * box.Orientation.M13);
            if (distance < -0.000001f)
            {
                result.X += box.Orientation.M11 * box.Extents.X;
                result.Y += box.Orientation.M12 * box.Extents.X;
                result.Z += box.Orientation.M13 * box.Extents.X;
            }
            else if (distance >= 0.000001f)
            {
                result.X -= box.Orientation.M11 * box.Extents.X;
                result.Y -= box.Orientation.M12 * box.Extents.X;
                result.Z -= box.Orientation.M13 * box.Extents.X;
            }

            distance =
                (axis.X * box.Orientation.M21) +
                (axis.Y * box.Orientation.M22) +
                (axis.Z * box.Orientation.M23);
            if (distance < -0.000001f)
            {
                result.X += box.Orientation.M21 * box.Extents.Y;
                result.Y += box.Orientation.M22 * box.Extents.Y;
                result.Z += box.Orientation.M23 * box.Extents.Y;
            }
            else if (distance >= 0.000001f)
            {
                result.X -= box.Orientation.M21 * box.Extents.Y;
                result.Y -= box.Orientation.M22 * box.Extents.Y;
                result.Z -= box.Orientation.M23 * box.Extents.Y;
            }

            distance =
                (axis.X * box.Orientation.M31) +
                (axis.Y * box.Orientation.M32) +
                (axis.Z * box.Orientation.M33);
            if (distance < -0.000001f)
            {
                result.X += box.Orientation.M31 * box.Extents.Z;
                result.Y += box.Orientation.M32 * box.Extents.Z;
                result.Z += box.Orientation.M33 * box.Extents.Z;
            }
            else if (distance >= 0.000001f)
            {
                result.X -= box.Orientation.M31 * box.Extents.Z;
                result.Y -= box.Orientation.M32 * box.Extents.Z;
                result.Z -= box.Orientation.M33 * box.Extents.Z;
            }
        }

        /// <summary>
        /// Static list shared by every detector and every call, and both GetIntersectionPoints
        /// overloads fill it. Detect clears it before collecting, so calls to Detect must not
        /// overlap.
        /// </summary>
        private static List<Vector3> intersectionPoints =
            new List<Vector3>(16);
        /// <summary>
        /// Expresses box1 in box0's local frame, then clips each of box1's edges against box0's
        /// faces. Any crossing points are added to the shared list in world space.
        /// </summary>
        private static void GetIntersectionPoints(
            CollisionBox box0,
            CollisionBox box1)
        {
            // Projecting the center offset onto box0's orientation rows gives box1's center in
            // box0's local coordinates.
            float relPosX = box1.Position.X - box0.Position.X;
            float relPosY = box1.Position.Y - box0.Position.Y;
            float relPosZ = box1.Position.Z - box0.Position.Z;
            Vector3 box1PositionInBox0 = new Vector3(
                (relPosX * box0.Orientation.M11) +
                (relPosY * box0.Orientation.M12) +
                (relPosZ * box0.Orientation.M13),
                (relPosX * box0.Orientation.M21) +
                (relPosY * box0.Orientation.M22) +
                (relPosZ * box0.Orientation.M23),
                (relPosX * box0.Orientation.M31) +
                (relPosY * box0.Orientation.M32) +
                (relPosZ * box0.Orientation.M33));
            // Each row is one of box1's axes projected onto box0's axes, that is, box1's
            // orientation times the transpose of box0's. This lets box1's corners be built
            // directly in box0's frame.
            Matrix orientation = new Matrix();
            orientation.M11 = (box1.Orientation.M11 * box0.Orientation.M11) +
                (box1.Orientation.M12 * box0.Orientation.M12) +
                (box1.Orientation.M13 * box0.Orientation.M13);
            orientation.M12 = (box1.Orientation.M11 * box0.Orientation.M21) +
                (box1.Orientation.M12 * box0.Orientation.M22) +
                (box1.Orientation.M13 * box0.Orientation.M23);
            orientation.M13 = (box1.Orientation.M11 * box0.Orientation.M31) +
                (box1.Orientation.M12 * box0.Orientation.M32) +
                (box1.Orientation.M13 * box0.Orientation.M33);
            orientation.M14 = 0.0f;
            orientation.M21 = (box1.Orientation.M21 * box0.Orientation.M11) +
                (box1.Orientation.M22 * box0.Orientation.M12) +
                (box1.Orientation.M23 * box0.Orientation.M13);
            orientation.M22 = (box1.Orientation.M21 * box0.Orientation.M21) +
                (box1.Orientation.M22 * box0.Orientation.M22) +
                (box1.Orientation.M23 * box0.Orientation.M23);
            orientation.M23 = (box1.Orientation.M21 * box0.Orientation.M31) +
                (box1.Orientation.M22 * box0.Orientation.M32) +
                (box1.Orientation.M23 * box0.Orientation.M33);
            orientation.M24 = 0.0f;
            orientation.M31 = (box1.Orientation.M31 * box0.Orientation.M11) +
                (box1.Orientation.M32 * box0.Orientation.M12) +
                (box1.Orientation.M33 * box0.Orientation.M13);
            orientation.M32 = (box1.Orientation.M31 * box0.Orientation.M21) +
                (box1.Orientation.M32 * box0.Orientation.M22) +
                (box1.Orientation.M33 * box0.Orientation.M23);
            orientation.M33 = (box1.Orientation.M31 * box0.Orientation.M31) +
                (box1.Orientation.M32 * box0.Orientation.M32) +
                (box1.Orientation.M33 * box0.Orientation.M33);
            orientation.M34 = 0.0f;
            orientation.M41 = 0.0f;
            orientation.M42 = 0.0f;
            orientation.M43 = 0.0f;
            orientation.M44 = 1.0f;

            // Fills the static corners array with box1's eight corners in box0's frame; the edge
            // table below indexes into it by corner type.
            CollisionBox.GetBoxCorners(
                ref box1PositionInBox0,
                ref orientation,
                ref box1.Extents,
                corners);

            // Counts only this call's points. Once an edge brings the count to eight or more, the
            // remaining edges are skipped; because one edge can add two points, the count can
            // reach nine.
            int pointCount = 0;
            for (int i = 0; i < CollisionBox.Edges.Length; i++)
            {
                Vector3 corner0 = corners[(int)CollisionBox.Edges[i].CornerType0];
                Vector3 corner1 = corners[(int)CollisionBox.Edges[i].CornerType1];
                pointCount += GetIntersectionPoints(box0, ref corner0, ref corner1);
                if (pointCount >= 8)
                {
                    return;
                }
            }
        }
        /// <summary>
        /// Scratch array reused by every call to hold the eight box corners.
        /// </summary>
        private static Vector3[] corners = new Vector3[8];
        /// <summary>
        /// The edge endpoints are in the box's local frame. For each local axis, the segment is
        /// tested against the two faces at minus and plus the extent. A crossing inside the face
        /// rectangle is turned into world space and added to the shared list. Returns how many
        /// points this edge added, at most two.
        /// </summary>
        private static int GetIntersectionPoints(
            CollisionBox box,
            ref Vector3 edgePoint0,
            ref Vector3 edgePoint1)
        {
            Vector3 edge = Vector3.Zero;
            edge.X = edgePoint1.X - edgePoint0.X;
            edge.Y = edgePoint1.Y - edgePoint0.Y;
            edge.Z = edgePoint1.Z - edgePoint0.Z;
            // The normalized direction only decides which faces the edge can cross; the crossing
            // parameter below uses the raw endpoints.
            edge.SafeNormalize();

            int pointCount = 0;
            for (int i = 0; i < 3; i++)
            {
                // An edge nearly parallel to a pair of faces has no clean crossing with those
                // planes, so that axis is skipped.
                if (System.Math.Abs(edge.GetComponent((VectorIndex)i)) < 0.0009f)
                {
                    continue;
                }

                int idx0 = (i + 1) % 3;
                int idx1 = (i + 2) % 3;

                // Starts with the face at minus the extent; the sign flip at the end of the inner
                // loop moves the test to the opposite face.
                float axisVal = -box.Extents.GetComponent((VectorIndex)i);
                for (int j = 0; j < 2; j++)
                {
                    // Signed distances of the two endpoints from the face plane.
                    float a = edgePoint0.GetComponent((VectorIndex)i) - axisVal;
                    float b = edgePoint1.GetComponent((VectorIndex)i) - axisVal;
                    float t = float.MinValue;
                    // Opposite signs mean the segment crosses the plane at fraction t from
                    // edgePoint0. Example: endpoints at X = -2 and 2 against extent 1. The face at
                    // -1 gives a = -1, b = 3, t = 0.25 and point X = -1; the face at +1 gives a =
                    // -3, b = 1, t = 0.75 and point X = 1.
                    if (a * b < -0.000001f)
                    {
                        t = -a / (b - a);
                    }
                    else if (System.Math.Abs(a) < 0.000001f)
                    {
                        t = 0.0f;
                    }
                    else if (System.Math.Abs(b) < 0.000001f)
                    {
                        t = 1.0f;
                    }
                    // When the segment neither crosses nor touches the plane, t is still
                    // float.MinValue and this test fails.
                    if (t >= 0.0f)
                    {
                        float oneMinusT = 1.0f - t;
                        Vector3 point = Vector3.Zero;
                        point.X = (edgePoint0.X * oneMinusT) + (edgePoint1.X * t);
                        point.Y = (edgePoint0.Y * oneMinusT) + (edgePoint1.Y * t);
                        point.Z = (edgePoint0.Z * oneMinusT) + (edgePoint1.Z * t);
                        float val0 = point.GetComponent((VectorIndex)idx0);
                        float val1 = point.GetComponent((VectorIndex)idx1);
                        float extent0 = box.Extents.GetComponent((VectorIndex)idx0);
                        extent0 += 0.000001f;
                        float extent1 = box.Extents.GetComponent((VectorIndex)idx1);
                        extent1 += 0.000001f;
                        // The point must lie within the face on the other two axes. The small
                        // margin added to the extents lets points on the face's border still
                        // count.
                        if ((val0 > -extent0 && val0 < extent0) &&
                            (val1 > -extent1 && val1 < extent1))
                        {
                            // Back to world space: the box position plus the local coordinates
                            // times the orientation rows.
                            Vector3 worldPoint = Vector3.Zero;
                            worldPoint.X =
                                box.Position.X +
                                (point.X * box.Orientation.M11 +
                                point.Y * box.Orientation.M21 +
                                point.Z * box.Orientation.M31);
                            worldPoint.Y =
                                box.Position.Y +
                                (point.X * box.Orientation.M12 +
                                point.Y * box.Orientation.M22 +
                                point.Z * box.Orientation.M32);
                            worldPoint.Z =
                                box.Position.Z +
                                (point.X * box.Orientation.M13 +
                                point.Y * box.Orientation.M23 +
                                point.Z * box.Orientation.M33);
                            intersectionPoints.Add(worldPoint);
                            pointCount++;
                            // A straight edge enters and leaves a box at most once each, so two
                            // points end the search for this edge.
                            if (pointCount == 2)
                            {
                                return pointCount;
                            }
                        }
                    }
                    axisVal = -axisVal;
                }
            }

            return pointCount;
        }

        #endregion Static Methods



        #region Methods

        /// <summary>
        /// Both shapes must be CollisionBox, or the casts throw. Any separating axis returns at
        /// once, without calling the context.
        /// </summary>
        public override void Detect(
            CollisionShape shape0,
            CollisionShape shape1,
            CollisionContext context)
        {
            CollisionBox box0 = (CollisionBox)shape0;
            CollisionBox box1 = (CollisionBox)shape1;

            Vector3 normal;
            Vector3 normal0 = Vector3.Zero;
            Vector3 boxDifference = Vector3.Zero;
            boxDifference.X = box1.Position.X - box0.Position.X;
            boxDifference.Y = box1.Position.Y - box0.Position.Y;
            boxDifference.Z = box1.Position.Z - box0.Position.Z;
            // depth holds the smallest overlap found so far, normal0 its unit axis, and axisIndex
            // its source. Values 0–2 are box0's face axes, 3–5 box1's face axes, and 6–14 edge
            // pairs encoded as 6 + i * 3 + j.
            float depth = float.MaxValue;
            int axisIndex = -1;
            float penetration;

            for (int i = 0; i < 3; i++)
            {
                // The axis is passed by ref because GetPenetrationDepth normalizes it in place, so
                // normal0 always stores a unit axis.
                box0.Orientation.GetAxis((MatrixAxis)i, out normal);
                if (GetPenetrationDepth(
                    box0,
                    box1,
                    ref normal,
                    ref boxDifference,
                    context.Tolerance,
                    out penetration))
                {
                    return;
                }
                if (penetration < depth)
                {
                    normal0 = normal;
                    depth = penetration;
                    axisIndex = i;
                }

                box1.Orientation.GetAxis((MatrixAxis)i, out normal);
                if (GetPenetrationDepth(
                    box0,
                    box1,
                    ref normal,
                    ref boxDifference,
                    context.Tolerance,
                    out penetration))
                {
                    return;
                }
                if (penetration < depth)
                {
                    normal0 = normal;
                    depth = penetration;
                    axisIndex = 3 + i;
                }
            }

            Vector3 box0Axis;
            Vector3 box1Axis;
            // Edge pair axes. Parallel edges give a near-zero cross product, which is never
            // reported as the minimum.
            for (int i = 0; i < 3; i++)
            {
                box0.Orientation.GetAxis((MatrixAxis)i, out box0Axis);
                for (int j = 0; j < 3; j++)
                {
                    box1.Orientation.GetAxis((MatrixAxis)j, out box1Axis);
                    normal.X = (box0Axis.Y * box1Axis.Z) - (box0Axis.Z * box1Axis.Y);
                    normal.Y = (box0Axis.Z * box1Axis.X) - (box0Axis.X * box1Axis.Z);
                    normal.Z = (box0Axis.X * box1Axis.Y) - (box0Axis.Y * box1Axis.X);

                    if (GetPenetrationDepth(
                        box0,
                        box1,
                        ref normal,
                        ref boxDifference,
                        context.Tolerance,
                        out penetration))
                    {
                        return;
                    }
                    if (penetration < depth)
                    {
                        normal0 = normal;
                        depth = penetration;
                        axisIndex = 6 + (i * 3) + j;
                    }
                }
            }

            // Flips the normal so it points from box1 toward box0. In the earlier example, the X
            // axis with a center offset of +1.5 gives a normal of (-1, 0, 0).
            if ((boxDifference.X * normal0.X) +
                (boxDifference.Y * normal0.Y) +
                (boxDifference.Z * normal0.Z) > 0.0f)
            {
                normal0.X = -normal0.X;
                normal0.Y = -normal0.Y;
                normal0.Z = -normal0.Z;
            }

            intersectionPoints.Clear();
            // Clipping runs only for real overlap. Boxes that are apart but within the tolerance
            // skip it and take the single-point path with a negative depth.
            if (depth > -0.000001f)
            {
                // Both directions are needed: box1's edges against box0's faces, then box0's edges
                // against box1's faces.
                GetIntersectionPoints(box0, box1);
                GetIntersectionPoints(box1, box0);
            }

            CollisionPointCollection collisionPoints = CollisionPointCollection.Retrieve();

            if (intersectionPoints.Count > 0)
            {
                CollisionPoint point;
                for (int i = 0; i < intersectionPoints.Count; i++)
                {
                    point = CollisionPoint.Retrieve();
                    // Positions are stored relative to each shape's collision group position, not
                    // to the box centers.
                    point.RelativePosition0.X = (intersectionPoints[i].X - shape0.CollisionGroup.Position.X);
                    point.RelativePosition0.Y = (intersectionPoints[i].Y - shape0.CollisionGroup.Position.Y);
                    point.RelativePosition0.Z = (intersectionPoints[i].Z - shape0.CollisionGroup.Position.Z);
                    point.RelativePosition1.X = (intersectionPoints[i].X - shape1.CollisionGroup.Position.X);
                    point.RelativePosition1.Y = (intersectionPoints[i].Y - shape1.CollisionGroup.Position.Y);
                    point.RelativePosition1.Z = (intersectionPoints[i].Z - shape1.CollisionGroup.Position.Z);
                    // Every clipped point carries the same overall minimum depth rather than a
                    // depth of its own.
                    point.Depth = depth;
                    collisionPoints.Add(point);
                }
            }
            else
            {
                Vector3 contactPoint;
                // For a box0 face, the contact is the box1 point reaching furthest toward box0
                // along the normal.
                if (axisIndex < 3)
                {
                    GetExtremePoint(box1, -normal0, out contactPoint);
                }
                else if (axisIndex < 6)
                {
                    // For a box1 face, the contact is the box0 point reaching furthest toward
                    // box1.
                    GetExtremePoint(box0, normal0, out contactPoint);
                }
                else
                {
                    // Decodes the edge pair. Example: axisIndex 13 leaves 7, so i = 2 and j = 1.
                    axisIndex -= 6;
                    int i = axisIndex / 3;
                    int j = axisIndex % 3;

                    // Box0 supporting edge
                    box0.Orientation.GetAxis((MatrixAxis)i, out box0Axis);


                    // Box1 supporting edge
                    box1.Orientation.GetAxis((MatrixAxis)j, out box1Axis);

                    // Edge axis = normal x box1Axis
                    Vector3 edge;
                    // This direction is perpendicular to both the normal and box1's edge. The
                    // plane through edgePoint1 with this normal therefore contains box1's
                    // supporting edge line.
                    edge.X = normal0.Y * box1Axis.Z - normal0.Z * box1Axis.Y;
                    edge.Y = normal0.Z * box1Axis.X - normal0.X * box1Axis.Z;
                    edge.Z = normal0.X * box1Axis.Y - normal0.Y * box1Axis.X;

                    // Degenerate?
                    float cross = box0Axis.X * edge.X + box0Axis.Y * edge.Y + box0Axis.Z * edge.Z;
                    // When box0's edge lies in that plane, the edges are parallel and have no
                    // crossing point, and Detect returns without reporting a collision.
                    if (System.Math.Abs(cross) < 0.000001f)
                    {
                        return;
                    }

                    Vector3 edgePoint0;
                    // These points sit at the middle of each supporting edge, because the normal
                    // is perpendicular to that edge's own axis.
                    GetExtremePoint(box0, normal0, out edgePoint0);
                    Vector3 edgePoint1;
                    GetExtremePoint(box1, -normal0, out edgePoint1);

                    float right = edge.X * edgePoint1.X + edge.Y * edgePoint1.Y + edge.Z * edgePoint1.Z;
                    float center = edgePoint0.X * edge.X + edgePoint0.Y * edge.Y + edgePoint0.Z * edge.Z;

                    // dist is how far to slide along box0's edge from its middle to reach that
                    // plane. The result is where the two edges cross as seen along the normal.
                    float dist = (right - center) / cross;
                    edgePoint0.X = edgePoint0.X + box0Axis.X * dist;
                    edgePoint0.Y = edgePoint0.Y + box0Axis.Y * dist;
                    edgePoint0.Z = edgePoint0.Z + box0Axis.Z * dist;
                    // Shifting by half the depth along the normal, toward box0, places the point
                    // between the two boxes' surfaces.
                    float contactPointOffset = depth * 0.5f;
                    contactPoint.X = edgePoint0.X + normal0.X * contactPointOffset;
                    contactPoint.Y = edgePoint0.Y + normal0.Y * contactPointOffset;
                    contactPoint.Z = edgePoint0.Z + normal0.Z * contactPointOffset;
                }

                CollisionPoint collisionPoint = CollisionPoint.Retrieve();
                collisionPoint.RelativePosition0.X = (contactPoint.X - shape0.CollisionGroup.Position.X);
                collisionPoint.RelativePosition0.Y = (contactPoint.Y - shape0.CollisionGroup.Position.Y);
                collisionPoint.RelativePosition0.Z = (contactPoint.Z - shape0.CollisionGroup.Position.Z);
                collisionPoint.RelativePosition1.X = (contactPoint.X - shape1.CollisionGroup.Position.X);
                collisionPoint.RelativePosition1.Y = (contactPoint.Y - shape1.CollisionGroup.Position.Y);
                collisionPoint.RelativePosition1.Z = (contactPoint.Z - shape1.CollisionGroup.Position.Z);
                collisionPoint.Depth = depth;
                collisionPoints.Add(collisionPoint);
            }

            // The callback receives the normal pointing toward box0, together with all gathered
            // points.
            context.OnCollided(shape0, shape1, ref normal0, collisionPoints);

            // The collection is passed to Recycle as soon as the callback returns, so the callback
            // should not keep it.
            CollisionPointCollection.Recycle(collisionPoints);
        }

        #endregion Methods
    }
}
