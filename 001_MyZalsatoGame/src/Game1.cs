using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Zalsato.Xna.Framework;
using Zalsato.Xna.Framework.Graphics;
using Zalsato.Xna.Framework.Input;
using Zalsato.Xna.Framework.Physics;
using Zalsato.Xna.Framework.Physics.CollisionSystems;
using Zalsato.Xna.Framework.Viewpoint;
using Zalsato.Xna.Framework.Viewpoint.Cameras;

using PririVo.Runtime.Support;


namespace MyZalsatoGame
{
	/// <summary>
	/// This is the main type for your game
	/// </summary>
	/// 
	public class Game1 : Microsoft.Xna.Framework.Game, ICollisionCallback, ICameraCallback
	{
		// ================================= Game Setup ===========================================
		// ========================================================================================
		public BloomSettings BloomSettings = BloomSettings.PresetSettings[0];

		public const string LOOKAT_CAMERA_NAME = "Look At Camera";
		public const string CHASE_CAMERA_NAME = "Chase Camera";
		public const string STATIC_CAMERA_NAME = "Static Camers";

		public const string SCREEN_MAIN_MENU = "MainMenu";
		public const string SCREEN_PLAY_HOLE = "PlayHole";
		public const string SCREEN_END_HOLE = "EndHole";
		public const string SCREEN_END_GAME = "EndGame";

		/// <summary>
		/// This field is never read in this file.
		/// </summary>
		public int TRIAL_ENDS_AT_HOLE = 5;

		public static Game1 INSTANCE;

		/// <summary>
		/// Exactly four entries, ranked best first, each filled with every hole by
		/// populateDefaultHighScoreValues.
		/// </summary>
		public SaveGameData[] HighScores = new SaveGameData[] { new SaveGameData(), new SaveGameData(), new SaveGameData(), new SaveGameData() };

		public int AmountLoaded = 0;
		public volatile bool EverythingIsLoaded = false;


		// input
		private InputComponent input = null;


		// needed for physics
		private PririVo.Runtime.Support.ThreadPoolComponent threadPoolComponent = null;

		// light
		private Model lightModel = null;
		public Model LightModel { get { return lightModel; } }
		private Texture2D lightTexture = null;
		public Texture2D LightTexture { get { return lightTexture; } }

		// input
		public InputComponent Input { get { return input; } }

		// basic effect
		private BasicEffect basicEffect = null;
		public BasicEffect BasicEffect { get { return basicEffect; } }

		// pssm effect
		private PssmEffect pssmEffect = null;
		public PssmEffect PssmEffect { get { return pssmEffect; } }

		// graphics device
		private GraphicsDeviceManager graphics = null;
		public GraphicsDeviceManager Graphics { get { return graphics; } }

		// rasterizer state for the 3D scene; sprite batches replace the device's, so Draw puts it back
		private RasterizerState rasterizerState = RasterizerState.CullCounterClockwise;
		public RasterizerState RasterizerState { get { return rasterizerState; } set { rasterizerState = value; } }

		// physics component
		private PhysicsComponent physics = null;
		public PhysicsComponent Physics { get { return physics; } }

		// viewpoint component
		private ViewpointComponent viewpoint = null;
		public ViewpointComponent Viewpoint { get { return viewpoint; } }

		//Font for displaying messages
		private SpriteFont gameFont = null;
		public SpriteFont ashFont = null;
		public SpriteFont scoreFont = null;
		public SpriteFont GameFont { get { return gameFont; } }

		//Used to create vertex buffers for drawing primitives
		private VertexDeclaration vertexDeclaration = null;
		public VertexDeclaration VertexDeclaration { get { return vertexDeclaration; } }

		private SpriteBatch spriteBatch = null;
		public SpriteBatch SpriteBatch { get { return spriteBatch; } }

		//=========================================================================================
		//=======================================Entities==========================================
		//=========================================================================================

		// collision rigidbodies list
		private List<EntityPhysics> entityPhysicsList = null;
		public List<EntityPhysics> EntityPhysicsList { get { return entityPhysicsList; } }

        //base Entity list
        private List<Entity> entityList = null;
        public List<Entity> EntityList { get { return entityList; } }

		// player list
		private List<Player> playerList = null;
		public List<Player> PlayerList { get { return playerList; } }

		//placeholder for playerName and image index associated with it
		public PlayerIndex MenuPlayer;

		// game holes
		private List<GolfHole> golfHoleList = null;
		private GolfCourse golfCourse = null;
		public List<GolfHole> GolfHoleList { get { return golfHoleList; } }
		public GolfCourse GolfCourse { get { return golfCourse; } }

		// unlit effect used for the environment
		private Effect unlitEffect;

		// list of environment models
        public Model env_grass, env_rock, env_sky, env_trees1, env_trees2, env_trees3, env_trees4, env_trees5, env_trees6;
        public Model course_in, course_out;
        public Model pointer;
  
        // individual environment textures
        public Texture2D trees, trees_mask, sky, rock, grass;
  
        // empty texture for rock
        public Texture2D empty;

        public Texture2D course, red, un1, un2, un3, un4, un;

        // Bloom Component
        public BloomComponent Bloom;
        
        //====================================Serialization==============================================
        public SaveGame SaveGame;
        public System.Threading.Thread thread;

		// empty texture
		private Texture2D emptyTexture = null;
		public Texture2D EmptyTexture { get { return emptyTexture; } }


		//=================BackGround & transparantColour==================20-11-2011==================
		private Color bgColour;
		public Color BgColour
		{
			get { return bgColour; }
			set { bgColour = value; }
		}
		//==================================================================================



        //===================GameStates======================20-11-2011========================
        private GameState currentState;
        private GameState newState;




		// last collision info
		private CollisionInfo lastCollisionInfo = null;
		public CollisionInfo LastCollisionInfo { get { return lastCollisionInfo; } }


		private byte fadeAlpha = 0;
		private bool fadeOut = false;

		//===================sound=========================20-11-2011=================

		Microsoft.Xna.Framework.Audio.AudioEngine engine;
		public Microsoft.Xna.Framework.Audio.SoundBank soundBank;
        private WaveBank waveBank;

        private Microsoft.Xna.Framework.Audio.Cue currentMusic;

