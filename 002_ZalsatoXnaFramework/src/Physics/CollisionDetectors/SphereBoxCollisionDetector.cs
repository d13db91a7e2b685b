using System;
using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework.Physics.CollisionDetectors
{
    /// <summary>
    /// shape0 must be a CollisionSphere and shape1 a CollisionBox. The contact is the point of the
    /// box nearest the sphere's centre, found in the box's own frame.
    /// </summary>
    public class SphereBoxCollisionDetector : CollisionDetector
    {
        public override void Detect(CollisionShape shape0, CollisionShape shape1, CollisionContext context)
        {
            CollisionSphere sphere = (CollisionSphere)shape0;
            CollisionBox box = (CollisionBox)shape1;

            // The centre in the box's frame, where the box spans -Extents to Extents.
            Vector3 local = Vector3.TransformNormal(sphere.Position - box.Position, Matrix.Transpose(box.Orientation));
            Vector3 closest = Vector3.Clamp(local, -box.Extents, box.Extents);
            Vector3 normal;
            float depth;
            if (closest != local)
            {
                normal = local - closest;
                float distance = normal.Length();
                depth = sphere.Radius - distance;
                if (depth < -context.Tolerance)
                    return;
                normal /= distance;
            }
            else
            {
                // The centre is inside: it leaves through the nearest face.
                Vector3 room = box.Extents - new Vector3(Math.Abs(local.X), Math.Abs(local.Y), Math.Abs(local.Z));
                int axis = room.X <= room.Y && room.X <= room.Z ? 0 : (room.Y <= room.Z ? 1 : 2);
                float side = Math.Sign(local.GetComponent((VectorIndex)axis)) < 0 ? -1.0f : 1.0f;
                normal = axis == 0 ? Vector3.UnitX * side : (axis == 1 ? Vector3.UnitY * side : Vector3.UnitZ * side);
                depth = sphere.Radius + room.GetComponent((VectorIndex)axis);
                closest += normal * room.GetComponent((VectorIndex)axis);
            }

            Vector3 contact = Vector3.Transform(closest, box.Orientation) + box.Position;
            normal = Vector3.TransformNormal(normal, box.Orientation);
            CollisionPointCollection points = CollisionPointCollection.Retrieve();
            points.Add(CreatePoint(shape0, shape1, ref contact, depth));
            context.OnCollided(shape0, shape1, ref normal, points);
            CollisionPointCollection.Recycle(points);
        }
    }
}
