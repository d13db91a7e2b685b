#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Zalsato.Xna.Framework.Physics;
using System.Collections.Generic;
#endregion

namespace MyZalsatoGame {
    //Enemy mesh entity with its own collision response.
    public class Enemy : MeshEntity {

        //Carefully create a Enemy object. 
        public Enemy(Game1 z_game, string z_modelName, string z_textureName, 
            Vector3 z_startPosition, Vector3 z_drawScale)
            : base(z_game, z_modelName, z_textureName, z_startPosition, z_drawScale) {
        }

        //When an enemy collides with another object
        public override bool OnCollision(CollisionShape z_myShape, CollisionShape z_otherShape, ref Vector3 z_normal, IList<CollisionPoint> z_points, CollisionPoint z_maxCollisionPoint) {
            Game.BgColour = Color.Firebrick;
            return true;
        }
    }
}
