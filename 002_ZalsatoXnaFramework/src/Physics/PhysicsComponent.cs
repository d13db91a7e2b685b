using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Zalsato.Xna.Framework.Viewpoint;
using Zalsato.Xna.Framework.Physics.CollisionSystems;

namespace Zalsato.Xna.Framework.Physics
{
    /// <summary>
    /// Represents an AsyncGameComponent that runs a physics simulation.
    /// </summary>
    public class PhysicsComponent : AsyncGameComponent, IPhysicsService
    {
        private CollisionSystem collisionSystem;
        private RigidBodyCollection rigidBodies;
        private ConstraintCollection constraints = new ConstraintCollection();
        private PhysicsListenerCollection listeners = new PhysicsListenerCollection();
        /// <summary>
        /// This list is cleared and refilled each sub-step instead of being reallocated. The
        /// initial capacity avoids growth for up to 256 active bodies.
        /// </summary>
        private List<RigidBody> activeRigidBodies = new List<RigidBody>(256);

        private float targetStepTime;
        /// <summary>
        /// float.MaxValue means a frame's simulated time is never clamped unless MaximumStepTime is
        /// set.
        /// </summary>
        private float maximumStepTime = float.MaxValue;

        private CollisionContext collisionContext;

        private IViewpointService viewpointService;
        private BasicEffect effect;
        private VertexDeclaration vertexDeclaration;
        private VertexPositionColor[] vertices = new VertexPositionColor[0];
        private int vertexCount;

        private int collisionIterationCount;
        private int contactIterationCount;
        private float speed;
        private bool drawAABBs;