		public Microsoft.Xna.Framework.Audio.Cue CurrentMusic
		{
			get { return currentMusic; }
            // The new cue starts before the old one is disposed. Setting null plays a fresh
            // "Silence" cue in place of stopping the music.
            set
            {
                if (value == null)
                {

                    Microsoft.Xna.Framework.Audio.Cue old = currentMusic;

                    currentMusic = soundBank.GetCue("Silence");
                    currentMusic.Play();

                    if (old != null)
                        old.Dispose(); //dispose the old cue
                }
                else if (currentMusic == value)
                {
                    //return if our new song equals the old one! no playing by the same track multiple times
                    return;
                }
                else
                {
                    Microsoft.Xna.Framework.Audio.Cue old = currentMusic;

                    currentMusic = value;
                    currentMusic.Play();

                    if (old != null)
                        old.Dispose(); //dispose the old cue
                }
            }
		}
		public void setMusic(string trackName)
		{
			if (trackName != null)
			{
				// Names are compared here, so asking for the playing track does nothing even when
				// a new cue would have been made.
				if (trackName == currentMusic.Name)
				{
					//dont change
				}
				else
				{
					this.CurrentMusic = soundBank.GetCue(trackName);
				}
			}
			else
			{
				//stop playlist
				this.CurrentMusic = soundBank.GetCue("Silence");
			}
		}
		public void setMusicVolume(float volume)
		{
			//sets default volume
			if (engine != null)
				engine.GetCategory("Music").SetVolume(volume);
		}
		/// <summary>
		/// Each call gets a new cue from the bank, so the same sound can overlap itself.
		/// </summary>
		public void playSound(string soundName)
		{
			//For Effect
			Microsoft.Xna.Framework.Audio.Cue effect = soundBank.GetCue(soundName);
			effect.Play();
		}
        /// <summary>
        /// INSTANCE is set first, so code reached from the constructor can already use
        /// Game1.INSTANCE.
        /// </summary>
        public Game1()
        {
			Game1.INSTANCE = this;

            this.Components.Add(new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(this));

            this.Window.Title = "Fun with Physics";

			//initialize the graphics device
			graphics = new GraphicsDeviceManager(this);

			graphics.PreferredBackBufferWidth = 1280;
			graphics.PreferredBackBufferHeight = 720;
			graphics.IsFullScreen = true;
			graphics.ApplyChanges();

			// Multisampling is a preference, as in XNA 3.1: asked for once the device exists, it
			// takes as many samples as the device offers, and none where it offers none.
			graphics.PreferMultiSampling = true;
			graphics.SynchronizeWithVerticalRetrace = false;
			graphics.ApplyChanges();
			// The back buffer is forced to 1280x720 with a 24-bit depth and 8-bit stencil buffer
			// each time the device is created, whatever the preferred settings say.
			graphics.PreparingDeviceSettings += delegate(object sender, PreparingDeviceSettingsEventArgs e)
			{
				e.GraphicsDeviceInformation.PresentationParameters.BackBufferWidth = 1280;
				e.GraphicsDeviceInformation.PresentationParameters.BackBufferHeight = 720;
				e.GraphicsDeviceInformation.PresentationParameters.DepthStencilFormat = DepthFormat.Depth24Stencil8;
			};

			//initialize the viewpoint
			viewpoint = new ViewpointComponent(this);
			this.Components.Add(viewpoint);

			// create new physics
			physics = new PhysicsComponent(this, new SweepAndPruneCollisionSystem(), this);
			Components.Add(physics);

			// start with empty rigid body and collision group collections
			physics.RigidBodies.Clear();
			physics.CollisionSystem.CollisionGroups.Clear();

			//load the content in the \Content\ directory
			Content.RootDirectory = "Content";

			//create list managers
			entityPhysicsList = new List<EntityPhysics>();
            entityList = new List<Entity>();
			playerList = new List<Player>();
			golfHoleList = new List<GolfHole>();

			//create input component
			input = new InputComponent(this);
			this.Components.Add(input);

            //===========================Methods Called============================= 20-11-2011=======================
			this.IsFixedTimeStep = false;
			this.TargetElapsedTime = TimeSpan.FromSeconds(1.0 / 60.0);
			threadPoolComponent = new PririVo.Runtime.Support.ThreadPoolComponent(this);
			this.Components.Add(threadPoolComponent);
		}

		/// <summary>
		/// Allows the game to perform any initialization it needs to before starting to run.
		/// This is where it can query for any required services and load any non-graphic
		/// related content.  Calling base.Initialize will enumerate through any components
		/// and initialize them as well.
		/// </summary>
		protected override void Initialize()
        {
		    BgColour = Color.CornflowerBlue;

            //Register Cameras
			LookAtCamera lookAtCamera = new LookAtCamera(this, LOOKAT_CAMERA_NAME, this);
			lookAtCamera.Position = new Vector3(0, 120, 120f);
			lookAtCamera.FarPlaneDistance = 10000;
            viewpoint.Cameras.Add(lookAtCamera);

			ChaseCamera chaseCamera = new ChaseCamera(this, CHASE_CAMERA_NAME, this);
			chaseCamera.FarPlaneDistance = 10000;
			viewpoint.Cameras.Add(chaseCamera);

			StaticCamera staticCamera = new StaticCamera(this, STATIC_CAMERA_NAME);
			staticCamera.Position = new Vector3(0, 150, 120f);
			staticCamera.Orientation = Matrix.CreateRotationX(-MathHelper.PiOver4);
			staticCamera.FarPlaneDistance = 10000;
			viewpoint.Cameras.Add(staticCamera);

            //Create Effects

			pssmEffect = new PssmEffect(GraphicsDevice, this.GetContent().Load<Effect>("Effects/PSSM"));

			pssmEffect.EnableDefaultLighting();
			pssmEffect.DiffuseTextureEnabled = true;

            //Turn the physics on
            physics.AsyncEnabled = false;
            // Physics runs synchronously. The EndUpdate/BeginUpdate pair in Update splits each
            // step around the state update.
            physics.Enabled = true;
            
            // Disable debug lines
            physics.DrawAABBs = false;
            

            
            //Create screens that will be switch between

            createScreens();
			Bloom = new BloomComponent(this);
			Bloom.Settings = BloomSettings;
			Components.Add(Bloom);

			//sound
			engine = new Microsoft.Xna.Framework.Audio.AudioEngine("Content\\Audio\\miniGolf.xgs");
			soundBank = new Microsoft.Xna.Framework.Audio.SoundBank(engine, "Content\\Audio\\Sound Bank.xsb");
			waveBank = new Microsoft.Xna.Framework.Audio.WaveBank(engine, "Content\\Audio\\Wave Bank.xwb");
			engine.Update();
			// currentMusic is given a cue here so setMusic can read currentMusic.Name without it
			// being null.
			this.CurrentMusic = soundBank.GetCue("Silence");
            //===========================Methods Called=============================

			base.Initialize();
		}


		private void createScreens()
		{
		}


		/*=============================================================================================
		 * Name:        populateDefaultHighScoreValues
		 * Description: Randomly generates four sets of scores for our default high scores
		<=============================================================================================*/
		private void populateDefaultHighScoreValues()
		{
			// Random.Next's upper bound is exclusive, so (3, 5) gives 3 or 4. Each row gets a
			// range one higher than the one before, so the default table usually comes out ranked
			// from best to worst.
			Random rnd = new Random();

            // GolfHoleList must already be filled, so this runs after createComponents. Calling it
            // twice would append a second set of holes to each entry.
            for (int i = 0; i < GolfHoleList.Count; i++)
            {
				GolfHistory gameData1 = new GolfHistory();

				gameData1.Number = i;
				gameData1.PlayerState = Player.State.COMPLETED;

				gameData1.ParCount = GolfHoleList[i].ParCount; 
				gameData1.StrokeCount = rnd.Next(3, 5);
				// The player name stored on each default entry is what DrawHighScores uses to look
				// up its picture.
				gameData1.PlayerName = "Player1";

				HighScores[0].GolfHistoryList.Add(gameData1);
			}

			for (int i = 0; i < GolfHoleList.Count; i++)
			{
				GolfHistory gameData2 = new GolfHistory();

				gameData2.Number = i;
				gameData2.PlayerState = Player.State.COMPLETED;

				gameData2.ParCount = GolfHoleList[i].ParCount; 
				gameData2.StrokeCount = rnd.Next(4, 6);
				gameData2.PlayerName = "Player2";

				HighScores[1].GolfHistoryList.Add(gameData2);
			}

			for (int i = 0; i < GolfHoleList.Count; i++)
			{
				GolfHistory gameData3 = new GolfHistory();

				gameData3.Number = i;
				gameData3.PlayerState = Player.State.COMPLETED;

				gameData3.ParCount = GolfHoleList[i].ParCount; 
				gameData3.StrokeCount = rnd.Next(5, 7);
				gameData3.PlayerName = "Player3";

				HighScores[2].GolfHistoryList.Add(gameData3);
			}

			for (int i = 0; i < GolfHoleList.Count; i++)
			{
				GolfHistory gameData4 = new GolfHistory();

				gameData4.Number = i;
				gameData4.PlayerState = Player.State.COMPLETED;

				gameData4.ParCount = GolfHoleList[i].ParCount; 
				gameData4.StrokeCount = rnd.Next(6, 8);
				gameData4.PlayerName = "Player4";

				HighScores[3].GolfHistoryList.Add(gameData4);
			}


		}

