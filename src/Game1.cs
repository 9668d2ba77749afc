/*
 * Runs the game: the class owns the entity, representation, level and audio managers and keeps a
 * state value in m_gameState, which decides what Update advances and what Draw renders each frame.
 * While a level runs, UpdateGameLogic reads the string events the entity manager produced, split
 * on '|', and turns them into effects, scores, level changes, ability unlocks and best-result
 * records. Level resets, parent-level changes, menu returns and unpauses are queued as strings and
 * carried out by UpdateGameQueue near the end of Update, after the state's own update. Progress
 * flags and per-level completion records are kept in memory and read from or written to a storage
 * container as XML .sav files, using the GamerServices storage-device selector.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;

namespace ProjAlpha
{
	

    /// <summary>
    /// XNA calls Initialize once, and its base.Initialize calls LoadContent. After that, Update and
    /// Draw run every frame. Fields built in Initialize, such as eLibrary and eManager, are
    /// therefore ready when LoadContent and the GUI setup use them.
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
		/// <summary>
		/// Base class for input-override states. Game1.Update calls Update on the one held in
		/// m_state every frame, before UpdateInput, until SetInputOverride(null) removes it. The
		/// base Update does nothing.
		/// </summary>
		public class GState
		{
			public virtual void Update(GameTime dt)
			{
			}
		}
		
		/// <summary>
		/// An input override that waits for a second device to press confirm. It then binds that
		/// device as controller 2, tells the OnSelectMultiPlayerGame callback, and removes itself.
		/// A confirm from an already bound device removes it without calling the callback.
		/// </summary>
		public class WaitingForPlayer2ToHitSomething : GState
		{
			private Game1 m_game;
			private OnSelectMultiPlayerGame m_confirm;
			/// <summary>
			/// Counts Update calls since the state was created. It gates input for the first frames
			/// and keeps growing after that.
			/// </summary>
			private int skipFrames;
			
			public WaitingForPlayer2ToHitSomething(Game1 game, OnSelectMultiPlayerGame confirm)
			{
				m_game = game;
				m_confirm = confirm;
				skipFrames = 0;
			}
			
			/// <summary>
			/// The callback runs first, then the override is cleared. After SetInputOverride(null),
			/// Game1 stops calling this object's Update, so this object takes no further presses.
			/// </summary>
			protected void Start()
			{
				m_confirm.OnReadyForMultiplayer();
				m_game.SetInputOverride(null);
			}
			
			public override void Update(GameTime dt)
			{
				// skipFrames is 1 on the first update, so updates 1 to 4 return early and update 5
				// is the first that checks confirm. A confirm still registered from the press that
				// installed this state is not read as player 2's press.
				skipFrames++;
				if (skipFrames < 5)
				{
					return;
				}
				
				if (InputManager.Instance.OnConfirm())
				{
					// GetLastConfirmPressed gives the player index whose device produced the
					// confirm. GetDevice returns null for an index that has no device registered
					// yet.
					int player = InputManager.Instance.GetLastConfirmPressed();
					InputDevice device = InputManager.Instance.GetDevice(player);
					// Only a press from a player index that has no device yet is bound as
					// controller 2. A press from a device already registered chose the waiting
					// dialog's Cancel, so it ends the wait.
					if (device == null)
					{
						// Once a separate device is bound, the keyboard is no longer shared.
						// IsKeyboardUsedForBothPlayers reports this flag to the rest of the game.
						m_game.m_keyboardIsUsedForBothPlayers = false;
						InputManager.Instance.RegisterController(2, player);
						Start();
					}
					else
					{
						// The cancel path only removes the override. OnReadyForMultiplayer is not
						// called, so the callback never learns that a second player joined.
						m_game.SetInputOverride(null);
					}
				}
			}
		}

		/// <summary>
		/// A full-screen multiplayer panel with the cover image, a fade overlay and one player
		/// block per screen half, each labelled "Player N" with a pulsing "Not Assigned" line
		/// below. Update only changes the pulse colour, and Draw renders everything in one sprite
		/// batch. The constructor reads the game through Singletons.Instance.Game, so Singletons
		/// must already be initialized, as Game1.Initialize does.
		/// </summary>
		public class ChoosePlayerDialog
		{
			private BoxRegion m_player1;
			private BoxRegion m_player2;
			private Vector2 p1;
			private Vector2 p2;
			private BoxRegion m_region;
			private OverlayScreen m_overlay;
			private Color m_fontColor;
			private double m_time;
			private Color m_highlightColor;

			public ChoosePlayerDialog()
			{
				Rectangle area = Singletons.Instance.Game.GetSafeDrawRectangle();
				Vector2 screen = Singletons.Instance.Game.GetScreenDimensions();
				m_fontColor = Color.White;
				// The background spans the full screen size from GetScreenDimensions, which is (0,
				// 0, 1280, 720) with the dimensions the Game1 constructor sets.
				area = new Rectangle(0, 0, (int)screen.X, (int)screen.Y);
				m_region = new BoxRegion(@"intro\cover_crop", area, Color.White);
				// Built like the overlay FadeIn creates, with the true argument, and with its
				// timer then set to 0.25.
				m_overlay = new OverlayScreen(1.0f, true);
				m_overlay.SetTimer(0.25f);

				float scale = 0.25f;
				// Each half of the screen is passed to Utils.ScaleRect with factor 0.25. At 1280
				// by 720 the inputs are (0, 0, 640, 720) on the left and (640, 0, 640, 720) on the
				// right.
				Rectangle leftRect = new Rectangle(area.X, area.Y, area.Width / 2, area.Height);
				leftRect = Utils.ScaleRect(leftRect, scale);
				Rectangle rightRect = new Rectangle(area.X + area.Width / 2, area.Y, area.Width / 2, area.Height);
				rightRect = Utils.ScaleRect(rightRect, scale);

				m_player1 = new BoxRegion(@"player_01\playerBlock", leftRect, new Color(1.0f, 1.0f, 1.0f, 1.0f));
				// Both blocks sample the same 60 by 100 source region of their textures. Rectangle
				// is a struct, so each SetTextureRegion call receives its own copy.
				Rectangle frame = new Rectangle(0, 0, 60, 100);
				m_player1.SetTextureRegion(frame);
				m_player2 = new BoxRegion(@"player_02\playerBlock2", rightRect, new Color(1.0f, 1.0f, 1.0f, 1.0f));
				m_player2.SetTextureRegion(frame);

				// Label anchors sit horizontally centred on each scaled block and 40 pixels below
				// its bottom edge. Draw puts the status line a further 40 pixels down.
				p1 = new Vector2(leftRect.X + leftRect.Width / 2, leftRect.Bottom + 40);
				p2 = new Vector2(rightRect.X + rightRect.Width / 2, rightRect.Bottom + 40);
			}

			public void Update(GameTime time)
			{
				// m_time grows by 20 per second of game time, so the sine completes a cycle about
				// every 0.31 seconds. wave stays in 0..1 and brightness in 0.5..1. For example, at
				// m_time 0 the sine is 0, wave is 0.5 and brightness is 0.75.
				m_time += time.ElapsedGameTime.TotalSeconds * 20.0f;
				float wave = ((float)Math.Sin(m_time) + 1.0f) / 2.0f;
				float brightness = 0.5f + 0.5f * wave;
				m_highlightColor = new Color(brightness, brightness, brightness, 1.0f);
			}

			public void Draw(SpriteBatch batch)
			{
				// The device is cleared inside Draw, before Begin, so nothing drawn earlier in the
				// frame stays visible beneath this panel.
				Singletons.Instance.Game.GraphicsDevice.Clear(Color.White);
				batch.Begin();
				m_region.Draw(batch);
				m_overlay.Draw(batch);
				m_player1.Draw(batch);
				m_player2.Draw(batch);

				SpriteFont font = Singletons.Instance.Game.GetGameFont();
				Utils.DrawCenteredString(batch, font, "Multiplayer", new Vector2(0.0f, 100.0f), m_fontColor, 2.0f);
				// The prompt and both status lines use m_highlightColor, so they pulse with Update
				// while titles and names keep the fixed white m_fontColor.
				Utils.DrawCenteredString(batch, font, "Press A to confirm", new Vector2(0.0f, 200.0f), m_highlightColor, 1.0f);
				Utils.DrawCenteredOnSelf(batch, font, "Player 1", p1, m_fontColor, 0.75f);

				Vector2 p1Status = p1;
				p1Status.Y += 40.0f;
				Vector2 p2Status = p2;
				p2Status.Y += 40.0f;

				Utils.DrawCenteredOnSelf(batch, font, "Player 1", p1, m_fontColor, 0.75f);
				Utils.DrawCenteredOnSelf(batch, font, "Not Assigned", p1Status, m_highlightColor, 0.75f);
				Utils.DrawCenteredOnSelf(batch, font, "Player 2", p2, m_fontColor, 0.75f);
				Utils.DrawCenteredOnSelf(batch, font, "Not Assigned", p2Status, m_highlightColor, 0.75f);
				batch.End();
			}
		}
		
		private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;
        private EntityManager eManager;
        private RepresentationManager rManager;
        private EntityLibrary eLibrary;
        private LevelLibrary lLibrary;

		/// <summary>
		/// Null until GetDevice receives a device from the selector, and set back to null when the
		/// device is found disconnected or an IOException occurs. Without it, SaveGame writes to a
		/// relative "SaveGame" directory, and ClearSaveData and HasSaveData do nothing.
		/// </summary>
		private StorageDevice m_storageDevice;
		/// <summary>
		/// Completion records keyed by level name. A record with NumCalls 0 counts as not completed
		/// in getSaveDataForALevel and getNumLevelsCompletedForWorld. OpenScene marks a level whose
		/// opening scene has already been offered.
		/// </summary>
		private Dictionary<string, CompletionData> m_saveData;
		private ProgressData m_progressInfo;
		/// <summary>
		/// While false, Update tries to open the storage-device selector. SaveGame resets it to
		/// false when the device is disconnected or access is denied, and GetDevice resets it on an
		/// IOException, so the next frame asks again.
		/// </summary>
		private bool triedToGetDevice;

        protected Level m_currentLevel;

        private SpriteFont m_guiFont;
        private SpriteFont m_gameFont;

        /// <summary>
        /// Per-level tallies that setLevel resets. rescued is compared with the level's
        /// GetNumToRescue to detect completion, and killed becomes the record's NumEnemiesKilled
        /// when higher.
        /// </summary>
        private int rescued;
        private int killed;
        /// <summary>
        /// TotalGameTime in milliseconds at level start. It is used for the completion time when
        /// the level has no LevelTimerEntity. Zero means unset, and UpdatePreFrame fills it on the
        /// first running frame.
        /// </summary>
        private double m_startTime;
        private AudioSystem m_audioSystem;
        private GuiManager m_guiManager;

        private List<RenderTarget> m_optionalRenderTargets;
        private Texture2D m_whiteTexture;

        private Vector2 m_screenDimensions;
        private Rectangle m_floorDimensions;
        private TextureClearer m_textureClearer;

        private bool m_isGuiOn ;
        public Camera m_camera;

        private ButtonListener m_buttonListener;

        private GameModes m_gameMode;

        private GameStates m_gameState;
        /// <summary>
        /// The state to go back to when unpausing. PauseTheGame stores it and OnUnpauseTheGame
        /// restores it.
        /// </summary>
        private GameStates m_beforePaused;
        /// <summary>
        /// The level being left, set by ChangeLevelTo and emptied by OnReturnToMainMenu. SaveGame
        /// also writes this level's record.
        /// </summary>
        private string m_lastLevelName;

		private InputController m_controller;
		/// <summary>
		/// The fade overlay. FadeIn, FadeOut and FadeOutTrigger each replace it with a new one.
		/// Update advances it with unscaled time and calls OnFinish on every frame in which
		/// HasExpired reports true.
		/// </summary>
		private OverlayScreen m_overlayScreen;

        private Microsoft.Xna.Framework.GamerServices.GamerServicesComponent _gsc;
		
		/// <summary>
		/// The object that runs the WaitForDecision state. Update forwards to it, DrawGame renders
		/// it when it is a WaitForPlayerToDecide, and SetIsDoneWithGameState clears it.
		/// </summary>
		private GameState m_gameStateObj;

        private List<LevelChangeListener> m_levelChangeListeners;
        private MenuSystem m_menuSystem;
        private int m_blockSize;
        private bool m_isRenderingCollisionBoxes;
        private bool m_isLevelEditorOn;
        private Color m_backgroundColor;
        private Entity m_playerCanTalkTo;
        private PauseDialog m_pauseMenu;
        private Rectangle m_screenRect;
        private CreditsDialog m_creditsDialog;
        private ConnectControllerDialog m_connectControllerDialog;
        /// <summary>
        /// Events run once at the very end of Update and then dropped.
        /// </summary>
        private List<EventBase> m_postFrameEvents;
        /// <summary>
        /// Countdowns in milliseconds, one per enemy killed in multiplayer. Each countdown that
        /// reaches zero reactivates one inactive FollowEntity.
        /// </summary>
        private List<float> m_multiPlayerRespawn;
        private MultiplayerTracker m_multiPlayerTracker;
        private List<ProgressBar> m_rechargeBars;
        private List<ProgressNotifier> m_rechargeNotifiers;
        /// <summary>
        /// Together with the denominator, these form the ratio applied to each frame's elapsed
        /// ticks. It is 1/1 normally and 1/3 in GameSpeed_Slow.
        /// </summary>
        private long m_gameSpeedNominator;
        private long m_gameSpeedDenominator;
        private bool m_forceSave;
        private float m_fadeTime;
        /// <summary>
        /// Set when an effect carrying a losing trigger is added. While true, the player_onPause
        /// event is ignored. setLevel clears it.
        /// </summary>
        private bool m_isPlayerDying;
        /// <summary>
        /// The state to restore when the controller reconnects, stored on the first frame of a
        /// disconnect.
        /// </summary>
        private GameStates m_beforeUnplugged;
        private bool m_keyboardIsUsedForBothPlayers;
        private ChoosePlayerDialog dlg;
		
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            // The back buffer is a fixed 1280 by 720, and m_screenRect and every layout computed
            // from m_screenDimensions assume that size.
            m_screenDimensions = new Vector2(1280.0f, 720.0f);
            m_screenRect = new Rectangle(0, 0, (int)m_screenDimensions.X, (int)m_screenDimensions.Y);

            graphics.PreferredBackBufferWidth = (int)m_screenDimensions.X;
            graphics.PreferredBackBufferHeight = (int)m_screenDimensions.Y;

            m_optionalRenderTargets = new List<RenderTarget>();
			// The queue list is created here, ahead of its declaration near UpdateGameQueue, so
			// queue calls made before the first Update have a list to add to.
			m_queuedActions = new List<string>();
            m_postFrameEvents = new List<EventBase>();

			try
			{
				// The component is needed for the Guide storage and message-box calls in Update.
				// When gamer services are unavailable, the exception is caught, no component is
				// added and the game carries on.
				_gsc = new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(this);
				Components.Add(_gsc);
			}
			catch (Microsoft.Xna.Framework.GamerServices.GamerServicesNotAvailableException)
			{
				m_storageDevice = null;
			}
			Console.WriteLine("Post-adding GSC");
			
            m_levelChangeListeners = new List<LevelChangeListener>();
            Content.RootDirectory = "Content";
			
            m_buttonListener = null;
            m_backgroundColor = Color.White;

            m_rechargeBars = new List<ProgressBar>();
            m_rechargeNotifiers = new List<ProgressNotifier>();
			m_lastLevelName = "";

			// Sets a 1/1 speed and clears the dying flag from the start, so the first Update's
			// scaled time matches real time.
			GameSpeed_Normal();
			SetIsPlayerDying(false);
			
			m_camera = new Camera();
			
			m_controller = new InputController(PlayerIndex.One);
			// Used until Initialize replaces it with Globals.FadeTime.
			m_fadeTime = 1.0f;
        }

		public Camera GetCamera()
		{
			return m_camera;
		}
		
        public bool IsLevelEditorOn()
        {
            return m_isLevelEditorOn;
        }

		public void SetIsPlayerDying(bool isDying)
		{
			m_isPlayerDying = isDying;
		}
		
		public bool GetIsPlayerDying()
		{
			return m_isPlayerDying;
		}

		public void GameSpeed_Slow()
		{
			// A third of normal speed. Update multiplies elapsed ticks by 1 and divides by 3. It
			// is set when a losing effect trigger appears, and setLevel restores normal speed.
			m_gameSpeedNominator = 1L;
			m_gameSpeedDenominator = 3L;
		}

		public void GameSpeed_Normal()
		{
			m_gameSpeedNominator = 1L;
			m_gameSpeedDenominator = 1L;
		}

        //Getters begin
        public long GetGameSpeedNominator()
        {
          return m_gameSpeedNominator;
        }

        public long GetGameSpeedDenominator()
        {
          return m_gameSpeedDenominator;
        }
        //Getters End

        public void RegisterPostFrameEvent(EventBase postFrameEvent)
        {
            // Registered events fire after UpdateGameQueue at the end of the current Update, in
            // registration order, and the list is then cleared.
            m_postFrameEvents.Add(postFrameEvent);
        }
        public Vector2 GetScreenDimensions()
        {
            return m_screenDimensions;
        }

        public Rectangle GetScreenRect()
        {
            return m_screenRect;
        }

		
		public EntityLibrary GetEntityLibrary()
        {
            return eLibrary;
        }

        public void FadeOut()
        {
			// Replacing the overlay drops any fade still running. The duration is m_fadeTime, and
			// false is the fade-out counterpart of FadeIn's true.
			m_overlayScreen = new OverlayScreen(m_fadeTime, false);
        }

		public void FadeOutTrigger(EventBase trigger)
		{
			
			// Same as FadeOut, except that the overlay type receives the trigger event to act on
			// when the fade finishes. changeLevel_ events use it to delay the switch until the
			// screen has faded.
			m_overlayScreen = new OverlayScreenWithTrigger(m_fadeTime, false, trigger);
		}
		
        public void FadeIn()
        {
            m_overlayScreen = new OverlayScreen(m_fadeTime, true);
        }

        /// <summary>
        /// Only one entity at a time shows the dialog-available icon, so the previous entity's icon
        /// is cleared first. m_dialogBoxes must already exist, which
        /// InitializeDialogBoxesForEntities provides from loadFirstLevel or OnLevelChange. An
        /// entity with no box becomes current without showing an icon.
        /// </summary>
        public void RegisterActiveDialogEntity(Entity e)
        {
            if (m_playerCanTalkTo != null)
            {
                ClearActiveDialogEntity(m_playerCanTalkTo);
            }
            m_playerCanTalkTo = e;
            if (m_dialogBoxes.ContainsKey(e))
            {
                m_dialogBoxes[e].SetIcon(Content.Load<Texture2D>(Singletons.Instance.Globals.DialogAvailableIcon));
            }
        }

        public ButtonListener GetActiveButtonListener()
        {
            return m_buttonListener;
        }

        public void ClearActiveDialogEntity(Entity e)
        {
            if (m_dialogBoxes.ContainsKey(e))
            {
                m_dialogBoxes[e].SetIcon(null);
            }
        }
        public void DeRegisterActiveDialogEntity(Entity e)
        {
            // Only the current entity clears the slot. A late deregistration from an entity that
            // already lost focus cannot remove the icon of the newer one.
            if (e == m_playerCanTalkTo)
            {
                ClearActiveDialogEntity(e);
                m_playerCanTalkTo = null;
            }
        }

        public bool IsPlayerInTopHalfOfScreen()
        {
            // Uses the first PlayerEntity the manager yields and compares its Y with half the
            // screen height, 360 at 720. With no player, the answer is true.
            foreach (Entity e in eManager.getEntities())
            {
                PlayerEntity player = e as PlayerEntity;
                if (player != null)
                {
                    return player.getPosition().Y < m_screenDimensions.Y / 2;
                }
            }
            return true;
        }

        int m_numToLoad;
        int m_loaded;
        public void SetupLoadDialog(int numToLoad)
        {
            // Starts a count for console progress. After SetupLoadDialog(3), the first
            // ShowLoadDialog call prints asset 1 / 3, because it increments before printing.
            m_numToLoad = numToLoad;
            m_loaded = 0;
        }
        public void ShowLoadDialog(string loading)
        {
            m_loaded += 1;
            Console.WriteLine("LOADING " + loading + " ASSET " + m_loaded + " / " + m_numToLoad);
        }

        /// <summary>
        /// The inner 80 percent of the screen, the title safe area the Xbox 360 gave and the HUD is
        /// laid out against. On the desktop TitleSafeArea is the whole viewport, which puts the
        /// level timer and call counter below the screen.
        /// </summary>
        public Rectangle GetSafeDrawRectangle()
        {
            Rectangle area = GraphicsDevice.Viewport.Bounds;
            // Inflating by negative amounts shrinks each side. A 1280 by 720 viewport loses 128
            // pixels left and right and 72 pixels top and bottom, giving (128, 72, 1024, 576).
            area.Inflate(-area.Width / 10, -area.Height / 10);
            return area;
        }

        public MultiplayerTracker MultiPlayerTracker 
        {
            // Replaced with a new tracker by loadFirstLevel in multiplayer mode. UpdateGameLogic
            // adds points to it on player losses, so multiplayer needs loadFirstLevel to have run
            // first.
            get { return m_multiPlayerTracker; }
            set { m_multiPlayerTracker = value; }
        }

        protected void InitializeGui()
        {
            // Must run before LoadGuiContent, which hands m_guiManager to the dialog creator and
            // the editor grid. LoadContent calls the two in that order.
            m_guiManager = new GuiManager(this, Content, m_screenDimensions);
        }
		

        public void SetState(GameStates state)
        {
            // Sets the state with no side effects. Unlike PauseTheGame, it stores no state to
            // return to.
            m_gameState = state;
        }

        public void SetMode(GameModes mode)
        {
            m_gameMode = mode;
        }

        /// <summary>
        /// With the level editor on, the grid is drawn over the level and the editor panels are
        /// built. The flag is read here rather than in Initialize, after every component has
        /// initialised.
        /// </summary>
        protected void LoadGuiContent()
        {
            GuiDialogCreator.Create(m_guiManager, this);
            // TextureClearer needs m_whiteTexture, so LoadContent loads "white" before calling
            // this method.
            m_textureClearer = new TextureClearer(m_whiteTexture);
            m_isLevelEditorOn = Singletons.Instance.Globals.IsLevelEditorOn;
            if (m_isLevelEditorOn)
            {
                // The editor grid uses m_blockSize cells, 60 by 60 after Initialize, and is added
                // to the render targets that DrawGame shows only while the editor is on.
                LevelEditorGrid grid = new LevelEditorGrid(m_screenDimensions, new Vector2(m_blockSize, m_blockSize), eLibrary, eManager, rManager);
                m_optionalRenderTargets.Add(grid);
                m_guiManager.SetLevelEditorGrid(grid);
                new GuiDebug(m_guiManager).Create(this, Content, eManager, eLibrary, grid);
            }
        }

        //Allows the game to perform any initialization it needs to before starting to run.
        //This is where it can query for any required services and load any non-graphic
        //related content. Calling base.Initialize will enumerate through any components
        //and initialize them as well.
        protected override void Initialize()
        {
            IsMouseVisible = true;
			eManager = new EntityManager();
            rManager = new RepresentationManager();
            eLibrary = new EntityLibrary(Content, this);

            // Singletons must be initialized here, before the Globals reads below and before the
            // dialog classes that reach the game through Singletons.Instance.Game.
            Singletons.Instance.Initialize(this, eLibrary, rManager, eManager);

            m_isRenderingCollisionBoxes = Singletons.Instance.Globals.IsRenderingCollisionBoxes;
            m_saveData = new Dictionary<string, CompletionData>();
			triedToGetDevice = false;
			
            m_blockSize = 60;
            // The entity manager receives the same 60-pixel block size that the editor grid and
            // getBlockSize use.
            eManager.setBlockSize(m_blockSize);
			
			m_progressInfo = new ProgressData();
			// Debug flags from Globals unlock abilities on the fresh progress data. GetDevice
			// reapplies the heat gun and controller flags after it replaces m_progressInfo with
			// loaded data.
			if (Singletons.Instance.Globals.HeatGun_ForceOn)
			{
				m_progressInfo.MacrowaverUnlocked = true;
			}
			if (Singletons.Instance.Globals.Controller_ForceOn)
			{
				m_progressInfo.ControllerUnlocked = true;
			}
			if (Singletons.Instance.Globals.RoboBuddy_StartWith)
			{
				m_progressInfo.HasRoboBuddy = true;
			}
			
            m_isGuiOn = true;

            bool uncapFrameRate = false;
            // Setting uncapFrameRate to true turns off the fixed time step and vertical sync, and
            // ApplyChanges pushes the vsync change to the device.
            if (uncapFrameRate)
            {
                //THIS WILL UNCAP YOUR FPS

                this.IsFixedTimeStep = false;
                graphics.SynchronizeWithVerticalRetrace = false;
                graphics.ApplyChanges();
            }
			
			m_audioSystem = new AudioSystem(Content);
			eManager.setAudioManager(m_audioSystem);
			
			// The game starts in Loading. Update calls checkForAssetToLoad each frame until the
			// entity library reports nothing left, then switches to Intro.
			m_gameState = GameStates.Loading;
			
			m_pauseMenu = new PauseDialog(this);
			
			// FadeIn runs after m_fadeTime is set from Globals, so the first overlay uses the
			// configured duration. It must exist before the first Update, which calls
			// m_overlayScreen.Update without a null check.
			m_fadeTime = Singletons.Instance.Globals.FadeTime;
			FadeIn();
            // Initializes added components such as the gamer services component and then triggers
            // LoadContent.
            base.Initialize();
		
        }

        public EntityManager GetEntityManager()
        {
            return eManager;
        }

        public RepresentationManager GetRepresentationManager()
        {
            return rManager;
        }

        public GraphicsDevice getGraphicsDevice()
        {
            return this.graphics.GraphicsDevice;
        }
		

        public GuiManager GetGuiManager()
        {
            return m_guiManager;
        }

        public SpriteFont GetGameFont()
        {
            return m_gameFont;
        }

        public SpriteFont GetGuiFont()
        {
            return m_guiFont;
        }

        public ContentManager GetContent()
        {
            return Content;
        }

        public void QueueSoundToBePlayed(string soundName, int category)
        {
            m_audioSystem.QueueSoundToBePlayed(soundName, category);
        }

        public void SetDialogText(string text)
        {
            m_guiManager.SetDialogText(text, null);
            // Each SetDialogText and SetDialogImage overload sets m_dialogClearFrameCount to 0.
            // This cancels a pending timed clear from ClearDialogTextIfMatchesTimeout, so new text
            // is not removed by an older countdown.
            m_dialogClearFrameCount = 0;
        }

        public void SetDialogText(string text, ButtonListener listener)
        {
            m_guiManager.SetDialogText(text, listener);
            m_dialogClearFrameCount = 0;
        }
        public void SetDialogText(string text, int timeout)
        {
            m_guiManager.SetDialogText(text, timeout);
            m_dialogClearFrameCount = 0;
        }

        public void SetDialogImage(Texture2D image)
        {
            m_guiManager.SetDialogImage(image);
            m_dialogClearFrameCount = 0;
        }

        public void ClearDialogTextIfMatches(string text)
        {
            m_guiManager.ClearDialogTextIfMatches(text);
        }

        public void ClearDialogTextIfMatchesTimeout(string text, int updateFrameCount)
        {
            // Arms a countdown in calls to UpdateGameLogic, which runs while the game is running
            // or paused. With updateFrameCount 60, the text is cleared on the 60th such call if it
            // is still shown. A count of 0 arms nothing.
            m_dialogClearText = text;
            m_dialogClearFrameCount = updateFrameCount;
            m_dialogClearCurrentCount = 0;
        }

        protected void UpdateDialogFrameCount()
        {
            // Zero means no countdown is armed.
            if (m_dialogClearFrameCount == 0)
                return;

            m_dialogClearCurrentCount += 1;
            if (m_dialogClearCurrentCount >= m_dialogClearFrameCount)
            {
                // Clears only if the GUI still shows m_dialogClearText. The count and limit then
                // go back to 0 so the countdown fires once.
                m_guiManager.ClearDialogTextIfMatches(m_dialogClearText);
                m_dialogClearCurrentCount = 0;
                m_dialogClearFrameCount = 0;
            }

        }
        public void ClearDialogText()
        {
            m_guiManager.ClearDialogText();
        }

        public void saveLevel()
        {
            GetCurrentLevel().saveLevel(this);
            // Writes the level through Level.saveLevel and shows a confirmation using the timed
            // SetDialogText overload with 1000.
            SetDialogText("Level Saved: " + GetCurrentLevel().GetName(), 1000);
        }
		
		public void StartMenuMusic()
		{
			m_audioSystem.PlayMusicCue("main_menu", true);
		}
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // Both fonts load the same asset. Order matters: representations load before the
            // LevelLibrary that uses eLibrary, and the white texture loads before LoadGuiContent
            // builds the TextureClearer.
            m_guiFont = Content.Load<SpriteFont>(@"fonts\04b08");
            m_gameFont = Content.Load<SpriteFont>(@"fonts\04b08");
            eLibrary.LoadRepresentations();
            lLibrary = new LevelLibrary(Content, eLibrary, this);

            lLibrary.findLevels();

            m_whiteTexture = Content.Load<Texture2D>(@"white");
            rescued = 0;
            killed = 0;

            InitializeGui();
            LoadGuiContent();
        }

        public void loadFirstLevel(string firstLevelID)
        {
            // Bars and notifiers from an earlier session are dropped before the level adds its
            // own.
            if (m_rechargeBars != null)
            {
                m_rechargeBars.Clear();
            }
            if (m_rechargeNotifiers != null)
            {
                m_rechargeNotifiers.Clear();
            }
            
			if (GameModes.Multi == m_gameMode)
			{
				m_multiPlayerTracker = new MultiplayerTracker();
			}

            bool haswatched = false;

			// The first visit creates a record with OpenScene already true. A later visit finds
			// OpenScene true, so haswatched is set and the opening-scene path is skipped. The
			// third getLevel argument is true only when haswatched is false.
			CompletionData dataForFirstLevel;
			if (m_saveData.ContainsKey(firstLevelID))
			{
				dataForFirstLevel = getSaveDataForALevel(firstLevelID, true);
				if (dataForFirstLevel.OpenScene == true)
				{
					haswatched = true;
				}
				
				dataForFirstLevel.OpenScene = true;
				m_saveData[firstLevelID] = dataForFirstLevel;
			}
			else
			{
				dataForFirstLevel = new CompletionData();
				dataForFirstLevel.LevelID = firstLevelID;
				dataForFirstLevel.NumCalls = 0;
				dataForFirstLevel.TotalLevelTime = 0.0f;
				dataForFirstLevel.NumEnemiesKilled = 0;
				dataForFirstLevel.OpenScene = true;
				
				m_saveData.Add(firstLevelID, dataForFirstLevel);
			}

            if (!haswatched)
            {
                m_currentLevel = lLibrary.getLevel(firstLevelID, false, true);
            }
            else
            {
                m_currentLevel = lLibrary.getLevel(firstLevelID, false, false);
            }

            // The level is placed with a zeroed GameTime. Door listeners are bound only after its
            // entities exist, and InitializeLevel then sets the frame skip and floor bounds from
            // the new representations.
            m_currentLevel.setLevel(eManager, rManager, new GameTime(), m_gameFont, m_progressInfo, false);
            UpdateTriggerListeners();
            InitializeLevel();

            // The decision state runs only for a first visit to a level that reports at least one
            // opening-scene screen. Otherwise play starts at once.
            if (!haswatched && m_currentLevel.checkOpenSceneScreens() > 0)
            {
                System.Console.WriteLine("Have not watched a scene yet, now watching a scene!");
                m_gameState = GameStates.WaitForDecision;
                m_gameStateObj = new WaitForPlayerToDecide(this, false, true);
            }
            else
            {
                System.Console.WriteLine("No scene, or was watched already.");
                m_gameState = GameStates.RunningGame;
            }

            eManager.queueCueToBePlayed("main_lab_hub", 5);
			
			// Multiplayer updates iterate this list, so it must exist before the first running
			// frame. Dialog boxes are built last, once entities are in place.
			m_multiPlayerRespawn = new List<float>();
			InitializeDialogBoxesForEntities();
            FadeIn();
        }
		
        public void RegisterButtonListener(ButtonListener listener)
        {
            m_buttonListener = listener;
        }

        public void DeregisterButtonListener(ButtonListener listener)
        {
			
            // Passing null clears whatever listener is registered. Any other listener clears the
            // slot only if it is the current one, so a stale listener cannot remove a newer one.
            if (listener == null || m_buttonListener == listener)
            {
                m_buttonListener = null;
            }
        }

        //GETTERS AND SETTERS
        public Level GetCurrentLevel()
        {
            return m_currentLevel;
        }



        //GETTERS AND SETTERS END

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        Dictionary<Entity, Vector2> m_dialogBoxesLastPosition;
        /// <summary>
        /// Rebuilds both dictionaries from scratch, one box per entity whose HasDialog is true.
        /// Each box's rectangle starts at the entity's position, and its target is 16 pixels right
        /// and 64 up. An entity at (300, 400) gets a box at (300, 400) aimed at (316, 336).
        /// </summary>
        protected void InitializeDialogBoxesForEntities()
        {
            System.Console.WriteLine("Dialog boxes initialized");
            m_dialogBoxes = new Dictionary<Entity, DialogBox>();
            m_dialogBoxesLastPosition = new Dictionary<Entity, Vector2>();
            Rectangle dialogRectangle = new Rectangle();
            foreach (Entity e in eManager.getEntities())
            {
                if (e.HasDialog())
                {
                    dialogRectangle.X = (int)e.getPosition().X;
                    dialogRectangle.Y = (int)e.getPosition().Y;
                    dialogRectangle.Width = Singletons.Instance.Globals.DialogNoteWidth;
                    dialogRectangle.Height = Singletons.Instance.Globals.DialogNoteHeight;
                    DialogBox d = new DialogBox(Content,
                                                dialogRectangle,
                                                Singletons.Instance.Globals.DialogNotePadding,
                                                new Color(1.0f, 1.0f, 1.0f, 0.8f),
                                                true);
                    d.SetTargetPosition(new Vector2(dialogRectangle.X + 16, dialogRectangle.Y - 64));
                    m_dialogBoxes.Add(e, d);
                    m_dialogBoxesLastPosition.Add(e, e.getPosition());
                }
            }
        }

        public void OnDialogsHaveChanged()
        {
            // Rebuilding replaces every box, so icons set by RegisterActiveDialogEntity are not
            // carried over.
            InitializeDialogBoxesForEntities();
        }

        protected void UpdateDialogBoxesForEntities()
        {
            // Null until InitializeDialogBoxesForEntities first runs.
            if (m_dialogBoxesLastPosition == null)
            {
                return;
            }
            // The keys are copied into an array first, so the loop below can assign into the
            // dictionary without enumerating it at the same time.
            int count = m_dialogBoxesLastPosition.Keys.Count;
            Entity[] entities = new Entity[count];
            int i = 0;
            foreach (Entity e in m_dialogBoxesLastPosition.Keys)
            {
                entities[i] = e;
                ++i;
            }
            for (i = 0; i < count; ++i)
            {
                // Only entities whose position changed since the last frame are retargeted. After
                // a move, the target is the entity position itself, without the 16 and -64 offset
                // used when the box was built.
                if (m_dialogBoxesLastPosition[entities[i]] != entities[i].getPosition())
                {
                    m_dialogBoxesLastPosition[entities[i]] = entities[i].getPosition();
                    m_dialogBoxes[entities[i]].SetTargetPosition(entities[i].getPosition());
                }
            }
        }
		
        protected void UpdateGameLogic(GameTime gameTime)
        {
            UpdateDialogFrameCount();
            // The dialog countdown ticks first. The entity update then runs and produces this
            // frame's events, which are read right after it.
            eManager.update(gameTime);
            List<string> events = eManager.getEventsList();
			
			if (GameModes.Multi == m_gameMode)
			{
				// Each countdown drops by this frame's scaled milliseconds, so slow motion also
				// slows respawns. A countdown of 2500 at about 16.7 ms per frame expires after
				// roughly 150 frames. Each expired entry reactivates and resets the first inactive
				// FollowEntity the manager yields.
				for (int i = 0; i < m_multiPlayerRespawn.Count; ++i)
				{
					m_multiPlayerRespawn[i] -= (float)gameTime.ElapsedGameTime.TotalMilliseconds;
					if (m_multiPlayerRespawn[i] <= 0.0f)
					{
						List<Entity> followEntities = eManager.getEntitiesOfType(typeof(FollowEntity));
						foreach (Entity e in followEntities)
						{
							if (e.isActive() == false)
							{
								e.setActive(true);
								e.reset();
								break;
							}
						}
					}
				}
				// Expired entries are removed after the loop so indices stay valid during it.
				m_multiPlayerRespawn.RemoveAll(delegate(float f) { return f <= 0.0f; });
			}
			
            if (events.Count > 0)
            {
                foreach (string e in events)
                {
                    // Events are names optionally followed by '|' and arguments, for example
                    // "lockFunction|2". Single-name events still yield a one-element array.
                    string[] splitString = e.Split('|');

                    // A pause request is ignored while the player is dying, so the slow-motion
                    // loss sequence cannot be paused.
                    if (e.Equals("player_onPause") && !GetIsPlayerDying())
                    {
                        PauseOrUnpause();
                    }

                    if (e.Contains("addEffect"))
                    {
                        // The event is
                        // addEffect|representation|loop|x|y|killTarget|trigger|animation and needs
                        // at least eight fields. Fewer fields, an unknown representation or bad
                        // numbers throw, and the catch below logs the message and skips this
                        // effect.
                        try
                        {
                            EffectEntity effect = new EffectEntity("effect");
                            EffectEntityRepresentation erepr = new EffectEntityRepresentation(eLibrary.getRepresentation(splitString[1]));

                            if (splitString[2].Equals("true"))
                                erepr.setLooping(true);

                            // The position is the event's x and y plus the representation's centre
                            // offset plus the camera position. With x 100, y 50, offset (16, 16)
                            // and camera (40, 0), the result is (156, 66).
                            Vector2 pos = new Vector2(Convert.ToSingle(splitString[3]) + erepr.getCenterOffset().X, Convert.ToSingle(splitString[4])+ erepr.getCenterOffset().Y);
                            pos.X += m_camera.pos.X;
                            pos.Y += m_camera.pos.Y;
                            if (splitString[5] != null && !(splitString[5].Equals("")))
                            {
                                string towhat = splitString[5];
                                effect.setKill(eManager.getEntity(towhat));

                                // If an existing EffectEntity already has a kill target with this
                                // name, the new effect is skipped and the loop moves to the next
                                // event. Otherwise the target is deactivated.
                                bool alreadyhasit = false;
                                foreach (Entity existing in eManager.getEntitiesOfType(typeof(EffectEntity)))
                                {
                                    if (((EffectEntity)existing).getKill() != null && ((EffectEntity)existing).getKill().name.Equals(towhat))
                                    {
                                        alreadyhasit = true;
                                    }
                                }
                                if (alreadyhasit)
                                    continue;

                                effect.getKill().setActive(false);
                            }
                            if (splitString[6] != null && !(splitString[6].Equals("")))
                            {
                                effect.setTrigger(splitString[6]);
                                // These triggers match the losing events handled further down. An
                                // effect carrying one of them starts the dying slow motion until
                                // setLevel restores normal speed.
                                if (splitString[6].Equals("player_hit_badblock") || splitString[6].Equals("enemy_hit_player") || splitString[6].Equals("enemy_hit_goal") || splitString[6].Equals("enemy_hit_ally") || splitString[6].Equals("ally_hit_badblock"))
                                {
                                    SetIsPlayerDying(true);
                                    GameSpeed_Slow();
                                }
                            }
                            if (splitString[7] != null && !(splitString[7].Equals("")))
                            {
                                erepr.changeAnimation(splitString[7]);
                            }

							effect.setRepresentation(erepr);
                            effect.movePosition(pos);
                            eManager.addEntity(effect);

                            // The effect is added to the entity manager and its representation to
                            // the representation manager. Without the second step it would update
                            // but never draw.
                            rManager.addRepresentation(effect.getRepresentation());
                        }
                        catch (Exception ex)
                        {
                            System.Console.WriteLine("There was an error " + ex.Message);
                        }

                    }
                    // Losses caused by the player. In multiplayer, with a "name|who" event, a hit
                    // on player_one or player1 scores for player 2 and any other name scores for
                    // player 1. For example, "enemy_hit_player|player1" adds one to P2Score and
                    // passes false to the dialog. break stops handling the remaining events this
                    // frame.
                    if (splitString[0].Equals("player_hit_badblock") ||
                            splitString[0].Equals("enemy_hit_player"))
                    {
						bool isPlayer1 = false;
						
						if ((GameModes.Multi == m_gameMode) && (splitString.Length == 2))
						{
							if (splitString[1].Equals("player_one") || splitString[1].Equals("player1"))
							{
								m_multiPlayerTracker.P2Score += 1;
								isPlayer1 = false;
							}
							else
							{
								m_multiPlayerTracker.P1Score += 1;
								isPlayer1 = true;
							}
						}
						eManager.killAllEntityCues();
						
						m_gameState = GameStates.WaitForDecision;
						m_gameStateObj = new WaitForPlayerToDecide(this, isPlayer1, false);
						break;
                    }
                    else if (splitString[0].Equals("enemy_hit_goal") ||
                            splitString[0].Equals("enemy_hit_ally") ||
                            splitString[0].Equals("ally_hit_badblock"))
                    {
						// The remaining losses give no score and open the decision dialog with
						// both flags false.
						eManager.killAllEntityCues();
						
						m_gameState = GameStates.WaitForDecision;
						m_gameStateObj = new WaitForPlayerToDecide(this, false, false);
						break;
                    }
                    else if (e.Equals("enemy_hit_badblock") || splitString[0].Equals("enemy_hit_badblock"))
                    {
                        // In multiplayer, each kill schedules a respawn. r.Next(3000) returns 0 to
                        // 2999, so the delay is 2000 to 4999 ms.
                        killed += 1;
						
						if (GameModes.Multi == m_gameMode)
						{
							Random r = new Random();
							m_multiPlayerRespawn.Add(Convert.ToSingle(r.Next(3000) + 2000));
						}
                    }
                        //Player rescues an ally
                    else if (e.Equals("ally_reached_goal"))
                    {
                        // Completion is checked only when rescued reaches the level's target and
                        // no decision dialog is already open. The best results are then folded
                        // into the level's record.
                        ++rescued;
                        if (rescued >= m_currentLevel.GetNumToRescue() && m_gameState != GameStates.WaitForDecision)
                        {
							//Now save to database that the level has been completed.
							CompletionData cd;
							if (m_saveData.ContainsKey(m_currentLevel.GetName()))
							{
								cd = m_saveData[m_currentLevel.GetName()];
							}
							else
							{
								cd = new CompletionData();
							}							
							cd.LevelID = m_currentLevel.GetName();
							
							// With a LevelTimerEntity, its levelTime replaces the record's time
							// when it is lower or when no time is stored yet, and 0.01 is
							// subtracted from it. For example, 42.5 is stored as 42.49. Without a
							// timer, the milliseconds since m_startTime are used under the same
							// rule.
							if (eManager.getEntitiesOfType(typeof(LevelTimerEntity)).Count > 0)
							{
								Entity timer = eManager.getEntitiesOfType(typeof(LevelTimerEntity))[0];
								
								double newTime = ((LevelTimerEntity)timer).levelTime();
								
								if ((newTime < cd.TotalLevelTime) || (cd.TotalLevelTime == 0.0))
								{
									cd.TotalLevelTime = ((LevelTimerEntity)timer).levelTime();
									cd.TotalLevelTime -= 0.01;
								}
							}
							else if ((gameTime.TotalGameTime.TotalMilliseconds - m_startTime < cd.TotalLevelTime) || (cd.TotalLevelTime == 0.0))
							{
								cd.TotalLevelTime = gameTime.TotalGameTime.TotalMilliseconds - m_startTime;
							}
							
							List<Entity> counters = eManager.getEntitiesOfType(typeof(CallCounterEntity));
							
							// The call count is kept when lower or when none is stored. A level
							// finished without a CallCounterEntity keeps NumCalls 0 and still
							// counts as not completed.
							if (counters.Count() > 0)
							{
								if ((((CallCounterEntity)counters[0]).currentCallCount() < cd.NumCalls) || (cd.NumCalls == 0))
								{
									cd.NumCalls = ((CallCounterEntity)counters[0]).currentCallCount();
								}
							}

							// The kill count keeps the highest value seen.
							if (cd.NumEnemiesKilled < killed)
							{
								cd.NumEnemiesKilled = killed;
							}
							
							
							
							//Only save it if they did a better time
							if (m_saveData.ContainsKey(m_currentLevel.GetName()))
							{
								// With an existing record, the dictionary entry is replaced only
								// when its stored time is greater than cd's time. A new level's
								// record is always added.
								if (m_saveData[m_currentLevel.GetName()].TotalLevelTime > cd.TotalLevelTime)
								{
									m_saveData[m_currentLevel.GetName()] = cd;
								}
							}
							else
							{
								m_saveData.Add(m_currentLevel.GetName(), cd);
							}
							
                            eManager.killAllEntityCues();
							
							
							m_gameState = GameStates.WaitForDecision;
							
							// True marks a completed level for the decision dialog. Multiplayer
							// results are kept in memory but not written to storage.
							m_gameStateObj = new WaitForPlayerToDecide(this, true, false);
							
							if (GameModes.Multi != m_gameMode)
							{
								SaveGame();
							}
                        }
                    }
                    else if (e.Contains("changeLevel_"))
                    {
                        // The new level name is everything after the first underscore, so
                        // "changeLevel_lab_2" gives "lab_2". The switch waits for the fade:
                        // entities are paused and a blank effect carries "levelChange|lab_2", the
                        // form the levelChange branch below parses.
                        eManager.killAllEntityCues();
                        string newLevelName = e.Substring((e.IndexOf("_") + 1));
                        m_rechargeBars.Clear();
                        m_rechargeNotifiers.Clear();
                        m_guiManager.ClearDialogText();
						
						BlankEffectEntity overlayEntity = new BlankEffectEntity("effect");
						FadeOutTrigger(new OverlayTrigger_BlankEffectEntityTrigger(overlayEntity));
						
						eManager.sendMessage("pause");
						overlayEntity.setTrigger("levelChange|"+newLevelName);
						overlayEntity.setRemove(false);
						
						eManager.addEntity(overlayEntity);
						rManager.addRepresentation(overlayEntity.getRepresentation());
                    }
                    else if (splitString[0].Equals("levelChange"))
                    {
						// Loads the named level immediately, with no fade-out or pause step first.
						m_forceSave = false;
                        ChangeLevelTo(splitString[1], gameTime);
                    }
                    else if (e.Equals("head_back"))
                    {
                        // Queued like the pause-menu action, so the parent level loads at the end
                        // of the frame.
                        ReturnToLab();
                    }
					else if (splitString[0].Equals("lockFunction"))
					{
						try
						{
							// The id is compared with FunctionType values. Unknown ids change
							// nothing, and a missing or non-numeric id is caught and logged.
							// Either way, every PlayerEntity then refreshes its available
							// abilities.
							int id = Convert.ToInt32(splitString[1]);
							switch (id)
							{
							case (int)FunctionType.CONTROLLER:
								m_progressInfo.ControllerUnlocked = false;
								break;
							case (int)FunctionType.MACROWAVER:
								m_progressInfo.MacrowaverUnlocked = false;
								break;
							case (int)FunctionType.ROBOBUDDY:
								m_progressInfo.HasRoboBuddy = false;
								break;
							}
						}
						catch (Exception ex)
						{
							Console.WriteLine("Error trying to lock functionality. " + ex.Message);
						}
						m_forceSave = true;
						List<Entity> players = eManager.getEntitiesOfType(typeof(PlayerEntity));
						foreach (Entity player in players)
						{
							((PlayerEntity)player).updateFunctionAvailability();
						}
					}
					else if (splitString[0].Equals("unlockFunction"))
					{
						try
						{
							// Mirrors lockFunction and sets the matching progress flag to true.
							int id = Convert.ToInt32(splitString[1]);
							switch (id)
							{
							case (int)FunctionType.CONTROLLER:
								m_progressInfo.ControllerUnlocked = true;
								break;
							case (int)FunctionType.MACROWAVER:
								m_progressInfo.MacrowaverUnlocked = true;
								break;
							case (int)FunctionType.ROBOBUDDY:
								m_progressInfo.HasRoboBuddy = true;
								break;
							}
						}
						catch (Exception ex)
						{
							Console.WriteLine("Error trying to lock functionality. " + ex.Message);
						}
						m_forceSave = true;
						List<Entity> players = eManager.getEntitiesOfType(typeof(PlayerEntity));
						foreach (Entity player in players)
						{
							((PlayerEntity)player).updateFunctionAvailability();
						}
					
					}
                }
            }

            // Runs after the events, so dialog boxes follow entities moved by this frame's update
            // and effects.
            UpdateDialogBoxesForEntities();
        }
        protected void ChangeLevelToRootLevel(GameTime gameTime)
        {
            // Goes through the full ChangeLevelTo path with the current level's root name, so the
            // root level's record and opening-scene rules apply.
            ChangeLevelTo(m_currentLevel.GetRootLevelName(), gameTime);
        }
        protected void ResetLevel(GameTime gameTime){
            // Reloads the current level without saving. The frame skip set by InitializeLevel is
            // then zeroed, so a reset resumes play on the next frame instead of waiting
            // FramesToSkipAfterLoadingLevel frames.
            setLevel(false, gameTime); //Set Level to the current level...
            UpdateTriggerListeners();
            m_framesToWaitAfterLoading = 0;
        }

        public Level getLevelData(string name)
        {
            // Passes true and true to getLevel, unlike the play paths, which pass false first.
            return lLibrary.getLevel(name, true, true);
        }

        protected void ChangeLevelTo(string levelName, GameTime gameTime)
        {
            System.Console.WriteLine("Changing level to");
            // Rescans levels so one saved since the last scan can be found. The current name is
            // recorded before switching, so SaveGame can also write the previous level's record.
            lLibrary.findLevels();
			
			//Set the last level we were in...
			
			m_lastLevelName = m_currentLevel.GetName();

			CompletionData dataForNewLevel;
			bool haswatched = false;
			if (m_saveData.ContainsKey(levelName))
			{
				dataForNewLevel = getSaveDataForALevel(levelName, true);
				if (dataForNewLevel.OpenScene == true)
				{
					haswatched = true;
				}
				
				dataForNewLevel.OpenScene = true;
				m_saveData[levelName] = dataForNewLevel;
			}
			else
			{
				dataForNewLevel = new CompletionData();
				dataForNewLevel.LevelID = levelName;
				dataForNewLevel.NumCalls = 0;
				dataForNewLevel.TotalLevelTime = 0.0f;
				dataForNewLevel.NumEnemiesKilled = 0;
				dataForNewLevel.OpenScene = true;
				
				m_saveData.Add(levelName, dataForNewLevel);
			}

            Level newLevel;
            if (!haswatched)
            {
                newLevel = lLibrary.getLevel(levelName, false, true);
            }
            else
            {
                newLevel = lLibrary.getLevel(levelName, false, false);
            }
			
			// No level with this name exists yet. The default level is set up, renamed, given the
			// level being left as its root, saved, and loaded back by the new name. Asking for an
			// unknown name therefore creates it as a copy of default_level.
			if (newLevel == null)
			{
                string rootLevelName = m_currentLevel.GetName();
                Level defaultLevel = lLibrary.getLevel("default_level", true, true);
                m_currentLevel = defaultLevel;
                this.setLevel(false, gameTime);
                m_currentLevel.SetName(levelName);
                m_currentLevel.SetRootLevelName(rootLevelName);
                saveLevel();
                lLibrary.findLevels();
                m_currentLevel = lLibrary.getLevel(levelName, false, true);
                newLevel = m_currentLevel;
            }
            else
            {
                m_currentLevel = newLevel;
            }

            // The chosen level is placed, and its doors bind their listeners. A first visit then
            // goes through the decision state with the opening-scene flag, and a revisit runs at
            // once.
            setLevel(false, gameTime);
            UpdateTriggerListeners();
		
            if (!haswatched)
            {
                m_gameState = GameStates.WaitForDecision;
                m_gameStateObj = new WaitForPlayerToDecide(this, false, true);
            }
            else
            {
                m_gameState = GameStates.RunningGame;
            }

            FadeIn();
        }

        public string getLastLevelPlayed()
        {
            return m_lastLevelName;
        }


        protected void UpdateTriggerListeners()
        {
            // Doors can bind only after the level's entities exist, so every level load calls this
            // after setting the level.
            foreach (Entity e in eManager.getEntitiesOfType(typeof(DoorEntity)))
            {
                (e as DoorEntity).AttemptToBindListener();
            }
        }
        protected void UpdateWaitingForDecision(GameTime gameTime)
        {
			if (m_gameStateObj != null)
			{
				m_gameStateObj.Update(gameTime);
			}
        }

        private void checkForAssetToLoad()
        {
            // Loads one representation per frame, so DrawLoading's percentage updates between
            // assets. When none remain, the state moves to Intro.
            if (eLibrary.needToLoadMore())
            {
                eLibrary.loadAnotherRep();
            }
            else
            {
                m_gameState = GameStates.Intro;
            }
        }


        //Message functions

		public void ExitGame()
		{
			Exit();
		}

        public void ReturnToLab()
        {
            // The level change is queued and runs in UpdateGameQueue at the end of the frame,
            // while sound cues stop immediately.
            Singletons.Instance.Game.m_queuedActions.Add("ParentLevel");
            eManager.killAllEntityCues();
        }

        public void RestartLevel()
        {
            m_queuedActions.Add("ResetLevel");
        }

        public void ReturnToMainMenu()
        {
            // The fade starts and the dialog text clears now, while the menu itself is rebuilt
            // when the queue runs.
            FadeIn();
            m_guiManager.ClearDialogText();
            m_queuedActions.Add("ReturnToMainMenu");
        }

        public void PauseTheGame(bool playSound)
        {
			// The state before pausing is stored for OnUnpauseTheGame. Calling this while already
			// paused would store Paused as the state to return to, so PauseOrUnpause checks the
			// state first.
			m_audioSystem.togglePause();
            eManager.sendMessage("pause");
            m_pauseMenu.Activate();
            m_beforePaused = m_gameState;
			m_gameState = GameStates.Paused;
            if (playSound)
            {
                eManager.queueCueToBePlayed("pause", 2);
            }
        }
        public void UnpauseTheGame(bool playSound)
        {
            if (playSound)
            {
                eManager.queueCueToBePlayed("unpause", 2);
            }
            // The queued action restores the state in OnUnpauseTheGame at the end of the frame.
            // The unpause sound is queued and the audio pause is toggled immediately.
            m_queuedActions.Add("UnpauseTheGame");
            m_audioSystem.togglePause();
        }

        public void OnUnpauseTheGame()
        {
            this.m_gameState = m_beforePaused;
            m_pauseMenu.Deactivate();
            // A new PauseDialog replaces the old one, so the next pause starts from a fresh menu.
            m_pauseMenu = new PauseDialog(this);
            eManager.sendMessage("unpause");
        }

        public void PauseOrUnpause()
        {
            if (m_gameState == GameStates.Paused)
            {
                UnpauseTheGame(true);
                return;
            }
            PauseTheGame(true);
        }

        public void PauseOrUnpauseSilent()
        {
            if (m_gameState == GameStates.Paused)
            {
                UnpauseTheGame(false);
                return;
            }
            PauseTheGame(false);
        }

        public void RollCredits(CreditsDialog cd)
        {
            // Update and Draw route to this dialog while the state is Credits. The current song
            // stops before the credits cue plays.
            m_creditsDialog = cd;
            m_gameState = GameStates.Credits;
			m_audioSystem.stopPlayingSong();
            m_audioSystem.PlayMusicCue("credits", true);
        }

        public void CreateMainMenu()
        {
            m_menuSystem = new MenuSystem(this, Content, new Rectangle(0, 0, (int)m_screenDimensions.X, (int)m_screenDimensions.Y));
        }

        public void OnReturnToMainMenu()
        {
            // Clears the last level name, stops entity cues, and builds a new MenuSystem each
            // time, which then takes control.
            m_lastLevelName = "";
            m_gameState = GameStates.Intro;
            eManager.killAllEntityCues();
            CreateMainMenu();
            m_menuSystem.ReturnControlTo();
        }

        /// <summary>
        /// UpdateInput is where button presses are checked, but not necessarily actions happen there.
        /// Actions can be denoted here as well, but the intention of the funtion is to check button presses.
        /// </summary>
        protected void UpdateInput()
        {
			// The input manager updates first, so every press check in this frame, including those
			// in override states that ran earlier, reads this frame's devices.
			InputManager.Instance.Update();
            if (Keyboard.GetState().IsKeyDown(Keys.F8))
            {
                m_isGuiOn = false;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.F9))
            {
                m_isGuiOn = true;
            }

            // At most one button reaches the listener per frame, in the order Confirm, Cancel,
            // Down, Up, Interact.
            if (null != m_buttonListener)
            {
                if (InputManager.Instance.OnConfirm())
                {
                    this.m_buttonListener.OnPressed(ButtonListenerTypes.Confirm);
                }
                else if (InputManager.Instance.OnCancel())
                {
                    this.m_buttonListener.OnPressed(ButtonListenerTypes.Cancel);
                }
                else if (InputManager.Instance.OnDown())
                {
                    this.m_buttonListener.OnPressed(ButtonListenerTypes.Down);
                }
                else if (InputManager.Instance.OnUp())
                {
                    this.m_buttonListener.OnPressed(ButtonListenerTypes.Up);
                }
                else if (InputManager.Instance.OnInteract())
                {
                    this.m_buttonListener.OnPressed(ButtonListenerTypes.Interact);
                }

            }

            if (m_isLevelEditorOn)
            {
                // The mouse edits the level only while it runs, and only with the GUI shown.
                if (m_isGuiOn && GameStates.RunningGame == m_gameState)
                {
                    m_guiManager.Update();
                }

                // These keys are checked as held, not newly pressed, so OnSpecialKeyDown runs on
                // every frame the key stays down.
                if (Keyboard.GetState().IsKeyDown(Keys.D1))
                {
                    m_guiManager.OnSpecialKeyDown(Keys.D1);
                }

                if (Keyboard.GetState().IsKeyDown(Keys.D2))
                {
                    m_guiManager.OnSpecialKeyDown(Keys.D2);
                }

                if (Keyboard.GetState().IsKeyDown(Keys.D3))
                {
                    m_guiManager.OnSpecialKeyDown(Keys.D3);
                }

                if (Keyboard.GetState().IsKeyDown(Keys.D4))
                {
                    m_guiManager.OnSpecialKeyDown(Keys.D4);
                }

                if (Keyboard.GetState().IsKeyDown(Keys.D9))
                {
                    m_guiManager.OnSpecialKeyDown(Keys.D9);
                }

                if (Keyboard.GetState().IsKeyDown(Keys.D0))
                {
                    m_guiManager.OnSpecialKeyDown(Keys.D0);
                }

            }
        }

        public GameStates GetGameState()
        {
            return m_gameState;
        }

        public GameModes GetGameMode()
        {
            return m_gameMode;
        }

        public bool IsKeyboardUsedForBothPlayers()
        {
            return m_keyboardIsUsedForBothPlayers;
        }

		public void SetInputOverride(GState state)
		{
			// The state's Update runs each frame before UpdateInput until null is passed.
			m_state = state;
		}

		private bool IsOkToDoStuffAfterLoading()
		{
			// The counter is decremented once per call while positive. With
			// FramesToSkipAfterLoadingLevel at 3, the calls return false three times and true from
			// the fourth. At that point IsFixedTimeStep is forced off if it was on.
			if (m_framesToWaitAfterLoading < 1)
			{
				if (this.IsFixedTimeStep)
				{
					this.IsFixedTimeStep = false;
				}
				return true;
			}
			m_framesToWaitAfterLoading--;
			return false;
		}
		
		int m_framesToWaitAfterLoading;
		private GState m_state;
        protected override void Update(GameTime gameTime)
        {
		// On the first frame, and whenever triedToGetDevice is reset, the storage selector opens
		// with GetDevice as its callback. The flag is set once the call succeeds or a device
		// already exists.
		if (triedToGetDevice == false)
		{
			if (m_storageDevice == null)
			{
				
				
				// Only one Guide dialog can be shown at a time. While the Guide is visible, the
				// frame returns and triedToGetDevice stays false, so the next Update tries again;
				// the frames go on, so the Guide can close.
				if (Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
				{
					return;
				}
				
				try
				{
					Microsoft.Xna.Framework.GamerServices.Guide.BeginShowStorageDeviceSelector(GetDevice, null);
				}
				catch (Microsoft.Xna.Framework.GamerServices.GuideAlreadyVisibleException)
				{
					// If the Guide opened in the meantime, the method waits for it to close and
					// returns with the flag still false, so the next frame calls the selector
					// again.
					while (Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
					{
					}
					return;
				}
			}
			triedToGetDevice = true;
		}
		
		if (m_storageDevice != null)
		{
			// An unplugged device is dropped and a message box is shown. Its callback,
			// messageDone, opens the selector again.
			if (m_storageDevice.IsConnected == false)
			{
				m_storageDevice = null;
                while (Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
				{
				}
					
				string[] messageBoxStrings = {"Alright"};
				Microsoft.Xna.Framework.GamerServices.Guide.BeginShowMessageBox("Hey, Listen",
					                                                   "You need to re-connect your selected storage device.",
					                                                   messageBoxStrings,0,
					                                                   Microsoft.Xna.Framework.GamerServices.MessageBoxIcon.Error, messageDone, null);
			}
		}
		if (InputManager.Instance.IsControllerDisconnected())
		{
			// The state is stored only on the first frame of a disconnect, because the dialog is
			// still null then. On reconnect, the stored state is restored and the dialog is
			// dropped.
			if (m_connectControllerDialog == null)
			{
				m_beforeUnplugged = GetGameState();
				
				SetState(GameStates.DisconnectedController);
				m_connectControllerDialog = new ConnectControllerDialog(this);
			}
		}
		else
		{
			if (m_connectControllerDialog != null)
			{
				SetState(m_beforeUnplugged);
				m_connectControllerDialog = null;
			}
		}
		
		// While disconnected, only the dialog updates. Audio, queues and game logic all wait.
		if (GameStates.DisconnectedController == GetGameState())
		{
			m_connectControllerDialog.Update(gameTime);
			return;
		}
		
		// Total time is kept and only the elapsed time is scaled. At 1/3 speed, a 16.67 ms frame
		// of 166667 ticks becomes 55555 ticks, about 5.56 ms.
		GameTime scaledGameTime = new GameTime(gameTime.TotalGameTime,
									new TimeSpan(gameTime.ElapsedGameTime.Ticks * m_gameSpeedNominator / m_gameSpeedDenominator));
		
		// Audio updates before the post-load frame skip, so music keeps playing while a new level
		// settles.
		UpdateAudioSystem(scaledGameTime);
		
		if (!IsOkToDoStuffAfterLoading())
		{
			return;
		}

		// The overlay uses unscaled time, so fades run at full speed during slow motion.
		m_overlayScreen.Update(gameTime);
		if (m_overlayScreen.HasExpired())
		{
			m_overlayScreen.OnFinish();
		}
		
		if (m_state != null)
		{
			m_state.Update(gameTime);
		}
		
		UpdateInput();
        
            if (m_gameState == GameStates.Loading)
            {
                // This is a separate if, so when checkForAssetToLoad switches to Intro, the Intro
                // branch below runs in the same frame.
                checkForAssetToLoad();
            }
            
            if (GameStates.Credits == m_gameState)
            {
                m_creditsDialog.Update(gameTime);
            }
            else if (GameStates.Intro == m_gameState)
            {
				if (m_menuSystem == null)
				{
					// The main menu is created on its first Intro frame.
					CreateMainMenu();
				}
                m_menuSystem.Update(scaledGameTime);
            }
            else if (GameStates.RunningGame == m_gameState)
            {
                UpdatePreFrame(scaledGameTime);
                UpdateGameLogic(scaledGameTime);
            }
            else if (GameStates.WaitForDecision == m_gameState)
            {
                UpdateWaitingForDecision(scaledGameTime);
            }
			else if (GameStates.Paused == m_gameState)
			{
				//Continue game logic.
				UpdateGameLogic(scaledGameTime);
			}
		// Queued actions and post-frame events run after the state update, so anything requested
		// this frame takes effect before Draw. This also applies while paused, where
		// UpdateGameLogic still runs.
		UpdateGameQueue(scaledGameTime);
		UpdatePostFrameEvents();
		base.Update(gameTime);

        }
		
        protected void UpdatePostFrameEvents()
        {
            // Each registered event fires once. The list is cleared afterwards, so an event must
            // be registered again to fire again.
            foreach (EventBase eb in m_postFrameEvents)
            {
                eb.OnEvent();
            }
            m_postFrameEvents.Clear();
        }

        protected void UpdatePreFrame(GameTime gameTime)
        {
            // Zero marks an unset start time. setLevel also sets it directly when a level loads.
            if (m_startTime == 0.0f)
            {
                m_startTime = gameTime.TotalGameTime.TotalMilliseconds;
            }
        }
		
        private List<string> m_queuedActions;
		protected void UpdateGameQueue(GameTime gameTime)
		{
			// Actions run in the order they were queued, and unknown strings are ignored. A
			// duplicated entry, such as two ResetLevel requests in one frame, runs twice. The list
			// is emptied afterwards.
			foreach (string queuedAction in m_queuedActions)
			{
				if ("ResetLevel" == queuedAction)
				{
					ResetLevel(gameTime);
				}
				else if ("ParentLevel" == queuedAction)
				{
					ChangeLevelToRootLevel(gameTime);
				}
				else if ("ReturnToMainMenu" == queuedAction)
				{
					OnReturnToMainMenu();
				}
				else if ("UnpauseTheGame" == queuedAction)
				{
					OnUnpauseTheGame();
				}
			}
			m_queuedActions.Clear();
		}
		
        public void SetIsDoneWithGameState()
        {
            // Called by the decision state object to hand control back to normal play.
            m_gameState = GameStates.RunningGame;
			m_gameStateObj = null;
        }
		
        protected void UpdateAudioSystem(GameTime gameTime)
        {
            // The gameTime argument is not passed on. The audio system's Update takes no time.
            m_audioSystem.Update();
        }
		
        public void RequestLevelChange(ChangeLevelType whatToChangeTo)
        {
            // Other ChangeLevelType values queue nothing.
            switch (whatToChangeTo) {
			case ChangeLevelType.CurrentLevel:
				{
					m_queuedActions.Add("ResetLevel");
					break;
				}
			case ChangeLevelType.ParentLevel:
				{
					m_queuedActions.Add("ParentLevel");
					break;
				}
			}
        }

        private void setLevel(bool saveData, GameTime gameTime)
        {
			// Reads the entities still in the manager, which belong to the level being left,
			// before the new level is placed. A launched entity there grants the robo buddy.
			List<Entity> launchedEntitiesInLevel = eManager.getEntitiesOfType(typeof(LaunchedEntity));
			
			if (launchedEntitiesInLevel.Count > 0)
			{
				m_progressInfo.HasRoboBuddy = true;
			}
			
            if (saveData) //From Main Menu
            {
                SaveGame();
            }
            // With no music cue on the level, a level with nothing to rescue plays the hub music
            // and any other plays lab_1.
            if (m_currentLevel.GetMusicCue() == null)
            {
                if (m_currentLevel.GetNumToRescue() == 0)
                {
                    m_audioSystem.PlayMusicCue("main_lab_hub", true);
                }
                else
                {
                    m_audioSystem.PlayMusicCue("lab_1", true);
                }
            }
            else
            {
                m_audioSystem.PlayMusicCue(m_currentLevel.GetMusicCue(), true);
            }
			
            rescued = 0;
            killed = 0;

            // New lists replace the old ones, so bars and notifiers added for the previous level
            // are not rendered.
            m_rechargeBars = new List<ProgressBar>();
            m_rechargeNotifiers = new List<ProgressNotifier>();

			// The level is placed first, then listeners are notified, the button listener is
			// cleared and dialog boxes are rebuilt for the new entities.
			m_currentLevel.setLevel(eManager, rManager, gameTime, m_gameFont, m_progressInfo, false);
			OnLevelChange();

            m_startTime = gameTime.TotalGameTime.TotalMilliseconds;
			
			if (m_gameMode == GameModes.Multi)
			{
				m_multiPlayerRespawn = new List<float>();
			}
			
			InitializeLevel();
			
			// Normal speed and the cleared dying flag end a loss sequence's slow motion once the
			// level reloads.
			GameSpeed_Normal();
			SetIsPlayerDying(false);
        }
		
		
		protected void InitializeLevel()
		{
			// Starts the post-load frame skip that IsOkToDoStuffAfterLoading counts down, then
			// computes the floor bounds from the new representations.
			m_framesToWaitAfterLoading = Singletons.Instance.Globals.FramesToSkipAfterLoadingLevel;
			this.IsFixedTimeStep = false;
			InitializeFloor();
		}

        public void AddProgressBar(ProgressBar bar)
        {
            m_rechargeBars.Add(bar);
        }

        public void AddProgressNotifier(ProgressNotifier notifier)
        {
            m_rechargeNotifiers.Add(notifier);
        }

        /// <summary>
        /// Listeners run before the dialog state is reset. The button listener is dropped, so a
        /// dialog from the old level no longer receives presses.
        /// </summary>
        public void OnLevelChange()
        {
            foreach (LevelChangeListener listener in m_levelChangeListeners)
            {
                listener.OnLevelChange();
            }
            m_buttonListener = null;
            ClearDialogText();
            InitializeDialogBoxesForEntities();
        }

        protected void RenderDialogBoxes()
        {
            spriteBatch.Begin();
            // m_dialogBoxes must already exist, which loadFirstLevel ensures before the game is
            // drawn.
            foreach (Entity e in m_dialogBoxes.Keys)
            {
                m_dialogBoxes[e].Render(spriteBatch);
            }
            spriteBatch.End();
        }

        protected void RenderDebugCollisionBoxes()
        {
            
            m_textureClearer.ClearTexture(spriteBatch);
            //Drawing Collision Boxes for all supported entities
            Color floorFillColor = new Color((byte)255, (byte)80, (byte)80, (byte)80);
            Color floorBorderColor = new Color((byte)0, (byte)0, (byte)0, (byte)180);
            Color[] borderColor = { floorBorderColor, floorBorderColor, floorBorderColor, floorBorderColor, };
            Color[] fillColor = { floorFillColor, floorFillColor, floorFillColor, floorFillColor, };
            Rectangle rectToDraw;
            foreach (Entity e in eManager.getEntities())
            {
                rectToDraw = e.getCollisionBox();
                // Each collision box is shifted 30 pixels left and up and drawn as a Box straight
                // to the graphics device, outside any sprite batch.
                rectToDraw.X -= 30;
                rectToDraw.Y -= 30;
                Box newQuad = new Box(rectToDraw, borderColor, fillColor);
                newQuad.render(spriteBatch.GraphicsDevice);
                newQuad = null;
            }
        }

        protected void DrawFloor(SpriteBatch batch)
        {
            Texture2D tile = m_currentLevel.GetTileImage();
            if (tile != null)
            {
                // Width and Height of m_floorDimensions hold the largest X and Y coordinates from
                // InitializeFloor, not sizes. Tiles are laid while x and y stay below them. With X
                // 0, Width 300 and 128-pixel tiles, columns start at 0, 128 and 256, so the last
                // tile reaches 384.
                int x = m_floorDimensions.X;
                int y = m_floorDimensions.Y;
                Rectangle destRect = new Rectangle(x, y, tile.Width, tile.Height);
                int width = tile.Width;
                int height = tile.Height;
                for (y = m_floorDimensions.Y; y < m_floorDimensions.Height; y += tile.Height)
                {
                    for (x = m_floorDimensions.X; x < m_floorDimensions.Width; x += width)
                    {
                        batch.Draw(tile, destRect, Color.White);
                        destRect.Offset(width, 0);
                    }
                    destRect.Offset(0, height);
                    destRect.X = m_floorDimensions.X;
                }
            }
        }
		
        protected void InitializeFloor()
        {
            List<EntityRepresentation> reps = rManager.getRepresentations();
            // X and Y start at 10000 and 1000 and keep the smallest entity point. Width and Height
            // start at 0 and keep the largest. Player representations are left out, and negative
            // minimums are clamped to 0.
            m_floorDimensions = new Rectangle(10000, 1000, 0, 0);
            foreach (EntityRepresentation e in reps)
            {
                if (!(e is PlayerEntityRepresentation))
                {
                    m_floorDimensions.X = System.Math.Min(m_floorDimensions.X, (int)e.getPoint().X);
                    m_floorDimensions.Y = System.Math.Min(m_floorDimensions.Y, (int)e.getPoint().Y);
                    m_floorDimensions.Width = System.Math.Max(m_floorDimensions.Width, (int)e.getPoint().X);
                    m_floorDimensions.Height = System.Math.Max(m_floorDimensions.Height, (int)e.getPoint().Y);
                }
            }

            if (m_floorDimensions.Y < 0)
            {
                m_floorDimensions.Y = 0;
            }
            if (m_floorDimensions.X < 0)
            {
                m_floorDimensions.X = 0;
            }
        }

        protected void InitializeCamera()
        {
            // Centres the non-player drawn content horizontally on screen. With content 1000 wide
            // on a 1280 screen, xOverflow is 280 and the camera X becomes 140, while Y stays 0.
            List<EntityRepresentation> reps = rManager.getRepresentations();
            m_camera.pos = new Point(0, 0);
            Vector2 minCoord = new Vector2(10000, 10000);
            Vector2 maxCoord = new Vector2(0, 0);
            foreach (EntityRepresentation e in reps)
            {
                if (!(e is PlayerEntityRepresentation))
                {
                    maxCoord.X = System.Math.Max(maxCoord.X, e.getDrawRectangle().X + e.getDrawRectangle().Width);
                    maxCoord.Y = System.Math.Max(maxCoord.Y, e.getDrawRectangle().Y + e.getDrawRectangle().Height);
                    minCoord.X = System.Math.Min(minCoord.X, e.getDrawRectangle().X);
                    minCoord.Y = System.Math.Min(minCoord.Y, e.getDrawRectangle().Y);

                }
            }
            float width = maxCoord.X - minCoord.X;
            float height = maxCoord.Y - minCoord.Y;
            float xOverflow = m_screenDimensions.X - width;
            m_camera.pos = new Point((int)(xOverflow / 2), 0);
        }

        protected void DrawGame(GameTime gameTime)
        {
            // Layers are drawn in order: floor and entities, dialog boxes, editor targets, debug
            // boxes, progress bars, GUI, then the decision dialog or pause menu on top.
            spriteBatch.Begin();
            DrawFloor(spriteBatch);
            rManager.render(gameTime, spriteBatch);
            spriteBatch.End();
            RenderDialogBoxes();

            m_textureClearer.ClearTexture(spriteBatch);

            if (m_isLevelEditorOn)
            {
                foreach (RenderTarget r in m_optionalRenderTargets)
                {
                    r.Render(GraphicsDevice);
                }
            }
            if (m_isRenderingCollisionBoxes)
            {
                RenderDebugCollisionBoxes();
            }
            spriteBatch.Begin();
            RenderProgressBars(spriteBatch);
            spriteBatch.End();
			
            if (m_isGuiOn)
            {
                m_textureClearer.ClearTexture(spriteBatch);
                spriteBatch.Begin();
                m_guiManager.Render(spriteBatch, gameTime);
                spriteBatch.End();
            }
            
            spriteBatch.Begin();
            

            if ((GameStates.WaitForDecision == m_gameState) && (m_gameStateObj != null))
            {
				WaitForPlayerToDecide dialog = m_gameStateObj as WaitForPlayerToDecide;
				if (dialog != null)
				{
					dialog.Render(spriteBatch);
				}
            }
			
			if (GameStates.Paused == m_gameState)
			{
				m_pauseMenu.Render(spriteBatch);
			}
            spriteBatch.End();
        }

        protected void DrawLoading(GameTime time)
        {

            string loadingMessage = "LOADING";
            // Convert.ToInt32 rounds a .5 fraction to the nearest even number, so progress 0.425
            // shows as 42%. The percentage line sits one text-line height below LOADING, centred
            // the same way.
            string asset = "" + Convert.ToInt32(eLibrary.loadingProgress() * 100) + "%";
            spriteBatch.Begin();
            spriteBatch.DrawString(m_gameFont, loadingMessage, new Vector2((graphics.GraphicsDevice.Viewport.Width / 2) - (m_gameFont.MeasureString(loadingMessage).X / 2), (graphics.GraphicsDevice.Viewport.Height / 2)), Color.Black);
            spriteBatch.DrawString(m_gameFont, asset, new Vector2((graphics.GraphicsDevice.Viewport.Width / 2) - (m_gameFont.MeasureString(asset).X / 2), (graphics.GraphicsDevice.Viewport.Height / 2) + m_gameFont.MeasureString(loadingMessage).Y), Color.Black);
            spriteBatch.End();
        }

        protected void RenderProgressBars(SpriteBatch spriteBatch)
        {
            // The caller opens and closes the sprite batch around this method.
            foreach (ProgressBar bar in m_rechargeBars)
            {
                bar.Render(spriteBatch);
            }
            foreach (ProgressNotifier notifier in m_rechargeNotifiers)
            {
                notifier.Render(spriteBatch);
            }
        }


        protected void DrawIntro(GameTime gameTime)
        {
            m_textureClearer.ClearTexture(spriteBatch);

            spriteBatch.Begin();
            m_menuSystem.Render(spriteBatch);
            spriteBatch.End();
        }
		
        public void SetBackgroundColor(Color c)
        {
            m_backgroundColor = c;
        }
		
        protected override void Draw(GameTime gameTime)
        {
            // While disconnected, the game frame is drawn and the controller dialog goes over it,
            // and the fade overlay is skipped. Otherwise the overlay is drawn last, over whichever
            // screen the state selects.
            GraphicsDevice.Clear(m_backgroundColor);

            if (GameStates.DisconnectedController == m_gameState)
            {
                DrawGame(gameTime);
                m_connectControllerDialog.Render(spriteBatch);
            }
            else
            {
                if (GameStates.Intro == m_gameState)
                {
                    DrawIntro(gameTime);
                }
                else if (GameStates.Credits == m_gameState)
                {
                    m_creditsDialog.Render(spriteBatch);
                }
                else if (GameStates.Loading == m_gameState)
                {
                    DrawLoading(gameTime);
                }
                else
                {
                    DrawGame(gameTime);
                }

                if (m_overlayScreen != null)
                {
                    spriteBatch.Begin();
                    m_overlayScreen.Draw(spriteBatch);
                    spriteBatch.End();
                }
            }

            base.Draw(gameTime);
        }
		
		private void messageDone(IAsyncResult result)
		{
			
			// After the message box closes, the selector opens again. Together with GetDevice,
			// this repeats until a device is chosen.
			Microsoft.Xna.Framework.GamerServices.Guide.EndShowMessageBox(result);
			while (Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
			{
			}
			
			try
			{
				Microsoft.Xna.Framework.GamerServices.Guide.BeginShowStorageDeviceSelector(GetDevice, null);
			}
			catch (Microsoft.Xna.Framework.GamerServices.GuideAlreadyVisibleException)
			{
				while (Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
				{
				}				
			}
		}
		
		/// <summary>
		/// Callback for the storage selector. It takes the chosen device, opens the game's
		/// container and loads save data from its directory. With no device, it shows a message
		/// whose callback opens the selector again. If the container cannot be opened, it falls
		/// back to a relative "SaveGame" directory.
		/// </summary>
		private void GetDevice(IAsyncResult result) 
		{
			string containerName = "SaveGame";
			
			while (m_storageDevice == null)
			{
				while (Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
				{
				}
				
				m_storageDevice = Microsoft.Xna.Framework.GamerServices.Guide.EndShowStorageDeviceSelector(result);
				
				if (m_storageDevice == null)
				{
					while (Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
					{
					}
					
					string[] messageBoxStrings = {"Alright"};
					Microsoft.Xna.Framework.GamerServices.Guide.BeginShowMessageBox("Hey, Listen",
				                                                   "You need to select a storage device to save your game to!",
				                                                   messageBoxStrings,0,
				                                                   Microsoft.Xna.Framework.GamerServices.MessageBoxIcon.Error, messageDone, null);
					return;
				}
			}
			
			StorageContainer container = null;
			if (m_storageDevice != null)
			{
				if (m_storageDevice.IsConnected)
				{
					try
					{
						container = m_storageDevice.OpenContainer("ReturnAllRobots");
						containerName = container.Path;
					}
					catch (InvalidOperationException)
					{
						container = null;
						containerName = "SaveGame";
					}
				}
				else
				{
					m_storageDevice = null;
	                while (Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
					{
					}
						
					string[] messageBoxStrings = {"Alright"};
					Microsoft.Xna.Framework.GamerServices.Guide.BeginShowMessageBox("Hey, Listen",
						                                                   "You need to re-connect your selected storage device.",
						                                                   messageBoxStrings,0,
						                                                   Microsoft.Xna.Framework.GamerServices.MessageBoxIcon.Error, messageDone, null);
					
						return;
				}
			}
			
			
			DirectoryInfo info = new DirectoryInfo(containerName);
			
			bool foundData = false;
			try
			{
				// A missing directory is created and nothing is read, so the progress data starts
				// fresh below.
				if (info.Exists == false)
				{
					info.Create();
				}
				else
				{
					foreach (FileInfo finfo in info.GetFiles()) 
					{
						// progressdata.sav holds ProgressData. Any other file in the directory is
						// read as CompletionData records.
						if (finfo.Name.Equals("progressdata.sav"))
						{
							FileStream saveFile = File.Open(finfo.FullName, FileMode.Open);
							XmlSerializer deserializer = new XmlSerializer(typeof(ProgressData));
							
							// A file can hold several XML documents one after another, each read
							// with a new XmlReader. For progress data the last one wins. A file that
							// does not read as save data is passed over, and the rest still load.
							try
							{
								while (saveFile.Position < saveFile.Length) 
								{
									m_progressInfo = (ProgressData)deserializer.Deserialize(XmlReader.Create(saveFile));
								}
								
								foundData = true;
							}
							catch (InvalidOperationException)
							{
							}
							saveFile.Dispose();
						}
						else
						{
							FileStream fileStream = File.Open(finfo.FullName, FileMode.Open);
							XmlSerializer fileDeserializer = new XmlSerializer(typeof(CompletionData));
							try
							{
								while (fileStream.Position < fileStream.Length)
								{
									CompletionData data = (CompletionData)fileDeserializer.Deserialize(XmlReader.Create(fileStream));
									// A later record with the same LevelID replaces an earlier
									// one, whether in the same file or a later file.
									if (m_saveData.ContainsKey(data.LevelID))
									{
										m_saveData[data.LevelID] = data;
									}
									else
									{
										m_saveData.Add(data.LevelID, data);
									}
								}
							}
							catch (InvalidOperationException)
							{
							}
							fileStream.Dispose();
						}
					}
				}
				
			}
			catch (DirectoryNotFoundException)
			{
                
                // If the directory vanishes while being read, the selector opens again and
                // in-memory progress and records are reset.
                while (Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
                    {
                    }
                try
                {
                    Microsoft.Xna.Framework.GamerServices.Guide.BeginShowStorageDeviceSelector(GetDevice, null);
                }
                catch (Microsoft.Xna.Framework.GamerServices.GuideAlreadyVisibleException)
                {

                    while (Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
                    {
                    }
                    return;
                }
				foundData = false;
				m_progressInfo = new ProgressData();
				m_saveData = new Dictionary<string, CompletionData>();
			}
            catch (IOException)
            {
                // On an IOException the device is forgotten and triedToGetDevice is reset, so the
                // next Update asks for a device again.
                foundData = false;
                m_storageDevice = null;
                triedToGetDevice = false;
            }

			if (container != null)
			{
				container.Dispose();
			}
			
			// Without a readable progressdata.sav, progress starts fresh. The debug flags for the
			// heat gun and controller are then applied on top of loaded or fresh data.
			if (foundData == false)
			{
				m_progressInfo = new ProgressData();
			}
			
			if (Singletons.Instance.Globals.HeatGun_ForceOn)
			{
				m_progressInfo.MacrowaverUnlocked = true;
			}
			if (Singletons.Instance.Globals.Controller_ForceOn)
			{
				m_progressInfo.ControllerUnlocked = true;
			}
           
		}
		
		/// <summary>
		/// True when the container holds a .sav file, the files ClearSaveData deletes, or always
		/// with Globals.AlwaysHasSaveData on.
		/// </summary>
		public bool HasSaveData()
		{
			// With the debug flag on, the answer is true even with no device.
			if (Singletons.Instance.Globals.AlwaysHasSaveData)
			{
				return true;
			}
			if ((m_storageDevice == null) || (m_storageDevice.IsConnected == false))
			{
				return false;
			}
			using (StorageContainer container = m_storageDevice.OpenContainer("ReturnAllRobots"))
			{
				return Directory.Exists(container.Path) && (Directory.GetFiles(container.Path, "*.sav").Length > 0);
			}
		}
		
		public void ClearSaveData()
		{
			string containerName = "SaveGame";

			
			StorageContainer container = null;
			// Clearing needs a connected device. Without one, the method returns before anything
			// is reset, including the in-memory data.
			if (m_storageDevice != null)
			{
				if (m_storageDevice.IsConnected)
				{
					container = m_storageDevice.OpenContainer("ReturnAllRobots");
					containerName = container.Path;
				}
				else
				{
					return;
				}
			}
			else
			{
				return;
			}
			// Abilities and completion records are reset in memory before the files are deleted.
			m_progressInfo.ControllerUnlocked = false;
			m_progressInfo.HasRoboBuddy = false;
			m_progressInfo.MacrowaverUnlocked = false;
            m_saveData.Clear();
            // Levels loaded without their scenes are dropped, so the next start plays them again.
            lLibrary.findLevels();
			
			try
			{
				DirectoryInfo info = new DirectoryInfo(containerName);
				if (info.Exists)
				{
					// The .sav count is taken once. Each pass re-lists the directory and deletes
					// the first remaining file. Any error is logged and the rest is skipped.
					int numRemain = info.GetFiles("*.sav").Length;
					for (int i = 0; (i < numRemain); ++i)
					{
						info.GetFiles("*.sav")[0].Delete();
					}
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
			}
			if (container != null)
			{
				container.Dispose();
			}
		}
		
        private void SaveGame()
        {
            System.Console.WriteLine("Saving the game");
            string containerName = "SaveGame";
			Microsoft.Xna.Framework.Storage.StorageContainer container = null;
            // Without a device, files go to the relative "SaveGame" directory. A disconnected
            // device also resets triedToGetDevice, so the next Update reopens the selector.
            if (m_storageDevice != null)
            {
				if (m_storageDevice.IsConnected)
				{
					container = m_storageDevice.OpenContainer("ReturnAllRobots");
					containerName = container.Path;	
				}
				else
				{

					triedToGetDevice = false;
				}
            }

            try
            {
                // FileMode.Create truncates an existing file. progressdata.sav is written first,
                // then the current level's record as LevelID followed by "gamedata.sav", then the
                // previous level's record.
                string filepath = System.IO.Path.Combine(containerName, "progressdata.sav");
                System.IO.FileStream fileStream = System.IO.File.Open(filepath, System.IO.FileMode.Create);
                System.Xml.Serialization.XmlSerializer fileSerializer = new System.Xml.Serialization.XmlSerializer(typeof(ProgressData));
                fileSerializer.Serialize(fileStream, m_progressInfo);
                fileStream.Close();
                fileStream.Dispose();

                // The indexer throws when the level has no record. The general catch below logs
                // this, and the progress file has already been written by then.
                CompletionData data = m_saveData[m_currentLevel.GetName()];
                if (data != null)
                {
                    filepath = System.IO.Path.Combine(containerName, data.LevelID + "gamedata.sav");
                    fileStream = System.IO.File.Open(filepath, System.IO.FileMode.Create);
                    fileSerializer = new System.Xml.Serialization.XmlSerializer(typeof(CompletionData));
                    fileSerializer.Serialize(fileStream, data);
                    fileStream.Close();
                    fileStream.Dispose();
                }


                if (m_lastLevelName != null)
                {
                    CompletionData lastLevelData = m_saveData[m_lastLevelName];
                    if (lastLevelData != null)
                    {
                        filepath = System.IO.Path.Combine(containerName, lastLevelData.LevelID + "gamedata.sav");
                        fileStream = System.IO.File.Open(filepath, System.IO.FileMode.Create);
                        fileSerializer = new System.Xml.Serialization.XmlSerializer(typeof(CompletionData));
                        fileSerializer.Serialize(fileStream, lastLevelData);
                        fileStream.Close();
                        fileStream.Dispose();
                    }
                }
            }
            catch (UnauthorizedAccessException unauth)
            {
				// When access is denied, the selector opens again so the player can pick another
				// device.
				triedToGetDevice = false;
				
				while (Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
				{
				}
				
				try
				{
					Microsoft.Xna.Framework.GamerServices.Guide.BeginShowStorageDeviceSelector(GetDevice, null);
				}
				catch (Microsoft.Xna.Framework.GamerServices.GuideAlreadyVisibleException)
				{
					while (Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
					{
					}
					return;
				}
                System.Console.WriteLine("UnauthorizedAccessException: " + unauth.Message);
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Exception: " + e.Message);
            }
            finally
            {
                // The container is disposed on every exit path, including the early return from
                // the catch above.
                if (container != null)
                {
                    container.Dispose();
                }
            }

        }


        public int getNumLevelsCompletedForWorld(int worldNum)
        {
            int toReturn = 0;

            foreach(KeyValuePair<string, CompletionData> entry in m_saveData)
            {
                CompletionData data = entry.Value;
                // Counts records with a non-empty LevelID, a non-zero NumCalls, and a level whose
                // world number matches.
                if (data.LevelID != "" && data.NumCalls != 0 && lLibrary.getLevel(data.LevelID, false, false).GetWorldNum() == worldNum)
                {
                    toReturn++;
                }
            }
            return toReturn;
        }
		
		public CompletionData getSaveDataForALevel(string levelName, bool includeUncompleted)
		{
			if (m_saveData.ContainsKey(levelName) && levelName != null)
			{
				CompletionData data = m_saveData[levelName];
				
				// A record with NumCalls 0 is treated as uncompleted and returned only when
				// includeUncompleted is true. Unknown names return null.
				if (data.NumCalls != 0 || includeUncompleted)
				{
					return data;
				}
				else
				{
					return null;
				}
			}
			return null;
		}

        /// <summary>
        /// Null until InitializeDialogBoxesForEntities first runs. Keys are the entities whose
        /// HasDialog was true at that time.
        /// </summary>
        private Dictionary<Entity, DialogBox> m_dialogBoxes;

        /// <summary>
        /// A limit of 0 means no timed clear is armed. The current count climbs toward the limit
        /// once per UpdateGameLogic call.
        /// </summary>
        private int m_dialogClearFrameCount;
        private int m_dialogClearCurrentCount;
        private string m_dialogClearText;
		
		public void PlayMusicCue(string cue, bool overrideCurrent)
		{
			m_audioSystem.PlayMusicCue(cue, overrideCurrent);
		}
		
		public void StopMusic()
		{
			m_audioSystem.stopPlayingSong();
		}

        public Cue getCue(string cueName, int category)
        {
            return m_audioSystem.getCue(cueName, category);
        }

        public void killAllEntityCues()
        {
            eManager.killAllEntityCues();
        }

		public ProgressData getProgress()
		{
			return m_progressInfo;
		}

        public int getBlockSize()
        {
            return m_blockSize;
        }
    }
}
