using System.Collections.Generic;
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
/// Bounding box that is attached to the ground
/// </summary>
    public class GolfHoleBoundary : MeshEntity
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GolfHoleBoundary(Game1 z_game,
            string z_modelName,
            string z_textureName,
            Vector3 z_startPosition,
            Vector3 z_drawScale)
            : base(z_game, z_modelName, z_textureName, z_startPosition, z_drawScale)
        {

        }
        /// <summary>
        /// Handle collisions by changing the background colour. Always returns true.
        /// </summary>
        public override bool OnCollision(CollisionShape z_myShape, CollisionShape z_otherShape, ref Vector3 z_normal, IList<CollisionPoint> z_points, CollisionPoint z_maxCollisionPoint)
        {
            // Background turns green on any contact with a boundary; GolfBall.OnCollision sets it
            // to beige, so the colour left on screen depends on which handler ran last.
            Game.BgColour = Microsoft.Xna.Framework.Color.Green;
            return true;
        }
    }
}
