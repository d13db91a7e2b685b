/*
 * A golf-cup entity built exactly like BoxEntity, passing every constructor argument through. Its
 * collision handler replaces BoxEntity's, so a contact turns the background yellow instead of
 * blue-violet, and it returns true just as BoxEntity does.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Zalsato.Xna.Framework.Graphics;
using Zalsato.Xna.Framework.Physics;

namespace MyZalsatoGame {
	public class GolfCup : BoxEntity {
        public GolfCup(Game1 z_game, string z_modelName, string z_textureName, Vector3 z_startPosition, Vector3 z_drawScale, List<CollisionShape> z_collisionShapes, RigidBodyProperties z_rigidBodyProperties) : base(z_game, z_modelName, z_textureName, z_startPosition, z_drawScale, z_collisionShapes, z_rigidBodyProperties) { }

		public override bool OnCollision(CollisionShape z_myShape, CollisionShape z_otherShape, ref Vector3 z_normal, IList<CollisionPoint> z_points, CollisionPoint z_maxCollisionPoint) {
            Game.BgColour = Color.Yellow;

			return true;
		}
	}
}
