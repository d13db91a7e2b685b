#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Zalsato.Xna.Framework.Input;
using Zalsato.Xna.Framework;
#endregion

namespace MyZalsatoGame {
    //The primary entity class - all major game objects inherit from this class in some
    //way. All entities are basically derived from this class.
    public abstract class Entity {

        //Reference to the active game
        private Game1 game;
        
        //Monitors status of this entity - if dead it will not be removed (compared to a shot bullet)
        //Though its code still won't operate like other entities which are alive.
        private bool alive;

        //Scale size of the model/texture when drawn
        private Vector3 drawScale;

        //Model of this entity
        private Model model;

        //Texture of this entity 
        private Texture2D texture;

        //Where this object will start off when it is created. This should be
        //set in the inherited class, and remain unmodified.
        private Vector3 startPosition;

        //Position of this object in the game.
        private Vector3 position;

        //Rotation of this object - Stored as a Vector 3 to allow 360 degree rotation.
        private Vector3 rotation;

        //Carefully create an entity. 
        public Entity(Game1 z_game, String z_modelName, String z_textureName, Vector3 z_startPosition, Vector3 z_drawScale) {
            // Each name is checked for null before LoadContent uses it.
            if (z_game == null) throw new ArgumentNullException("z_game");
            if (z_modelName == null) throw new ArgumentNullException("z_modelName");
            if (z_textureName == null) throw new ArgumentNullException("z_textureName");

            // Entities start alive; anything that checks Alive skips dead ones but leaves them in
            // the lists.
            alive = true;
            game = z_game;

            startPosition = z_startPosition;
            // Position is never set here, so it starts at zero rather than at the start position.
            DrawScale = z_drawScale;
            rotation = Vector3.Zero;

            // Content is loaded before the entity is added to EntityList, so anything that walks
            // the list finds its Model and Texture already set.
            LoadContent(z_modelName, z_textureName);            
            // Every entity adds itself to the game's list when it is built; the list then holds it
            // even after it dies.
            game.EntityList.Add(this);
        }

        //Loads the correct model and texture associated with this object.
        private void LoadContent(String z_modelName, String z_textureName) {
            // Content.Load throws if the asset name cannot be found, so a bad name stops the
            // constructor before the entity is listed.
            Model = game.Content.Load<Model>(z_modelName);
            Texture = game.Content.Load<Texture2D>(z_textureName);
        }
        
        #region Properties
        //Returns a reference of the game object which created this entity.
        public Game1 Game {
            get { return game; }
        }

        //Returns a reference to access player input.
        protected IInputService InputService {
            get { return game.Input; }
        }

        //Returns/sets if this object is alive or not. If dead, then it should
        //be ignored - set in the entity class based on specific condition!
        public Boolean Alive {
            get { return alive; }
            set { alive = value; }
        }

        //Scale size of the model/texture when drawn.
        public Vector3 DrawScale {
            get { return drawScale; }
            set { drawScale = value; }
        }

        //Returns/sets the model associated with this entity.
        public Model Model {
            get { return model; }
            set { model = value; }
        }

        //Returns/sets the texture associated with this entity.
        public Texture2D Texture {
            get { return texture; }
            set { texture = value; }
        }

        //Returns/sets the start position of this entity. This should remain static after
        //it is set for the first time - DO NOT MODIFY IT!
        public Vector3 StartPosition {
            get { return startPosition; }
            // The setter is public, but a later change does not move a physics group that was
            // already created.
            set { startPosition = value; }
        }

        //Returns/sets the current position of this entity in the game.
        public Vector3 Position {
            get { return position; }
            set { position = value; }
        }

        //Returns/sets the rotation of this object in the game as a Vector 3 to allow
        //360 degree spinning.
        public Vector3 Rotation {
            get { return rotation; }
            set { rotation = value; }
        }
        #endregion

        //Move the character by increasing its position by the provided input.
        public void Move(Vector3 z_adjVector) {
            // Move goes through Teleport, so any override point for changing position is in one
            // place.
            Teleport(position + z_adjVector);
        }

        //Move entity to the provided position.
        public void Teleport(Vector3 z_newPosition) {
            position = z_newPosition;
        }

        //Used for entities which can be reset.
        public virtual void Reset() { }

        //Used to update this entity - allows for custom updating.
        public virtual void customUpdate(GameTime gameTime) { }
        
        //Used to render this entity - allows for custom rendering.
        public virtual void customDraw(Effect z_effect, EffectParameter z_world, EffectParameter z_texture)  {
            Game.DrawModel(Model, Texture, z_effect, z_world, z_texture, Position, DrawScale, Rotation);
        }

        //Used to render this entity in menus only - this does not cast a shadow.
        public virtual void customMenuDraw(Effect z_effect, EffectParameter z_world, EffectParameter z_texture, Matrix view, Matrix proj) {
            // Draws with no rotation and with the camera matrices passed in, unlike customDraw.
            Game.DrawMenuModel(Model, Texture, z_effect, z_world, z_texture, Position, DrawScale, Matrix.Identity, view, proj);
        }

    }
}
