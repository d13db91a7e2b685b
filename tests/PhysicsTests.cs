/*
 * Checks rigid-body behaviour case by case: resting on a plane, bouncing off a box, skipping pairs
 * by callback or flags, sleeping and waking, a point-to-point constraint, mass from shapes, and
 * damping. Each scene test builds a PhysicsScene on the game thread and steps it in whole frames.
 * The mass test needs no game and works on its bodies directly.
 */
using System;
using Microsoft.Xna.Framework;
using Xunit;
using Zalsato.Xna.Framework.Physics;

namespace Tests
{
    public class PhysicsTests
    {
        [Fact]
        public void ASphereDroppedOnAPlaneComesToRestOnIt()
        {
            GameThread.Run(() =>
            {
                using (PhysicsScene scene = new PhysicsScene())
                {
                    // The sphere settles with its centre at y = -1, so this plane's surface lies
                    // at y = -2, with the radius of 1 above it.
                    scene.Static(Vector3.Zero, new CollisionPlane { Normal = Vector3.Up, Distance = 2 });
                    RigidBody ball = scene.Sphere(new Vector3(0, 5, 0), 1);

                    scene.Run(3);
                    Assert.InRange(ball.Position.Y, -1.05f, -0.95f);
                    // Two more seconds check that the ball stays at that height and has stopped,
                    // rather than sinking through.
                    scene.Run(2);
                    Assert.InRange(ball.Position.Y, -1.05f, -0.95f);
                    Assert.True(ball.Velocity.Length() < 0.05f);
                }
            });
        }

        [Fact]
        public void ASphereRollingIntoABoxBouncesByTheSmallerRestitution()
        {
            GameThread.Run(() =>
            {
                using (PhysicsScene scene = new PhysicsScene())
                {
                    CollisionShape box = scene.Static(new Vector3(10, 0, 0), new CollisionBox { Extents = new Vector3(2), Restitution = 0.5f });
                    RigidBody ball = scene.Sphere(Vector3.Zero, 1);
                    ball.CollisionGroup.CollisionShapes[0].Restitution = 0.8f;
                    // Zero acceleration removes the fall seen in other tests, so the ball slides
                    // straight along x at 10.
                    ball.Acceleration = Vector3.Zero;
                    ball.Velocity = new Vector3(10, 0, 0);

                    scene.Run(1.5);
                    Assert.Contains(box, scene.Touched);
                    Assert.Contains(ball.CollisionGroup.CollisionShapes[0], scene.Touched);
                    // The smaller restitution, 0.5, turns 10 into -5. The box's face is at x = 8,
                    // so the ball's centre stops at 7, one radius short.
                    Assert.InRange(ball.Velocity.X, -5.3f, -4.7f);
                    Assert.True(ball.Position.X < 7.1f);
                }
            });
        }

        [Fact]
        public void BoxesApartAcrossTwoSkewEdgesDoNotTouch()
        {
            GameThread.Run(() =>
            {
                using (PhysicsScene scene = new PhysicsScene())
                {
                    // The second box, turned 20 degrees about the diagonal of the first's top
                    // front edge, faces it with an edge 0.2 away along that diagonal: more than
                    // the tolerance of 0.1, though every face axis overlaps.
                    CollisionShape first = scene.Static(Vector3.Zero, new CollisionBox { Extents = Vector3.One });
                    Vector3 diagonal = Vector3.Normalize(new Vector3(0, 1, 1));
                    RigidBody second = scene.Body(Vector3.Zero, new CollisionBox { Extents = Vector3.One });
                    Vector3 position = new Vector3(0, 2, 2) + diagonal * 0.2f;
                    Matrix orientation = Matrix.CreateFromAxisAngle(diagonal, MathHelper.ToRadians(20));
                    second.UpdateTransform(ref position, ref orientation);
                    second.Acceleration = Vector3.Zero;

                    // This is one frame, since 1/60 of a second rounds to a single step.
                    scene.Run(1 / 60.0);
                    Assert.DoesNotContain(first, scene.Touched);
                }
            });
        }

        [Fact]
        public void ACallbackReturningFalseLetsTheSpherePassThrough()
        {
            GameThread.Run(() =>
            {
                using (PhysicsScene scene = new PhysicsScene())
                {
                    scene.Static(new Vector3(10, 0, 0), new CollisionBox { Extents = new Vector3(2) });
                    RigidBody ball = scene.Sphere(Vector3.Zero, 1);
                    ball.Acceleration = Vector3.Zero;
                    ball.Velocity = new Vector3(10, 0, 0);
                    scene.Allow = false;

                    // With no acceleration and the response refused, the ball keeps a speed of 10
                    // for 2 seconds and ends near x = 20, though the pair was still reported.
                    scene.Run(2);
                    Assert.NotEmpty(scene.Touched);
                    Assert.InRange(ball.Position.X, 19.5f, 20.5f);
                }
            });
        }

        [Fact]
        public void FlagsThatDoNotMeetKeepAPairApart()
        {
            GameThread.Run(() =>
            {
                using (PhysicsScene scene = new PhysicsScene())
                {
                    // The sphere's CollisionFlags of 3 take in the plane's category 2, but the
                    // plane's CollisionFlags of 2 leave out the sphere's category 1. The ball
                    // falls straight through under the default acceleration, so a match on one
                    // side alone is not enough.
                    scene.Static(Vector3.Zero, new CollisionPlane { CategoryFlags = 2, CollisionFlags = 2 });
                    RigidBody ball = scene.Sphere(new Vector3(0, 2, 0), 1);
                    CollisionShape sphere = ball.CollisionGroup.CollisionShapes[0];
                    sphere.CategoryFlags = 1;
                    sphere.CollisionFlags = 3;

                    scene.Run(2);
                    Assert.Empty(scene.Touched);
                    Assert.True(ball.Position.Y < -10);
                }
            });
        }

