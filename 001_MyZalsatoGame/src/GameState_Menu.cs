/*
 * Runs the main menu, a single shared state built by GetInstance. Each update reads only the menu
 * player's pad, compares it with the previous frame's state so every press acts once, moves and
 * clamps itemSelected, and on A or Start buys the game, switches state or exits. Drawing renders
 * the 3D scene in a one-split shadow pass and an apply pass, adds the sky, environment and light
 * marker, and then overlays the menu art, the selector at the row for itemSelected, and a fading
 * guest-account notice driven by guestAlpha.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Zalsato.Xna.Framework.Graphics;
using Zalsato.Xna.Framework.Physics;

#endregion

namespace MyZalsatoGame {
    //Main menu state
    public class GameState_Menu : GameState {
        //Singleton instance
        private static GameState_Menu instance;
        /// <summary>
        /// Fade counter for the guest notice. A failed purchase sets it to 1000 and each update
        /// takes 4 off, so the notice stays fully opaque for about 186 updates and then fades out
        /// over about 64.
        /// </summary>
        private int guestAlpha = 0;
        private Texture2D logo;
        private Texture2D menu;
        private Texture2D selector;
        private Texture2D purchase;

        
        //A static method to get a reference to the menu state object.
        public static GameState_Menu GetInstance(Game1 game) {
            //If the state object is null, then initialize a new one.
            if (instance == null)
                instance = new GameState_Menu(game);

            //Return a reference to the state object.
            return instance;
        }

        /// <summary>
        /// Menu row from 0 to 4, where row 0 (purchase) can be reached only in trial mode. The
        /// selector is drawn at y = 354 + 57 * row, so row 1 sits at y 411.
        /// </summary>
        public int itemSelected = 1;
        /// <summary>
        /// gps is this frame's pad state and pgps is the last frame's; a button or stick counts
        /// only when it changes between the two.
        /// </summary>
        public GamePadState gps;
        public GamePadState pgps;

        private Texture2D guest;

        //Private constructor. Pass the required gameState in.
        private GameState_Menu(Game1 game) : base(game) { }

        // Loads the graphics content.
        public override void customLoadContent() {
            logo = game.Content.Load<Texture2D>("Menus/logo");
            menu = game.Content.Load<Texture2D>("Menus/menu");
            selector = game.Content.Load<Texture2D>("Menus/selector");

            purchase = game.Content.Load<Texture2D>("Menus/menu_purchase");
            guest = game.Content.Load<Texture2D>("Menus/guestAccounts");
        }//LoadContent

        // Allows the game logic to update itself.
        public override void customUpdate(GameTime gameTime) {
            // Clamping at zero keeps the later byte cast for alpha from wrapping a negative value.
            if (guestAlpha > 0) guestAlpha -= 4;
            if (guestAlpha < 0) guestAlpha = 0;

            Game1.INSTANCE.Viewpoint.Cameras[Game1.LOOKAT_CAMERA_NAME].Enabled = true;

            // While the menu is shown, the first four player slots are marked as out of the game,
            // so PlayerList must hold at least four entries.
            game.PlayerList[0].inGame = false;
            game.PlayerList[1].inGame = false;
            game.PlayerList[2].inGame = false;
            game.PlayerList[3].inGame = false;

            gps = GamePad.GetState(this.game.MenuPlayer);

            // The stick has to cross 0.5 this frame, or the D-pad has to be newly pressed. Because
            // of the else, up wins if both directions trigger in the same frame.
            if (gps.ThumbSticks.Left.Y > 0.5f && pgps.ThumbSticks.Left.Y <= 0.5f || gps.DPad.Up == ButtonState.Pressed && pgps.DPad.Up != ButtonState.Pressed) {
                itemSelected--;
                game.playSound("menu_MOVE");
            }
            else if (gps.ThumbSticks.Left.Y < -0.5f && pgps.ThumbSticks.Left.Y >= -.5f || gps.DPad.Down == ButtonState.Pressed && pgps.DPad.Down != ButtonState.Pressed) {
                itemSelected++;
                game.playSound("menu_MOVE");
            }

            //Keep the menu index within range.
            if (Guide.IsTrialMode) {
                // Trial mode opens row 0 for the purchase entry; the full game starts the range at
                // 1.
                if (itemSelected < 0)
                    itemSelected = 0;
                else if (itemSelected > 4)
                    itemSelected = 4;
            }
            else {
                if (itemSelected < 1)
                    itemSelected = 1;
                else if (itemSelected > 4)
                    itemSelected = 4;
            }

            if (gps.Buttons.X == ButtonState.Pressed && pgps.Buttons.X != ButtonState.Pressed) {
                // X opens sign-in for one pane, but only when the guide is not already showing.
                if (!Guide.IsVisible) Guide.ShowSignIn(1, false);
            }

            if (gps.Buttons.A == ButtonState.Pressed && pgps.Buttons.A != ButtonState.Pressed || gps.Buttons.Start == ButtonState.Pressed && pgps.Buttons.Start != ButtonState.Pressed) {
                switch (itemSelected) {
                    case 0:
                        // If the purchase does not go ahead, the guest notice is shown by
                        // restarting its fade.
                        if (!game.PurchaseGame(game.MenuPlayer)) {
                            guestAlpha = 1000;
                        }
                        break;

                    case 1:
                        game.ChangeGameState(GameState_PreGame.GetInstance(game));
                        // The next state receives this frame's pad as its "previous" state, so the
                        // held A or Start does not trigger again there. PreGame keeps one such
                        // state per player and all four get the menu pad's state.
                        GameState_PreGame.GetInstance(game).pgps1 = gps;
                        GameState_PreGame.GetInstance(game).pgps2 = gps;
                        GameState_PreGame.GetInstance(game).pgps3 = gps;
                        GameState_PreGame.GetInstance(game).pgps4 = gps;
                        break;

                    case 2:
                        game.ChangeGameState(GameState_HiScores.GetInstance(game));
                        GameState_HiScores.GetInstance(game).pgps[(int)game.MenuPlayer] = gps;
                        break;

                    case 3:
                        game.ChangeGameState(GameState_Credits.GetInstance(game));
                        GameState_Credits.GetInstance(game).pgps[(int)game.MenuPlayer] = gps;
                        break;
                    case 4:
                        game.Exit();
                        break;
                }

                // The OK sound plays for every confirmed row, exit included.
                game.playSound("menu_OK");

            }
            // This must stay last so the next update compares against this frame's input.
            pgps = gps;
        }//Update

        // This is called when the game should draw itself.
        public override void customDraw(SpriteBatch spriteBatch, GameTime gameTime) {
                   
            Game1.INSTANCE.PssmEffect.Camera = Game1.INSTANCE.Viewpoint.ActiveCamera;
            // One shadow split covering a cube from -200 to 200 on each axis.
            Game1.INSTANCE.PssmEffect.SplitCount = 1;
            Game1.INSTANCE.PssmEffect.BeginPssm(new BoundingBox(new Vector3(-200.0f), new Vector3(200.0f)));

            for (int index = 0; index < Game1.INSTANCE.PssmEffect.SplitCount; ++index) {
                // First pass: the scene is drawn into each split's shadow map.
                Game1.INSTANCE.PssmEffect.BeginCreateShadow(index);

                DrawScene(Game1.INSTANCE.PssmEffect, Game1.INSTANCE.PssmEffect.Parameters["World"], Game1.INSTANCE.PssmEffect.Parameters["DiffuseTexture"]);

                Game1.INSTANCE.PssmEffect.EndCreateShadow(index);
            }

            // Second pass: the target is cleared to BgColour and the scene is drawn again with
            // shadows applied.
            Game1.INSTANCE.PssmEffect.BeginApplyShadow();
            Game1.INSTANCE.GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Game1.INSTANCE.BgColour, 1.0f, 0);
            DrawScene(Game1.INSTANCE.PssmEffect, Game1.INSTANCE.PssmEffect.Parameters["World"], Game1.INSTANCE.PssmEffect.Parameters["DiffuseTexture"]);
            Game1.INSTANCE.PssmEffect.EndApplyShadow();
            Game1.INSTANCE.PssmEffect.EndPssm();

            //Draw the sky.
            Game1.INSTANCE.DrawEnvironmentWithoutShader(Game1.INSTANCE.PssmEffect, Game1.INSTANCE.PssmEffect.Parameters["World"], Game1.INSTANCE.PssmEffect.Parameters["DiffuseTexture"]);

            //Draw the environment box
            Game1.INSTANCE.DrawEnvironment(Game1.INSTANCE.Viewpoint.ActiveCamera.View, Game1.INSTANCE.Viewpoint.ActiveCamera.Projection);



            // Draws the light model at the directional light's position at five times scale with
            // no rotation.
            Game1.INSTANCE.DrawModel(Game1.INSTANCE.LightModel, Game1.INSTANCE.LightTexture, Game1.INSTANCE.PssmEffect.DirectionalLight0.Position, Vector3.One * 5, Vector3.Zero);

            // Non-premultiplied blending lets the alpha in each draw colour fade a sprite, which
            // the guest notice relies on.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);

            spriteBatch.Draw(logo, Vector2.Zero, Color.White);

            spriteBatch.Draw(menu, new Vector2(0, 0), Color.White); 

            // The purchase label sits beside row 0, so it is drawn only when that row can be
            // selected.
            if (Guide.IsTrialMode)
                spriteBatch.Draw(purchase, new Vector2(402, 349), Color.White);
            
            spriteBatch.Draw(selector, new Vector2(353, 354 + 57 * itemSelected), Color.White);

            // guestAlpha can rise to 1000, so values above 255 are drawn at full opacity instead
            // of being cast past the byte range.
            if (guestAlpha > 255)
                spriteBatch.Draw(guest, Vector2.Zero, new Color(Color.White, 255));
            else
                spriteBatch.Draw(guest, Vector2.Zero, new Color(Color.White, (byte)guestAlpha));

            spriteBatch.End();

        }//customDraw


        private void DrawScene(Effect z_effect, EffectParameter z_effectWorld, EffectParameter z_effectTexture) {
            // Of the physics entities, only living ground, ball and course pieces are drawn, along
            // with the course's boundary and out-of-play objects.
            foreach (EntityPhysics ep in Game1.INSTANCE.EntityPhysicsList) {
                if (ep.Alive && (ep is Ground || ep is GolfBall || ep is GolfCourse || ep == Game1.INSTANCE.GolfCourse.GolfCourseBoundary || ep == Game1.INSTANCE.GolfCourse.GolfCourseOutOfPlay))
                    ep.customDraw(z_effect, z_effectWorld, z_effectTexture);

            }
            foreach (Entity e in Game1.INSTANCE.EntityList) {
                // Every living entity except players is drawn, so players stay off the menu
                // backdrop.
                if (e.Alive && !(e is Player))  {
                    e.customDraw(z_effect, z_effectWorld, z_effectTexture);
                }
            }
        }
    }//GameState_Menu
}//Namespace