		/*=============================================================================================
		 * Name:        createComponents
		 * Description: Builds up our game objects and populates our Lists with them
		<=============================================================================================*/
		private void createComponents()
		{



			Ground ground = EntityFactory.createGround(this, Vector3.Zero + (new Vector3(0, -50, 0)), new Vector3(2000, 1, 2000));


            //Creates the course
			golfCourse = EntityFactory.createGolfCourse
                (this,
                    "Models/Environment/all_inside",
                    "Models/Environment/combo_tiled_1",
                    "Models/Environment/all_outside",
                    "Models/Environment/combo_tiled_1",
                    "Models/cube",
                    "Models/Environment/combo_tiled_1");

			//Create holes
			GolfHole hole0 = EntityFactory.createGolfHole(this, 0, 2,
				new Vector3(135, -1, 348),
				new Vector3(315, 10, 450),
				new Vector3(224, 50, 400),
				new Vector3(250, 150, 330),
				90);

			GolfHole hole1 = EntityFactory.createGolfHole(this, 1, 2,
				new Vector3(-171, -1, 368),
				new Vector3(32, 10, 367),
				new Vector3(-66, 50, 367),
				new Vector3(260, 100, 215),
				90);

			GolfHole hole2 = EntityFactory.createGolfHole(this, 2, 3,
				new Vector3(-223, -1, 191),
				new Vector3(-310, 10, 411),
				new Vector3(-269, 50, 301),
				new Vector3(150, 100, 435),
				0);

			GolfHole hole3 = EntityFactory.createGolfHole(this, 3, 2,
				new Vector3(83, -1, 193),
				new Vector3(-108, 10, 193),
				new Vector3(-23, 50, 194),
				new Vector3(265, 100, 240),
				270);

			GolfHole hole4 = EntityFactory.createGolfHole(this, 4, 2,
				new Vector3(458, -1, 168),
				new Vector3(169, 22, 269),
				new Vector3(309, 50, 221),
				new Vector3(370, 100, 340),
				295);

			GolfHole hole5 = EntityFactory.createGolfHole(this, 5, 2,
				new Vector3(451, -1, -160),
				new Vector3(472, 10, 51),
				new Vector3(473, 50, -50),
				new Vector3(130, 100, 435),
				0);

			GolfHole hole6 = EntityFactory.createGolfHole(this, 6, 2,
				new Vector3(286, -1, -397),
				new Vector3(418, 10, -264),
				new Vector3(358, 50, -324),
				new Vector3(240, 100, 390),
				60);

			GolfHole hole7 = EntityFactory.createGolfHole(this, 7, 2,
				new Vector3(5, -1, -429),
				new Vector3(185, 10, -429),
				new Vector3(98, 50, -430),
				new Vector3(250, 100, 290),
				90);

			GolfHole hole8 = EntityFactory.createGolfHole(this, 8, 2,
				new Vector3(-271, -1, -376),
				new Vector3(-63, 10, -376),
				new Vector3(-171, 50, -374),
				new Vector3(260, 100, 270),
				90);

			GolfHole hole9 = EntityFactory.createGolfHole(this, 9, 2,
				new Vector3(-427, -1, -173),
				new Vector3(-370, 10, -319),
				new Vector3(-425, 50, -246),
				new Vector3(200, 100, 400),
				115);

			GolfHole hole10 = EntityFactory.createGolfHole(this, 10, 3,
				new Vector3(-368, -1, 130),
				new Vector3(-444, 10, -83),
				new Vector3(-425, 50, 19),
				new Vector3(200, 100, 430),
				145);

			GolfHole hole11 = EntityFactory.createGolfHole(this, 11, 2,
				new Vector3(-115, -1, 80),
				new Vector3(-257, 10, 96),
				new Vector3(-182, 50, 86),
				new Vector3(220, 100, 280),
				270);

			GolfHole hole12 = EntityFactory.createGolfHole(this, 12, 3,
				new Vector3(208, -1, 75),
				new Vector3(-1, 10, 75),
				new Vector3(103, 50, 75),
				new Vector3(280, 100, 280),
				270);

			GolfHole hole13 = EntityFactory.createGolfHole(this, 13, 2,
				new Vector3(294, -1, -72),
				new Vector3(355, 10, 55),
				new Vector3(326, 50, -45),
				new Vector3(140, 100, 420),
				0);

			GolfHole hole14 = EntityFactory.createGolfHole(this, 14, 2,
				new Vector3(74, -1, -306),
				new Vector3(186, 10, -194),
				new Vector3(140, 50, -255),
				new Vector3(210, 100, 355),
				325);

			GolfHole hole15 = EntityFactory.createGolfHole(this, 15, 3,
				new Vector3(-11, -1, -254),
				new Vector3(-7, 10, -199),
				new Vector3(-81, 50, -238),
				new Vector3(220, 100, 280),
				90);

			GolfHole hole16 = EntityFactory.createGolfHole(this, 16, 2,
				new Vector3(-265, +3, -71),
				new Vector3(-266, 10, -228),
				new Vector3(-266, 50, -133),
				new Vector3(125, 100, 400),
				180);

			GolfHole hole17 = EntityFactory.createGolfHole(this, 17, 3,
				new Vector3(172, +40, -77),
				new Vector3(-133, 10, -77),
				new Vector3(22, 50, -77),
				new Vector3(400, 100, 280),
				270);

			
		    // AmountLoaded rises in steps of 10: four steps here and six in LoadEverything, 100 in
		    // all once loading is done.
		    AmountLoaded += 10;

			//Create the GolfBall
			Vector3 StartPosition = hole0.TeePosition;

			AmountLoaded += 10;
			GolfBall golfBall_0 = EntityFactory.createGolfBall(this, StartPosition, new Vector3(1.5f));

			AmountLoaded += 10;
			Player player_0 = EntityFactory.createPlayer(this, StartPosition, new Vector3(1.0f), golfBall_0, PlayerIndex.One);

			GolfBall golfBall_1 = EntityFactory.createGolfBall(this, StartPosition, new Vector3(1.5f));
			Player player_1 = EntityFactory.createPlayer(this, StartPosition, new Vector3(1.0f), golfBall_1, PlayerIndex.Two);

			GolfBall golfBall_2 = EntityFactory.createGolfBall(this, StartPosition, new Vector3(1.5f));
			AmountLoaded += 10;
			Player player_2 = EntityFactory.createPlayer(this, StartPosition, new Vector3(1.0f), golfBall_2, PlayerIndex.Three);

			GolfBall golfBall_3 = EntityFactory.createGolfBall(this, StartPosition, new Vector3(1.5f));
			Player player_3 = EntityFactory.createPlayer(this, StartPosition, new Vector3(1.0f), golfBall_3, PlayerIndex.Four);

            // The loop sets the hole on whatever is in PlayerList at this point, so it must come
            // after the players are created.
            foreach (Player player in playerList)
            {

                player.GolfHole = hole0;
            }
		}