        /// <summary>
        /// Initializes a new instance of the PhysicsComponent class.
        /// </summary>
        /// <param name="game">The Game instance this component will be attached to.</param>
        public PhysicsComponent(Game game) : this(game, new SweepAndPruneCollisionSystem(), null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the PhysicsComponent class.
        /// </summary>
        /// <param name="game">The Game instance this component will be attached to.</param>
        /// <param name="callback">The callback to be used in narrowphase collision detection.</param>
        public PhysicsComponent(Game game, ICollisionCallback callback) : this(game, new SweepAndPruneCollisionSystem(), callback)
        {
        }

        /// <summary>
        /// Initializes a new instance of the PhysicsComponent class.
        /// </summary>
        /// <param name="game">The Game instance this component will be attached to.</param>
        /// <param name="collisionSystem">The CollisionSystem instance this class should use for collision detection.</param>
        public PhysicsComponent(Game game, CollisionSystem collisionSystem) : this(game, collisionSystem, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the PhysicsComponent class.
        /// </summary>
        /// <param name="game">The Game instance this component will be attached to.</param>
        /// <param name="collisionSystem">The CollisionSystem instance this class should use for collision detection.</param>
        /// <param name="callback">The callback to be used in narrowphase collision detection.</param>
        public PhysicsComponent(Game game, CollisionSystem collisionSystem, ICollisionCallback callback) : base(game)
        {
            // The argument is checked before anything else is built, because the rigid body
            // collection relies on the collision system to register groups.
            if (collisionSystem == null)
                throw new ArgumentNullException("collisionSystem");

            this.collisionSystem = collisionSystem;
            this.rigidBodies = new RigidBodyCollection(this);
            this.collisionContext = new CollisionContext(callback);

            // A variable-step game has no meaningful TargetElapsedTime, so a sixtieth of a second
            // is used as the step size instead.
            this.targetStepTime = game.IsFixedTimeStep ? (float)game.TargetElapsedTime.TotalSeconds : 1.0f / 60.0f;
            this.CollisionIterationCount = 1;
            this.ContactIterationCount = 4;
            this.Speed = 1.0f;
        }

        /// <summary>
        /// Gets the collisions system used by this PhysicsComponent to perform collision detection.
        /// </summary>
        public CollisionSystem CollisionSystem
        {
            get { return this.collisionSystem; }
        }

        /// <summary>
        /// Gets the collection of physics objects registered with this PhysicsComponent.
        /// </summary>
        public RigidBodyCollection RigidBodies
        {
            get { return this.rigidBodies; }
        }

        /// <summary>
        /// Gets the collection of physics constraints registered with this PhysicsComponent.
        /// </summary>
        public ConstraintCollection Constraints
        {
            get { return this.constraints; }
        }

        /// <summary>
        /// Gets the collection of physics listeners registered with this PhysicsComponent.
        /// </summary>
        public PhysicsListenerCollection Listeners
        {
            get { return this.listeners; }
        }

        /// <summary>
        /// Gets or sets the number of iterations to resolve the simulation collisions.
        /// </summary>
        public int CollisionIterationCount
        {
            get { return this.collisionIterationCount; }
            set { this.collisionIterationCount = value; }
        }

        /// <summary>
        /// Gets or sets the number of iterations to resolve the simulation contacts.
        /// </summary>
        public int ContactIterationCount
        {
            get { return this.contactIterationCount; }
            set { this.contactIterationCount = value; }
        }

        /// <summary>
        /// Gets or sets the distance each point pair is allowed to penetrate.
        /// </summary>
        public float CollisionTolerance
        {
            // This delegates to the collision context, so the value is shared with narrowphase
            // detection.
            get { return this.collisionContext.Tolerance; }
            set { this.collisionContext.Tolerance = value; }
        }

        /// <summary>
        /// Gets or sets the target time between each simulation time step,
        /// while the actual step time might differ, this is the amount
        /// of time the simulation is supposed to advance each iteration.
        /// This field is initialized to the GameComponent's targetStepTime.
        /// </summary>
        public TimeSpan TargetStepTime
        {
            // The value is stored as float seconds, so it round-trips through TimeSpan with float
            // precision.
            get { return TimeSpan.FromSeconds(this.targetStepTime); }
            set { this.targetStepTime = (float)value.TotalSeconds; }
        }

        /// <summary>
        /// Gets or sets the maximum amount of time that can pass between each physics simulation.
        /// This limit can smooth out the simulation by preventing large time steps that might occur
        /// when the simulation is resumed after suspension.
        /// This field is initialized to float.MaxValue.
        /// </summary>
        public TimeSpan MaximumStepTime
        {
            get { return TimeSpan.FromSeconds(this.maximumStepTime); }
            set { this.maximumStepTime = (float)value.TotalSeconds; }
        }

        /// <summary>
        /// Gets or sets the scale of the time step each update,
        /// higher values increase the speed of the simulation,
        /// lower the speed, the default value of this field is 1.
        /// </summary>
        public float Speed
        {
            get { return this.speed; }
            set { this.speed = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to draw the AABB for rigidbodies every frame.
        /// This is useful for testing the potential collisions amongst dynamic sets and will cause more or less constant rebalancing.
        /// </summary>
        public bool DrawAABBs
        {
            get { return this.drawAABBs; }
            set { this.drawAABBs = value; }
        }

        CollisionSystem IPhysicsService.CollisionSystem
        {
            get { return this.collisionSystem; }
        }

        IList<RigidBody> IPhysicsService.RigidBodies
        {
            get { return this.rigidBodies; }
        }

        IList<Constraint> IPhysicsService.Constaints
        {
            get { return this.constraints; }
        }

        IList<IPhysicsListener> IPhysicsService.Listeners
        {
            get { return this.listeners; }
        }

        IList<IAsyncUpdateCallback> IPhysicsService.Callbacks
        {
            get { return base.Callbacks; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clearing is done under the same lock as the instance, so it does not interleave
                // with other code that locks on this component.
                lock (this)
                {
                    // The service is removed only if it is still registered as this instance, so a
                    // service registered by another component is left in place.
                    if (this.Game.GetService<IPhysicsService>(false) == this)
                        this.Game.RemoveService<IPhysicsService>();

                    // Constraints are cleared before rigid bodies, so by the time
                    // RigidBodies.Clear tries to remove each body's constraints, they are already
                    // gone from this collection.
                    this.Constraints.Clear();
                    this.Listeners.Clear();
                    this.RigidBodies.Clear();
                    this.activeRigidBodies.Clear();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Loads graphics content used by the physics component to draw debug info.
        /// </summary>
        protected override void LoadContent()
        {
            // The vertices carry their own color, so lighting is turned off and vertex color is
            // turned on.
            this.effect = new BasicEffect(this.GraphicsDevice);
            this.effect.AmbientLightColor = Vector3.One;
            this.effect.LightingEnabled = false;
            this.effect.VertexColorEnabled = true;
            base.LoadContent();
        }

        /// <summary>
        /// Releases graphics content used by the physics component.
        /// </summary>
        protected override void UnloadContent()
        {
            if (this.effect != null)
                this.effect.Dispose();
            if (this.vertexDeclaration != null)
                this.vertexDeclaration.Dispose();
            base.UnloadContent();
        }

        /// <summary>
        /// Saves this instance of the PhysicsComponent as the global
        /// IPhysicsService and locates an IViewpointService that
        /// can be used for debug drawing.
        /// </summary>
        public override void Initialize()
        {
            // Registering here makes this instance the IPhysicsService that Dispose later removes.
            this.Game.AddService<IPhysicsService>(this);

            // A missing viewpoint service leaves viewpointService null, which turns off all debug
            // drawing.
            this.viewpointService = this.Game.GetService<IViewpointService>(false);

            base.Initialize();
        }

        /// <summary>
        /// Allows the component to perform updates.
        /// </summary>
        /// <param name="gameTime">Timing values.</param>
        public override void Update(AsyncGameTime gameTime)
        {
            // Bodies and groups may be added from a loading thread; they wait for the step, and
            // the step for them, on the collision system.
            lock (this.collisionSystem)
            {
                // The MaximumStepTime clamp is applied after Speed scaling, so it limits simulated
                // time, not wall-clock time.
                float elapsed = (float)(gameTime.ElapsedGameTime.TotalSeconds * this.Speed);
                float time = elapsed;
                if (time > this.maximumStepTime)
                    time = this.maximumStepTime;
                // Speed scales both the frame time and the step size. The number of sub-steps per
                // frame therefore stays the same, and only the length of each step changes.
                float maxTime = this.targetStepTime * this.Speed;

                // Sub-steps of at most maxTime seconds each. For example, with 0.04 s elapsed, Speed 1
                // and a 1/60 s target, the steps are about 0.0167, 0.0167 and 0.0067. The final
                // partial step ends the loop because time drops below zero. A zero or negative scaled
                // elapsed time runs no step at all.
                while (time > 0)
                {
                    float dt = Math.Min(time, maxTime);

                    // Listeners are notified once per sub-step, not once per frame, and receive that
                    // sub-step's dt.
                    for (int i = 0; i < this.listeners.Count; i++)
                        this.listeners[i].PreStep(dt);

                    // This must run before detection, because the collision system only receives the
                    // bodies listed here.
                    this.StoreActiveRigidBodies();//keep track of active rigidbodies
                    this.DetectCollisions(dt);//perform collision detection middleware and receive current collisions
                    // This must follow detection, because it wakes bodies by reading the collisions
                    // that detection has just stored in their groups.
                    this.ActivateRigidBodies();//wake up inactive bodies with new collisions
                    // Velocities must be corrected before they are integrated. The second pass below
                    // then runs without restitution.
                    this.ResolveCollisions(dt, this.CollisionIterationCount);//resolve collisions to gain loaded velocity states
                    for (int i = 0; i < this.activeRigidBodies.Count; i++)
                        this.activeRigidBodies[i].IntegrateVelocity(dt);//integrate loaded velocities
                    this.collisionContext.RemoveRestitution();//remove restitution so only resting contacts are used
                    this.ResolveCollisions(dt, this.ContactIterationCount);//resolve collisions again to locate point of resting contact

                    for (int i = 0; i < this.activeRigidBodies.Count; i++)
                    {
                        RigidBody rigidBody = this.activeRigidBodies[i];
                        // Deactivation is decided before the position is integrated, using the
                        // velocities resolved in this step.
                        rigidBody.AttemptDeactivation(dt);//consider inactivity updates and deactivate the rigidbody if appropriate
                        rigidBody.IntegratePosition(dt);//integrate position now that resting velocities have been gained
                    }

                    for (int i = 0; i < this.listeners.Count; i++)
                        this.listeners[i].PostStep(dt);

                    // maxTime is subtracted rather than dt, so the last, shorter step always drives
                    // time to zero or below and ends the loop.
                    time -= maxTime;
                }

                // Forces are cleared once per frame, after all sub-steps, so a force applied before
                // Update acts on every sub-step of that frame. All registered bodies are cleared,
                // including disabled ones.
                for (int i = 0; i < this.rigidBodies.Count; i++)
                    this.rigidBodies[i].ClearForces();//clear forces from the previous frame so that sustained forces are not applied

                // When updates run asynchronously, the debug buffer is filled in EndUpdate instead,
                // which is the synchronized part of the update.
                if (!this.AsyncEnabled)//only perform debug logic if this component is not performing async updates
                    this.UpdateDebug();
            }
        }

        /// <summary>
        /// Performs update lifecycle elements that need to be synchronized.
        /// </summary>
        public override void EndUpdate()
        {
            base.EndUpdate();

            if (this.AsyncEnabled)//only perform debug logic if this component is performing async updates
                this.UpdateDebug();
        }

        /// <summary>
        /// Updates the debug visuals.
        /// </summary>
        private void UpdateDebug()
        {
            if (this.DrawAABBs && this.viewpointService != null)//only generate debug info if visuals are enabled and a viewpoint service can be located
            {
                int contactCount = 0;
                // The contact points are counted first so the vertex array can be sized before any
                // vertex is written.
                for (int i = 0; i < this.collisionContext.collisions.Count; i++)
                {
                    var collision = this.collisionContext.collisions[i];
                    for (int j = 0; j < collision.Points.Count; j++)
                        contactCount++;
                }

                // expand size of vertices array to match number of box lines
                if (this.vertices.Length < (this.collisionSystem.CollisionGroups.Count * 24 * 4) + (contactCount * 2))
                    Array.Resize<VertexPositionColor>(ref this.vertices, (this.collisionSystem.CollisionGroups.Count * 24 * 4) + (contactCount * 2));

                //for each body, store the lines of the AABB to visualize the ongoing physical operations
                int count = 0;
                
                for (int i = 0; i < this.collisionSystem.CollisionGroups.Count; i++)
                {
                    CollisionGroup group = this.collisionSystem.CollisionGroups[i];
                    // Green marks an awake body, red a disabled body, and white a group with no
                    // rigid body.
                    Color color = group.RigidBody != null ? (group.RigidBody.Flags & RigidBodyFlags.Disabled) == 0 ? Color.Green : Color.Red : Color.White;
                    for (int j = 0; j < group.CollisionShapes.Count; j++)
                    {
                        Vector3 min = group.CollisionShapes[j].AABB.Min;
                        Vector3 max = group.CollisionShapes[j].AABB.Max;

                        // Each shape adds 12 edges as 24 vertex pairs: four edges of the bottom
                        // face, four vertical edges, and four edges of the top face.
                        this.vertices[count++] = new VertexPositionColor(new Vector3(max.X, min.Y, max.Z), color);
                        this.vertices[count++] = new VertexPositionColor(new Vector3(max.X, min.Y, min.Z), color);
                        this.vertices[count++] = new VertexPositionColor(new Vector3(max.X, min.Y, max.Z), color);
                        this.vertices[count++] = new VertexPositionColor(new Vector3(min.X, min.Y, max.Z), color);
                        this.vertices[count++] = new VertexPositionColor(new Vector3(min.X, min.Y, max.Z), color);
                        this.vertices[count++] = new VertexPositionColor(new Vector3(min.X, min.Y, min.Z), color);
                        this.vertices[count++] = new VertexPositionColor(new Vector3(min.X, min.Y, min.Z), color);
                        this.vertices[count++] = new VertexPositionColor(new Vector3(max.X, min.Y, min.Z), color);
                        this.vertices[count++] = new VertexPositionColor(new Vector3(max.X, min.Y, max.Z), color);
                        this.vertices[count++] = new VertexPositionColor(new Vector3(max.X, max.Y, max.Z), color);
                        this.vertices[count++] = new VertexPositionColor(new Vector3(min.X, min.Y, max.Z), color);
                        this.vertices[count++] = new VertexPositionColor(new Vector3(min.X, max.Y, max.Z), color);
                        this.vertices[count++] = new VertexPositionColor(new Vector3(max.X, min.Y, min.Z), color);
                        this.vertices[count++] = new VertexPositionColor(new Vector3(max.X, max.Y, min.Z), color);
                        this.vertices[count++] = new VertexPositionColor(new Vector3(min.X, min.Y, min.Z), color);
                        this.vertices[count++] = new VertexPositionColor(new Vector3(min.X, max.Y, min.Z), color);
                        this.vertices[count++] = new VertexPositionColor(new Vector3(max.X, max.Y, max.Z), color);
                        this.vertices[count++] = new VertexPositionColor(new Vector3(max.X, max.Y, min.Z), color);
                        this.vertices[count++] = new VertexPositionColor(new Vector3(max.X, max.Y, max.Z), color);
                        this.vertices[count++] = new VertexPositionColor(new Vector3(min.X, max.Y, max.Z), color);
                        this.vertices[count++] = new VertexPositionColor(new Vector3(min.X, max.Y, max.Z), color);
                        this.vertices[count++] = new VertexPositionColor(new Vector3(min.X, max.Y, min.Z), color);
                        this.vertices[count++] = new VertexPositionColor(new Vector3(min.X, max.Y, min.Z), color);
                        this.vertices[count++] = new VertexPositionColor(new Vector3(max.X, max.Y, min.Z), color);

                    }
                }

                Color contactColor = Color.Purple;
                for (int i = 0; i < this.collisionContext.collisions.Count; i++)
                {
                    Collision collision = this.collisionContext.collisions[i];
                    for (int j = 0; j < collision.Points.Count; j++)
                    {
                        CollisionPoint cp = collision.Points[j];
                        // Each contact point is drawn as a line from the point along the collision
                        // normal.
                        this.vertices[count++] = new VertexPositionColor(cp.Position, contactColor);
                        this.vertices[count++] = new VertexPositionColor(cp.Position + collision.Normal, contactColor);
                    }
                }

                // This value is kept when DrawAABBs is turned off. Draw checks the same condition,
                // so stale vertices are never drawn.
                this.vertexCount = count;
            }
        }

        /// <summary>
        /// Allows the component to draw for debugging purposes.
        /// </summary>
        /// <remarks>
        /// This draw call assumes that the GraphicsDevice's
        /// render states will not be modified elsewhere,
        /// including culling and depth/stencil states.
        /// </remarks>
        /// <param name="gameTime">Timing values.</param>
        public override void Draw(GameTime gameTime)
        {
            // This must match the condition in UpdateDebug. Otherwise Draw could run with an empty
            // or outdated vertex buffer.
            if(this.DrawAABBs && this.viewpointService != null)//only draw aabb debug visuals if they are enabled and a viewpoint service can be located
            {
                if (this.vertexCount > 0)
                {
                    this.effect.View = this.viewpointService.ActiveCamera.View;
                    this.effect.Projection = this.viewpointService.ActiveCamera.Projection;

                    // only the first pass of the effect is needed
                    this.effect.CurrentTechnique.Passes[0].Apply();
                    // A LineList takes two vertices per primitive, so the primitive count is half
                    // the vertex count. For example, 966 vertices make 483 lines.
                    this.GraphicsDevice.DrawUserPrimitives<VertexPositionColor>(PrimitiveType.LineList, this.vertices, 0, this.vertexCount >> 1);
                }
            }
            base.Draw(gameTime);
        }

        /// <summary>
        /// Stores the RigidBody instances that are currently active.
        /// </summary>
        private void StoreActiveRigidBodies()
        {
            // really only need to iterate thru the collision list to get active bodies, but iterating registered bodies is
            // guaranteed to get all body assuming that I'm doing my job of adding/removing bodies from the group as needed
            this.activeRigidBodies.Clear();
            for (int i = 0; i < this.rigidBodies.Count; i++)
            {
                RigidBody rigidBody = this.rigidBodies[i];
                if ((rigidBody.Flags & RigidBodyFlags.Disabled) == 0)
                    this.activeRigidBodies.Add(rigidBody);
            }
        }

        /// <summary>
        /// Activates inactive RigidBody instances that are involved in collisions.
        /// Must be called between detecting collisions and resolving collisions.
        /// </summary>
        private void ActivateRigidBodies()
        {
            // really only need to iterate thru the collision list, but iterating registered bodies is
            // guaranteed to get all body assuming that I'm doing my job of adding/removing bodies from the group as needed
            for (int i = 0; i < this.rigidBodies.Count; i++)
            {
                RigidBody rigidBody = this.rigidBodies[i];
                if ((rigidBody.Flags & RigidBodyFlags.Disabled) == RigidBodyFlags.Disabled)
                {
                    // Only a sleeping body that appears in a collision this step is woken. It is
                    // appended to the active list, so it integrates in this same step even though
                    // it was not passed to detection.
                    if (rigidBody.CollisionGroup.Collisions.Count > 0)
                    {
                        rigidBody.Flags &= ~RigidBodyFlags.Disabled;
                        this.activeRigidBodies.Add(rigidBody);
                    }
                }
            }
        }

        /// <summary>
        /// Performs collision detection middleware on RigidBody instances 
        /// to detect the collisions that might occur during this frame.
        /// </summary>
        /// <param name="elapsed">The amount of time that has elapsed.</param>
        private void DetectCollisions(float elapsed)
        {
            // The context is reset before detection and committed only after the collision system
            // has reported all collisions for this step.
            this.collisionContext.Reset();
            for (int i = 0; i < this.rigidBodies.Count; i++)
                this.rigidBodies[i].CollisionGroup.Collisions.Clear();//clear collisions stored in collision groups so they do not get a memory leak from storing collisions indefinitely
            
            this.collisionSystem.DetectCollisions(this.activeRigidBodies, this.collisionContext);

            this.collisionContext.Commit();
        }

        /// <summary>
        /// Applies iterative collision response algorithms to resolve the current collisions.
        /// </summary>
        /// <param name="elapsed">The amount of time that has elapsed.</param>
        /// <param name="iterationCount">The number of iterations restorative forces are calculated for collisions.</param>
        private void ResolveCollisions(float elapsed, int iterationCount)
        {
            // Every collision and every enabled constraint is prepared once, before any iteration
            // solves them.
            for (int i = 0; i < this.collisionContext.collisions.Count; i++)
                this.collisionContext.collisions[i].PreStep(elapsed);

            for (int i = 0; i < this.constraints.Count; i++)
            {
                Constraint constraint = this.constraints[i];
                if ((constraint.Flags & ConstraintFlags.Disabled) == 0)
                    constraint.PreStep(elapsed);
            }

            // An iterationCount of zero or less skips solving entirely and leaves only the PreStep
            // calls above. Items already marked satisfied are skipped in every iteration.
            for (int k = 0; k < iterationCount; k++)
            {
                bool applied = false;
                for (int i = 0; i < this.collisionContext.collisions.Count; i++)
                {
                    Collision collision = this.collisionContext.collisions[i];
                    if (!collision.satisfied)
                        applied |= collision.Solve(elapsed);
                }

                for (int i = 0; i < this.constraints.Count; i++)
                {
                    Constraint constraint = this.constraints[i];
                    if (!constraint.satisfied && (constraint.Flags & ConstraintFlags.Disabled) == 0)
                        applied |= constraint.Solve(elapsed);
                }

                // break out of the loop if no collision adjustments were made
                if (!applied)
                    break;
            }
        }

        /// <summary>
        /// Represents a collection of RigidBody instances.
        /// </summary>
        public class RigidBodyCollection : Collection<RigidBody>
        {
            private PhysicsComponent component;
            /// <summary>
            /// Initializes a new instance of the RigidBodyCollection class.
            /// </summary>
            /// <param name="component">The PhysicsComponent that owns this collection.</param>
            internal RigidBodyCollection(PhysicsComponent component)
            {
                this.component = component;
            }

            protected override void ClearItems()
            {
                lock (this.component.CollisionSystem)
                {
                    // Collection<T>.Clear calls ClearItems, not RemoveItem, so the per-body group and
                    // constraint cleanup from RemoveItem has to be repeated here.
                    for (int i = 0; i < this.Count; i++)
                    {
                        RigidBody rigidBody = this.Items[i];
                        if (this.component.CollisionSystem != null)
                            this.component.CollisionSystem.CollisionGroups.Remove(rigidBody.CollisionGroup);
                        // loop constraints in reverse, because they remove themselves when removed
                        for (int j = rigidBody.Constraints.Count - 1; j >= 0; j--)
                            this.component.Constraints.Remove(rigidBody.Constraints[j]);
                    }
                    base.ClearItems();
                }
            }

            protected override void InsertItem(int index, RigidBody item)
            {
                lock (this.component.CollisionSystem)
                {
                    // Inserting a duplicate throws, so a body's collision group is never added to the
                    // collision system twice.
                    if (this.Contains(item))
                        throw new ArgumentException("item");
                    // Registering a body also registers its collision group, so the collision system
                    // sees exactly the bodies held in this collection.
                    if (this.component.CollisionSystem != null)
                        this.component.CollisionSystem.CollisionGroups.Add(item.CollisionGroup);
                    base.InsertItem(index, item);
                }
            }

            protected override void RemoveItem(int index)
            {
                lock (this.component.CollisionSystem)
                {
                    RigidBody rigidBody = this.Items[index];
                    if (this.component.CollisionSystem != null)
                        this.component.CollisionSystem.CollisionGroups.Remove(rigidBody.CollisionGroup);
                    // loop constraints in reverse, because they remove themselves when removed
                    for (int i = rigidBody.Constraints.Count - 1; i >= 0; i--)
                        this.component.Constraints.Remove(rigidBody.Constraints[i]);
                    base.RemoveItem(index);
                }
            }

            protected override void SetItem(int index, RigidBody item)
            {
                // Replacement by index is refused, because it would bypass the collision group and
                // constraint bookkeeping in InsertItem and RemoveItem.
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Represents a collection of Constraint instances.
        /// </summary>
        public class ConstraintCollection : Collection<Constraint>
        {
            /// <summary>
            /// Initializes a new instance of the ConstraintCollection class.
            /// </summary>
            internal ConstraintCollection()
            {
            }

            protected override void ClearItems()
            {
                // OnRemoved is called for each item here because the base Clear does not go
                // through RemoveItem.
                for (int i = 0; i < this.Count; i++)
                    this.Items[i].OnRemoved();
                base.ClearItems();
            }

            protected override void InsertItem(int index, Constraint item)
            {
                if (this.Contains(item))
                    throw new ArgumentException("item");
                // OnAdded runs only after the item is in the list, and only if the duplicate check
                // passed.
                base.InsertItem(index, item);
                item.OnAdded();
            }

            protected override void RemoveItem(int index)
            {
                Constraint item = this.Items[index];
                // OnRemoved runs while the item is still in the list, before the base removal.
                item.OnRemoved();
                base.RemoveItem(index);
            }

            protected override void SetItem(int index, Constraint item)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Represents a collection of IPhysicsListener instances.
        /// </summary>
        public class PhysicsListenerCollection : Collection<IPhysicsListener>
        {
            /// <summary>
            /// Initializes a new instance of the PhysicsListenerCollection class.
            /// </summary>
            internal PhysicsListenerCollection()
            {
            }

            protected override void InsertItem(int index, IPhysicsListener item)
            {
                if (this.Contains(item))
                    throw new ArgumentException("item");
                base.InsertItem(index, item);
            }

            protected override void RemoveItem(int index)
            {
                base.RemoveItem(index);
            }

            protected override void SetItem(int index, IPhysicsListener item)
            {
                // Replacement by index is refused, so items only enter through InsertItem and its
                // duplicate check.
                throw new NotSupportedException();
            }
        }
    }
}
