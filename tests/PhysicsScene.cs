using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Zalsato.Xna.Framework.Physics;
using Zalsato.Xna.Framework.Physics.CollisionSystems;

namespace Tests
{
    /// <summary>
    /// A game with a physics component, stepped as the golf game steps it: EndUpdate, then
    /// BeginUpdate, once a frame at 60 frames a second.
    /// </summary>
    public sealed class PhysicsScene : ICollisionCallback, IDisposable
    {
        public readonly Game Game = new Game();
        public readonly PhysicsComponent Physics;
        public readonly List<CollisionShape> Touched = new List<CollisionShape>();
        public bool Allow = true;

        public PhysicsScene()
        {
            Physics = new PhysicsComponent(Game, new SweepAndPruneCollisionSystem(), this);
            Game.Components.Add(Physics);
        }

        public bool OnCollided(CollisionShape shape0, CollisionShape shape1, ref Vector3 normal, IList<CollisionPoint> points)
        {
            Touched.Add(shape0);
            Touched.Add(shape1);
            return Allow;
        }

        public void Run(double seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 60); i++)
            {
                Physics.EndUpdate();
                Physics.BeginUpdate(TestGames.Frame(1 / 60.0));
            }
            Physics.EndUpdate();
        }

        public RigidBody Sphere(Vector3 position, float radius)
        {
            CollisionSphere sphere = new CollisionSphere { Radius = radius };
            return Body(position, sphere);
        }

        public RigidBody Body(Vector3 position, CollisionShape shape)
        {
            RigidBody body = new RigidBody();
            body.CollisionGroup.CollisionShapes.Add(shape);
            body.CalculateMassProperties(1);
            body.UpdateTransform(ref position);
            Physics.RigidBodies.Add(body);
            return body;
        }

        public CollisionShape Static(Vector3 position, CollisionShape shape)
        {
            CollisionGroup group = new CollisionGroup();
            group.CollisionShapes.Add(shape);
            group.UpdateTransform(ref position);
            Physics.CollisionSystem.CollisionGroups.Add(group);
            return shape;
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }
}