        //Loads all the game content
		private void LoadEverything()
		{
            // LoadEverything runs on a thread-pool task, not the game thread. Anything it fills is
            // only complete once EverythingIsLoaded is set.
            un = Content.Load<Texture2D>("Menus/unknown");
            un1 = Content.Load<Texture2D>("Menus/unknown1");
            un2 = Content.Load<Texture2D>("Menus/unknown2");
            un3 = Content.Load<Texture2D>("Menus/unknown3");
            un4 = Content.Load<Texture2D>("Menus/unknown4");

            // createComponents must run before populateDefaultHighScoreValues, because the default
            // scores read par values from the holes it creates.
            createComponents();

			populateDefaultHighScoreValues();
			// SaveGame is built after the default scores are filled in, so it starts from the
			// default table.
			this.SaveGame = new SaveGame(this);

            //setup our model
			AmountLoaded += 10;
			this.lightModel = Content.Load<Model>("Models/SphereHighPoly");

			//setup our basic effect
			basicEffect = new BasicEffect(GraphicsDevice);
			basicEffect.EnableDefaultLighting();
			basicEffect.TextureEnabled = true;
			basicEffect.PreferPerPixelLighting = true;

			vertexDeclaration = VertexPositionNormalTexture.VertexDeclaration;
            
			AmountLoaded += 10;
			unlitEffect = Content.Load<Effect>("Effects/PointSprite");

			env_grass = Content.Load<Model>("Models/Environment/env_grass");
			env_rock = Content.Load<Model>("Models/Environment/env_rock");
			env_sky = Content.Load<Model>("Models/Environment/env_sky");

			AmountLoaded += 10;
            env_trees1 = Content.Load<Model>("Models/Environment/env_trees1");
            env_trees2 = Content.Load<Model>("Models/Environment/env_trees2");
            env_trees3 = Content.Load<Model>("Models/Environment/env_trees3");
            env_trees4 = Content.Load<Model>("Models/Environment/env_trees4");

			AmountLoaded += 10;
            env_trees5 = Content.Load<Model>("Models/Environment/env_trees5");
            env_trees6 = Content.Load<Model>("Models/Environment/env_trees6");

            course_in = Content.Load<Model>("Models/Environment/all_inside");
            course_out = Content.Load<Model>("Models/Environment/all_outside");
            pointer = Content.Load<Model>("Models/pointer");

			AmountLoaded += 10;
            trees = Content.Load<Texture2D>("Models/Environment/trees");
            trees_mask = Content.Load<Texture2D>("Models/Environment/trees_mask");
            sky = Content.Load<Texture2D>("Models/Environment/sly_1");
            rock = Content.Load<Texture2D>("Models/Environment/rock_tiled_1");
            grass = Content.Load<Texture2D>("Models/Environment/grass_tiled_BIG");

            red = Content.Load<Texture2D>("Models/red");
            course = Content.Load<Texture2D>("Models/Environment/combo_tiled_1");
			AmountLoaded += 10;

            //Sets up the GameStates

			GameState_BetweenHoles.GetInstance(this);
			GameState_Complete.GetInstance(this);
			GameState_Corrupt.GetInstance(this);
			GameState_HiScores.GetInstance(this);
			GameState_Menu.GetInstance(this);
			GameState_Paused.GetInstance(this);
			GameState_Playing.GetInstance(this);
			GameState_PreGame.GetInstance(this);
			GameState_TrialOver.GetInstance(this);
        }

        //Loads graphic content that doesn't have a void delegate
		protected override void LoadContent()
		{
			//create the spirebatch
			spriteBatch = new SpriteBatch(GraphicsDevice);

			//load the font from the font file
			ashFont = Content.Load<SpriteFont>("Fonts/Ash");
			scoreFont = Content.Load<SpriteFont>("Fonts/Scores");
			gameFont = Content.Load<SpriteFont>("Fonts/Arial");

			emptyTexture = Content.Load<Texture2D>("Textures/fade");
			lightTexture = Content.Load<Texture2D>("Textures/whitetexture");

			this.empty = Content.Load<Texture2D>("Models/Environment/fade");

			// A state is set before the background load starts, so Update and Draw always have a
			// current state while loading runs.
			this.currentState = GameState_PressStart.GetInstance(this);

            // The thing that makes our stuff smooth and curvy!
            RasterizerState = new RasterizerState { MultiSampleAntiAlias = true };
            // Create a new TaskComplete delegate to a consolidated load process function

			//we need to load all our content before continuing.
            threadPoolComponent.AddTask(LoadEverything, createComponentsFinished, null);
		}

	
		//Signal that Content Loading is complete, allowing GameStates to change
        void createComponentsFinished(Task z_task, System.Exception z_exception)
        {
            // A failed load stops the game here, with its cause, rather than going on without
            // the content.
            if (z_exception != null)
                throw new InvalidOperationException("Loading the game failed.", z_exception);

            // Volatile, so the game thread sees the flag written by the thread-pool callback
            // without stale caching.
            EverythingIsLoaded = true;
        }

		/// <summary>
		/// UnloadContent will be called once per game and is the place to unload
		/// all content.
		/// </summary>
		protected override void UnloadContent()
		{
			// Unload any non ContentManager content here
			if (spriteBatch != null)
				spriteBatch.Dispose();
			if (emptyTexture != null)
				emptyTexture.Dispose();
			if (basicEffect != null)
				basicEffect.Dispose();
			if (pssmEffect != null)
				pssmEffect.Dispose();

			base.UnloadContent();
		}

		/// <summary>
		/// Allows the game to run logic such as updating the world,
		/// checking for collisions, gathering input, and playing audio.
		/// </summary>
		/// <param name="gameTime">Provides a snapshot of timing values.</param>
		protected override void Update(GameTime gameTime)
		{
			// The audio engine must be pumped every frame for cues to play, including during
			// fades.
			engine.Update();
			// wait for physics to finish if in progress -- need to know where objects are!
			Physics.EndUpdate();


			// Updates screen transitions here
			if (this.updateTransition(gameTime))
			{
                // Required update to show the artwork of this transition.
				base.Update(gameTime);
				// Physics.EndUpdate has already run this frame, but BeginUpdate is skipped here,
				// so the simulation stays frozen until the fade ends.
				return;
			}

            // Update current gamestate
            currentState.customUpdate(gameTime);

			// kick off physics update
			Physics.BeginUpdate(gameTime);

			// update the regular stuff
			base.Update(gameTime);
		}

