/*
 * Finds contacts between a sphere, as shape0, and a triangle mesh, as shape1. The mesh supplies
 * candidate triangles for the sphere's bounding box. The sphere center is moved into mesh space,
 * and each triangle whose closest point lies within radius plus tolerance yields one contact point
 * in world space. The normals of the contacting triangles are summed, normalized, rotated into
 * world space and reported with the points as one collision through the context.
 */
namespace Zalsato.Xna.Framework.Physics.CollisionDetectors
{
    using Microsoft.Xna.Framework;
    using System;
    using System.Collections.Generic;

    public class SphereMeshCollisionDetector : CollisionDetector
    {
        /// <summary>
        /// Shared by all instances; cleared at the start of each Detect and handed back to the mesh
        /// at the end.
        /// </summary>
        private static List<CollisionMeshTriangle> triangles = new List<CollisionMeshTriangle>(32);

        public override void Detect(CollisionShape shape0, CollisionShape shape1, CollisionContext context)
        {
            var sphere = (CollisionSphere)shape0;
            var mesh = (CollisionMesh)shape1;
            triangles.Clear();
            // 先确定球要检测的范围
            if (mesh.GetIntersectingTriangles(ref sphere.AABB, triangles))
            {
                float dist = sphere.Radius + context.Tolerance;
                float dist2 = dist * dist;

                // 计算点在网格的局部坐标系下的位置
                Vector3 position = Vector3.Zero;
                // Row-vector transform as XNA uses it, with the fourth row as translation.
                position.X = sphere.Position.X * mesh.inverseTransform.M11 + sphere.Position.Y * mesh.inverseTransform.M21 + sphere.Position.Z * mesh.inverseTransform.M31 + mesh.inverseTransform.M41;
                position.Y = sphere.Position.X * mesh.inverseTransform.M12 + sphere.Position.Y * mesh.inverseTransform.M22 + sphere.Position.Z * mesh.inverseTransform.M32 + mesh.inverseTransform.M42;
                position.Z = sphere.Position.X * mesh.inverseTransform.M13 + sphere.Position.Y * mesh.inverseTransform.M23 + sphere.Position.Z * mesh.inverseTransform.M33 + mesh.inverseTransform.M43;

                // 可能会发生多个碰撞的位置
                CollisionPointCollection pointCollection = CollisionPointCollection.Retrieve();
                // 多个碰撞的平均方向
                Vector3 direction = Vector3.Zero;

                for (int i = 0; i < triangles.Count; i++)
                {
                    CollisionMeshTriangle triangle = triangles[i];
                    // Signed distance from the center to the triangle's plane. Centers farther
                    // than radius plus tolerance on the normal side are skipped before the
                    // closest-point test, while centers behind the plane still go on.
                    float d = triangle.Normal.X * position.X + triangle.Normal.Y * position.Y + triangle.Normal.Z * position.Z + triangle.distance;

                    if (d >= dist)
                        continue;

                    Vector3 closestPoint;
                    triangle.GetClosestPoint(ref position, out closestPoint);

                    float distX = position.X - closestPoint.X;
                    float distY = position.Y - closestPoint.Y;
                    float distZ = position.Z - closestPoint.Z;

                    float distSq = distX * distX + distY * distY + distZ * distZ;

                    // Comparing squares avoids a square root for rejected triangles. Radius 1 and
                    // tolerance 0.1 give dist2 1.21; a closest point 1.05 away passes (1.1025) and
                    // gives depth 1 - 1.05 = -0.05, so points in the tolerance band get a negative
                    // depth.
                    if (distSq < dist2)
                    {
                        // 计算碰撞点所在的世界坐标
                        float x = closestPoint.X * mesh.transform.M11 + closestPoint.Y * mesh.transform.M21 + closestPoint.Z * mesh.transform.M31 + mesh.transform.M41;
                        float y = closestPoint.X * mesh.transform.M12 + closestPoint.Y * mesh.transform.M22 + closestPoint.Z * mesh.transform.M32 + mesh.transform.M42;
                        float z = closestPoint.X * mesh.transform.M13 + closestPoint.Y * mesh.transform.M23 + closestPoint.Z * mesh.transform.M33 + mesh.transform.M43;

                        float dist3 = (float)Math.Sqrt(distSq);
                        float depth = sphere.Radius - dist3;

                        Vector3 normal = triangle.Normal;

                        // 记录碰撞点
                        CollisionPoint collisionPoint = CollisionPoint.Retrieve();
                        // Both offsets start from the same world point and are taken relative to
                        // each shape's collision group position.
                        collisionPoint.RelativePosition0.X = x - shape0.CollisionGroup.Position.X;
                        collisionPoint.RelativePosition0.Y = y - shape0.CollisionGroup.Position.Y;
                        collisionPoint.RelativePosition0.Z = z - shape0.CollisionGroup.Position.Z;
                        collisionPoint.RelativePosition1.X = x - shape1.CollisionGroup.Position.X;
                        collisionPoint.RelativePosition1.Y = y - shape1.CollisionGroup.Position.Y;
                        collisionPoint.RelativePosition1.Z = z - shape1.CollisionGroup.Position.Z;
                        collisionPoint.Depth = depth;
                        pointCollection.Add(collisionPoint);

                        // Normals are summed in mesh space and turned into world space once, after
                        // the loop.
                        direction.X += normal.X;
                        direction.Y += normal.Y;
                        direction.Z += normal.Z;
                    }
                }

                if (pointCollection.Count > 0)
                {
                    Vector3Extension.SafeNormalize(ref direction);

                    // 记录碰撞
                    float x = direction.X * mesh.transform.M11 + direction.Y * mesh.transform.M21 + direction.Z * mesh.transform.M31;
                    float y = direction.X * mesh.transform.M12 + direction.Y * mesh.transform.M22 + direction.Z * mesh.transform.M32;
                    float z = direction.X * mesh.transform.M13 + direction.Y * mesh.transform.M23 + direction.Z * mesh.transform.M33;
                    direction.X = x;
                    direction.Y = y;
                    direction.Z = z;
                    context.OnCollided(sphere, mesh, ref direction, pointCollection);
                }

                // The point collection goes back to its pool after OnCollided returns, whether or
                // not any points were found.
                CollisionPointCollection.Recycle(pointCollection);

                // Triangles are released only when GetIntersectingTriangles returned true.
                mesh.ReleaseIntersectingTriangles(triangles);
            }
        }

    }
}
