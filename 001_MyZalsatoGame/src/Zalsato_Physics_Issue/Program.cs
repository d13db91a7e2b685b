/*
 * Standalone XNA scene that spawns spheres on a ring of radius 300 around the origin every half
 * second. Each update sets their acceleration to a blend of orbit and inward pull, and removes
 * them once they come within 25 units of the origin. A keyboard-driven player sphere can push
 * them. IssueMode picks the collision system in the constructor and the order in which
 * SpawnSpheres adds each body relative to its shape and mass setup. Update first replays queued
 * fast-forward time as extra steps with the same GameTime, then runs one normal step. Draw renders
 * every body as a flat hexagon scaled by its sphere radius, seen from above.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Zalsato.Xna.Framework;
using Zalsato.Xna.Framework.Physics;
using Zalsato.Xna.Framework.Physics.CollisionSystems;

namespace Zalsato_Physics_Issue {

    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game {
        PhysicsComponent physics;
        RigidBody player;

        VertexDeclaration vertexDeclaration;
        BasicEffect basicEffect;

        VertexBuffer vertexBuffer;
        /// <summary>
        /// Six unit points at 60° steps around the vertical axis. The twelve-vertex array below
        /// fans them from vertex0 into four triangles forming a hexagon.
        /// </summary>
        static Vector3 vertex0 = Vector3.Forward;
        static Vector3 vertex1 = Vector3.Transform(Vector3.Forward, Quaternion.CreateFromYawPitchRoll(MathHelper.ToRadians(60), 0, 0));
        static Vector3 vertex2 = Vector3.Transform(Vector3.Forward, Quaternion.CreateFromYawPitchRoll(MathHelper.ToRadians(120), 0, 0));
        static Vector3 vertex3 = Vector3.Transform(Vector3.Forward, Quaternion.CreateFromYawPitchRoll(MathHelper.ToRadians(180), 0, 0));
        static Vector3 vertex4 = Vector3.Transform(Vector3.Forward, Quaternion.CreateFromYawPitchRoll(MathHelper.ToRadians(240), 0, 0));
        static Vector3 vertex5 = Vector3.Transform(Vector3.Forward, Quaternion.CreateFromYawPitchRoll(MathHelper.ToRadians(300), 0, 0));
        VertexPositionColor[] vertices =
            new VertexPositionColor[] {
                new VertexPositionColor(vertex0, Color.White),
                new VertexPositionColor(vertex2, Color.White),
                new VertexPositionColor(vertex1, Color.White),
                new VertexPositionColor(vertex0, Color.White),
                new VertexPositionColor(vertex3, Color.White),
                new VertexPositionColor(vertex2, Color.White),
                new VertexPositionColor(vertex0, Color.White),
                new VertexPositionColor(vertex4, Color.White),
                new VertexPositionColor(vertex3, Color.White),
                new VertexPositionColor(vertex0, Color.White),
                new VertexPositionColor(vertex5, Color.White),
                new VertexPositionColor(vertex4, Color.White)
            };

        /// <summary>
        /// Working_neat adds a spawned body after its shape and mass are set. Working adds it
        /// before, then removes and re-adds it. Both Nonworking modes add it before and leave it.
        /// Nonworking_QuadTree also switches to the quadtree collision system.
        /// </summary>
        private enum IssueMode {
            Working,
            Working_neat,
            Nonworking_QuadTree,
            Nonworking_SweepAndPrune
        }
        private IssueMode issueMode = IssueMode.Working;

        static Random randomizer = new Random();
        float maxOrbitVelocity = 13;
        float maxOrbitForce = 1.3f;

        float maxPullVelocity = 2500;
        float minPullVelocity = 100;

        const float maxOrbitVelocityDistance = 150;
        const float minPullVelocityDistance = 75;
        const float destroyDistance = 25;

        const float timeBetweenSpheres = 0.5f;

        /// <summary>
        /// Seconds of simulation still to replay as extra steps. It starts at 30, and each new
        /// press of the plus key adds 10.
        /// </summary>
        float fastForwardTime = 30;
        float timeSinceLastSphere = 0;

        /// <summary>
        /// Constructor.
        /// </summary>
        public Game1() {
            GraphicsDeviceManager graphics = new GraphicsDeviceManager(this);

            if (issueMode == IssueMode.Nonworking_QuadTree) {
                // The quadtree spans a cube from -500 to 500 on each axis, which contains the
                // spawn ring at radius 300.
                physics = new PhysicsComponent(this, new QuadtreeCollisionSystem(new BoundingBox(Vector3.One * -500, Vector3.One * 500), 5));
            } else {
                physics = new PhysicsComponent(this, new SweepAndPruneCollisionSystem());
            }
            physics.AsyncEnabled = false;
            physics.Enabled = true;
        }
        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize() {
            base.Initialize();
            physics.Initialize();
        }

        bool plusWasDown = false;
        protected override void LoadContent() {
            vertexDeclaration = new VertexDeclaration(GraphicsDevice, VertexPositionColor.VertexElements);
            basicEffect = new BasicEffect(GraphicsDevice, null);
            basicEffect.LightingEnabled = false;

            // Sized for exactly twelve vertices, matching the vertices array.
            vertexBuffer = new VertexBuffer(this.GraphicsDevice, VertexPositionColor.SizeInBytes * 12, BufferUsage.None);
            vertexBuffer.SetData<VertexPositionColor>(vertices);

            player = new RigidBody();
            player.Acceleration = Vector3.Zero;
            // High linear and angular damping make the player sphere stop soon after the keys are
            // released.
            player.LinearMotionThreshold = 0.0f;
            player.AngularDamping = 8.0f;
            player.LinearDamping = 20.0f;
            CollisionSphere collisionSphere = new CollisionSphere();
            collisionSphere.Radius = 5;
            player.CollisionGroup.CollisionShapes.Add(collisionSphere);
            player.CalculateMassProperties(1.0f);
            physics.RigidBodies.Add(player);
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime) {
            // The ElapsedGameTime > 0 check keeps the loop from running forever on a zero-length
            // frame. For example, 30 seconds of 1/60 s frames gives about 1800 extra steps in the
            // first Update.
            while (fastForwardTime > 0 && gameTime.ElapsedGameTime.TotalSeconds > 0) {
                fastForwardTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                Update(gameTime, true);
            }
            Update(gameTime, false);
        }

        private void Update(GameTime gameTime, bool isFastForward) {
            List<RigidBody> spheresToRemove = new List<RigidBody>();
            Vector3 appliedForce;
            KeyboardState keyboardState = Keyboard.GetState();
            if (keyboardState.IsKeyDown(Keys.Escape))
                this.Exit();

            if (keyboardState.IsKeyDown(Keys.Add)) {
                // Time is added only on the press edge, and only outside replayed steps, so
                // holding the key adds 10 seconds once.
                if (!plusWasDown && !isFastForward) {
                    fastForwardTime += 10;
                }
                plusWasDown = true;
            }
            else
                plusWasDown = false;

            SpawnSpheres(gameTime);

            foreach (RigidBody rigidBody in physics.RigidBodies) {
                if (rigidBody == player) {
                    appliedForce = Vector3.Zero;
                    if (keyboardState.IsKeyDown(Keys.W))
                        appliedForce += Vector3.Forward;
                    if (keyboardState.IsKeyDown(Keys.A))
                        appliedForce += Vector3.Left;
                    if (keyboardState.IsKeyDown(Keys.S))
                        appliedForce += Vector3.Backward;
                    if (keyboardState.IsKeyDown(Keys.D))
                        appliedForce += Vector3.Right;
                    if (appliedForce.Length() > 0) {
                        // Normalizing keeps diagonal input as strong as a single direction before
                        // the impulse of 20000 is applied.
                        appliedForce = Vector3.Normalize(appliedForce);
                        player.ApplyForceImpulse(appliedForce * 20000);
                    }
                }
                else {
                    // Bodies within 25 units are queued and removed after the loop instead of
                    // during enumeration. This also means GetForce never normalizes a zero
                    // position.
                    if (rigidBody.Position.Length() > destroyDistance)
                        rigidBody.Acceleration = GetForce(rigidBody);
                    else
                        spheresToRemove.Add(rigidBody);
                }
            }
            foreach (RigidBody rigidBody in spheresToRemove)
                physics.RigidBodies.Remove(rigidBody);

            physics.Update(gameTime);

            base.Update(gameTime);
        }

        /// <summary>
        /// Returns a value that the caller stores as acceleration, built from three terms. The
        /// first damps velocity near the centre. The second is a fixed 1.3 tangential push while
        /// orbit speed is below a target that rises from 0 at distance 25 to 13 at 150. The third
        /// is an inward pull toward a target speed that falls from 2500 at distance 25 to the
        /// minimum of 100 from distance 75 outward. For example, at distance 50 the pull
        /// interpolation is 0.5, so the target pull speed is 1250.
        /// </summary>
        private Vector3 GetForce(RigidBody rigidBody) {
            float distance = rigidBody.Position.Length();
            float interpolate = MathHelper.Clamp(GetScalar(destroyDistance, maxOrbitVelocityDistance, distance), 0, 1);
            float orbitVelocity = interpolate * maxOrbitVelocity;
            interpolate = MathHelper.Clamp(GetScalar(destroyDistance, minPullVelocityDistance, distance), 0, 1);
            float pullVelocity = MathHelper.Clamp((1.0f - interpolate) * maxPullVelocity, minPullVelocity, maxPullVelocity);

            // Crossing the unit radial direction with up gives a horizontal tangent, which is the
            // orbit direction.
            Vector3 orbitAxis = Vector3.Cross(Vector3.Normalize(rigidBody.Position), Vector3.Up);
            float orbitVelocityForAxis = Vector3.Dot(orbitAxis, rigidBody.Velocity);
            Vector3 pullForce = Vector3.Normalize(-rigidBody.Position);
            float pullVelocityForAxis = Vector3.Dot(pullForce, rigidBody.Velocity);

            Vector3 output = Vector3.Zero;
            output += -rigidBody.Velocity * (1 - interpolate) * 0.05f;
            if (orbitVelocityForAxis < orbitVelocity) {
                output += orbitAxis * maxOrbitForce;
            }

            if (pullVelocityForAxis < pullVelocity)
                output += pullForce * (pullVelocity - pullVelocityForAxis) * 0.05f * (1 - interpolate + 0.2f);

            return output * 5;
        }

        /// <summary>
        /// Linear map that turns min into 0 and max into 1, without clamping. For example,
        /// GetScalar(25, 75, 50) is 0.5. Callers clamp the result to 0..1.
        /// </summary>
        public static float GetScalar(float min, float max, float interpolate) {
            max -= min;
            interpolate -= min;
            return interpolate / max;
        }

        protected override void Draw(GameTime gameTime) {
            GraphicsDevice.Clear(Color.Black);
            GraphicsDevice.VertexDeclaration = vertexDeclaration;
            GraphicsDevice.Vertices[0].SetSource(vertexBuffer, 0, VertexPositionColor.SizeInBytes);
            foreach (RigidBody rigidBody in physics.RigidBodies) {
                // Uses the radius of each body's first collision shape as a CollisionSphere. Every
                // body created in this class has exactly one sphere.
                basicEffect.World = Matrix.CreateScale(((CollisionSphere)rigidBody.CollisionGroup.CollisionShapes[0]).Radius) * rigidBody.Orientation * Matrix.CreateTranslation(rigidBody.Position);

                Quaternion quaternion = new Quaternion(-0.707106769f, 0, 0, 0.707106769f);
                // The quaternion is a -90° turn about X, which maps Forward to Down and Up to
                // Forward. The camera sits at height 500 looking straight down, with world -Z
                // pointing up on screen.
                basicEffect.View = Matrix.CreateLookAt(Vector3.Up * 500, Vector3.Transform(Vector3.Forward, quaternion) + Vector3.Up * -500, Vector3.Transform(Vector3.Up, quaternion));
                basicEffect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), (float)GraphicsDevice.Viewport.Width / (float)GraphicsDevice.Viewport.Height, 1.0f, 10000.0f);
                basicEffect.Begin();
                foreach (EffectPass effectPass in basicEffect.CurrentTechnique.Passes) {
                    effectPass.Begin();
                    GraphicsDevice.DrawPrimitives(PrimitiveType.TriangleList, 0, 4);
                    effectPass.End();
                }
                basicEffect.End();
            }

            base.Draw(gameTime);
        }

        private void SpawnSpheres(GameTime gameTime) {
            timeSinceLastSphere += (float)gameTime.ElapsedGameTime.TotalSeconds;
            // The accumulator loop spawns several spheres after a long frame. Each spawn keeps any
            // leftover time below 0.5 s.
            while (timeSinceLastSphere >= timeBetweenSpheres) {
                timeSinceLastSphere -= timeBetweenSpheres;
                //Cap the number of rigid bodies so things don't get absurd
                if (physics.RigidBodies.Count < 300) {
                    // A random yaw places the sphere on the horizontal ring of radius 300.
                    Vector3 translation = Vector3.Transform(Vector3.Forward * 300, Matrix.CreateFromYawPitchRoll(MathHelper.TwoPi * (float)randomizer.NextDouble(), 0, 0));
                    RigidBody rigidBody = new RigidBody();
                    rigidBody.Acceleration = Vector3.Zero;
                    rigidBody.LinearDamping = 0.35f;
                    rigidBody.UpdateTransform(ref translation);
                    if (issueMode != IssueMode.Working_neat)
                        physics.RigidBodies.Add(rigidBody);
                    CollisionSphere collisionSphere = new CollisionSphere();
                    // (1 + 0.3r)^8, with r in [0, 1), gives radii from 1 up to about 8.16 (1.3^8).
                    // Most spheres come out small.
                    collisionSphere.Radius = (float)Math.Pow((float)(randomizer.NextDouble() * 0.3f) + 1f, 8.0);
                    rigidBody.CollisionGroup.CollisionShapes.Add(collisionSphere);
                    rigidBody.CalculateMassProperties(1.0f);
                    if (issueMode == IssueMode.Working_neat)
                        physics.RigidBodies.Add(rigidBody);
                    if (issueMode == IssueMode.Working) {
                        //Clear and reAdd to clear internal stuff and refresh the properties
                        physics.RigidBodies.Remove(rigidBody);
                        physics.RigidBodies.Add(rigidBody);

                    }

                }
            }
        }
    }
}
