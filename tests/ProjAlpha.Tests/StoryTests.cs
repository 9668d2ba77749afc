/*
 * Plays the single-player story end to end on the shipped levels and provides the helpers the
 * other test classes reuse. Start and StartInHub boot the game and bind player one to the
 * keyboard. Drive puts a PlayerController on the current player, and Put, Walk, Use and Teleport
 * set its flags to move the player on the 60-pixel grid and fire powers. Enter chains StartInHub,
 * Teleport and Drive. The tests call Drive again after every teleport, retry or restart, so the
 * controller sits on the player entity found at that moment. WithLab1Beaten writes XML save files
 * before it creates the driver, so the game finds them when it boots.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using ProjAlpha;
using Xunit;

namespace ProjAlpha.Tests
{
    /// <summary>
    /// Drives the single-player story through the levels shipped in src/Content. The player's
    /// keyboard controller is swapped for a plain PlayerController, whose flags are what the keys
    /// set each frame.
    /// </summary>
    public class StoryTests
    {
        /// <summary>
        /// Chooses Play Game, binding player one to the keyboard (device 4) as a press from it does.
        /// </summary>
        internal static void Start(GameDriver d)
        {
            StartTests.BootToMenu(d);
            // Confirm goes straight to the menu's listener, not through a device, so no device
            // gets bound by the press; the binding is made by hand next.
            d.Game.GetActiveButtonListener().OnPressed(ButtonListenerTypes.Confirm);
            InputManager.Instance.ClearAndRegisterController(1, 4);
            // A current level means Play Game has started loading the hub; later helpers wait for
            // the state they need.
            d.RunUntil(() => d.Game.GetCurrentLevel() != null);
        }

        /// <summary>
        /// Pages through the opening scene until the hub runs.
        /// </summary>
        internal static void StartInHub(GameDriver d)
        {
            Start(d);
            // The opening scene holds the game in WaitForDecision until its pages are turned.
            d.RunUntil(() => d.Game.GetGameState() == GameStates.WaitForDecision);
            // Two interacts page through the scene's two pages.
            d.Press(ButtonListenerTypes.Interact);
            d.Press(ButtonListenerTypes.Interact);
            d.RunUntil(() => d.Game.GetGameState() == GameStates.RunningGame);
        }

        /// <summary>
        /// A game whose save folder already holds lab1 as beaten, with the remote call and the
        /// heat ray unlocked, in the files the game itself writes; and a file of text that is not
        /// XML, when named.
        /// </summary>
        internal static GameDriver WithLab1Beaten(string brokenFile = null)
        {
            // A fresh GUID folder under the temp path, so no two tests share save files.
            string root = Path.Combine(Path.GetTempPath(), "projalpha-test-" + Guid.NewGuid());
            string folder = Path.Combine(root, "ReturnAllRobots");
            // CreateDirectory also makes the root above the folder.
            Directory.CreateDirectory(folder);
            ProgressData progress = new ProgressData();
            progress.ControllerUnlocked = true;
            progress.MacrowaverUnlocked = true;
            CompletionData lab1 = new CompletionData();
            lab1.LevelID = "lab1";
            // The time is what a slower win must not replace; NumCalls of 2 is what the save tests
            // read back.
            lab1.TotalLevelTime = 10000;
            lab1.NumCalls = 2;
            using (FileStream f = File.Create(Path.Combine(folder, "progressdata.sav")))
            {
                new XmlSerializer(typeof(ProgressData)).Serialize(f, progress);
            }
            using (FileStream f = File.Create(Path.Combine(folder, "lab1gamedata.sav")))
            {
                new XmlSerializer(typeof(CompletionData)).Serialize(f, lab1);
            }
            // Without a name, no broken file is written and the folder holds the two saves only.
            if (brokenFile != null)
            {
                File.WriteAllText(Path.Combine(folder, brokenFile), "not a save");
            }
            // The driver is made last, after every file exists, so the game reads all of them at
            // boot.
            return new GameDriver(root);
        }

        /// <summary>
        /// What the GUI holds, read from GuiManager's own fields: it has no getters for them.
        /// </summary>
        internal static T Gui<T>(GameDriver d, string field)
        {
            // A wrong field name makes GetField return null and the call throw; T must match the
            // field's type or the cast fails.
            return (T)typeof(GuiManager).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(d.Game.GetGuiManager());
        }

        internal static string DialogText(GameDriver d)
        {
            Paginator p = d.Game.GetActiveButtonListener() as Paginator;
            // Null means no paginated dialog has the input; tests read it as "no dialog shown".
            return p == null ? null : p.GetText();
        }

        internal static PlayerEntity Player(GameDriver d)
        {
            // The first PlayerEntity in the manager; with none, indexing the empty list throws.
            return (PlayerEntity)d.Game.GetEntityManager().getEntitiesOfType(typeof(PlayerEntity))[0];
        }

        internal static PlayerController Drive(GameDriver d)
        {
            PlayerController c = new PlayerController();
            // Each call makes a new controller, so one taken before a level load no longer steers
            // the player after it.
            Player(d).setController(c, true);
            return c;
        }

        internal static Entity Get(GameDriver d, string name)
        {
            return d.Game.GetEntityManager().getEntity(name);
        }

        /// <summary>
        /// Puts the player on the centre of grid cell (c, r) of the 60-pixel grid the levels use.
        /// </summary>
        internal static void Put(GameDriver d, int c, int r)
        {
            // Cell (3, 10) becomes (210, 630); the frame after the move lets triggers such as
            // dialogs and pickups react.
            Player(d).movePosition(new Vector2(60 * c + 30, 60 * r + 30));
            d.Frames(1);
        }

        /// <summary>
        /// Steps frames for a span of real time, which fades, recharges and melting count in.
        /// </summary>
        internal static void Wait(GameDriver d, int milliseconds)
        {
            Stopwatch sw = Stopwatch.StartNew();
            // Real time rather than a frame count, since timers in the game advance by elapsed
            // time and frames run at machine speed.
            while (sw.ElapsedMilliseconds < milliseconds)
            {
                d.Frames(1);
            }
        }

        /// <summary>
        /// Waits out the shared recharge, then presses the power's button for one frame.
        /// </summary>
        internal static void Use(GameDriver d, PlayerController c, int power)
        {
            // 600 ms is waited before every use, long enough for the shared recharge, so uses in a
            // row all fire.
            Wait(d, 600);
            c.newSignal = true;
            // 1 is the remote call, 2 the heat ray and 3 the robo buddy, as the tests here use
            // them.
            c.signalType = power;
            d.Frames(1);
            // Clearing after one frame makes a single use, not one per frame.
            c.newSignal = false;
        }

        /// <summary>
        /// Picks Retry Level, the first item of the lose dialog.
        /// </summary>
        internal static void Retry(GameDriver d)
        {
            d.Press(ButtonListenerTypes.Confirm);
            d.RunUntil(() => d.Game.GetGameState() == GameStates.RunningGame);
        }

        internal static void Walk(GameDriver d, PlayerController c, int dx, int dy, int frames)
        {
            // Only the signs of dx and dy count; (0, -1) sets movingUp alone and (0, 0) sets
            // nothing.
            c.movingLeft = dx < 0;
            c.movingRight = dx > 0;
            c.movingUp = dy < 0;
            c.movingDown = dy > 0;
            d.Frames(frames);
            // The flags are cleared and one more frame runs, so the player has stopped before the
            // caller checks positions.
            c.movingLeft = c.movingRight = c.movingUp = c.movingDown = false;
            d.Frames(1);
        }

        /// <summary>
        /// Stands on a teleporter and presses interact, which its dialog hands to the teleporter.
        /// </summary>
        internal static void Teleport(GameDriver d, int c, int r, string level)
        {
            Put(d, c, r);
            d.Press(ButtonListenerTypes.Interact);
            // Both the level's name and RunningGame are needed; the name changes before the new
            // level is running.
            d.RunUntil(() => d.Game.GetCurrentLevel().GetName() == level && d.Game.GetGameState() == GameStates.RunningGame);
            // Three frames more let the loaded level settle before a test moves anything.
            d.Frames(3);
        }

        /// <summary>
        /// From the start of the game, teleports from the hub into a level and takes the player.
        /// </summary>
        internal static PlayerController Enter(GameDriver d, int c, int r, string level)
        {
            StartInHub(d);
            Teleport(d, c, r, level);
            return Drive(d);
        }

        /// <summary>
        /// In final: picks up the robo buddy and launches it up into the top corridor, where it
        /// stops on grid cell (7, 2), against the wall above it.
        /// </summary>
        internal static Entity LaunchBuddy(GameDriver d, PlayerController c)
        {
            Put(d, 4, 10);
            // Walking up for 10 frames from (4, 10) reaches the buddy pickup.
            Walk(d, c, 0, -1, 10);
            Assert.True(d.Game.getProgress().HasRoboBuddy);
            Put(d, 7, 6);
            // One frame up from (7, 6) faces the player up, so the launch goes up.
            Walk(d, c, 0, -1, 1);
            Use(d, c, 3);
            d.Frames(1);
            Assert.False(d.Game.getProgress().HasRoboBuddy);
            Entity buddy = Get(d, "roboBuddy");
            // (450, 150) is cell (7, 2): 60 × 7 + 30 = 450 and 60 × 2 + 30 = 150.
            d.RunUntil(() => buddy.getPosition() == new Vector2(450, 150));
            return buddy;
        }

        /// <summary>
        /// From the hub: picks up the remote call, then beats lab1 by melting the ice and calling
        /// the ally into the teleporter, and returns to the lab from the win dialog.
        /// </summary>
        internal static void BeatLab1(GameDriver d)
        {
            PlayerController c = Drive(d);
            Put(d, 5, 6);
            // Walking up from (5, 6) picks up the remote call.
            Walk(d, c, 0, -1, 10);
            Assert.True(d.Game.getProgress().ControllerUnlocked);
            Teleport(d, 3, 10, "lab1");

            c = Drive(d);
            Put(d, 15, 10);
            // Walking up from (15, 10) picks up the heat ray.
            Walk(d, c, 0, -1, 10);
            Assert.True(d.Game.getProgress().MacrowaverUnlocked);
            Put(d, 7, 6);
            // Facing right from (7, 6) aims the ray at the ice.
            Walk(d, c, 1, 0, 10);
            Use(d, c, 2);
            // Melting takes a while, hence the 5000-frame bound.
            d.RunUntil(() => !d.Game.GetEntityManager().hasEntity("ice"), 5000);

            Put(d, 6, 6);
            // With the ice gone, a call from (6, 6) leads the ally into the teleporter.
            Use(d, c, 1);
            d.RunUntil(() => d.Game.GetGameState() == GameStates.WaitForDecision);
            // Confirm picks the win dialog's item that returns to the lab.
            d.Press(ButtonListenerTypes.Confirm);
            d.RunUntil(() => d.Game.GetCurrentLevel().GetName() == "Foyer0" && d.Game.GetGameState() == GameStates.RunningGame);
            d.Frames(3);
        }

        [Fact]
        public void PlayGameOpensTheHubAndItsScenePagesOnlyOnTheFirstVisit()
        {
            using (GameDriver d = new GameDriver())
            {
                Start(d);
                Assert.Equal("Foyer0", d.Game.GetCurrentLevel().GetName());
                d.RunUntil(() => d.Game.GetGameState() == GameStates.WaitForDecision);
                d.Press(ButtonListenerTypes.Interact);
                // A second of waiting with no press leaves the scene in place: pages turn only on
                // interact.
                Wait(d, 1000);
                Assert.Equal(GameStates.WaitForDecision, d.Game.GetGameState());
                d.Press(ButtonListenerTypes.Interact);
                d.RunUntil(() => d.Game.GetGameState() == GameStates.RunningGame);

                d.Game.ReturnToMainMenu();
                // A second start in the same run skips the scene.
                Start(d);
                // Once past Intro the game must be running at once, not waiting on the scene's
                // pages.
                d.RunUntil(() => d.Game.GetGameState() != GameStates.Intro);
                Assert.Equal(GameStates.RunningGame, d.Game.GetGameState());
            }
        }

        [Fact]
        public void WallsBlockSignsShowTheirNoteAndTalkWhileNearAndThePathWalkerWalksItsPath()
        {
            using (GameDriver d = new GameDriver())
            {
                StartInHub(d);
                Wait(d, 1000);
                // The back buffer is 1280 × 720; index = y × 1280 + x, so 426 × 1280 + 266 reads
                // the pixel at (266, 426).
                Color[] screen = new Color[1280 * 720];
                d.Game.GraphicsDevice.GetBackBufferData(screen);
                Assert.Equal(Color.White, screen[426 * 1280 + 266]);

                PlayerController c = Drive(d);
                Put(d, 2, 10);
                // 20 frames of walking left from cell (2, 10) would pass X 120 without a wall; the
                // box's left edge must stay at 120 or right of it.
                Walk(d, c, -1, 0, 20);
                Assert.True(Player(d).getCollisionBox().Left >= 120);

                Put(d, 4, 8);
                Assert.StartsWith("Welcome to the lab!", DialogText(d));
                // The current page is kept so the interact below can be seen to turn it.
                string page = ((Paginator)d.Game.GetActiveButtonListener()).GetCurrentPageText();
                d.Press(ButtonListenerTypes.Interact);
                Assert.NotEqual(page, ((Paginator)d.Game.GetActiveButtonListener()).GetCurrentPageText());
                Put(d, 10, 10);
                // Standing away at (10, 10) closes the talk.
                Assert.Null(DialogText(d));

                Put(d, 16, 8);
                // The sign at (16, 8) shows its note as a GUI image, read from GuiManager's field.
                Assert.Equal("dialogs\\sign", Gui<Texture2D>(d, "m_dialogImage").Name);
                Put(d, 10, 10);
                Assert.Null(Gui<Texture2D>(d, "m_dialogImage"));

                Entity walker = Get(d, "assistant");
                // The walker goes 120 px either side of its start at X 630, on a path with Y fixed
                // at 390, and comes back.
                d.RunUntil(() => Math.Abs(walker.getPosition().X - 630) == 120, 2000);
                Assert.Equal(390, walker.getPosition().Y);
                d.RunUntil(() => walker.getPosition().X == 630, 2000);
            }
        }

        [Fact]
        public void RemoteCallMovesRobotsExceptConfusedOnesAndTheHeatRayMeltsIce()
        {
            using (GameDriver d = new GameDriver())
            {
                StartInHub(d);
                PlayerController c = Drive(d);
                Put(d, 5, 6);
                Walk(d, c, 0, -1, 10);
                // The pickup's texture turns "unlocked" once it is taken.
                Assert.Equal("unlocked", Get(d, "remoteCall").getRepresentation().CurrentTextureName);
                Teleport(d, 3, 10, "lab1");

                c = Drive(d);
                FollowEntity ally = (FollowEntity)Get(d, "ally");
                Put(d, 17, 8);
                // At (17, 8) the ally is shown confused.
                Assert.True(((FollowEntityRepresentation)ally.getRepresentation()).isConfused());
                Use(d, c, 1);
                d.Frames(10);
                // A confused ally ignores the call and stays at X 1170.
                Assert.Equal(1170, ally.getPosition().X);

                Put(d, 7, 6);
                Use(d, c, 1);
                // From (7, 6) the call brings the ally to X 630, and it must stop there.
                d.RunUntil(() => ally.getPosition().X == 630);
                d.Frames(5);
                Assert.Equal(630, ally.getPosition().X);

                Put(d, 15, 10);
                Walk(d, c, 0, -1, 10);
                Assert.True(d.Game.getProgress().MacrowaverUnlocked);
                Put(d, 7, 6);
                Walk(d, c, 1, 0, 10);
                Entity ice = Get(d, "ice");
                Use(d, c, 2);
                d.Frames(2);
                Assert.Equal("melt", ice.getRepresentation().CurrentTextureName);
                d.RunUntil(() => !d.Game.GetEntityManager().hasEntity("ice"), 5000);
                // The melted ice leaves a puddle at (570, 390).
                Entity puddle = d.Game.GetEntityManager().getEntityAtPosition(new Vector2(570, 390));
                Assert.Equal("puddle", puddle.getRepresentation().GetName());
            }
        }

        [Fact]
        public void RoboBuddyFliesUntilAWallAndTheLockerTakesThePowerAway()
        {
            using (GameDriver d = WithLab1Beaten())
            {
                PlayerController c = Enter(d, 9, 2, "final");
                Entity buddy = LaunchBuddy(d, c);
                d.Frames(5);
                Assert.Equal(new Vector2(450, 150), buddy.getPosition());

                // Cell (6, 10) holds the locker; standing there takes the heat ray away.
                Put(d, 6, 10);
                Assert.False(d.Game.getProgress().MacrowaverUnlocked);
                Assert.Equal("locked", Get(d, "locker").getRepresentation().CurrentTextureName);
            }
        }

        [Fact]
        public void LockedTeleporterCountsDownAndOpensButTheTrialLockStays()
        {
            // Guide.IsTrialMode is a static setting, so trial mode applies to this game from its
            // first frame.
            Guide.IsTrialMode = true;
            using (GameDriver d = new GameDriver())
            {
                StartInHub(d);
                Put(d, 9, 2);
                // Final's teleporter stays locked until one level is beaten.
                Assert.Equal("You still need to beat 1 levels from the Training Center to access this teleporter.", DialogText(d));
                d.Press(ButtonListenerTypes.Interact);
                d.Frames(5);
                // Interacting with the locked teleporter keeps the player in the hub.
                Assert.Equal("Foyer0", d.Game.GetCurrentLevel().GetName());
                Put(d, 13, 2);
                // Cell (13, 2) is the trial lock, which beating levels never opens.
                Assert.Equal("You can't go any further in the trial. Sorry!", DialogText(d));

                BeatLab1(d);
                Put(d, 13, 2);
                Assert.Equal("You can't go any further in the trial. Sorry!", DialogText(d));
                Put(d, 9, 2);
                Assert.Equal("Press _X_ to change to Robotics Lab.", DialogText(d));
                Teleport(d, 9, 2, "final");

                // A record for final, as its win writes, is not the locked teleporter's.
                d.Game.getSaveDataForALevel("final", true).NumCalls = 1;
                // ReturnToLab reloads the hub, so the trial lock is checked with final's record
                // present.
                d.Game.ReturnToLab();
                d.RunUntil(() => d.Game.GetCurrentLevel().GetName() == "Foyer0" && d.Game.GetGameState() == GameStates.RunningGame);
                d.Frames(3);
                Put(d, 13, 2);
                Assert.Equal("You can't go any further in the trial. Sorry!", DialogText(d));
            }
        }

        [Fact]
        public void RescuesEndTheLevelWithItsSceneThenTheWinDialog()
        {
            using (GameDriver d = WithLab1Beaten())
            {
                PlayerController c = Enter(d, 9, 2, "final");
                EntityManager em = d.Game.GetEntityManager();
                // Assert.Single also fails when a level has more than one timer or counter.
                Entity timer = Assert.Single(em.getEntitiesOfType(typeof(LevelTimerEntity)));
                CallCounterEntity counter = (CallCounterEntity)Assert.Single(em.getEntitiesOfType(typeof(CallCounterEntity)));
                // Both HUD entities are drawn inside the screen.
                Assert.True(d.Game.GetScreenRect().Contains(timer.getRepresentation().getPoint()));
                Assert.True(d.Game.GetScreenRect().Contains(counter.getRepresentation().getPoint()));
                LaunchBuddy(d, c);

                Use(d, c, 1);
                // One call is counted right after its use.
                Assert.Equal(1, counter.currentCallCount());
                Entity ally = Get(d, "ally");
                // The ally stops at X 510, waiting for the second call.
                d.RunUntil(() => ally.getPosition().X == 510);
                Put(d, 8, 8);
                // A second call from (8, 8) leads the ally to its rescue, ending the level.
                Use(d, c, 1);
                d.RunUntil(() => d.Game.GetGameState() == GameStates.WaitForDecision);
                // The win plays its scene first, found among the GUI's elements by texture name.
                d.RunUntil(() => Gui<List<GuiBase>>(d, "m_elements").Exists(e => e is GuiTexture && ((GuiTexture)e).GetTexture().Name == "Cutscenes\\ending1"));
                d.Press(ButtonListenerTypes.Interact);
                // Interact ends the scene; the win dialog waits in WaitForDecision with no texture
                // left on the GUI.
                d.RunUntil(() => !Gui<List<GuiBase>>(d, "m_elements").Exists(e => e is GuiTexture));
                Assert.Equal(GameStates.WaitForDecision, d.Game.GetGameState());
                d.Press(ButtonListenerTypes.Confirm);
                d.RunUntil(() => d.Game.GetCurrentLevel().GetName() == "Foyer0" && d.Game.GetGameState() == GameStates.RunningGame);
                // Back in the hub, the win shows on final's teleporter.
                Assert.Equal("complete", Get(d, "teleFinal").getRepresentation().CurrentTextureName);
            }
        }

        /// <summary>
        /// lab1 given an upward scene of two screens taller than the display, as the editor's
        /// scene and scroll fields give it: each screen starts with its bottom on the screen's.
        /// </summary>
        [Fact]
        public void EachScreenOfAnUpwardSceneScrollsFromItsBottom()
        {
            using (GameDriver d = WithLab1Beaten())
            {
                Enter(d, 3, 10, "lab1");
                d.Game.GetCurrentLevel().SetScrollDir("up");
                // Both screens are 1500 px tall, taller than the 720-px display, so each must
                // start scrolled.
                Texture2D second = new Texture2D(d.Game.GraphicsDevice, 1280, 1500);
                d.Game.GetCurrentLevel().getBeatLevelScreens().Add(new Texture2D(d.Game.GraphicsDevice, 1280, 1500));
                d.Game.GetCurrentLevel().getBeatLevelScreens().Add(second);
                Get(d, "ally").movePosition(Get(d, "exit").getPosition());
                // The prompt texture shows the scene is waiting for a press; the 1200-frame bound
                // covers the win.
                d.RunUntil(() => Gui<List<GuiBase>>(d, "m_elements").Exists(e => e is GuiTexture && ((GuiTexture)e).GetTexture().Name == "gui\\advCutscene_xbox"), 1200);
                d.Press(ButtonListenerTypes.Interact);
                GuiBase screen = Gui<List<GuiBase>>(d, "m_elements").Find(e => e is GuiTexture && ((GuiTexture)e).GetTexture() == second);
                // A screen with its bottom on the display's starts at Y = 720 − 1500 = −780, below
                // zero.
                Assert.True(screen.GetPosition().Y < 0);
            }
        }

        [Fact]
        public void AnEnemyReachingThePlayerKillsItAndRetryResetsTheLevel()
        {
            using (GameDriver d = WithLab1Beaten())
            {
                PlayerController c = Enter(d, 3, 10, "lab1");
                Put(d, 16, 3);
                // Calling from (16, 3) draws the enemy onto the player.
                Use(d, c, 1);
                d.RunUntil(() => !Player(d).isActive());
                // The player's death leaves an effect entity behind.
                Assert.NotEmpty(d.Game.GetEntityManager().getEntitiesOfType(typeof(EffectEntity)));
                d.RunUntil(() => d.Game.GetGameState() == GameStates.WaitForDecision);
                Retry(d);
                Assert.True(Player(d).isActive());
                // Retry puts the enemy back at its start, (990, 150).
                Assert.Equal(new Vector2(990, 150), Get(d, "enemy").getPosition());
            }
        }

        [Fact]
        public void AnAllyOnABadBlockAPlayerInALaserOrAnEnemyOnTheGoalLosesTheLevel()
        {
            using (GameDriver d = WithLab1Beaten())
            {
                PlayerController c = Enter(d, 9, 2, "final");
                Put(d, 7, 6);
                // A call from (7, 6) in final leads the ally onto a bad block.
                Use(d, c, 1);
                d.RunUntil(() => d.Game.GetGameState() == GameStates.WaitForDecision);
                Assert.False(Get(d, "ally").isActive());
                Retry(d);

                Drive(d);
                // Cell (17, 7) is in the turret's laser.
                Put(d, 17, 7);
                d.RunUntil(() => !Player(d).isActive());
                d.RunUntil(() => d.Game.GetGameState() == GameStates.WaitForDecision);
                Retry(d);

                c = Drive(d);
                Put(d, 15, 9);
                // A call from (15, 9) leads an enemy onto the goal.
                Use(d, c, 1);
                d.RunUntil(() => d.Game.GetGameState() == GameStates.WaitForDecision);
                // The fleeing ally is still on screen, so this loss came from the enemy rather
                // than a rescue.
                Assert.True(Get(d, "fleeAlly").getPosition().X > 0);
            }
        }

        [Fact]
        public void ConveyorsPushHoverBlocksBobAndDoorsOpenNearby()
        {
            using (GameDriver d = WithLab1Beaten())
            {
                StartInHub(d);
                Entity hover = Get(d, "hover");
                float y = hover.getRepresentation().getPoint().Y;
                // The hover block bobs in its drawn point only, while its position stays (1050,
                // 630).
                d.RunUntil(() => hover.getRepresentation().getPoint().Y != y);
                Assert.Equal(new Vector2(1050, 630), hover.getPosition());

                Entity door = Get(d, "labDoor");
                Drive(d);
                Put(d, 15, 5);
                d.Frames(1);
                // The door's representation turns to the open animation while the player stands
                // near it.
                Assert.Equal("ani_2x2_door", door.getRepresentation().GetName());
                Put(d, 10, 10);
                d.Frames(1);
                Assert.Equal("obs_2x2_doorclosed", door.getRepresentation().GetName());

                Teleport(d, 3, 10, "lab1");
                Drive(d);
                Put(d, 8, 9);
                float x = Player(d).getPosition().X;
                d.Frames(10);
                // A conveyor at (8, 9) pushes the player 20 px left in 10 frames, 2 px a frame.
                Assert.Equal(x - 20, Player(d).getPosition().X);
            }
        }

        [Fact]
        public void DoorsListenToTheirTriggerAfterLoadingAndAfterARestart()
        {
            using (GameDriver d = new GameDriver())
            {
                StartInHub(d);
                Drive(d);
                Put(d, 15, 6);
                Assert.Equal("ani_2x2_door", Get(d, "labDoor").getRepresentation().GetName());

                Entity door = Get(d, "labDoor");
                Put(d, 10, 10);
                d.Game.RestartLevel();
                // A restart builds new entities, so the wait compares by reference until Get
                // returns another door.
                d.RunUntil(() => Get(d, "labDoor") != door);
                Drive(d);
                Put(d, 15, 6);
                // The new door must open as the one first loaded did.
                Assert.Equal("ani_2x2_door", Get(d, "labDoor").getRepresentation().GetName());
            }
        }

        [Fact]
        public void PauseMenuOffersEachItemAndEachConfirmCancelsBackToIt()
        {
            using (GameDriver d = new GameDriver())
            {
                StartInHub(d);
                d.Game.PauseOrUnpause();
                d.Frames(1);
                ButtonListener pause = d.Game.GetActiveButtonListener();
                Assert.IsType<PauseDialog>(pause);
                // The pause items below the first open these dialogs in this order.
                Type[] confirms = { typeof(RestartLevelDialog), typeof(ReturnToLabDialog), typeof(ReturnToMainMenuDialog), typeof(ExitDialog) };
                foreach (Type confirm in confirms)
                {
                    d.Press(ButtonListenerTypes.Down);
                    d.Press(ButtonListenerTypes.Confirm);
                    Assert.IsType(confirm, d.Game.GetActiveButtonListener());
                    // Each dialog's first item cancels, back to the same pause dialog.
                    d.Press(ButtonListenerTypes.Confirm);
                    Assert.Same(pause, d.Game.GetActiveButtonListener());
                }
                // After the loop the selection is on Exit; Up twice reaches the return-to-lab
                // item, and Up in its dialog picks the item that confirms.
                d.Press(ButtonListenerTypes.Up);
                d.Press(ButtonListenerTypes.Up);
                d.Press(ButtonListenerTypes.Confirm);
                d.Press(ButtonListenerTypes.Up);
                d.Press(ButtonListenerTypes.Confirm);
                d.RunUntil(() => d.Game.GetGameState() == GameStates.RunningGame);
                Assert.Equal("Foyer0", d.Game.GetCurrentLevel().GetName());

                d.Game.PauseOrUnpause();
                d.Frames(1);
                // The first pause item resumes the game.
                d.Press(ButtonListenerTypes.Confirm);
                d.RunUntil(() => d.Game.GetGameState() == GameStates.RunningGame);
            }
        }

        [Fact]
        public void APlayerBoundToAnUnpluggedPadGetsTheConnectControllerDialog()
        {
            using (GameDriver d = new GameDriver())
            {
                StartInHub(d);
                try
                {
                    // Device 0 is a pad that is not plugged in, so player one loses its
                    // controller.
                    InputManager.Instance.ClearAndRegisterController(1, 0);
                    d.Frames(2);
                    Assert.Equal(GameStates.DisconnectedController, d.Game.GetGameState());
                }
                finally
                {
                    // The binding is restored even if the assert fails, since InputManager
                    // outlives this game and other tests rely on device 4.
                    InputManager.Instance.ClearAndRegisterController(1, 4);
                }
                d.Frames(1);
                // With the keyboard bound again, the game goes back to running.
                Assert.Equal(GameStates.RunningGame, d.Game.GetGameState());
            }
        }
    }
}
