/*
 * A physics entity whose constructor hands the model, texture, start position, draw scale,
 * collision shapes and rigid-body properties straight to EntityPhysics; its only behaviour of its
 * own is the collision handler below.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Zalsato.Xna.Framework.Physics;

namespace MyZalsatoGame {
	public class SphereEntity : EntityPhysics {
		public SphereEntity(Game1 z_game, string z_modelName, string z_textureName, Vector3 z_startPosition, Vector3 z_drawScale, List<CollisionShape> z_collisionShapes, RigidBodyProperties z_rigidBodyProperties) : base(z_game, z_modelName, z_textureName, z_startPosition, z_drawScale, z_collisionShapes, z_rigidBodyProperties) { }

		public override bool OnCollision(CollisionShape z_myShape, CollisionShape z_otherShape, ref Vector3 z_normal, IList<CollisionPoint> z_points, CollisionPoint z_maxCollisionPoint) {
            // Like BoxEntity, any contact repaints the background, here Orange.
            Game.BgColour = Color.Orange;

			// True is returned whatever shapes touched.
			return true;
		}
	}
}
