/*
 * Finds contacts between a box (shape0) and a triangle mesh (shape1). Detect fetches the mesh
 * triangles that overlap the box's AABB and moves the box into mesh-local space. For each triangle
 * near the box centre, it runs a separating-axis test over 13 axes through GetPenetrationDepth.
 * For a triangle with no separating axis, GetIntersectionPoints gathers contact points into the
 * shared intersectionPoints list. Those points and the summed triangle normals are then moved back
 * to world space and reported once through context.OnCollided.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Physics.CollisionDetectors {
    public class BoxMeshCollisionDetector : CollisionDetector {
        /// <summary>
        /// Scratch box reused by every Detect call on this instance; it holds the box expressed in
        /// mesh-local space.
        /// </summary>
        private CollisionBox transformedBox = new CollisionBox();
        /// <summary>
        /// Static, so every detector instance shares it. It is cleared at the start of each Detect,
        /// filled by the mesh with candidate triangles, and handed back through
        /// ReleaseIntersectingTriangles.
        /// </summary>
        private static List<CollisionMeshTriangle> triangles = new List<CollisionMeshTriangle>(32);
        /// <summary>
        /// Static contact accumulator in mesh-local space. It is cleared once candidates are found,
        /// GetIntersectionPoints appends to it, and Detect reads it after all triangles have been
        /// visited.
        /// </summary>
        private static List<Vector3> intersectionPoints = new List<Vector3>(16);

        #region ICollisionDetector members
        /// <summary>
        /// Expects shape0 to be a CollisionBox and shape1 a CollisionMesh; the casts throw
        /// InvalidCastException otherwise.
        /// </summary>
        public override void Detect(CollisionShape shape0, CollisionShape shape1, CollisionContext context) {
            CollisionBox box = (CollisionBox)shape0;
            CollisionMesh mesh = (CollisionMesh)shape1;
            triangles.Clear();
            // Fills triangles with candidates that overlap the box's AABB. When this returns
            // false, nothing is reported.
            if (mesh.GetIntersectingTriangles(ref box.AABB, triangles)) {
                // Cutoff for the plane test below: the length of Extents plus the context
                // tolerance. For example, extents (1,1,1) and tolerance 0.01 give about 1.742.
                float tolerance = box.Extents.Length() + context.Tolerance;
                Vector3 position = Vector3.Zero;
                // Box centre in mesh-local space via the mesh's inverse transform; it is used only
                // for the per-triangle plane distance.
                Vector3.Transform(ref box.Position, ref mesh.inverseTransform, out position);
                // For a pure rotation the transpose is the inverse, so this rotates world vectors
                // into the mesh frame.
                Matrix inverseOrientation = Matrix.Transpose(mesh.Orientation);
                transformedBox.Position = Vector3.TransformNormal(box.Position - mesh.Position, inverseOrientation);
                transformedBox.Orientation = box.Orientation * inverseOrientation;
                transformedBox.Extents = box.Extents;
                // Runs after Position, Orientation and Extents are set, so anything it derives
                // reflects this call's mesh-local pose.
                transformedBox.CalculateInternals();
                // Pooled collection, handed back through Recycle below whether or not a collision
                // is reported.
                CollisionPointCollection collisionPoints = CollisionPointCollection.Retrieve();
                Vector3 normal = Vector3.Zero;
                // Starts at MaxValue and drops to the smallest minDepth of any triangle that
                // contributed. It is finite whenever points exist, because points are only added
                // right before that update.
                float depth = float.MaxValue;
                intersectionPoints.Clear();
                for (int i = 0; i < triangles.Count; i++) {
                    CollisionMeshTriangle triangle = triangles[i];
                    bool skipCurrentTriangle = false;
                    // Signed distance of the box centre from the triangle's plane (normal·p +
                    // distance). Triangles at least tolerance away on the normal side are skipped;
                    // any negative value passes.
                    float distance = Vector3.Dot(triangle.Normal, position) + triangle.distance;
                    if (distance < tolerance) {
                        // The extended triangle supplies the three vertices used by the
                        // separating-axis tests and the intersection search.
                        mesh.Proxy.GetExtendedTriangle(triangle, out CollisionTriangleEx triangleEx);
                        float minDepth = float.MaxValue;
                        int bestAxis = -1;
                        Vector3 axis = Vector3.Zero;
                        Vector3 bestAxisDirection = Vector3.Zero;
                        float axisDepth;
                        // First come the box's three local axes. A true result means that axis
                        // separates the shapes, so the triangle is dropped; otherwise the
                        // shallowest depth so far is kept.
                        for (int a = 0; a < 3; a++) {
                            MatrixExtension.GetAxis(ref transformedBox.Orientation, (MatrixAxis)a, out axis);
                            if (GetPenetrationDepth(transformedBox, ref triangleEx, ref axis, context.Tolerance, out axisDepth)) {
                                skipCurrentTriangle = true;
                                break;
                            }
                            else if (axisDepth < minDepth) {
                                bestAxisDirection = axis;
                                minDepth = axisDepth;
                                bestAxis = a;
                            }
                        }
                        // Fourth axis: the triangle normal, tested only if no box axis separated
                        // the shapes.
                        if (skipCurrentTriangle || GetPenetrationDepth(transformedBox, ref triangleEx, ref triangle.Normal, context.Tolerance, out axisDepth)) {
                            continue;
                        }
                        else if (axisDepth < minDepth) {
                            bestAxisDirection = triangle.Normal;
                            minDepth = axisDepth;
                            bestAxis = 3;
                        }
                        // Last nine axes: each box axis crossed with each triangle edge, giving
                        // bestAxis indices 4 to 12 (a = 1, b = 2 gives 9). A parallel pair yields
                        // a near-zero cross product, which GetPenetrationDepth treats as
                        // non-separating with depth MaxValue, so it is never chosen.
                        for (int a = 0; a < 3; a++) {
                            MatrixExtension.GetAxis(ref transformedBox.Orientation, (MatrixAxis)a, out Vector3 axis0);
                            for (int b = 0; b < 3; b++) {
                                Vector3 axis1 = Vector3.Zero;
                                switch (b) {
                                    case 0:
                                        axis1.X = triangleEx.Vertex1.X - triangleEx.Vertex0.X;
                                        axis1.Y = triangleEx.Vertex1.Y - triangleEx.Vertex0.Y;
                                        axis1.Z = triangleEx.Vertex1.Z - triangleEx.Vertex0.Z;
                                        break;
                                    case 1:
                                        axis1.X = triangleEx.Vertex2.X - triangleEx.Vertex1.X;
                                        axis1.Y = triangleEx.Vertex2.Y - triangleEx.Vertex1.Y;
                                        axis1.Z = triangleEx.Vertex2.Z - triangleEx.Vertex1.Z;
                                        break;
                                    case 2:
                                        axis1.X = triangleEx.Vertex0.X - triangleEx.Vertex2.X;
                                        axis1.Y = triangleEx.Vertex0.Y - triangleEx.Vertex2.Y;
                                        axis1.Z = triangleEx.Vertex0.Z - triangleEx.Vertex2.Z;
                                        break;
                                    default:
                                        axis1 = Vector3.Zero;
                                        break;
                                }
                                // Cross product axis0 × axis1, written out component by component
                                // into the reused axis variable.
                                axis.X = axis0.Y * axis1.Z - axis0.Z * axis1.Y;
                                axis.Y = axis0.Z * axis1.X - axis0.X * axis1.Z;
                                axis.Z = axis0.X * axis1.Y - axis0.Y * axis1.X;
                                if (GetPenetrationDepth(transformedBox, ref triangleEx, ref axis, context.Tolerance, out axisDepth)) {
                                    skipCurrentTriangle = true;
                                    break;
                                }
                                else if (axisDepth < minDepth) {
                                    bestAxisDirection = axis;
                                    minDepth = axisDepth;
                                    bestAxis = 4 + a * 3 + b;
                                }
                            }
                            // Carries the inner break out of the box-axis loop.
                            if (skipCurrentTriangle) {
                                break;
                            }
                        }
                        if (skipCurrentTriangle) {
                            continue;
                        }
                        // The accumulated direction is the triangle normal; from the axis tests
                        // only minDepth is carried forward.
                        bestAxisDirection = triangle.Normal;
                        GetIntersectionPoints(transformedBox, triangle, ref triangleEx);
                        // Count covers points from every triangle visited so far, not only this
                        // one.
                        if (intersectionPoints.Count > 0) {
                            depth = System.Math.Min(depth, minDepth);
                            normal.X += bestAxisDirection.X;
                            normal.Y += bestAxisDirection.Y;
                            normal.Z += bestAxisDirection.Z;
                        }
                    }
                }
                // Each point goes from mesh-local to world space through mesh.transform in
                // row-vector form, with the translation in M41..M43. It is then stored relative to
                // each shape's collision group position.
                for (int i = 0; i < intersectionPoints.Count; i++) {
                    CollisionPoint point = CollisionPoint.Retrieve();
                    Vector3 intersectionPoint = intersectionPoints[i];
                    float worldX = intersectionPoint.X * mesh.transform.M11 + intersectionPoint.Y * mesh.transform.M21 + intersectionPoint.Z * mesh.transform.M31 + mesh.transform.M41;
                    float worldY = intersectionPoint.X * mesh.transform.M12 + intersectionPoint.Y * mesh.transform.M22 + intersectionPoint.Z * mesh.transform.M32 + mesh.transform.M42;
                    float worldZ = intersectionPoint.X * mesh.transform.M13 + intersectionPoint.Y * mesh.transform.M23 + intersectionPoint.Z * mesh.transform.M33 + mesh.transform.M43;
                    point.RelativePosition0.X = worldX - shape0.CollisionGroup.Position.X;
                    point.RelativePosition0.Y = worldY - shape0.CollisionGroup.Position.Y;
                    point.RelativePosition0.Z = worldZ - shape0.CollisionGroup.Position.Z;
                    point.RelativePosition1.X = worldX - shape1.CollisionGroup.Position.X;
                    point.RelativePosition1.Y = worldY - shape1.CollisionGroup.Position.Y;
                    point.RelativePosition1.Z = worldZ - shape1.CollisionGroup.Position.Z;
                    // Every point gets the same depth: the minimum depth divided by the number of
                    // candidate triangles, including skipped ones. For example, 0.2 over 4
                    // triangles gives 0.05.
                    point.Depth = depth / triangles.Count;
                    collisionPoints.Add(point);
                }
                // The normal is a direction, so only the upper 3×3 of mesh.transform rotates it
                // before normalizing. With an identity transform, two triangles with normal
                // (0,1,0) sum to (0,2,0) and end as (0,1,0).
                if (collisionPoints.Count > 0) {
                    float worldX = normal.X * mesh.transform.M11 + normal.Y * mesh.transform.M21 + normal.Z * mesh.transform.M31;
                    float worldY = normal.X * mesh.transform.M12 + normal.Y * mesh.transform.M22 + normal.Z * mesh.transform.M32;
                    float worldZ = normal.X * mesh.transform.M13 + normal.Y * mesh.transform.M23 + normal.Z * mesh.transform.M33;
                    normal.X = worldX;
                    normal.Y = worldY;
                    normal.Z = worldZ;
                    Vector3Extension.SafeNormalize(ref normal);
                    // Reported once per Detect call, with every gathered point.
                    context.OnCollided(shape0, shape1, ref normal, collisionPoints);
                }
                CollisionPointCollection.Recycle(collisionPoints);
                // Returns the candidate list to the mesh; this is only reached when candidates
                // were found.
                mesh.ReleaseIntersectingTriangles(triangles);
            }
        }
        #endregion

        /// <summary>
        /// Projects the box and the triangle onto axis. Returns true with depth 0 when the two
        /// intervals are separated by more than the tolerance. Otherwise returns false with the
        /// overlap as depth and normalizes axis in place, which is why callers can store the axis
        /// they passed as a unit direction.
        /// </summary>
        private static bool GetPenetrationDepth(CollisionBox box, ref CollisionTriangleEx triangle, ref Vector3 axis, float collisionTolerance, out float depth) {
            float lsq = axis.LengthSquared();
            // A near-zero axis cannot separate anything; MaxValue keeps it from ever being chosen
            // as the best axis.
            if (lsq < 1e-06f) {
                depth = float.MaxValue;
                return false;
            }
            // Box half-width on this axis: each extent times the absolute projection of axis onto
            // the matching row of Orientation.
            float boxProjection = box.Extents.X * System.Math.Abs(axis.X * box.Orientation.M11 + axis.Y * box.Orientation.M12 + axis.Z * box.Orientation.M13) +
                                  box.Extents.Y * System.Math.Abs(axis.X * box.Orientation.M21 + axis.Y * box.Orientation.M22 + axis.Z * box.Orientation.M23) +
                                  box.Extents.Z * System.Math.Abs(axis.X * box.Orientation.M31 + axis.Y * box.Orientation.M32 + axis.Z * box.Orientation.M33);
            // The box interval is [l0, l1] around this centre projection; the triangle's is [tMin,
            // tMax] from its three vertices.
            float projection = box.Position.X * axis.X + box.Position.Y * axis.Y + box.Position.Z * axis.Z;
            float l0 = projection - boxProjection;
            float l1 = projection + boxProjection;
            float t0 = triangle.Vertex0.X * axis.X + triangle.Vertex0.Y * axis.Y + triangle.Vertex0.Z * axis.Z;
            float t1 = triangle.Vertex1.X * axis.X + triangle.Vertex1.Y * axis.Y + triangle.Vertex1.Z * axis.Z;
            float t2 = triangle.Vertex2.X * axis.X + triangle.Vertex2.Y * axis.Y + triangle.Vertex2.Z * axis.Z;
            float tMin = System.Math.Min(System.Math.Min(t0, t1), t2);
            float tMax = System.Math.Max(System.Math.Max(t0, t1), t2);
            // Gaps up to collisionTolerance plus 1e-06 still count as not separated.
            if (l0 > tMax + collisionTolerance + 1e-06f || tMin > l1 + collisionTolerance + 1e-06f) {
                depth = 0;
                return true;
            }
            // The box interval contains the triangle's, so depth is the shorter push out in either
            // direction.
            if (l1 > tMax && tMin > l0) {
                depth = System.Math.Min(l1 - tMin, tMax - l0);
            }
            else if (tMax > l1 && l0 > tMin) {
                depth = System.Math.Min(tMax - l0, l1 - tMin);
            }
            else {  // overlap
                // For example, box [0,2] and triangle [1,5] give min(2,5) - max(0,1) = 1. A gap
                // within tolerance makes this negative.
                depth = System.Math.Min(l1, tMax) - System.Math.Max(l0, tMin);
            }
            // The projections used the unnormalized axis, so dividing by its length puts depth in
            // distance units; an axis of length 2 turns depth 1 into 0.5.
            float dist = 1 / (float)System.Math.Sqrt(lsq);
            // unit axis
            axis *= dist;
            depth *= dist;
            return false;
        }

        /// <summary>
        /// Appends mesh-local contact points to intersectionPoints: first each box edge is cast
        /// against the triangle, then each triangle edge against the box. flags keeps one bit per
        /// box corner type (corner type 5 sets bit 32), so a corner shared by several edges is
        /// added only once. Interior points are not deduplicated.
        /// </summary>
        private static void GetIntersectionPoints(CollisionBox box, CollisionMeshTriangle triangle, ref CollisionTriangleEx triangleEx) {
            int flags = 0;
            Vector3 intersectionPoint0;
            float distance;
            for (int i = 0; i < CollisionBox.Edges.Length; i++) {
                BoxCornerType c0 = CollisionBox.Edges[i].CornerType0;
                BoxCornerType c1 = CollisionBox.Edges[i].CornerType1;
                int cFlag0 = 1 << (int)c0;
                int cFlag1 = 1 << (int)c1;
                Vector3 corner0 = box.Corners[(int)c0];
                Vector3 corner1 = box.Corners[(int)c1];
                // Forward ray from corner0; its direction is the full edge vector, not a unit
                // vector.
                CollisionRay ray0 = new CollisionRay(corner0, corner1 - corner0);
                if (triangle.IntersectsWith(ref ray0, out intersectionPoint0, out distance)) {
                    // A hit with distance under 0.03 snaps to corner0, and over 0.97 to corner1;
                    // anything between counts as an interior hit.
                    if (distance < 3.0f / 100) {
                        if ((flags & cFlag0) == 0) {
                            flags |= cFlag0;
                            intersectionPoints.Add(corner0);
                        }
                    }
                    else if (distance > 97.0f / 100) {
                        if ((flags & cFlag1) == 0) {
                            flags |= cFlag1;
                            intersectionPoints.Add(corner1);
                        }
                    }
                    else {
                        Vector3 intersectionPoint1;
                        // Interior hit: cast back from corner1 too. On this reverse ray the
                        // snapping is mirrored, and two interior hits are averaged into one point.
                        CollisionRay ray1 = new CollisionRay(corner1, corner0 - corner1);
                        if (triangle.IntersectsWith(ref ray1, out intersectionPoint1, out distance)) {
                            if (distance < 3.0f / 100) {
                                if ((flags & cFlag1) == 0) {
                                    flags |= cFlag1;
                                    intersectionPoints.Add(corner1);
                                }
                            }
                            else if (distance > 97.0f / 100) {
                                if ((flags & cFlag0) == 0) {
                                    flags |= cFlag0;
                                    intersectionPoints.Add(corner0);
                                }
                            }
                            else {
                                intersectionPoint0.X = (intersectionPoint0.X + intersectionPoint1.X) * .5f;
                                intersectionPoint0.Y = (intersectionPoint0.Y + intersectionPoint1.Y) * .5f;
                                intersectionPoint0.Z = (intersectionPoint0.Z + intersectionPoint1.Z) * .5f;
                                intersectionPoints.Add(intersectionPoint0);
                            }
                        }
                        else {
                            if (distance < 3.0f / 100) {
                                if ((flags & cFlag0) == 0) {
                                    flags |= cFlag0;
                                    intersectionPoints.Add(corner0);
                                }
                            }
                            else if (distance > 97.0f / 100) {
                                if ((flags & cFlag1) == 0) {
                                    flags |= cFlag1;
                                    intersectionPoints.Add(corner1);
                                }
                            }
                            else {
                                intersectionPoints.Add(intersectionPoint0);
                            }
                        }
                    }
                }
                else {
                    // The forward ray missed, so only the reverse ray is tried, with the same
                    // mirrored snapping.
                    CollisionRay ray1 = new CollisionRay(corner1, corner0 - corner1);
                    if (triangle.IntersectsWith(ref ray1, out intersectionPoint0, out distance)) {
                        if (distance < 3.0f / 100) {
                            if ((flags & cFlag1) == 0) {
                                flags |= cFlag1;
                                intersectionPoints.Add(corner1);
                            }
                        }
                        else if (distance > 97.0f / 100) {
                            if ((flags & cFlag0) == 0) {
                                flags |= cFlag0;
                                intersectionPoints.Add(corner0);
                            }
                        }
                        else {
                            intersectionPoints.Add(intersectionPoint0);
                        }
                    }
                }
            }
            // Triangle edges against the box, cast both ways. Two hits are averaged, a single hit
            // is used as is, and no hit adds nothing.
            for (int i = 0; i < 3; i++) {
                Vector3 segmentOrigin;
                Vector3 segmentEnd;
                switch (i) {
                    case 0:
                        segmentOrigin = triangleEx.Vertex0;
                        segmentEnd = triangleEx.Vertex1;
                        break;
                    case 1:
                        segmentOrigin = triangleEx.Vertex1;
                        segmentEnd = triangleEx.Vertex2;
                        break;
                    case 2:
                        segmentOrigin = triangleEx.Vertex2;
                        segmentEnd = triangleEx.Vertex0;
                        break;
                    default:
                        segmentOrigin = Vector3.Zero;
                        segmentEnd = Vector3.Zero;
                        break;
                }
                CollisionRay ray0 = new CollisionRay(segmentOrigin, segmentEnd - segmentOrigin);
                if (box.IntersectsWith(ref ray0, out intersectionPoint0, out _, out distance)) {
                    CollisionRay ray1 = new CollisionRay(segmentEnd, segmentOrigin - segmentEnd);
                    if (box.IntersectsWith(ref ray1, out Vector3 intersectionPoint1, out _, out distance)) {
                        intersectionPoint0.X = (intersectionPoint0.X + intersectionPoint1.X) * .5f;
                        intersectionPoint0.Y = (intersectionPoint0.Y + intersectionPoint1.Y) * .5f;
                        intersectionPoint0.Z = (intersectionPoint0.Z + intersectionPoint1.Z) * .5f;
                        intersectionPoints.Add(intersectionPoint0);
                    }
                    else {
                        intersectionPoints.Add(intersectionPoint0);
                    }
                }
                else {
                    CollisionRay ray1 = new CollisionRay(segmentEnd, segmentOrigin - segmentEnd);
                    if (box.IntersectsWith(ref ray1, out intersectionPoint0, out _, out distance)) {
                        intersectionPoints.Add(intersectionPoint0);
                    }
                }
            }
        }
    }
}
