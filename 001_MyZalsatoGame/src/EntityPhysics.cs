/*
 * Wraps a loaded model and texture together with a physics rigid body built from a list of
 * collision shapes. The constructor checks its arguments and copies the start density, velocity
 * and rotation from the properties object. It then loads content, tags each shape with the entity,
 * builds and registers the rigid body, and adds itself to the game's physics entity list.
 * Movement, force, torque and reset calls go to the rigid body when one exists, and otherwise fall
 * back to the collision shapes or collision group. Subclasses decide what a collision does and may
 * replace how the body is built.
 */
using System;
using System.Collections.Generic;
using Zalsato.Xna.Framework;
using Zalsato.Xna.Framework.Physics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MyZalsatoGame
{
    public abstract class EntityPhysics
    {
        /// <summary>
        /// Scale applied to force impulses and to random torque; the one-argument ApplyForce passes
        /// 1 unit, and 1 × 5 gives the stated default of 5.
        /// </summary>
        private const float FORCE_FACTOR = 5.0f;

        #region Fields
        private Game1 game;
        private bool alive;
        private Vector3 drawScale;
        private Model model;
        private Texture2D texture;
        /// <summary>
        /// Start position, density, velocity and rotation: density is used once in initRigidBody to
        /// get the mass, and the others are what Reset returns the body to.
        /// </summary>
        private Vector3 startPosition;
        private float startDensity;
        private Vector3 startVelocity;
        private Vector3 startRotation;
        private CollisionGroup collisionGroup;
        private List<CollisionShape> collisionShapes;
        private RigidBody rigidBody;
        #endregion


        /// <summary>
        /// The start values are read from this object once in the constructor, so later changes to
        /// its Density, Velocity or Rotation do not change what initRigidBody or Reset use.
        /// </summary>
        private RigidBodyProperties rigidBodyProperties;
        /// <summary>
        /// Convenience form with an empty shape list and default properties, so the rigid body gets
        /// no collision shapes.
        /// </summary>
        public EntityPhysics(Game1 z_game, string z_modelName, string z_textureName, Vector3 z_startPosition, Vector3 z_drawScale)
            : this(z_game, z_modelName, z_textureName, z_startPosition, z_drawScale, new List<CollisionShape>(), new RigidBodyProperties()){ }
        /// <summary>
        /// The steps run in a fixed order: content is loaded first, shapes are tagged before they
        /// join the body, and the body is built before the entity is added to
        /// Game.EntityPhysicsList.
        /// </summary>
        public EntityPhysics(Game1 z_game, string z_modelName, string z_textureName, Vector3 z_startPosition, Vector3 z_drawScale, List<CollisionShape> z_collisionShapes, RigidBodyProperties z_rigidBodyProperties)
        {
            if (z_game == null)
                throw new ArgumentNullException("z_game");
            if (z_modelName == null)
                throw new ArgumentNullException("z_modelName");
            if (z_textureName == null)
                throw new ArgumentNullException("z_textureName");
            if (z_collisionShapes == null)
                throw new ArgumentNullException("z_collisionShapes");
            if (z_rigidBodyProperties == null)
                throw new ArgumentNullException("z_rigidBodyProperties");

            alive = true;

            game = z_game;
            startPosition = z_startPosition;
            drawScale = z_drawScale;
            collisionShapes = z_collisionShapes;
            rigidBodyProperties = z_rigidBodyProperties;
            this.startDensity = z_rigidBodyProperties.Density;
            this.startVelocity = z_rigidBodyProperties.Velocity;
            this.startRotation = z_rigidBodyProperties.Rotation;


            LoadContent(z_modelName, z_textureName);
            initCollisionShapes();
            // createPhysicsComponent is virtual and called from this constructor, so a subclass
            // override runs before the subclass constructor body has set its own fields.
            createPhysicsComponent();

            // Registration comes last, so an entity whose loading or body creation throws is never
            // added to the list.
            game.EntityPhysicsList.Add(this);
        }

        #region MethodsGetSet
        private void LoadContent(string z_modelName, string z_textureName)
        {
            Model = Game.Content.Load<Model>(z_modelName);
            Texture = Game.Content.Load<Texture2D>(z_textureName);
        }
        /// <summary>
        /// Each shape's Tag points back to this entity, so code that holds only a shape can reach
        /// its owner.
        /// </summary>
        private void initCollisionShapes()
        {
            foreach (CollisionShape collisionShape in collisionShapes)
            {
                collisionShape.Tag = this;
            }
        }

        /// <summary>
        /// Each subclass implements this; it receives its own shape, the other shape, the contact
        /// normal by ref, all contact points and the point passed as the maximum.
        /// </summary>
        public abstract bool OnCollision(CollisionShape z_myShape, CollisionShape z_otherShape, ref Vector3 z_normal, IList<CollisionPoint> z_points, CollisionPoint z_maxCollisionPoint);

        public Game1 Game
        {
            get { return game; }
        }
        public bool Alive
        {
            get { return alive; }
            // The flag is stored whether or not a body exists; with a body, true activates it and
            // false deactivates it.
            set
            {
                if (rigidBody != null)
                {
                    if (value)
                        rigidBody.Activate();
                    else
                        rigidBody.Deactivate();
                }

                alive = value;
            }
        }
        public Vector3 DrawScale
        {
            get { return drawScale; }
            set { drawScale = value; }
        }
        public Model Model
        {
            get { return model; }
            set { model = value; }
        }
        public Texture2D Texture
        {
            get { return texture; }
            set { texture = value; }
        }
        public Vector3 StartPosition
        {
            get { return startPosition; }
            set { startPosition = value; }
        }
        public float StartDensity
        {
            get { return startDensity; }
            set { startDensity = value; }
        }
        public Vector3 StartVelocity
        {
            get { return startVelocity; }
            set { startVelocity = value; }
        }
        public Vector3 StartRotation
        {
            get { return startRotation; }
            set { startRotation = value; }
        }
        public CollisionGroup CollisionGroup
        {
            get { return collisionGroup; }
            set { collisionGroup = value; }
        }
        public List<CollisionShape> CollisionShapes
        {
            get { return collisionShapes; }
            set { collisionShapes = value; }
        }
        public RigidBody RigidBody
        {
            get { return rigidBody; }
            set { rigidBody = value; }
        }

        public RigidBodyProperties RigidBodyProperties
        {
            get { return rigidBodyProperties; }
            set { rigidBodyProperties = value; }
        }
        #endregion


        #region Prop
        /// <summary>
        /// Reads the body's position when there is one; otherwise it reads the first collision
        /// shape's position, which throws when the shape list is empty.
        /// </summary>
        public Vector3 Position
        {
            get
            {
                if (rigidBody != null)
                    return rigidBody.Position;
                else
                    return collisionShapes[0].Position;
            }
        }
        /// <summary>
        /// Without a body a mass of 1 is reported.
        /// </summary>
        public float Mass
        {
            get
            {
                if (rigidBody != null)
                    return rigidBody.Mass;
                else
                    return 1.0f;
            }
        }
        /// <summary>
        /// Without a body the getter returns the start velocity and the setter does nothing;
        /// Acceleration and Rotation below follow the same pattern, falling back to zero and to the
        /// start rotation.
        /// </summary>
        public Vector3 Velocity
        {
            get
            {
                if (rigidBody != null)
                    return rigidBody.Velocity;
                else
                    return startVelocity;
            }
            set
            {
                if (rigidBody != null)
                    rigidBody.Velocity = value;
            }
        }
        public Vector3 Acceleration
        {
            get
            {
                if (rigidBody != null)
                    return rigidBody.Acceleration;
                else
                    return Vector3.Zero;
            }
            set
            {
                if (rigidBody != null)
                    rigidBody.Acceleration = value;
            }
        }
        public Vector3 Rotation
        {
            get
            {
                if (rigidBody != null)
                    return rigidBody.Rotation;
                else
                    return startRotation;
            }
            set
            {
                if (rigidBody != null)
                    rigidBody.Rotation = value;
            }
        }
        #endregion

        #region Methods/Forces
        //Default 5.0f units
        public void ApplyForce(Vector3 z_direction)
        {
            ApplyForce(1.0f, z_direction);
        }
        /// <summary>
        /// The direction is normalized, so only its heading matters: 2 units on a body of mass 3
        /// gives an impulse of length 2 × 3 × 5 = 30. Without a body, the raw, unscaled direction
        /// vector is used as a position offset through Move.
        /// </summary>
        public void ApplyForce(float z_units, Vector3 z_direction)
        {
            if (rigidBody != null)
            {
                Vector3 normalizedDir = z_direction;
                normalizedDir.SafeNormalize();

                //Multiply by rigid body mass to keep the force independent of mass.
                Vector3 force = (z_units * normalizedDir) * rigidBody.Mass * FORCE_FACTOR;

                rigidBody.ApplyForceImpulse(force);
            }
            else
            {
                this.Move(z_direction);
            }
        }

        //Default 5.0f units
        public void ApplyRandomTorque()
        {
            Vector3 torque = RANDOM.NextVector3(-0.5f, 0.5f);
            torque.SafeNormalize();
            torque *= FORCE_FACTOR;
            this.ApplyTorque(torque);
        }

        /// <summary>
        /// With a body, only the torque's direction is used, because it is normalized before the
        /// impulse. Without one, the components are read as angles, with Y as yaw, X as pitch and Z
        /// as roll, and applied to the collision group's transform.
        /// </summary>
        public void ApplyTorque(Vector3 z_torque)
        {
            if (rigidBody != null)
            {
                Vector3 normalizedTorque = z_torque;
                normalizedTorque.SafeNormalize();

                rigidBody.ApplyTorqueImpulse(normalizedTorque);
            }
            else
            {
                Matrix transform =
                Matrix.CreateFromYawPitchRoll
                    (z_torque.Y, z_torque.X,  z_torque.Z);

                CollisionGroup.UpdateTransform(ref transform);
            }

        }

        /// <summary>
        /// Relative move: the offset is added to the current position of the body, or of the
        /// collision group when there is no body. Teleport below sets an absolute position in the
        /// same two ways.
        /// </summary>
        public void Move(Vector3 z_adjVector)
        {
            if (rigidBody != null)
            {
                Vector3 position = rigidBody.Position + z_adjVector;
                rigidBody.UpdateTransform(ref position);
            }
            else
            {
                Vector3 position = CollisionGroup.Position + z_adjVector;

                CollisionGroup.UpdateTransform(ref position);
            }
        }

        public void Teleport(Vector3 z_newPosition)
        {
            if (rigidBody != null)
            {
                rigidBody.UpdateTransform(ref z_newPosition);
            }
            else
            {
                CollisionGroup.UpdateTransform(ref z_newPosition);
            }
        }
        
        //The velocity of the RigidBody is set to the initial value stored in the entity so it doesn't change from when it was created.
        public virtual void Reset()
        {
            if (rigidBody != null)
            {
                rigidBody.ClearForces();
                rigidBody.Velocity = startVelocity;
                rigidBody.Rotation = startRotation;
                //Set RigidBody transform back to default with position swapped back for original position
                rigidBody.UpdateTransform(ref startPosition);
            }
        }

        /// <summary>
        /// Builds the body from the entity's shapes, registers it with the game's physics, and only
        /// then initializes it. An override that skips initRigidBody leaves the body without the
        /// start velocity, mass, damping and transform.
        /// </summary>
        protected virtual void createPhysicsComponent()
        {
            RigidBody = new RigidBody();

            foreach (CollisionShape collisionShape in CollisionShapes)
            {
                RigidBody.CollisionGroup.CollisionShapes.Add(collisionShape);
            }

            Game.Physics.RigidBodies.Add(RigidBody);

            initRigidBody();
        }

        /// <summary>
        /// Mass comes from CalculateMassProperties with StartDensity, called after
        /// createPhysicsComponent has added the shapes. The start rotation becomes the orientation
        /// with Y as yaw, X as pitch and Z as roll, the same order ApplyTorque uses without a body.
        /// </summary>
        protected virtual void initRigidBody()
        {
            RigidBody.Velocity = StartVelocity;
            RigidBody.Rotation = StartRotation;
            RigidBody.Tag = this;

            RigidBody.CalculateMassProperties(StartDensity);
            RigidBody.LinearDamping = this.RigidBodyProperties.LinearDamping;
            RigidBody.AngularDamping = this.RigidBodyProperties.AngularDamping;

            Vector3 translation = StartPosition;
            Matrix orientation =
                Matrix.CreateFromYawPitchRoll
                    (startRotation.Y, startRotation.X, startRotation.Z);

            RigidBody.UpdateTransform(ref translation, ref orientation);
        }
        #endregion

        #region Methods
        public virtual void customUpdate(GameTime gameTime)
        { }

        /// <summary>
        /// Draws at RigidBody.Position, so it needs a rigid body even though Rotation has a
        /// fallback.
        /// </summary>
        public virtual void customDraw(Effect z_effect, EffectParameter z_world, EffectParameter z_texture)
        {
            Game.DrawModel(Model, Texture, z_effect, z_world, z_texture, RigidBody.Position, DrawScale, Rotation);
        }
        #endregion

        /// <summary>
        /// Shared by every entity, so all random torques come from one generator.
        /// </summary>
        protected static Random RANDOM = new Random();
    }
}
