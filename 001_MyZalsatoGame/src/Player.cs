/*
 * Player drives one controller's golfer and its Xbox avatar. On each update, while the ball is
 * READY, it reads gamepad and keyboard input to set the force and aim angle. An A press starts a
 * swing; after a 450 ms delay it hits the ball through Shoot, then blocks input for 500 ms.
 * Progress for each hole is kept in golfHistoryList, one GolfHistory per hole in
 * Game.GolfHoleList, indexed by hole number; the GolfHole setter resets the current entry and tees
 * up the ball, and the state, par and stroke accessors read or write that entry. Each frame the
 * avatar is placed from the camera and the ball state, given an Idle, Swing or EndSwing animation,
 * and its bones are converted to world space so the club can follow bone 49.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Zalsato.Xna.Framework.Viewpoint;


namespace MyZalsatoGame
{
    public class Player : Entity
    {
        /// <summary>
        /// gps is this frame's pad state and pgps the last one read; comparing them turns a held
        /// button into a single press.
        /// </summary>
        public GamePadState gps, pgps;
        /// <summary>
        /// Per-hole progress: READY until the first shot, PLAYING after Shoot, COMPLETED once
        /// CompletedGolfHole runs.
        /// </summary>
        public enum State
        {
            READY,
            PLAYING,
            COMPLETED
        }



        /// <summary>
        /// The Force setter clamps force to the range FORCE_MIN..FORCE_MAX, that is 2..40.
        /// </summary>
        private const int FORCE_MIN = 2;
        public const int FORCE_MAX = 40;

        /// <summary>
        /// (0,0,-1) is XNA's Vector3.Forward; while the ball is READY this is recomputed from
        /// ShotAngle_Degrees on every update.
        /// </summary>
        private Vector3 direction = new Vector3(0f, 0f, -1f);

        private float force = 5f;

        private float shotAngle_Degrees = 0;

        public bool inGame = false;

        /// <summary>
        /// Index into golfHistoryList for the hole being played; the GolfHole setter assigns it and
        /// every no-argument accessor uses it.
        /// </summary>
        private int currentGolfHoleNumber;
        private GolfBall golfBall;
        private GolfHole golfHole;
        private List<GolfHistory> golfHistoryList;

        public String PlayerName = "";
        /// <summary>
        /// This field initializer reads Game1.INSTANCE, so the game must exist before any Player is
        /// built.
        /// </summary>
        public Texture2D AvatarPic = Game1.INSTANCE.EmptyTexture;

        public AvatarRenderer AvatarModel;

        public AvatarAnimation AvatarAnimation;
        private AvatarDescription avatarDescription;



        /// <summary>
        /// Stays null until a frame where the avatar is loaded; customDraw then switches from the
        /// preset animation to these transforms.
        /// </summary>
        private IList<Matrix> currentBoneTransforms;

        /// <summary>
        /// Indexed by (int)AnimationType; customLoadContent fills the Idle, Swing and EndSwing
        /// slots.
        /// </summary>
        private CustomAvatarAnimation.CustomAvatarAnimationPlayer[] customAnimations = new CustomAvatarAnimation.CustomAvatarAnimationPlayer[5];
        private AnimationType currentAnimation;
        private AvatarExpression customExpression = new AvatarExpression();

        private Model golfClub;
        private Texture2D clubTexture;

        /// <summary>
        /// One world matrix per avatar bone (BoneCount entries), rewritten each frame by
        /// BonesToWorldSpace; DrawGolfClub reads entry 49.
        /// </summary>
        private List<Matrix> bonesWorldSpace;

        private PlayerIndex controllingPlayer;

        /// <summary>
        /// Taken from the avatar description in RefreshAvatarModel and used by updateAvatarStuff to
        /// choose the forward offset.
        /// </summary>
        private float avatarHeight = 1.5f;

        /// <summary>
        /// Milliseconds; set to 500 after a shot and counted down before pad input is read again.
        /// </summary>
        private float shotCooldownTimer = 0;


        /// <summary>
        /// 0 means no swing is pending. A shot press sets it to 1, and it then gains elapsed ms
        /// until it passes 450; at 16 ms per frame that takes 29 frames (1 + 16 × 29 = 465).
        /// </summary>
        private float delayTimer = 0;
        private float animTimer = 0;

        /// <summary>
        /// Makes CompletedGolfHole play its sounds only once, even when it is called on many
        /// frames.
        /// </summary>
        public bool soundPlayed = false;

        public Player(Game1 z_game, string z_modelName, string z_textureName, Vector3 z_startPosition, Vector3 z_drawScale,
            GolfBall z_golfBall, PlayerIndex z_controllingPlayer)
            : base(z_game, z_modelName, z_textureName, z_startPosition, z_drawScale)
        {
            this.golfBall = z_golfBall;
            this.controllingPlayer = z_controllingPlayer;
            // This runs before RefreshAvatarModel sets PlayerName, so each history entry gets the
            // still-empty name.
            initHistory();
            AvatarAnimation = new AvatarAnimation(AvatarAnimationPreset.Clap);
            avatarDescription = AvatarDescription.CreateRandom();
            RefreshAvatarModel();

            // The animation slots must be filled before customUpdate indexes customAnimations.
            customLoadContent();

        }

        public Vector3 Direction
        {
            get { return direction; }
        }

        /// <summary>
        /// Values are clamped on assignment; for example, 39 + 1.5 is stored as 40.
        /// </summary>
        public float Force
        {
            get
            {
                return force;
            }
            set
            {
                force = value;

                if (force < FORCE_MIN)
                {
                    force = FORCE_MIN;
                }
                else if (force > FORCE_MAX)
                {
                    force = FORCE_MAX;
                }
            }
        }

        public GolfBall GolfBall
        {
            get
            {
                return golfBall;
            }
        }

        public GolfHole GolfHole
        {
            get
            {
                return golfHole;
            }
            set
            {
                // The hole is stored before its Number is read. Number must be a valid
                // golfHistoryList index, which initHistory makes equal to the hole's position in
                // Game.GolfHoleList.
                golfHole = value;
                currentGolfHoleNumber = golfHole.Number;
                golfHistoryList[currentGolfHoleNumber].PlayerState = Player.State.READY;
                golfHistoryList[currentGolfHoleNumber].ParCount = golfHole.ParCount;
                golfHistoryList[currentGolfHoleNumber].StrokeCount = 0;
                // This goes through the ShotAngle_Degrees setter, so the hole's initial rotation
                // is wrapped into range.
                ShotAngle_Degrees = golfHole.InitRot;
                // move the ball to the tee area
                golfBall.Teleport(golfHole.TeePosition);
            }
        }

        public List<GolfHistory> GolfHistoryList
        {
            get
            {
                return golfHistoryList;
            }
        }

        /// <summary>
        /// These overloads default to the current hole; the int versions read any hole by index.
        /// </summary>
        public Player.State PlayerState()
        {
            return PlayerState(currentGolfHoleNumber);
        }

        public Player.State PlayerState(int z_number)
        {
            return golfHistoryList[z_number].PlayerState;
        }

        private void SetPlayerState(Player.State z_state)
        {
            golfHistoryList[currentGolfHoleNumber].PlayerState = z_state;
        }

        public int ParCount()
        {
            return ParCount(currentGolfHoleNumber);
        }

        public int ParCount(int z_number)
        {
            return golfHistoryList[z_number].ParCount;
        }

        private void SetParCount(int z_count)
        {
            golfHistoryList[currentGolfHoleNumber].ParCount = z_count;
        }

        public int StrokeCount()
        {
            return StrokeCount(currentGolfHoleNumber);
        }

        public int StrokeCount(int z_number)
        {
            return golfHistoryList[z_number].StrokeCount;
        }

        private void SetStrokeCount(int z_count)
        {
            golfHistoryList[currentGolfHoleNumber].StrokeCount = z_count;
        }

        /// <summary>
        /// Wraps only once: 361 becomes 1 and -2 becomes 358, while exactly 360 stays 360.
        /// </summary>
        public float ShotAngle_Degrees
        {
            get
            {
                return shotAngle_Degrees;
            }
            set
            {
                shotAngle_Degrees = value;

                if (shotAngle_Degrees > 360.0f)
                {
                    shotAngle_Degrees -= 360.0f;
                }
                else if (shotAngle_Degrees < 0.0f)
                {
                    shotAngle_Degrees += 360.0f;
                }
            }
        }



        /// <summary>
        /// Builds one entry per hole, and entry i gets Number i, so history indices match hole
        /// numbers.
        /// </summary>
        public void initHistory()
        {
            golfHistoryList = new List<GolfHistory>();
            for (int i = 0; i < Game.GolfHoleList.Count; i++)
            {
                GolfHistory history = new GolfHistory();
                history.Number = i;
                history.PlayerState = Player.State.READY;
                history.ParCount = Game.GolfHoleList[i].ParCount;
                history.StrokeCount = 0;
                history.PlayerName = PlayerName;
                golfHistoryList.Add(history);
            }
        }

        public override void customUpdate(GameTime gameTime)
        {
            // Ends the hole once the stroke limit is reached, but only after the ball has stopped
            // moving.
            if (StrokeCount() >= GolfHole.MAX_STROKES && golfBall.getGolfBallState() != GolfBallState.MOVING)
            {
                CompletedGolfHole();
            }



            if (animTimer < 2000)
                animTimer += gameTime.ElapsedGameTime.Milliseconds;

            // Uses the look-at camera while aiming, with the player following the ball; otherwise
            // it uses the chase camera.
            if (golfBall.getGolfBallState() == GolfBallState.READY)
            {
                Game1.INSTANCE.Viewpoint.Cameras[Game1.LOOKAT_CAMERA_NAME].Enabled = true;
                Teleport(golfBall.Position);
            }
            else Game1.INSTANCE.Viewpoint.Cameras[Game1.CHASE_CAMERA_NAME].Enabled = true;


            // Three phases: when no swing is pending, either wait out the cooldown or read input;
            // otherwise, count the swing delay.
            if (delayTimer <= 0)
            {
                if (shotCooldownTimer > 0)
                {
                    shotCooldownTimer -= gameTime.ElapsedGameTime.Milliseconds;
                }
                else
                {

                    #region gamepad actions
                    gps = GamePad.GetState(controllingPlayer);

                    // Only a fresh Start press pauses. The pause screen's previous pad state is
                    // seeded with this press, so the same press doesn't also act in the menu.
                    if (gps.Buttons.Start == ButtonState.Pressed && pgps.Buttons.Start != ButtonState.Pressed)
                    {
                        Game1.INSTANCE.ChangeGameState(GameState_Paused.GetInstance(Game1.INSTANCE));
                        GameState_Paused.GetInstance(Game1.INSTANCE).selectedItem = 0;
                        GameState_Paused.GetInstance(Game1.INSTANCE).pgps[(int)controllingPlayer] = gps;
                    }



                    if (golfBall.getGolfBallState() == GolfBallState.READY)
                    {

                        golfBall.collisionsThisSec = 0;

                        // With LeftShift and F held on the keyboard, each Up or Down press changes
                        // the force by 1.5.
                        if (InputService.IsKeyDown(Keys.LeftShift) && InputService.IsKeyDown(Keys.F))
                        {
                            if (InputService.IsKeyPressed(Keys.Up))
                            {
                                Force += 1.5f;
                            }
                            if (InputService.IsKeyPressed(Keys.Down))
                            {
                                Force -= 1.5f;
                            }
                        }


                        // Only the sign of the right stick's Y matters: the force moves by 0.45
                        // per frame, so going from 5 to 40 takes 78 frames.
                        Force += (gps.ThumbSticks.Right.Y > 0) ? .45f : ((gps.ThumbSticks.Right.Y == 0) ? 0 : -.45f);
                        // The left stick's X turns the aim by up to 1.125 degrees per frame;
                        // pushing right lowers the angle.
                        ShotAngle_Degrees -= (0.5f * gps.ThumbSticks.Left.X * 2.25f);



                        // Rotates Forward about Y: 0° gives (0,0,-1) and 90° gives (-1,0,0).
                        direction = Vector3.Transform(Vector3.Forward, Matrix.CreateRotationY(MathHelper.ToRadians(ShotAngle_Degrees)));
                        direction.Normalize();

                        // && binds tighter than ||, so this is NumPad7 or a fresh A press. Setting
                        // delayTimer to 1 moves the next update into the delay branch.
                        if (InputService.IsKeyPressed(Keys.NumPad7) || gps.Buttons.A == ButtonState.Pressed && pgps.Buttons.A != ButtonState.Pressed)
                        {
                            delayTimer = 1;
                            animTimer = 0;
                        }
                    }

                    // pgps is only refreshed when input is read, so during a swing or cooldown it
                    // keeps the older state.
                    pgps = gps;
                    #endregion
                }
            }
            else
            {
                delayTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (delayTimer > 450)
                {
                    delayTimer = 0;
                    // Hit sounds depend on force: up to 10 is light, up to 20 is medium, and above
                    // that is hard.
                    Shoot(Force, direction);
                    if (Force <= 10)
                        Game1.INSTANCE.playSound("hit_light");
                    else if (Force <= 20)
                        Game1.INSTANCE.playSound("hit_medium");
                    else
                        Game1.INSTANCE.playSound("hit_hard");

                    shotCooldownTimer = 500;
                }
            }

            // Places the avatar before the animation is advanced, so the bones use this frame's
            // World matrix.
            updateAvatarStuff(gameTime);



            // The animation is Idle while aiming, Swing while a shot is pending and EndSwing once
            // the ball leaves READY. Each one is assigned only on change, because assigning
            // rewinds it.
            if (AvatarModel.IsLoaded)
            {
                if (golfBall.getGolfBallState() == GolfBallState.READY)
                {
                    if (delayTimer <= 0)
                    {
                        if (CurrentAnimation != AnimationType.Idle)
                            CurrentAnimation = AnimationType.Idle;
                    }
                    else
                    {
                        if (CurrentAnimation != AnimationType.Swing)
                            CurrentAnimation = AnimationType.Swing;
                    }
                }
                else
                {
                    if (CurrentAnimation != AnimationType.EndSwing)
                        CurrentAnimation = AnimationType.EndSwing;
                }

                customAnimations[(int)CurrentAnimation].Update(gameTime.ElapsedGameTime, true);
                currentBoneTransforms = customAnimations[(int)CurrentAnimation].BoneTransforms;
                BonesToWorldSpace(AvatarModel, currentBoneTransforms, bonesWorldSpace);

                // When the clip reaches its end, assigning the same value goes through the setter
                // and rewinds it to zero.
                if (customAnimations[(int)CurrentAnimation].CurrentPosition == customAnimations[(int)CurrentAnimation].Length)
                {
                    CurrentAnimation = CurrentAnimation;
                }
            }

            base.customUpdate(gameTime);
        }

        public AnimationType CurrentAnimation
        {
            get { return currentAnimation; }
            set
            {
                // Every assignment restarts the clip, including an assignment of the current
                // value.
                customAnimations[(int)value].CurrentPosition = TimeSpan.Zero;
                currentAnimation = value;
            }
        }

        private void customLoadContent()
        {
            golfClub = Game1.INSTANCE.Content.Load<Model>("Animation/golfClub");
            clubTexture = Game1.INSTANCE.Content.Load<Texture2D>("Animation/putter");

            // Prefilled with identity matrices so BonesToWorldSpace can assign by index.
            bonesWorldSpace = new List<Matrix>(AvatarRenderer.BoneCount);
            for (int i = 0; i < AvatarRenderer.BoneCount; i++)
                bonesWorldSpace.Add(Matrix.Identity);


            CustomAvatarAnimation.CustomAvatarAnimationData animation = Game1.INSTANCE.Content.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Animation/anim_idle");
            customAnimations[(int)AnimationType.Idle] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(animation.Name, animation.Length, animation.Keyframes);
            animation = Game1.INSTANCE.Content.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Animation/anim_putt");
            customAnimations[(int)AnimationType.Swing] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(animation.Name, animation.Length, animation.Keyframes);
            animation = Game1.INSTANCE.Content.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Animation/anim_done");
            customAnimations[(int)AnimationType.EndSwing] = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(animation.Name, animation.Length, animation.Keyframes);

            CurrentAnimation = AnimationType.Idle;
        }
        /// <summary>
        /// Bones are handled in index order, each combined with its parent's entry from
        /// boneToUpdate, so a parent's matrix is from this pass only if its index is lower. Root
        /// bones (parent -1) use renderer.World.
        /// </summary>
        private static void BonesToWorldSpace(AvatarRenderer renderer, IList<Matrix> boneTransforms, List<Matrix> boneToUpdate)
        {
            IList<Matrix> bindPose = renderer.BindPose;
            IList<int> parentBones = renderer.ParentBones;

            for (int bone = 0; bone < AvatarRenderer.BoneCount; bone++)
            {
                Matrix parentTransform =
                    (parentBones[bone] != -1) ?
                        boneToUpdate[parentBones[bone]] :
                        renderer.World;

                // The animated local transform is applied first, then the bind pose, then the
                // parent's world transform.
                boneToUpdate[bone] = (boneTransforms[bone] * bindPose[bone]) * parentTransform;
            }
        }

        public void updateAvatarStuff(GameTime gameTime)
        {
            // Yaw of the active camera's forward vector on the XZ plane, found with Atan2(X, Z).
            float radAngle = (float)Math.Atan2(Game1.INSTANCE.Viewpoint.ActiveCamera.Orientation.Forward.X, Game1.INSTANCE.Viewpoint.ActiveCamera.Orientation.Forward.Z);


            // The offset is 9 for avatars shorter than 1.47 and 10 otherwise.
            float FORWARD = 9;
            if (avatarHeight < 1.47f)
                FORWARD = 9;
            else if (avatarHeight < 1.54f)
                FORWARD = 10f;
            else
                FORWARD = 10f;

            Vector3 relativePosition = Vector3.Transform(new Vector3(FORWARD, 8f, 2), Matrix.CreateRotationY(radAngle));

            // After the shot, the avatar faces the shot direction (angle + 180°) instead of the
            // camera, with its Z offset mirrored.
            if (golfBall.getGolfBallState() != GolfBallState.READY)
            {
                radAngle = MathHelper.ToRadians(ShotAngle_Degrees + 180);
                relativePosition = Vector3.Transform(new Vector3(FORWARD, 8f, -2), Matrix.CreateRotationY(radAngle));
            }

            // Scaled up 25 times, turned 90° past the chosen yaw and placed at the player's
            // position plus the rotated offset.
            AvatarModel.World = Matrix.CreateScale(25f) *
                   Matrix.CreateRotationY(radAngle + MathHelper.ToRadians(90)) *
                   Matrix.CreateTranslation(Position + relativePosition);

            AvatarModel.View = Game1.INSTANCE.Viewpoint.ActiveCamera.View;
            AvatarModel.Projection = Game1.INSTANCE.Viewpoint.ActiveCamera.Projection;
        }

        public override void customDraw(Effect z_effect, EffectParameter z_world, EffectParameter z_texture)
        {
            if (!inGame) return;

            // Uses the custom animation and the club once bone transforms exist; before that it
            // draws the preset Clap animation.
            if (currentBoneTransforms != null)
            {
                AvatarModel.Draw(currentBoneTransforms, customExpression);
                DrawGolfClub();
            }
            else AvatarModel.Draw(AvatarAnimation.BoneTransforms, AvatarAnimation.Expression);

            // The aim pointer sits on the ball, stretched twice along Z and turned by the shot
            // angle.
            if (golfBall.getGolfBallState() == GolfBallState.READY)
                Game1.INSTANCE.DrawModel(Game1.INSTANCE.pointer, Game1.INSTANCE.red, golfBall.Position, new Vector3(1f, 1f, 2f), new Vector3(0, MathHelper.ToRadians(ShotAngle_Degrees), 0));
        }

        /// <summary>
        /// The club's mesh is scaled and turned into the hand bone's local frame, then multiplied
        /// by bone 49's world matrix.
        /// </summary>
        private void DrawGolfClub()
        {
            // Draw the golf club:
            Matrix modelTransform =
                Matrix.CreateScale(0.01f) *
                Matrix.CreateRotationZ(MathHelper.ToRadians(-110)) *
                Matrix.CreateRotationY(MathHelper.ToRadians(-180)) *
                Matrix.CreateRotationX(MathHelper.ToRadians(-90)) *
                Matrix.CreateTranslation(0.05f, 0, 0);

            foreach (ModelMesh mesh in golfClub.Meshes)
            {
                foreach (BasicEffect basicEffect in mesh.Effects)
                {
                    basicEffect.EnableDefaultLighting();
                    basicEffect.World = modelTransform * bonesWorldSpace[49];
                    basicEffect.View = Game1.INSTANCE.Viewpoint.ActiveCamera.View;
                    basicEffect.Projection = Game1.INSTANCE.Viewpoint.ActiveCamera.Projection;
                    basicEffect.Texture = clubTexture;
                }
                mesh.Draw();
            }
        }

        public void customDrawAvatar()
        {
        }

        /// <summary>
        /// Maps negative input to 0, zero to 1 and positive input to -1.
        /// </summary>
        private float toggleDirection(float z_value)
        {
            if (z_value < 0f)
            {
                return 0f;
            }
            else if (z_value == 0f)
            {
                return 1f;
            }
            else
            {
                return -1f;
            }
        }

        /// <summary>
        /// Resets only the current hole's history entry.
        /// </summary>
        public override void Reset()
        {
            SetStrokeCount(0);
            SetPlayerState(Player.State.READY);
            base.Reset();
        }

        /// <summary>
        /// The first shot moves READY to PLAYING; the ball is only hit while PLAYING, so shots
        /// after COMPLETED do nothing.
        /// </summary>
        public void Shoot(float z_force, Vector3 z_direction)
        {
            if (PlayerState() == Player.State.READY)
                SetPlayerState(Player.State.PLAYING);

            if (PlayerState() == Player.State.PLAYING)
                golfBall.Hit(z_force, z_direction);
        }

        /// <summary>
        /// Does nothing once the hole is complete; at the limit it completes the hole instead of
        /// counting, so this method never pushes the count past MAX_STROKES.
        /// </summary>
        public void incrementStrokeCount()
        {
            if (PlayerState() == Player.State.COMPLETED) return;
            if (StrokeCount() >= GolfHole.MAX_STROKES)
            {
                CompletedGolfHole();
            }
            else
            {
                SetStrokeCount(StrokeCount() + 1);
            }
        }

        public void CompletedGolfHole()
        {
            SetPlayerState(Player.State.COMPLETED);
            // Asks the ball to stop instead of setting its state directly.
            golfBall.DesiredGolfBallState = GolfBallState.STOPPED;
            if (!soundPlayed)
            {
                Game.playSound("ball_inHole");
                soundPlayed = true;
                // Clapping plays on top of the in-hole sound when the hole took one stroke or
                // none.
                if (StrokeCount() <= 1)
                    Game.playSound("clapping");
            }
        }

        /// <summary>
        /// Adds up all holes, so unplayed holes contribute 0.
        /// </summary>
        public int GetTotalStrokeCount()
        {
            int total = 0;
            for (int i = 0; i < golfHistoryList.Count; i++)
            {
                total += StrokeCount(i);
            }
            return total;
        }

        /// <summary>
        /// Counts completed holes only; for example, 3 strokes on a par 4 plus 5 on a par 4 gives 8
        /// − 8 = 0.
        /// </summary>
        public int GetScore()
        {
            int score = 0;
            int par = 0;

            for (int i = 0; i < golfHistoryList.Count; i++)
            {
                if (golfHistoryList[i].PlayerState == Player.State.COMPLETED)
                {
                    score += StrokeCount(i);
                    par += ParCount(i);
                }
            }

            return score - par;
        }

        #region avatar stuff
        public void RefreshAvatarModel()
        {
            SignedInGamer gamer = Gamer.SignedInGamers[controllingPlayer];
            setAvatarPic(gamer);
            // With no signed-in gamer or no valid avatar, it falls back to the random description
            // made in the constructor.
            if (gamer == null || gamer.Avatar == null || !gamer.Avatar.IsValid)
            {
                AvatarModel = new AvatarRenderer(avatarDescription);
                avatarHeight = avatarDescription.Height;
            }
            else
            {
                AvatarModel = new AvatarRenderer(gamer.Avatar);
                avatarHeight = gamer.Avatar.Height;
            }

            // Any picture just set by setAvatarPic is cleared while the player is not in the game.
            if (!inGame)
                AvatarPic = Game1.INSTANCE.EmptyTexture;
        }

        public void setAvatarPic(SignedInGamer gamer)
        {
            if (gamer != null)
            {
                PlayerName = gamer.Gamertag;
                AvatarPic = gamer.GetProfile().GamerPicture;
            }
            else
            {
                PlayerName = "Player";

                // Without a gamer, the name becomes Player1 to Player4 with a matching texture;
                // every index past Three takes the fourth one.
                switch (controllingPlayer)
                {
                    case PlayerIndex.One: AvatarPic = Game1.INSTANCE.un1; PlayerName += "1"; break;
                    case PlayerIndex.Two: AvatarPic = Game1.INSTANCE.un2; PlayerName += "2"; break;
                    case PlayerIndex.Three: AvatarPic = Game1.INSTANCE.un3; PlayerName += "3"; break;
                    default: AvatarPic = Game1.INSTANCE.un4; PlayerName += "4"; break;
                }
            }
        }
        #endregion
    }
}
