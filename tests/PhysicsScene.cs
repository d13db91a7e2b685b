/*
 * Builds a test world around a PhysicsComponent that uses sweep-and-prune collision and has this
 * scene as its collision callback. Tests add moving bodies through Sphere and Body and fixed
 * shapes through Static and Mesh, then advance time with Run. Every reported pair is logged in
 * Touched, and Allow is returned to the physics to decide whether that pair may collide. Mesh
 * needs the game's GraphicsDevice for its buffers, and Dispose disposes that game.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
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
        public readonly Game Game = TestGames.WithDevice();
        public readonly PhysicsComponent Physics;
        public readonly List<CollisionShape> Touched = new List<CollisionShape>();
        public bool Allow = true;

        public PhysicsScene()
        {
            // Passing this makes OnCollided the callback for every pair the collision system
            // reports.
            Physics = new PhysicsComponent(Game, new SweepAndPruneCollisionSystem(), this);
            Game.Components.Add(Physics);
        }

        public bool OnCollided(CollisionShape shape0, CollisionShape shape1, ref Vector3 normal, IList<CollisionPoint> points)
        {
            // Both shapes are recorded each time, so a pair reported on several frames appears
            // several times.
            Touched.Add(shape0);
            Touched.Add(shape1);
            return Allow;
        }

        public void Run(double seconds)
        {
            // The frame count is seconds times 60, rounded: 1.5 gives 90, 0.2 gives 12 and 1/60
            // gives one. Each frame ends the step begun before it, and the final EndUpdate matches
            // the last BeginUpdate, so tests read positions after a finished step.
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
            // Density is 1, so the mass equals the shape's volume, as
            // MassAndInertiaComeFromTheShapes checks.
            body.CalculateMassProperties(1);
            body.UpdateTransform(ref position);
            Physics.RigidBodies.Add(body);
            return body;
        }

        public CollisionShape Static(Vector3 position, CollisionShape shape)
        {
            // The group belongs to no rigid body and goes straight into the collision system, so
            // nothing moves it. The shape is returned so tests can look for it in Touched.
            CollisionGroup group = new CollisionGroup();
            group.CollisionShapes.Add(shape);
            group.UpdateTransform(ref position);
            Physics.CollisionSystem.CollisionGroups.Add(group);
            return shape;
        }

        /// <summary>
        /// A static mesh of quads, each given by a corner and two edges; its face is on the side
        /// of edge1 x edge0.
        /// </summary>
        public CollisionShape Mesh(params Vector3[] quads)
        {
            List<VertexPosition> vertices = new List<VertexPosition>();
            List<short> indices = new List<short>();
            // Each quad adds the corner, the corner plus each edge and the corner plus both edges.
            // For the floor those are (-20,0,-20), (20,0,-20), (-20,0,20) and (20,0,20). Indices
            // are shorts, so vertex numbers must stay below 32768.
            for (int i = 0; i < quads.Length; i += 3)
            {
                short first = (short)vertices.Count;
                vertices.Add(new VertexPosition(quads[i]));
                vertices.Add(new VertexPosition(quads[i] + quads[i + 1]));
                vertices.Add(new VertexPosition(quads[i] + quads[i + 2]));
                vertices.Add(new VertexPosition(quads[i] + quads[i + 1] + quads[i + 2]));
                // Clockwise seen from the front, as the content pipeline writes them.
                indices.AddRange(new short[] { first, (short)(first + 1), (short)(first + 2), (short)(first + 1), (short)(first + 3), (short)(first + 2) });
            }

            GraphicsDevice device = Game.GraphicsDevice;
            VertexBuffer vertexBuffer = new VertexBuffer(device, VertexPosition.VertexDeclaration, vertices.Count, BufferUsage.None);
            vertexBuffer.SetData(vertices.ToArray());
            IndexBuffer indexBuffer = new IndexBuffer(device, IndexElementSize.SixteenBits, indices.Count, BufferUsage.None);
            indexBuffer.SetData(indices.ToArray());
            // Each quad gives two triangles, so the primitive count is a third of the index count.
            // The model has one root bone at identity, so the mesh stays where its vertices put
            // it.
            ModelMeshPart part = new ModelMeshPart { VertexBuffer = vertexBuffer, IndexBuffer = indexBuffer, NumVertices = vertices.Count, PrimitiveCount = indices.Count / 3 };
            ModelBone bone = new ModelBone { Name = "root", Index = 0, Transform = Matrix.Identity };
            ModelMesh mesh = new ModelMesh(device, new List<ModelMeshPart> { part }) { ParentBone = bone };
            bone.AddMesh(mesh);
            Model model = new Model(device, new List<ModelBone> { bone }, new List<ModelMesh> { mesh });
            return Static(Vector3.Zero, new CollisionMesh(new ModelCollisionMeshProxy(model)));
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }
}
