/*
 * A physics entity that hands its model, texture, start position, draw scale, collision shapes and
 * rigid-body properties unchanged to EntityPhysics, and turns the game's background blue-violet
 * whenever it collides.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Zalsato.Xna.Framework.Graphics;
using Zalsato.Xna.Framework.Physics;

namespace MyZalsatoGame {
	public class BoxEntity : EntityPhysics {
		public BoxEntity(Game1 z_game, string z_modelName, string z_textureName, Vector3 z_startPosition, Vector3 z_drawScale, List<CollisionShape> z_collisionShapes, RigidBodyProperties z_rigidBodyProperties) : base(z_game, z_modelName, z_textureName, z_startPosition, z_drawScale, z_collisionShapes, z_rigidBodyProperties) { }

		public override bool OnCollision(CollisionShape z_myShape, CollisionShape z_otherShape, ref Vector3 z_normal, IList<CollisionPoint> z_points, CollisionPoint z_maxCollisionPoint) {
            // Nothing here resets the colour, so it stays blue-violet after the contact ends until
            // other code changes it.
            Game.BgColour = Color.BlueViolet;

			return true;
		}
	}
}