        [Fact]
        public void ASleepingBodyWakesWhenGivenAnImpulse()
        {
            GameThread.Run(() =>
            {
                using (PhysicsScene scene = new PhysicsScene())
                {
                    scene.Static(Vector3.Zero, new CollisionPlane());
                    RigidBody ball = scene.Sphere(new Vector3(0, 1, 0), 1);
                    // Flags is set to AutoDisable alone, and after two seconds at rest on the
                    // plane the Disabled bit is expected to be set.
                    ball.Flags = RigidBodyFlags.AutoDisable;
                    ball.LinearMotionThreshold = 0.5f;

                    scene.Run(2);
                    Assert.Equal(RigidBodyFlags.Disabled, ball.Flags & RigidBodyFlags.Disabled);
                    Vector3 resting = ball.Position;

                    // An impulse of 5 times the mass adds a speed of 5 along x and clears Disabled
                    // at once, before any step. In 0.2 seconds that speed would cover 1, and the
                    // test asks for more than 0.5.
                    ball.ApplyForceImpulse(new Vector3(5, 0, 0) * ball.Mass);
                    Assert.Equal(RigidBodyFlags.None, ball.Flags & RigidBodyFlags.Disabled);
                    scene.Run(0.2);
                    Assert.True(ball.Position.X > resting.X + 0.5f);
                }
            });
        }

        [Fact]
        public void APointToPointConstraintKeepsTwoBodiesWithinItsTolerance()
        {
            GameThread.Run(() =>
            {
                using (PhysicsScene scene = new PhysicsScene())
                {
                    RigidBody first = scene.Sphere(Vector3.Zero, 0.5f);
                    RigidBody second = scene.Sphere(new Vector3(2, 0, 0), 0.5f);
                    first.Acceleration = second.Acceleration = Vector3.Zero;
                    // A kick of 10 on the second sphere would alone carry it to x = 22 in two
                    // seconds. Instead it must drag the first sphere past x = 5 while their
                    // distance stays near the starting 2.
                    scene.Physics.Constraints.Add(new PointToPointConstraint { RigidBody0 = first, RigidBody1 = second, Tolerance = 2 });

                    second.ApplyForceImpulse(new Vector3(10, 0, 0) * second.Mass);
                    scene.Run(2);
                    Assert.InRange(Vector3.Distance(first.Position, second.Position), 1.9f, 2.2f);
                    Assert.True(first.Position.X > 5);
                }
            });
        }

        [Fact]
        public void MassAndInertiaComeFromTheShapes()
        {
            RigidBody ball = new RigidBody();
            ball.CollisionGroup.CollisionShapes.Add(new CollisionSphere { Radius = 1.5f });
            // Density 1 gives the volume as the mass: 4/3 π 1.5³ ≈ 14.14.
            ball.CalculateMassProperties(1);
            Assert.Equal(4 / 3.0 * Math.PI * 1.5 * 1.5 * 1.5, ball.Mass, 3);

            // An angular impulse turns the sphere by impulse / (2/5 m r^2).
            ball.ApplyTorqueImpulse(new Vector3(0, 9, 0));
            // With that mass the inertia is 0.4 × 14.14 × 2.25 ≈ 12.72, so Rotation.Y should be
            // about 0.71.
            Assert.Equal(9 / (0.4 * ball.Mass * 1.5 * 1.5), ball.Rotation.Y, 3);

            RigidBody cup = new RigidBody();
            cup.CollisionGroup.CollisionShapes.Add(new CollisionBox { Extents = new Vector3(10, 2.5f, 10) });
            cup.CalculateMassProperties(1);
            // Extents are half sizes, so the box is 20 by 5 by 20, which is 2000 at density 1.
            Assert.Equal(2000, cup.Mass, 3);

            RigidBody hollow = new RigidBody();
            hollow.CollisionGroup.CollisionShapes.Add(new CollisionPlane());
            hollow.CalculateMassProperties(1);
            // A plane bounds no volume, and an impulse on a body made only of a plane is expected
            // to leave it still.
            hollow.ApplyForceImpulse(Vector3.One);
            Assert.Equal(Vector3.Zero, hollow.Velocity);
        }

        [Fact]
        public void DampingSlowsABodyWithoutReversingIt()
        {
            GameThread.Run(() =>
            {
                using (PhysicsScene scene = new PhysicsScene())
                {
                    RigidBody slow = scene.Sphere(Vector3.Zero, 1);
                    // This sphere is placed 100 up so the two spheres, both moving along x, never
                    // meet.
                    RigidBody stiff = scene.Sphere(new Vector3(0, 100, 0), 1);
                    foreach (RigidBody body in new[] { slow, stiff })
                    {
                        body.Acceleration = Vector3.Zero;
                        body.Velocity = new Vector3(10, 0, 0);
                    }
                    slow.LinearDamping = 0.3f;
                    stiff.LinearDamping = 200;

                    scene.Run(1);
                    // The range holds 7.41, which is 10 times e^-0.3.
                    Assert.InRange(slow.Velocity.X, 7.3f, 7.5f);
                    // Even at a damping of 200, the speed must end between 0 and 0.01, never
                    // reversed, and the body must have moved less than 0.1.
                    Assert.InRange(stiff.Velocity.X, 0, 0.01f);
                    Assert.InRange(stiff.Position.X, 0, 0.1f);
                }
            });
        }
    }
}
