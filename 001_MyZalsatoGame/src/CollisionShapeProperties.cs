/*
 * Holds the settings for one collision shape in a Hashtable keyed by the Key enum, with a typed
 * property over each entry. The constructor stores a default under every key, so each getter finds
 * its entry. Each setter swaps in the new boxed value, and the friction and restitution setters
 * first reject values outside 0 to 1. Because the table is public, callers can also read, write or
 * remove entries through the inherited Hashtable members.
 */
using System;
using System.Collections;
using Microsoft.Xna.Framework;
using Zalsato.Xna.Framework;
using Zalsato.Xna.Framework.Physics;

namespace MyZalsatoGame {
    public class CollisionShapeProperties : Hashtable {
        private static Vector3 DEFAULT_EXTENTS = Vector3.One;
        private static Vector3 DEFAULT_PLANE_NORMAL = Vector3.Up;
        private static Vector3 DEFAULT_POSITION = Vector3.Zero;
        private static Vector3 DEFAULT_ROTATION = Vector3.Zero;
        private const float DEFAULT_DYNAMIC_FRICTION = 0.8f;
        private const float DEFAULT_PLANE_DISTANCE = 0.0f;
        private const float DEFAULT_RADIUS = 1.0f;
        private const float DEFAULT_RESTITUTION = 0.8f;
        private const float DEFAULT_STATIC_FRICTION = 0.8f;
        /// <summary>
        /// Int32.MaxValue sets every bit except the sign bit, so both flag defaults start with bits
        /// 0 to 30 all on.
        /// </summary>
        public const int DEFAULT_CATEGORY_FLAG = Int32.MaxValue;
        public const int DEFAULT_COLLISION_FLAG = Int32.MaxValue;

        /// <summary>
        /// Each member is the key of one entry, and the enum value itself is boxed and used as the
        /// Hashtable key.
        /// </summary>
        public enum Key {
            CATEGORY_FLAG,
            COLLISION_FLAG,
            DYNAMIC_FRICTION,
            EXTENTS,
            PLANE_DISTANCE,
            PLANE_NORMAL,
            POSITION,
            RADIUS,
            RESTITUTION,
            ROTATION,
            STATIC_FRICTION
        };

        /// <summary>
        /// Assigning through the properties runs the same checks and remove-then-add path as later
        /// writes, and the 0.8 friction and restitution defaults pass the 0-to-1 checks.
        /// </summary>
        public CollisionShapeProperties() : base() {
            CategoryFlag = DEFAULT_CATEGORY_FLAG;
            CollisionFlag = DEFAULT_COLLISION_FLAG;
            DynamicFriction = DEFAULT_DYNAMIC_FRICTION;
            Extents = DEFAULT_EXTENTS;
            PlaneDistance = DEFAULT_PLANE_DISTANCE;
            PlaneNormal = DEFAULT_PLANE_NORMAL;
            Position = DEFAULT_POSITION;
            Radius = DEFAULT_RADIUS;
            Restitution = DEFAULT_RESTITUTION;
            Rotation = DEFAULT_ROTATION;
            StaticFriction = DEFAULT_STATIC_FRICTION;
        }

        public int CategoryFlag {
            get {
                // The cast unboxes and needs an exact int, so it throws if the entry was removed
                // (null) or if a value of another type was stored through the base indexer.
                return (int)base[Key.CATEGORY_FLAG];
            }
            set {
                // Hashtable.Add throws on an existing key, so the old entry is removed first;
                // after construction this branch runs on every set unless the entry was removed.
                if (ContainsKey(Key.CATEGORY_FLAG)) Remove(Key.CATEGORY_FLAG);
                Add(Key.CATEGORY_FLAG, value);
            }
        }

        public int CollisionFlag {
            get {
                return (int)base[Key.COLLISION_FLAG];
            }
            set {
                if (ContainsKey(Key.COLLISION_FLAG)) Remove(Key.COLLISION_FLAG);
                Add(Key.COLLISION_FLAG, value);
            }
        }

        public float DynamicFriction {
            get {
                return (float)base[Key.DYNAMIC_FRICTION];
            }
            set {
                // Both ends are inclusive: 0.0 and 1.0 are stored, while 1.2 or -0.1 throws before
                // the table is touched, leaving the previous value in place.
                if (value < 0.0f || value > 1.0f) throw new ArgumentException("DynamicFriction must be between 0.0 and 1.0");

                if (ContainsKey(Key.DYNAMIC_FRICTION)) Remove(Key.DYNAMIC_FRICTION);
                Add(Key.DYNAMIC_FRICTION, value);
            }
        }

        public Vector3 Extents {
            get {
                return (Vector3)base[Key.EXTENTS];
            }
            set {
                if (ContainsKey(Key.EXTENTS)) Remove(Key.EXTENTS);
                Add(Key.EXTENTS, value);
            }
        }

        public float PlaneDistance {
            get {
                return (float)base[Key.PLANE_DISTANCE];
            }
            set {                
                if (ContainsKey(Key.PLANE_DISTANCE)) Remove(Key.PLANE_DISTANCE);
                Add(Key.PLANE_DISTANCE, value);
            }
        }

        public Vector3 PlaneNormal {
            get {
                return (Vector3)base[Key.PLANE_NORMAL];
            }
            set {
                if (ContainsKey(Key.PLANE_NORMAL)) Remove(Key.PLANE_NORMAL);
                Add(Key.PLANE_NORMAL, value);
            }
        }

        public Vector3 Position {
            get {
                return (Vector3)base[Key.POSITION];
            }
            set {                
                if (ContainsKey(Key.POSITION)) Remove(Key.POSITION);
                Add(Key.POSITION, value);
            }
        }

        public float Radius {
            get {
                return (float)base[Key.RADIUS];
            }
            set {
                if (ContainsKey(Key.RADIUS)) Remove(Key.RADIUS);
                Add(Key.RADIUS, value);
            }
        }

        public float Restitution {
            get {
                return (float)base[Key.RESTITUTION];
            }
            set {
                // Same inclusive 0-to-1 check as DynamicFriction, and a rejected value leaves the
                // stored restitution unchanged.
                if (value < 0.0f || value > 1.0f) throw new ArgumentException("Restitution must be between 0.0 and 1.0");

                if (ContainsKey(Key.RESTITUTION)) Remove(Key.RESTITUTION);
                Add(Key.RESTITUTION, value);
            }
        }

        public Vector3 Rotation {
            get {
                return (Vector3)base[Key.ROTATION];
            }
            set {
                if (ContainsKey(Key.ROTATION)) Remove(Key.ROTATION);
                Add(Key.ROTATION, value);
            }
        }

        public float StaticFriction {
            get {
                return (float)base[Key.STATIC_FRICTION];
            }
            set {
                // Static and dynamic friction are checked separately, so neither has to be larger
                // than the other.
                if (value < 0.0f || value > 1.0f) throw new ArgumentException("StaticFriction must be between 0.0 and 1.0");

                if (ContainsKey(Key.STATIC_FRICTION)) Remove(Key.STATIC_FRICTION);
                Add(Key.STATIC_FRICTION, value);
            }
        }
    }
}
