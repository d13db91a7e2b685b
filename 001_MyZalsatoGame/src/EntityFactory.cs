using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Zalsato.Xna.Framework.Physics;
using Microsoft.Xna.Framework.Graphics;


namespace MyZalsatoGame
{
    /// <summary>
    /// This class is responsible for creating game entities.
    /// </summary>
    public class EntityFactory
    {
        /// <summary>
        /// Creates collision shape.
        /// </summary>
        /// <param name="z_dimensions">Dimensions</param>
        /// <returns>Collision box shape</returns>
        private static CollisionBox createCollisionBox(Vector3 z_dimensions)
        {
            // New default properties are copied onto the shape. Callers override individual values
            // afterwards.
            CollisionShapeProperties shapeProp = new CollisionShapeProperties();

            // Setting collision box shape properties
            CollisionBox collisionBox = new CollisionBox();
            // Extents are half-sizes. Dimensions (20, 5, 20) give extents (10, 2.5, 10).
            collisionBox.Extents = z_dimensions / 2;
            collisionBox.DynamicFriction = shapeProp.DynamicFriction;
            collisionBox.Restitution = shapeProp.Restitution;
            collisionBox.StaticFriction = shapeProp.StaticFriction;
            collisionBox.CategoryFlags = shapeProp.CategoryFlag;
            collisionBox.CollisionFlags = shapeProp.CollisionFlag;

            return collisionBox;
        }

        /// <summary>
        /// Creates collision sphere
        /// </summary>
        /// <param name="z_radius">Dimensions</param>
        /// <returns>Collision sphere shape</returns>
        private static CollisionSphere createCollisionSphere(float z_radius)
        {
            CollisionShapeProperties shapeProp = new CollisionShapeProperties();

            // Setting collision sphere shape properties
            CollisionSphere collisionSphere = new CollisionSphere();
            // Callers pass z_scale.X, so the sphere's radius follows the X scale only. Y and Z
            // scale do not change the collision shape.
            collisionSphere.Radius = z_radius;
            collisionSphere.DynamicFriction = shapeProp.DynamicFriction;
            collisionSphere.Restitution = shapeProp.Restitution;
            collisionSphere.StaticFriction = shapeProp.StaticFriction;
            collisionSphere.CategoryFlags = shapeProp.CategoryFlag;
            collisionSphere.CollisionFlags = shapeProp.CollisionFlag;

            return collisionSphere;
        }
        

        /// <summary>
        /// This function creates a player and adds it to the game's player list.
        /// </summary>
        /// <param name="z_game">Game that owns this game state.</param>
        /// <returns>Newly created player</returns>
        public static Player createPlayer(Game1 z_game, Vector3 z_position, Vector3 z_scale, GolfBall z_golfBall, PlayerIndex z_index)
        {
            Player newPlayer = new Player(z_game, "Models/sphere", "Models/Textures/wobble", z_position, z_scale, z_golfBall, z_index);
            // Attaching player to golf ball
            z_golfBall.Player = newPlayer;

            // Add it to the player list
            z_game.PlayerList.Add(newPlayer);

            return newPlayer;
        }

        /// <summary>
        /// This function creates a standard box.
        /// </summary>
        /// <param name="z_game">Game that owns this game state.</param>
        /// <returns>Newly created box</returns>
        public static BoxEntity createBox(Game1 z_game, Vector3 z_position, Vector3 z_scale)
        {
            List<CollisionShape> shapes = new List<CollisionShape>();
            CollisionBox collisionBox = createCollisionBox(z_scale);
            shapes.Add(collisionBox);

            RigidBodyProperties bodyProp = new RigidBodyProperties();

            BoxEntity newBox = new BoxEntity(z_game, "Models/cube", "Textures/box", z_position, z_scale,
                shapes, bodyProp);

            return newBox;
        }

        /// <summary>
        /// This function creates a standard sphere.
        /// </summary>
        /// <param name="z_game">Game that owns this game state.</param>
        /// <returns>Newly created sphere</returns>
        public static SphereEntity createSphere(Game1 z_game, Vector3 z_position, Vector3 z_scale)
        {
            List<CollisionShape> shapes = new List<CollisionShape>();
            CollisionSphere collisionSphere = createCollisionSphere(z_scale.X);
            shapes.Add(collisionSphere);

            RigidBodyProperties bodyProp = new RigidBodyProperties();

            SphereEntity newSphere = new SphereEntity(z_game, "Models/sphere", "Textures/sphere", z_position, z_scale,
                shapes, bodyProp);

            return newSphere;
        }

