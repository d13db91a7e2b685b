#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Zalsato.Xna.Framework.Physics;
using System.Collections.Generic;
#endregion

namespace MyZalsatoGame {
    //Most entities that are not custom.
    public class MeshEntity : EntityPhysics {

        //Carefully create a MeshEntity object. 
        public MeshEntity(Game1 z_game, string z_modelName, string z_textureName, Vector3 z_startPosition, Vector3 z_drawScale)
            : base(z_game, z_modelName, z_textureName, z_startPosition, z_drawScale) {
        }
        //Create a mesh collider with the provided start position and rotation.
        protected override void createPhysicsComponent() {

            // Copied into locals because UpdateTransform takes its arguments by ref.
            Vector3 startPosition = StartPosition;
            // Yaw, pitch and roll are read from the Y, X and Z components of StartRotation.
            Matrix startRotation = Matrix.CreateFromYawPitchRoll(StartRotation.Y, StartRotation.X, StartRotation.Z);

            //Create our collider.
            ModelCollisionMeshProxy modelCollisionMesh = new ModelCollisionMeshProxy(Model);
            // The collision shape is built from the loaded Model, so Model must already be loaded
            // before this is called.
            CollisionMesh collisionMesh = new CollisionMesh(modelCollisionMesh);
            // Tag lets the collision callbacks find this entity from the shape.
            collisionMesh.Tag = this;
            //Everthing should collide into the ground, reduce the number of collisions which need to be tested.
            collisionMesh.CategoryFlags = int.MaxValue;
            // All bits are set, so this mesh can collide with any shape that has a category bit
            // set.
            collisionMesh.CollisionFlags = int.MaxValue;

            //Add the individual shape into a collider group which will be added into the
            //collider detection system/
            CollisionShapes.Add(collisionMesh);
            CollisionGroup = new CollisionGroup();
            CollisionGroup.CollisionShapes.Add(collisionMesh);
            // The transform is set before the group is added, so the mesh starts at its start
            // position.
            CollisionGroup.UpdateTransform(ref startPosition, ref startRotation);

            // Until it is added here, the mesh takes no part in collision tests.
            Game.Physics.CollisionSystem.CollisionGroups.Add(CollisionGroup);                                 
        }

        //Renders entity only - consult base class before editing.
        public override void customDraw(Effect z_effect, EffectParameter z_world, EffectParameter z_texture)  {
            // Drawn at the collision group's position and orientation, so the image follows the
            // physics.
            Game.DrawModel(Model, Texture, z_effect, z_world, z_texture, CollisionGroup.Position, DrawScale, CollisionGroup.Orientation);
        }

        //When a mesh collides with another object
        public override bool OnCollision(CollisionShape z_myShape, CollisionShape z_otherShape, ref Vector3 z_normal, IList<CollisionPoint> z_points, CollisionPoint z_maxCollisionPoint) {
            // Shows light grey on contact; subclasses replace this with their own colour.
            Game.BgColour = Color.LightGray;
            return true;
        }
    }
}
