/*
 * Golf ball entity that keeps a delayed play state (READY, MOVING, STOPPED), sends itself back to
 * its last hit position when it leaves the hole's enclosure or touches ground or out-of-play
 * geometry, and finishes the hole when it reaches the cup. Callers and internal steps write only
 * desiredGolfBallState. customUpdate copies that into the real state through SetGolfBallState,
 * which adds a delay. OnCollision sets currTouchingWood during the physics step. The next
 * customUpdate compares it with the previous frame's value to play the bounce sound once per new
 * contact and to count bounces against a per-second limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Zalsato.Xna.Framework.Input;
using Zalsato.Xna.Framework.Graphics;
using Zalsato.Xna.Framework.Physics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace MyZalsatoGame
{
    /// <summary>
    /// Golf ball
    /// </summary>
    public class GolfBall : EntityPhysics
    {
        private const float EPSILON_BALL_DISTANCE = 0.01f;
        /// <summary>
        /// Number of SetGolfBallState calls that must pass before a new desired state takes effect.
        /// </summary>
        private const int REQUIRED_DURATION = 15;
        private const float EPSILON_VELOCITY = 0.0005f;
        /// <summary>
        /// 0.0025: the threshold for the running average of squared movement per frame, below which
        /// a moving ball is treated as settled.
        /// </summary>
        private const float EPSILON_DISTANCE_SQUARED = 2.5f * 0.001f;
        /// <summary>
        /// Length of the bounce-counting window in milliseconds. collisionsThisSec is reset each
        /// time the window runs out.
        /// </summary>
        private const int COLLISION_TIME = 1000;
        private const int MAX_COLLISIONS = 15;
        private CollisionSphere golfSphere;
        private Vector3 hitFromPosition;
        private GolfBallState golfBallState = GolfBallState.MOVING;
        private GolfBallState desiredGolfBallState = GolfBallState.READY;
        private int golfBallStateDuration = 0;

        private Player player;
        private Vector2 lastVel = Vector2.Zero;
        private int collisionTimer = COLLISION_TIME;
        public int collisionsThisSec = 0;
        private bool prevTouchingWood = false, currTouchingWood=false;

        /// <summary>
        /// Position at the previous MOVING update. Only GolfBallStateMoving and the constructor
        /// assign it, so it goes stale while the ball is READY or STOPPED.
        /// </summary>
        private Vector3 prevPosition;

        public float averageVel = 0;

        public Player Player
        {
            get { return player; }
            set { player = value; }
        }

        public GolfBallState DesiredGolfBallState
        {
            get { return desiredGolfBallState; }
            set { desiredGolfBallState = value; }
        }

        public GolfBallState getGolfBallState()
        {
            return golfBallState;
        }

        public CollisionSphere getGolfSphere()
        {
            return golfSphere;
        }
        public Vector3 getHitFromPosition()
        {
            return hitFromPosition;
        }
        public float GolfBallStateDuration()
        {
            return golfBallStateDuration;
        }
        public GolfBall(
            Game1 z_game,
            string z_modelName,
            string z_textureName,
            Vector3 z_startPosition,
            Vector3 z_drawScale,
            List<Zalsato.Xna.Framework.Physics.CollisionShape> z_collisionShapes,
         RigidBodyProperties z_rigidBodyProperties)
            : base(z_game, z_modelName, z_textureName, z_startPosition, z_drawScale, z_collisionShapes, z_rigidBodyProperties)
        {
            this.golfSphere = (CollisionSphere)z_collisionShapes[0];
            this.hitFromPosition = z_startPosition;
            prevPosition = z_startPosition;
            // Constant downward acceleration of 100 units acts as the ball's gravity.
            RigidBody.Acceleration = Vector3.Down*100;
        }

        private void SetGolfBallState(GolfBallState z_desiredState)
        {
            // The counter rises on every call and is reset only when the state actually changes.
            // After a long time in one state, a new desired state applies on the next call. Right
            // after a change it applies on the 16th call, when the counter reaches 16 > 15.
            this.golfBallStateDuration++;
            
            if (this.golfBallState != z_desiredState && golfBallStateDuration > REQUIRED_DURATION)
            {
                this.golfBallStateDuration = 0;
                this.golfBallState = z_desiredState;
            }
        }

        public override void customUpdate(GameTime gameTime)
        {
            lastVel = new Vector2(Velocity.X, Velocity.Z);
            this.SetGolfBallState(this.desiredGolfBallState);

            // Vertical speeds under 0.0005 in magnitude are snapped to zero so tiny vertical
            // jitter does not count as motion.
            if (Math.Abs(Velocity.Y) < EPSILON_VELOCITY)
            {
                Velocity = new Vector3(Velocity.X, 0, Velocity.Z);
            }
            
            Vector3 enclosurePos = this.Player.GolfHole.EnclosurePos;
            // The enclosure test uses only X and Z, with strict inequalities. A ball exactly on an
            // edge counts as out, and height is ignored.
            Vector3 enclosureHalfSize = this.Player.GolfHole.EnclosureDimensions/2;
            //check if out of bounds
            if (Position.X > enclosurePos.X - enclosureHalfSize.X && Position.X < enclosurePos.X + enclosureHalfSize.X
                && Position.Z > enclosurePos.Z - enclosureHalfSize.Z && Position.Z < enclosurePos.Z + enclosureHalfSize.Z)
                { }
            else
            {
                OutOfPlay();
                // Returns before the state handlers and base update, so a reset frame does no
                // further work.
                return;
            }
            if (golfBallState == GolfBallState.READY)
            {
                this.GolfBallStateReady();
            }
            else if (golfBallState == GolfBallState.MOVING)
            {
                this.GolfBallStateMoving();
            }

            base.customUpdate(gameTime);

            
            collisionTimer -= gameTime.ElapsedGameTime.Milliseconds;
            if(collisionTimer <= 0)
            {
                collisionTimer = COLLISION_TIME;
                collisionsThisSec = 0;
            }
            // For example, the 16th bounce onset inside one 1000 ms window makes the count exceed
            // 15 and requests STOPPED.
            if(collisionsThisSec>MAX_COLLISIONS)//this keeps slot machining from crashing system
            {
                desiredGolfBallState = GolfBallState.STOPPED;
            }
            //used for sound
            if(prevTouchingWood ==false && currTouchingWood == true)
            {
                Game1.INSTANCE.playSound("ball_bounce");
                collisionsThisSec++;
            }
            prevTouchingWood = currTouchingWood;
            // Cleared once a frame; any GolfHoleBoundary contact in the next physics step sets it
            // again, whatever other contacts that step reports.
            currTouchingWood = false;
        }

        public override void customDraw(Effect z_effect, EffectParameter z_world, EffectParameter z_texture)
        {
            // The ball is hidden when its player is out of the game or has completed the hole. It
            // is also hidden when the player has no strokes and is not in READY.
            if (!this.Player.inGame) return;
            if (this.Player.PlayerState() == Player.State.COMPLETED) return;
            if (this.Player.StrokeCount() <= 0 && this.Player.PlayerState() != Player.State.READY) return;
            //draw active golf ball everytime
            if (GameState_Playing.GetInstance(Game1.INSTANCE).ActivePlayer !=null && this == GameState_Playing.GetInstance(Game1.INSTANCE).ActivePlayer.GolfBall)
            {
                base.customDraw(z_effect, z_world, z_texture);
            }//all non active balls that don't overlap with the active ball
            else if (GameState_Playing.GetInstance(Game1.INSTANCE).ActivePlayer != null)
            {
                float distToActive = Vector3.DistanceSquared(Position, GameState_Playing.GetInstance(Game1.INSTANCE).ActivePlayer.GolfBall.Position);

                // The 0.01 limit is compared with a squared distance, so another player's ball is
                // drawn only if it is more than 0.1 units from the active ball. If there is no
                // active player, no ball is drawn.
                if (distToActive > EPSILON_BALL_DISTANCE && this.Player.StrokeCount() > 0)
                {
                    base.customDraw(z_effect, z_world, z_texture);
                }
            }
        }

        public override bool OnCollision(CollisionShape z_myShape, CollisionShape z_otherShape, ref Vector3 z_normal, IList<CollisionPoint> z_points, CollisionPoint z_maxCollisionPoint)
        {
            // Every collision the ball reports sets the background colour to beige.
            Game.BgColour = Microsoft.Xna.Framework.Color.Beige;
            EntityPhysics ent = (EntityPhysics)z_otherShape.Tag;
            // There is no return after this reset, so a ground or out-of-play contact still falls
            // through to the checks below and returns true.
            if(ent is Ground || ent is GolfHoleOutOfPlay)
            {                
                OutOfPlay();
            }
            if (ent is GolfCup)
            {
                Velocity = Vector3.Zero;
                Rotation = Vector3.Zero;
                // Sets the state directly instead of through desiredGolfBallState, so the cup stop
                // skips the frame delay.
                golfBallState = GolfBallState.STOPPED;
                this.Player.CompletedGolfHole();
                return false;
            }
            else if (ent is GolfBall)
                return false;
            if(ent is GolfHoleBoundary)
                currTouchingWood = true;
            return true;
        }

        private bool MovingUp()
        {
            float dY = Position.Y - prevPosition.Y;
            // A climb counts only when both horizontal speed components exceed 0.1 in magnitude,
            // not just their combined speed.
            if (dY > EPSILON_VELOCITY && Math.Abs(Velocity.X) > 0.1f && Math.Abs(Velocity.Z) > 0.1f)
                return true;
            return false;
        }

        private bool MovingDown()
        {
            float dY = Position.Y - prevPosition.Y;
            if (dY < -EPSILON_VELOCITY && Math.Abs(Velocity.X) > 0.1f && Math.Abs(Velocity.Z) > 0.1f)
                return true;
            return false;
            
        }

        public void Hit(float z_units, Vector3 z_direction)
        {
            // Hits outside READY are ignored. The stroke is counted and the start position is
            // stored before the force is applied, so OutOfPlay returns to where this stroke began.
            if (golfBallState == GolfBallState.READY)
            {
                this.player.incrementStrokeCount();
                this.hitFromPosition = this.Position;
                ApplyForce(z_units, z_direction);
                desiredGolfBallState = GolfBallState.MOVING;
            }
        }

        public void OutOfPlay() {
            this.RigidBody.ClearForces();
            this.RigidBody.Velocity = Vector3.Zero;
            this.RigidBody.Rotation = Vector3.Zero;
            
            Vector3 z_translation = hitFromPosition;

            // Zero yaw, pitch and roll give the identity orientation, so the ball is placed back
            // upright.
            Matrix z_orientation = Matrix.CreateFromYawPitchRoll(0, 0, 0);

            this.RigidBody.UpdateTransform(ref z_translation, ref z_orientation);
            // The request goes through the delayed state change, so the ball keeps its old state
            // for up to 16 more updates.
            desiredGolfBallState = GolfBallState.STOPPED;
            Game.playSound("awww");
        }

        private void GolfBallStateReady()
        {
            this.Rotation = Vector3.Zero;
        }

        private void GolfBallStateMoving()
        {
            // Frames spent rising or falling on a slope are skipped, so the ball is not stopped
            // while rolling over a ramp.
            if(MovingDown() || MovingUp())
            {
            }
            else
            {
                // Each frame halves the old average and adds half the new squared step. For
                // example, an old average of 0.004 with no movement gives 0.002, which is below
                // 0.0025, so STOPPED is requested.
                averageVel = (averageVel + Vector3.DistanceSquared(Position, prevPosition)) / 2;
                // && binds before ||, so the ball stops when velocity and rotation are both zero,
                // or whenever the average falls under the threshold.
                if (this.Velocity == Vector3.Zero && this.Rotation == Vector3.Zero || averageVel < EPSILON_DISTANCE_SQUARED)
                {
                    desiredGolfBallState = GolfBallState.STOPPED;
                    averageVel = 0;
                }
            }
            prevPosition = Position;
        }
    }
}