		/// <summary>
		/// This is called when the game should draw itself.
		/// </summary>
		/// <param name="gameTime">Provides a snapshot of timing values.</param>
		protected override void Draw(GameTime gameTime)
		{
			// The frame is drawn into the bloom's scene target; the bloom puts it on screen.
			Bloom.BeginDraw();

			// Require explicit 3D
			restore3DStates();
			// The depth buffer is cleared to 1.0 every frame before the state draws, so the scene
			// gets fresh depth testing.
			GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.Black, 1.0f, 0);

			//draw current state custom graphics
			currentState.customDraw(spriteBatch, gameTime);

			// draw fading screen transition graphics
			spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
			//Global Screen Overlay
			spriteBatch.Draw(EmptyTexture, new Rectangle(0, 0, 1280, 720), new Color(Color.Black, fadeAlpha));
			spriteBatch.End();
			restore3DStates();

			base.Draw(gameTime);

			// black strip along the top edge of the screen
			spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
			// A fully opaque black strip 4 pixels high is drawn along the top edge after
			// everything else.
			spriteBatch.Draw(EmptyTexture, new Rectangle(0, 0, 1280, 4), new Color(Color.Black, (byte)255));
			spriteBatch.End();
		}

		/// <summary>
		/// Puts back the 3D render states that a sprite batch changes, as XNA 3.1's SaveState did
		/// when the batch ended.
		/// </summary>
		private void restore3DStates()
		{
			GraphicsDevice.BlendState = BlendState.Opaque;
			GraphicsDevice.DepthStencilState = DepthStencilState.Default;
			GraphicsDevice.RasterizerState = rasterizerState;
			GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;
		}

		//default draw
		public void DrawModel(Model z_model, Texture2D z_modelTexture, Effect z_effect, EffectParameter z_effectWorld, EffectParameter z_effectTexture, Vector3 z_position, Vector3 z_scale, Vector3 z_rotation)
		{
			//create rotation matrix
			Matrix rotationMatrix = Matrix.CreateFromYawPitchRoll(z_rotation.Y, z_rotation.X, z_rotation.Z);

			// Yaw comes from z_rotation.Y, pitch from X and roll from Z.
			DrawModel(z_model, z_modelTexture, z_effect, z_effectWorld, z_effectTexture, z_position, z_scale, rotationMatrix);
		}

		//default draw with matrix rotation
		public void DrawModel(Model z_model, Texture2D z_modelTexture, Effect z_effect, EffectParameter z_effectWorld, EffectParameter z_effectTexture, Vector3 z_position, Vector3 z_scale, Matrix z_rotation)
		{
			//create scale matrix
			Matrix scaleMatrix = Matrix.CreateScale(z_scale);

			//create rotation matrix
			Matrix rotationMatrix = z_rotation;

			//create translation matrix
			Matrix translationMatrix = Matrix.CreateTranslation(z_position);

			// Copy any parent transforms.
			Matrix[] transforms = new Matrix[z_model.Bones.Count];
			z_model.CopyAbsoluteBoneTransformsTo(transforms);

			// Draw the model. A model can have multiple meshes, so loop.
			foreach (ModelMesh mesh in z_model.Meshes)
			{
				// combine transforms..
				Matrix world = transforms[mesh.ParentBone.Index] * scaleMatrix * rotationMatrix * translationMatrix;

				//pass the world material to the effect
				z_effectWorld.SetValue(world);

				//pass the texture to the effect.
				z_effectTexture.SetValue(z_modelTexture);

				// The shared effect replaces every mesh part's effect on the model, and this stays
				// after the draw.
				foreach (ModelMeshPart meshPart in mesh.MeshParts)
				{
					meshPart.Effect = z_effect;
				}

				// Draw the mesh, using the effects set above.
				mesh.Draw();
			}
		}

		//draw with view and projection
		public void DrawMenuModel(Model z_model, Texture2D z_modelTexture, Effect z_effect, EffectParameter z_effectWorld, EffectParameter z_effectTexture, Vector3 z_position, Vector3 z_scale, Matrix z_rotation, Matrix z_view, Matrix z_projection)
		{
			//create scale matrix
			Matrix scaleMatrix = Matrix.CreateScale(z_scale);
			//create rotation matrix
			Matrix rotationMatrix = z_rotation;
			//create translation matrix
			Matrix translationMatrix = Matrix.CreateTranslation(z_position);

			// Copy any parent transforms.
			Matrix[] transforms = new Matrix[z_model.Bones.Count];
			z_model.CopyAbsoluteBoneTransformsTo(transforms);

			// Draw the model. A model can have multiple meshes, so loop.
			foreach (ModelMesh mesh in z_model.Meshes)
			{
				// combine transforms..
				Matrix world = transforms[mesh.ParentBone.Index] * scaleMatrix * rotationMatrix * translationMatrix;

				//pass the world material to the effect
				z_effectWorld.SetValue(world);

				//pass the texture to the effect.
				z_effectTexture.SetValue(z_modelTexture);

				//commit the changed parameters to the effect
				z_effect.Parameters["View"].SetValue(z_view);
				z_effect.Parameters["Projection"].SetValue(z_projection);

				foreach (ModelMeshPart meshPart in mesh.MeshParts)
				{
					meshPart.Effect = z_effect;
				}

				// Draw the mesh, using the effects set above.
				mesh.Draw();
			}
		}

		/// <summary>
		/// Will draw the mesh of the given model. This will also
		/// set the World, View and Projection parameter on the
		/// Effect implemented by the Mesh.
		/// </summary>
		/// <param name="z_model">The Model to draw.</param>
		/// <param name="z_modelTexture">The texture to apply; if it's null the model's own texture is kept.</param>
		public void DrawModel(Model z_model, Texture2D z_modelTexture, Vector3 z_position, Vector3 z_scale, Vector3 z_rotation)
		{
			//create scale matrix
			Matrix scaleMatrix = Matrix.CreateScale(z_scale);

			//create rotation matrix
            Matrix rotationMatrix = Matrix.CreateFromYawPitchRoll(z_rotation.Y, z_rotation.X, z_rotation.Z);

			//create translation matrix
			Matrix translationMatrix = Matrix.CreateTranslation(z_position);

			// Copy any parent transforms.
			Matrix[] transforms = new Matrix[z_model.Bones.Count];
			z_model.CopyAbsoluteBoneTransformsTo(transforms);

			// Draw the model. A model can have multiple meshes, so loop.
			foreach (ModelMesh mesh in z_model.Meshes)
			{
				// Required to set in BasicEffect
				foreach (BasicEffect effect in mesh.Effects)
				{
					effect.EnableDefaultLighting();
                    // A null texture keeps the model's own texture. TextureEnabled is still turned
                    // on.
                    if (z_modelTexture != null)
                        effect.Texture = z_modelTexture;
					effect.TextureEnabled = true;
					effect.World = transforms[mesh.ParentBone.Index] * scaleMatrix * rotationMatrix * translationMatrix;
					effect.View = Viewpoint.ActiveCamera.View;
					effect.Projection = Viewpoint.ActiveCamera.Projection;
				}

				// Draw the mesh, using the effects set above.
				mesh.Draw();
			}
		}

