/*
 * Drops and rolls bodies on static triangle meshes built by PhysicsScene.Mesh, each quad given as
 * a corner and two edges. Each test checks where the bodies settle after whole seconds stepped at
 * 60 frames a second.
 */
using System;
using Microsoft.Xna.Framework;
using Xunit;
using Zalsato.Xna.Framework.Physics;

namespace Tests
{
    public class MeshPhysicsTests
    {
        /// <summary>
        /// A 40 by 40 floor at y = 0, facing up.
        /// </summary>
        private static readonly Vector3[] Floor = { new Vector3(-20, 0, -20), new Vector3(40, 0, 0), new Vector3(0, 0, 40) };

        [Fact]
        public void ASphereDroppedOnAMeshFloorRestsOnIt()
        {
            GameThread.Run(() =>
            {
                using (PhysicsScene scene = new PhysicsScene())
                {
                    scene.Mesh(Floor);
                    RigidBody ball = scene.Sphere(new Vector3(1, 3, 2), 1);

                    scene.Run(3);
                    // A radius of 1 on a floor at y = 0 puts the resting centre at y = 1.
                    Assert.InRange(ball.Position.Y, 0.95f, 1.05f);
                    Assert.True(ball.Velocity.Length() < 0.05f);
                }
            });
        }

        [Fact]
        public void ASphereRolledAgainstAMeshWallBouncesBack()
        {
            GameThread.Run(() =>
            {
                using (PhysicsScene scene = new PhysicsScene())
                {
                    scene.Mesh(Floor);
                    // A wall at x = 10 facing -X.
                    scene.Mesh(new Vector3(10, 0, -20), new Vector3(0, 5, 0), new Vector3(0, 0, 40));
                    RigidBody ball = scene.Sphere(new Vector3(0, 1, 0), 1);
                    ball.Velocity = new Vector3(8, 0, 0);

                    scene.Run(2);
                    Assert.True(ball.Velocity.X < -1, "rolling back, at " + ball.Velocity);
                    // Touching the wall leaves the centre at x = 9, one radius short of it, and
                    // the extra 0.1 allows a little penetration.
                    Assert.InRange(ball.Position.X, -20, 9.1f);
                    Assert.InRange(ball.Position.Y, 0.9f, 1.1f);
                }
            });
        }

        [Fact]
        public void ABoxDroppedOnAMeshFloorRestsOnIt()
        {
            GameThread.Run(() =>
            {
                using (PhysicsScene scene = new PhysicsScene())
                {
                    scene.Mesh(Floor);
                    // Extents are half sizes, so the box's centre rests one unit above the floor.
                    RigidBody box = scene.Body(new Vector3(0, 3, 0), new CollisionBox { Extents = new Vector3(2, 1, 2) });

                    scene.Run(3);
                    Assert.InRange(box.Position.Y, 0.9f, 1.1f);
                    // Two more seconds check that the box stays at that height and has stopped,
                    // rather than sinking or drifting.
                    scene.Run(2);
                    Assert.InRange(box.Position.Y, 0.9f, 1.1f);
                    Assert.True(box.Velocity.Length() < 0.1f);
                }
            });
        }

        [Fact]
        public void ASphereOnASlopeRollsDownhill()
        {
            GameThread.Run(() =>
            {
                using (PhysicsScene scene = new PhysicsScene())
                {
                    // Falls toward +X: 10 down over 40 across.
                    scene.Mesh(new Vector3(-20, 5, -20), new Vector3(40, -10, 0), new Vector3(0, 0, 40));
                    // The slope crosses y = 0 at x = 0, and its face normal is along (400, 1600,
                    // 0), the cross of its edges, so the ball starts about one unit above it.
                    RigidBody ball = scene.Sphere(new Vector3(0, 2.1f, 0), 1);

                    scene.Run(1.5);
                    Assert.True(ball.Position.X > 1.2f, "moved to " + ball.Position);
                    Assert.True(ball.Position.Y < 1.5f);
                    // Rolling toward +X on an upward-facing surface turns the ball about -Z, so
                    // Rotation.Z goes negative.
                    Assert.True(ball.Rotation.Z < -0.5f, "rolling, turning at " + ball.Rotation);
                }
            });
        }
    }
}
