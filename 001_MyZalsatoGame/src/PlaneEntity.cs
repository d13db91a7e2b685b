#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Zalsato.Xna.Framework.Physics;
using System.Collections.Generic;
#endregion

namespace MyZalsatoGame {
    //Most vertical ground planes.
    public class PlaneEntity : EntityPhysics {

        //Carefully create a PlaneEntity object. 
        public PlaneEntity(Game1 z_game, String z_modelName, String z_textureName, Vector3 z_startPosition, Vector3 z_drawScale)
            : base(z_game, z_modelName, z_textureName, z_startPosition, z_drawScale) {
        }
        //Create a plane with the provided start position and rotation, as well as
        //collision filter values.
        protected override void createPhysicsComponent() {

            // Copied into a local because UpdateTransform takes it by ref, and a property cannot
            // be passed by ref.
            Vector3 startPosition = StartPosition;
            // Yaw comes from Y, pitch from X and roll from Z, so StartRotation holds pitch, yaw,
            // roll in X, Y, Z order.
            Matrix startRotation = Matrix.CreateFromYawPitchRoll(StartRotation.Y, StartRotation.X, StartRotation.Z);
                        
            CollisionPlane planeCollider = new CollisionPlane();
            // Tag points back to this entity so a collision on the shape can be routed to this
            // object.
            planeCollider.Tag = this; 
            //Everthing should collide into the ground, reduce the number of collisions which need to be tested.
            planeCollider.CategoryFlags = int.MaxValue;
            // With every bit set in both masks, this plane matches any other shape that shares at
            // least one bit.
            planeCollider.CollisionFlags = int.MaxValue;

            CollisionShapes.Add(planeCollider);

            //Create a plane with a normal facing up, and the orgin is at the center of the plane
            float distanceFromOrigin = Math.Abs(startPosition.Y);
            // The normal is always up, so a plane placed at any position stays horizontal.
            planeCollider.Normal = Vector3.Up;

            //Check to determine which way to shift the plane.
            planeCollider.Distance = (startPosition.Y > 0)
                                        ? -distanceFromOrigin //plane is above the orgin, so move the plane up (+ the distance from orgin)
                                        : distanceFromOrigin; //plane is below the orgin, so move the plane down

            //Add the individual shape into a collider group which will be added into the
            //collider detection system/
            CollisionGroup = new CollisionGroup();
            CollisionGroup.CollisionShapes.Add(planeCollider);

            // The group is positioned before it is registered, so the first collision test sees it
            // at its start position.
            CollisionGroup.UpdateTransform(ref startPosition, ref startRotation);

            // Registering here makes the plane take part in collision detection.
            Game.Physics.CollisionSystem.CollisionGroups.Add(CollisionGroup);                                   
        }

        //Renders entity only - consult base class before editing.
        public override void customDraw(Effect z_effect, EffectParameter z_world, EffectParameter z_texture)  {
            // Position comes from the collision group, but rotation comes from the entity's
            // Rotation property, not from the group.
            Game.DrawModel(Model, Texture, z_effect, z_world, z_texture, CollisionGroup.Position, DrawScale, Rotation);
        }

        //When a PlaneCollider collides with another object
        public override bool OnCollision(CollisionShape z_myShape, CollisionShape z_otherShape, ref Vector3 z_normal, IList<CollisionPoint> z_points, CollisionPoint z_maxCollisionPoint) {
            // Each entity type sets its own background colour on contact; returning true passes
            // the collision on.
            Game.BgColour = Color.PaleGreen;
            return true;
        }
    }
}