		public void DrawEnvironment(Matrix view, Matrix proj)
        {
            // Ground pieces use the empty texture as their alpha map, and the tree layers use
            // trees_mask, drawn from 6 down to 1.
            DrawUnlitModel(env_grass, grass, empty, view, proj);
            DrawUnlitModel(env_rock, rock, empty, view, proj);
            DrawUnlitModel(env_sky, sky, empty, view, proj);

            DrawUnlitModel(env_trees6, trees, trees_mask, view, proj);
            DrawUnlitModel(env_trees5, trees, trees_mask, view, proj);
            DrawUnlitModel(env_trees4, trees, trees_mask, view, proj);
            DrawUnlitModel(env_trees3, trees, trees_mask, view, proj);
            DrawUnlitModel(env_trees2, trees, trees_mask, view, proj);
            DrawUnlitModel(env_trees1, trees, trees_mask, view, proj);
        }

		public void DrawEnvironmentWithoutShader(Effect z_effect,
            EffectParameter z_world, EffectParameter z_texture)
        {
			//dummy method -- use the next one
        }

		public void DrawMenuEnvironmentWithoutShader(Effect z_effect,
			EffectParameter z_world, EffectParameter z_texture, Matrix view, Matrix proj)
		{
            DrawUnlitModel(env_grass, grass, empty, view, proj);
            DrawUnlitModel(env_rock, rock, empty, view, proj);
            DrawUnlitModel(env_sky, sky, empty, view, proj);

            DrawUnlitModel(env_trees6, trees, trees_mask, view, proj);
            DrawUnlitModel(env_trees5, trees, trees_mask, view, proj);
            DrawUnlitModel(env_trees4, trees, trees_mask, view, proj);
            DrawUnlitModel(env_trees3, trees, trees_mask, view, proj);
            DrawUnlitModel(env_trees2, trees, trees_mask, view, proj);
            DrawUnlitModel(env_trees1, trees, trees_mask, view, proj);
		}

		#region DrawUnlitModel