        /// <summary>
        /// This function creates a ground.
        /// </summary>
        /// <param name="z_game">Game that owns this game state.</param>
        /// <returns>Newly created ground object</returns>
        public static Ground createGround(Game1 z_game, Vector3 z_position, Vector3 z_scale)
        {
            Ground newGround = new Ground(z_game, "Models/plane", "Textures/plane", z_position, z_scale);
            return newGround;
        }

        /// <summary>
        /// This function creates a standard enemy.
        /// </summary>
        /// <param name="z_game">Game that owns this game state.</param>
        /// <returns>Newly created enemy</returns>
        public static Enemy createEnemy(Game1 z_game, Vector3 z_position, Vector3 z_scale)
        {
            Enemy enemy = new Enemy(z_game, "Models/wobble", "Models/Textures/wobble", z_position, z_scale);

            return enemy;
        }

        /// <summary>
        /// This function creates a golf hole. 
        /// to hold all scenery details (water, out of play, in play, ball)
        /// </summary>
        /// <param name="z_game">Game that owns this game state.</param>
        /// <returns>Golf hole added to game's list of holes and returned</returns>
        public static GolfHole createGolfHole(Game1 z_game, int z_holeNumber, int z_holePar,
            Vector3 z_cupPosition, Vector3 z_teePosition,
            Vector3 z_enclosurePosition, Vector3 z_enclosureDimensions, float z_initRot)
        {
            // Golfcup
            Vector3 cupScale = new Vector3(1, 1, 1);

            List<CollisionShape> cupShapes = new List<CollisionShape>();
            // A 20×5×20 box, with extents 10, 2.5, 10. Zero restitution means a ball touching the
            // cup does not bounce off it.
            CollisionBox cupCollisionBox = createCollisionBox(new Vector3(20, 5, 20));
            cupCollisionBox.Restitution = 0.0f;
            cupShapes.Add(cupCollisionBox);

            RigidBodyProperties cupBodyProp = new RigidBodyProperties();
            cupBodyProp.Density = 1;

            GolfCup cup = new GolfCup(z_game, "Models/cube", "Textures/box", z_cupPosition, cupScale, cupShapes, cupBodyProp);

            // The hole itself sits at the origin. The cup carries its own world position.
            GolfHole newGolfHole = new GolfHole(z_game, Vector3.Zero, z_holeNumber, z_holePar, cup, z_teePosition, z_enclosurePosition, z_enclosureDimensions, z_initRot);
            // List order is creation order. SaveGame uses the list index as the hole number and
            // reads ParCount from it.
            z_game.GolfHoleList.Add(newGolfHole);

            return newGolfHole;
        }


        /// <summary>
        /// Boundary and out-of-play pieces are placed at the origin with unit scale, so their
        /// models must already be in course coordinates.
        /// </summary>
        public static GolfCourse createGolfCourse(Game1 z_game,
            string z_playingModelName, string z_playingTextureName,
            string z_boundaryModelName, string z_boundaryTextureName,
            string z_outOfPlayModelName, string z_outOfPlayTextureName)
        {
            GolfHoleBoundary boundary = new GolfHoleBoundary(z_game, z_boundaryModelName, z_boundaryTextureName, Vector3.Zero, Vector3.One);
            GolfHoleOutOfPlay outOfPlay = new GolfHoleOutOfPlay(z_game, z_outOfPlayModelName, z_outOfPlayTextureName, Vector3.Zero, Vector3.One);

            GolfCourse course = new GolfCourse(z_game, z_playingModelName, z_playingTextureName, boundary, outOfPlay);

            return course;
        }

        /// <summary>
        /// This function creates a golf ball.
        /// </summary>
        /// <param name="z_game">Game that owns this game state.</param>
        /// <returns>Newly created golf ball</returns>
        public static GolfBall createGolfBall(Game1 z_game, Vector3 z_position, Vector3 z_scale)
        {
            List<CollisionShape> shapes = new List<CollisionShape>();
            CollisionSphere collisionSphere = createCollisionSphere(z_scale.X);
            // These values replace the default shape properties for the ball only.
            collisionSphere.Restitution = 0.5f;
            collisionSphere.DynamicFriction = 0.3f;
            collisionSphere.StaticFriction = 0.3f;
            shapes.Add(collisionSphere);

            RigidBodyProperties bodyProp = new RigidBodyProperties();
            bodyProp.Density = 1;
            // Damping on both velocities makes a rolling ball slow down and stop.
            bodyProp.AngularDamping = 0.9f;
            bodyProp.LinearDamping = 0.3f;

            GolfBall golfBall = new GolfBall(z_game, "Models/sphere", "Models/Textures/golfBall", z_position, z_scale, shapes, bodyProp);

            return golfBall;
        }
    }
}