		public void DrawUnlitModel(Model model, Texture2D diffuse, Texture2D alpha, Matrix view, Matrix proj)
        {
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            // The effect must expose Opacity, View, Projection, DiffuseMap, AlphaMap and World
            // parameters.
            unlitEffect.Parameters["Opacity"].SetValue(1);
            unlitEffect.Parameters["View"].SetValue(view);
            unlitEffect.Parameters["Projection"].SetValue(proj);
            unlitEffect.Parameters["DiffuseMap"].SetValue(diffuse);
            unlitEffect.Parameters["AlphaMap"].SetValue(alpha);

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                {
                    meshPart.Effect = unlitEffect;
                    unlitEffect.Parameters["World"].SetValue(
                        transforms[mesh.ParentBone.Index]*Matrix.CreateTranslation(new Vector3(0, -10, 0)));
                }

                // Draw the mesh, using the effects set above.
                mesh.Draw();
            }
        }

		#endregion DrawUnlitModel

		// =========================================================================================
		// ============================ iCollisionCallback =========================================
		public bool OnCollided(CollisionShape z_shape0, CollisionShape z_shape1, ref Vector3 z_normal, IList<CollisionPoint> z_points)
		{
            BgColour = Color.Green;
			object z_tag0 = z_shape0.Tag;
			object z_tag1 = z_shape1.Tag;

			EntityPhysics z_physicsReference0 = null;
			EntityPhysics z_physicsReference1 = null;
			Vector3 z_contactNormal = z_normal;

			// When tag0 is an EntityPhysics, the normal is flipped before either entity sees it.
			// Both OnCollision calls get this same adjusted normal.
			if (z_tag0 != null && z_tag0 is EntityPhysics)
			{
				// collision shapes are reversed if tag0 is EntityPhysics
				z_physicsReference0 = z_tag0 as EntityPhysics;
				z_contactNormal = -z_contactNormal;
			}

			if (z_tag1 != null && z_tag1 is EntityPhysics)
			{
				z_physicsReference1 = z_tag1 as EntityPhysics;
			}

			// Ball-on-ball contacts return false, so they are left unresolved. Neither ball's
			// OnCollision is called for them.
			if (z_physicsReference0 != null && z_physicsReference0 is GolfBall && z_physicsReference1 != null && z_physicsReference1 is GolfBall)
			{
				//Ball collision not handled here.
				return false;
			}

			//Store info about this collision; This can be used when
			//a collided method of those instances below needs to
			//return false.
			CollisionPoint z_maxCollision = getMaxCollision(z_points);

			// This is stored before the entity handlers run, so a handler that returns false can
			// still read the contact from LastCollisionInfo.
			lastCollisionInfo = new CollisionInfo(z_shape0, z_shape1,
				z_physicsReference0, z_physicsReference1,
				z_contactNormal,
				z_maxCollision);

			bool result = true;

			// Each entity gets its own shape first and the other shape second. If the first
			// handler returns false, the second is never called.
			if (z_physicsReference0 != null)
				result = z_physicsReference0.OnCollision(z_shape0, z_shape1, ref z_contactNormal, z_points, z_maxCollision);
			if (result == false)
				return false; //we're done

			if (z_physicsReference1 != null)
				result = z_physicsReference1.OnCollision(z_shape1, z_shape0, ref z_contactNormal, z_points, z_maxCollision);
			if (result == false)
				return false; //we're done

			// True leaves the contact for the physics engine to resolve. False from any handler
			// cancels that resolution.
			return true; //If this is returned, then the collision will be resolved in the physics code
		}


		/// <summary>
		/// Returns the deepest contact point. A point with zero depth still beats the starting
		/// value of -0.0001. An empty list returns a default CollisionPoint.
		/// </summary>
		public CollisionPoint getMaxCollision(IList<CollisionPoint> z_points)
		{
			float z_maxDepth = -0.0001f;	//set our to a slightly negative number so we know it was never used.
			CollisionPoint z_maxCollision = new CollisionPoint();

			foreach (CollisionPoint collisionPoint in z_points)
			{
				if (collisionPoint.Depth > z_maxDepth)
				{
					z_maxDepth = collisionPoint.Depth;
					z_maxCollision = collisionPoint;
				}
			}

			return z_maxCollision;
		}

		// =========================================================================================
		// ==================== iCameraCallback ====================================================
		public void GetTransform(ref Vector3 z_position, ref Matrix z_orientation)
		{
			// The active camera's name is read before this call changes which camera is enabled,
			// so positioning below follows the camera that was active at entry.
			string z_activeCamera = viewpoint.ActiveCamera.Name;
			

			//MAIN MENUS == LookAt Camera
			if (currentState is GameState_BetweenHoles)
			{
				viewpoint.Cameras[LOOKAT_CAMERA_NAME].Enabled = true;
			}
			//"Gameplay State"       chase the ball around
			else if (currentState is GameState_Playing)
            {
				if (GameState_Playing.GetInstance(this).ActivePlayer == null)
				{
					viewpoint.Cameras[LOOKAT_CAMERA_NAME].Enabled = true;
				}
				else if (GameState_Playing.GetInstance(this).ActivePlayer.GolfBall.getGolfBallState() != GolfBallState.READY && !(GameState_Playing.GetInstance(this).chaseCameraDelay > 0))
                {
                    viewpoint.Cameras[CHASE_CAMERA_NAME].Enabled = true;
                }
                else
                {
                    viewpoint.Cameras[LOOKAT_CAMERA_NAME].Enabled = true;
                }

            }
            else
            {
				viewpoint.Cameras[LOOKAT_CAMERA_NAME].Enabled = true;
            }

			// Positions are set only while there is an active player. Otherwise the cameras keep
			// whatever they had.
			if (GameState_Playing.GetInstance(this).ActivePlayer != null)
            {


				//CAMERA STUFFS! 
				// Use this one for timelapse effect
				if (z_activeCamera.Equals(LOOKAT_CAMERA_NAME))
				{
					if (currentState is GameState_Playing)
					{
						Vector3 cameraDir;
                        // The camera direction comes from the last good shot angle, turned about Y
                        // from Vector3.Forward.
                        cameraDir = Vector3.Transform(Vector3.Forward, Matrix.CreateRotationY(MathHelper.ToRadians(GameState_Playing.GetInstance(this).lastGoodShotAngle_Deg)));
						cameraDir.Normalize();

						// The horizontal reach is scaled to 100 units and the height is set
						// separately. The camera ends up at ball + (0,25,0) - cameraDir, so 100
						// units behind the shot line and 75 above the ball (25 + 50).
						cameraDir *= 100;
						cameraDir.Y = -50;
						z_position = (GameState_Playing.GetInstance(this).lastGoodGolfBallPos + new Vector3(0, 25, 0));

						viewpoint.ActiveCamera.Position = z_position - cameraDir;
					}
					else if (currentState is GameState_Menu || currentState is GameState_HiScores || currentState is GameState_PressStart)
					{
						// The menu view looks at the origin from a fixed corner of the course.
						z_position = Vector3.Zero;	//No position specified for this.
						viewpoint.ActiveCamera.Position = new Vector3(550, 200, -550);
					}
					else
					{
						// CurrentHoleNumber indexes GolfHoleList directly, so it must stay in
						// 0..17 for the 18 holes built in createComponents.
						z_position = GolfHoleList[GameState_Playing.GetInstance(this).CurrentHoleNumber].EnclosurePos;
						viewpoint.ActiveCamera.Position = GolfHoleList[GameState_Playing.GetInstance(this).CurrentHoleNumber].EnclosurePos + new Vector3(175, 40, -175);
					}

				}
				//a good view of the action
				else if (z_activeCamera.Equals(CHASE_CAMERA_NAME))
				{
					z_position = GameState_Playing.GetInstance(this).lastGoodGolfBallPos;
					// The chase camera sits at a fixed offset from the current hole's enclosure
					// and looks at the last good ball position.
					viewpoint.ActiveCamera.Position = GolfHoleList[GameState_Playing.GetInstance(this).CurrentHoleNumber].EnclosurePos + new Vector3(80, 115, -80);
				}
			}
			else
			{
			}
		}


		// =========================================================================================
		//======================================= State Transition =====================================05-11-11=============
		// need to make Game1 a singleton so create game state can call it
		public void ChangeGameState(GameState gameState)
		{
			// Only the latest request is kept. A second call during a fade replaces the target,
			// and alpha carries on from where it is.
			newState = gameState;
			fadeOut = true;
		}

		/// <summary>
		/// Fade steps are 10 alpha units per Update. Fading out, 0 reaches 250 after 25 frames, and
		/// the next step would give 260, so alpha is clamped to 255 on frame 26. Fading back in
		/// takes the same number of frames: 255, 245, down to 5, then clamped to 0.
		/// </summary>
		private bool updateTransition(GameTime gameTime)
		{
            // The same step is used both ways. Changing it changes the length of the fade and of
            // every pause between states.
            int fadeDelta = 10;

			if (fadeOut == true)
			{
				// The test runs in int before anything is added, so the byte never wraps past 255
				// back to a small value.
				if ((fadeAlpha + fadeDelta) >= 255)
				{
					//set the alpha to max, and start fading back in the game.
					fadeAlpha = 255;
					fadeOut = false;

					//change our game state if we've got one to change to.
					if (newState != null)
					{
						currentState = newState;
						newState = null;
					}
				}
				else
				{
					fadeAlpha += (byte)(fadeDelta);
				}

                // viberation off
				GamePad.SetVibration(PlayerIndex.One, 0.0f, 0.0f);
				GamePad.SetVibration(PlayerIndex.Two, 0.0f, 0.0f);
				GamePad.SetVibration(PlayerIndex.Three, 0.0f, 0.0f);
				GamePad.SetVibration(PlayerIndex.Four, 0.0f, 0.0f);


				// Returning true makes Update skip the current state's update and the physics
				// kick-off for the whole fade.
				return true;
			}
			else
			{
				// With no fade pending and alpha already 0, nothing is done and false lets normal
				// updating resume.
				if (fadeAlpha > 0)
				{
					// The check is done in int, like the fade-out test, so the byte cannot wrap
					// below zero.
					if (fadeAlpha - fadeDelta <= 0)
					{
						fadeAlpha = 0;
					}
					else {
						fadeAlpha -= (byte)(fadeDelta);
					}

					//viberation off
					GamePad.SetVibration(PlayerIndex.One, 0.0f, 0.0f);
					GamePad.SetVibration(PlayerIndex.Two, 0.0f, 0.0f);
					GamePad.SetVibration(PlayerIndex.Three, 0.0f, 0.0f);
					GamePad.SetVibration(PlayerIndex.Four, 0.0f, 0.0f);


					return true;
				}
			}

            return false;
		}

		public bool PurchaseGame(PlayerIndex playerIndex)
		{
			// A player slot with no one signed in gives null, and false is returned without
			// opening the Marketplace.
			Microsoft.Xna.Framework.GamerServices.SignedInGamer signedInGamer = Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[playerIndex];

			// Check if the signed in gamer has been removed
			if (signedInGamer == null)
			{
				return false;
			}

			// Verify that the signed in gamer can purchase content
			if (!signedInGamer.Privileges.AllowPurchaseContent)
			{
				return false;
			}

			try
			{
				Microsoft.Xna.Framework.GamerServices.Guide.ShowMarketplace(playerIndex);

				return true;
			}
			// Handle privilege exception
			catch (Microsoft.Xna.Framework.GamerServices.GamerPrivilegeException)
			{
				// On a privilege failure, the sign-in pane opens for one player and false is
				// returned.
				Microsoft.Xna.Framework.GamerServices.Guide.ShowSignIn(1, false);

				return false;
			}
		}

        //For drawing text with an outline!
		public void DrawString_WithOutline(SpriteFont drawFont, string text, Vector2 textPosition, Color color, int outlineWidth)
		{
			//Outline below
			spriteBatch.DrawString(drawFont, text, textPosition + new Vector2(outlineWidth, outlineWidth), Color.Black);
			spriteBatch.DrawString(drawFont, text, textPosition + new Vector2(outlineWidth, -outlineWidth), Color.Black);
			spriteBatch.DrawString(drawFont, text, textPosition + new Vector2(-outlineWidth, outlineWidth), Color.Black);
			spriteBatch.DrawString(drawFont, text, textPosition + new Vector2(-outlineWidth, -outlineWidth), Color.Black);

			//Font color on top
			spriteBatch.DrawString(drawFont, text, textPosition, color);
		}

		public void DrawStringCentered_WithOutline(SpriteFont drawFont, string text, Vector2 textPosition, Color color, int outlineWidth)
		{
			//using the outline for positioning will fix the text alignment issue
			DrawStringCentered(drawFont, text, textPosition + new Vector2(outlineWidth, outlineWidth), Color.Black);
			DrawStringCentered(drawFont, text, textPosition + new Vector2(outlineWidth, -outlineWidth), Color.Black);
			DrawStringCentered(drawFont, text, textPosition + new Vector2(-outlineWidth, outlineWidth), Color.Black);
			DrawStringCentered(drawFont, text, textPosition + new Vector2(-outlineWidth, -outlineWidth), Color.Black);


			DrawStringCentered(drawFont, text, textPosition, color);
		}
		public void DrawStringCentered(SpriteFont drawFont, string text, Vector2 textPosition, Color color)
		{
			// Centring uses half the measured text size. The result is cut to whole pixels so
			// glyphs are not drawn between pixels.
			Vector2 offset = drawFont.MeasureString(text) * 0.5f;
			//Perfect centering
			textPosition.X = (int)(textPosition.X - offset.X);
			textPosition.Y = (int)(textPosition.Y - offset.Y);

			spriteBatch.DrawString(drawFont, text, textPosition, color);
		}

		public void DrawScores()
		{
			// Starting at -1 and incrementing first makes the first player index 0.
			int currentPlayer = -1;
			int relativeScoreTotal = 0;
			string score = "";
			foreach (Player player in this.PlayerList)
			{
				// The row comes from the player's position in PlayerList, not from the
				// PlayerIndex, and rows are 80 pixels apart starting at y 322. Skipped players
				// still use up a row.
				currentPlayer += 1;
				relativeScoreTotal = 0;

				if (player.inGame == false)
				{
					//dont bother drawing
				}
				else
				{
					foreach (GolfHistory holeHistory in player.GolfHistoryList)
					{
						// Unfinished holes show "-" and add nothing to the total. The total is
						// strokes minus par only over completed holes; for example 3 strokes on a
						// par 2 adds +1.
						if (holeHistory.PlayerState != Player.State.COMPLETED)
						{
							score = "-";
						}
						else
						{
							score = holeHistory.StrokeCount.ToString();

							relativeScoreTotal += holeHistory.StrokeCount - holeHistory.ParCount;
						}

						if (holeHistory.StrokeCount > holeHistory.ParCount)
						{
							// The column comes from the hole number: x = 199 + 50 * Number, so
							// hole 0 sits at 199 and hole 17 at 1049. The total column at 1115
							// sits to the right of hole 17.
							DrawStringCentered(scoreFont, score, new Vector2(
								199 + (holeHistory.Number * 50),
								322 + currentPlayer * 80),
							Color.DarkRed);
						}
						else
						{
							DrawStringCentered(scoreFont, score, new Vector2(
								199 + (holeHistory.Number * 50),
								322 + currentPlayer * 80),
							Color.Black);
						}
					}

					DrawStringCentered(scoreFont, relativeScoreTotal.ToString(), new Vector2(1115, 322 + currentPlayer * 80), Color.Black);

					// The avatar's y is 32 pixels above the text row, for example 290 against 322
					// for the first row.
					spriteBatch.Draw(player.AvatarPic, new Vector2(106, 290 + 80 * currentPlayer), Color.White);
				}

			}
		}


		//For drawing high scores in threads stuff!
		public void DrawHighScores(SpriteBatch spriteBatch)
		{
			int currentScore = -1;
			int relativeScoreTotal = 0;
			string output = "";
			foreach (SaveGameData saveData in HighScores)
			{
				currentScore++;
				relativeScoreTotal = 0;

                foreach (GolfHistory holeHistory in saveData.GolfHistoryList)
                {
					if (holeHistory.PlayerState != Player.State.COMPLETED)
					{
						output = "-";
					}
					else
					{
						output = holeHistory.StrokeCount.ToString();
						relativeScoreTotal += holeHistory.StrokeCount - holeHistory.ParCount;
					}

					// The colour follows StrokeCount against par even when the cell shows "-", so
					// an unfinished hole can still be drawn in red.
					if (holeHistory.StrokeCount > holeHistory.ParCount)
					{
						DrawStringCentered(scoreFont, output, new Vector2(
							199 + (holeHistory.Number * 50),
							322 + currentScore * 80), 
						Color.DarkRed);
					}
					else
					{
						DrawStringCentered(scoreFont, output, new Vector2(
							199 + (holeHistory.Number * 50),
							322 + currentScore * 80),
						Color.Black);
					}
				}

				DrawStringCentered(scoreFont, relativeScoreTotal.ToString(),
						new Vector2(1115, 322 + currentScore * 80),
						Color.Black);

				// This reads GolfHistoryList[0], so every high-score entry needs at least one hole
				// before it is drawn.
				if (GameState_HiScores.GetInstance(this).getTextureFrom_hiScoresPictures(HighScores[currentScore].GolfHistoryList[0].PlayerName) != null)
				{
					spriteBatch.Draw(GameState_HiScores.GetInstance(this).getTextureFrom_hiScoresPictures(HighScores[currentScore].GolfHistoryList[0].PlayerName), new Vector2(106, 290 + 80 * currentScore), Color.White);
				}
			}
		}

		//================================================HighScore Stuff!====================================================

		public void RefreshHighScores(Player player)
		{
			// Players not in the game are never entered into the table.
			if (player.inGame == false)
			{
				return;
			}

			// FinalScore is summed over every hole in the player's history, and the same sum is
			// used for each stored entry.
			int currentScore = 0;
			foreach (GolfHistory holesHistory in player.GolfHistoryList)
			{
				currentScore += holesHistory.FinalScore;
			}

			int topScore1 = 0;
			int topScore2 = 0;
			int topScore3 = 0;
			int topScore4 = 0;
			foreach (GolfHistory holesHistory in this.HighScores[0].GolfHistoryList)
			{
				topScore1 += holesHistory.FinalScore;
			}
			foreach (GolfHistory holesHistory in this.HighScores[1].GolfHistoryList)
			{
				topScore2 += holesHistory.FinalScore;
			}
			foreach (GolfHistory holesHistory in this.HighScores[2].GolfHistoryList)
			{
				topScore3 += holesHistory.FinalScore;
			}
			foreach (GolfHistory holesHistory in this.HighScores[3].GolfHistoryList)
			{
				topScore4 += holesHistory.FinalScore;
			}



			SaveGameData saveGameData = new SaveGameData();
			saveGameData.GolfHistoryList = player.GolfHistoryList;


			// Lower totals rank higher, and HighScores[0] is the best. A total equal to an entry
			// does not beat it, so ties keep the older entry above.
			if (currentScore < topScore1)
			{
				// current score is better than all 4 high scores..
                this.HighScores[3] = this.HighScores[2];
                this.HighScores[2] = this.HighScores[1];
                this.HighScores[1] = this.HighScores[0];
                this.HighScores[0] = saveGameData;

			}
			else if (currentScore < topScore2)
			{
				this.HighScores[3] = this.HighScores[2];
				this.HighScores[2] = this.HighScores[1];
				this.HighScores[1] = saveGameData;
			}
			else if (currentScore < topScore3)
			{
				this.HighScores[3] = this.HighScores[2];
				this.HighScores[2] = saveGameData;
			}
			else if (currentScore < topScore4)
			{
				this.HighScores[3] = saveGameData;
			}
		}
    }
}
