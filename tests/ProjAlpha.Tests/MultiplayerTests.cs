using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using ProjAlpha;
using Xunit;

namespace ProjAlpha.Tests
{
    /// <summary>
    /// A pad the test presses. No pad can be plugged in here, so it is put into InputManager's
    /// device list by reflection; InputManager outlives the game, so Unplug takes the pads and
    /// every player binding out again.
    /// </summary>
    internal class TestPad : InputDevice
    {
        public bool Confirm, Signal, Up, Down, Left, Right;
        private bool m_confirm, m_lastConfirm, m_signal, m_lastSignal;

        private static Dictionary<int, InputDevice> Devices()
        {
            return (Dictionary<int, InputDevice>)typeof(InputManager).GetField("m_devices", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(InputManager.Instance);
        }

        public static TestPad Plug()
        {
            TestPad pad = new TestPad();
            Devices()[Devices().Count] = pad;
            return pad;
        }

        public static void Unplug()
        {
            Dictionary<int, InputDevice> devices = Devices();
            foreach (int key in new List<int>(devices.Keys))
            {
                if (devices[key] is TestPad)
                {
                    devices.Remove(key);
                }
            }
            ((Dictionary<int, int>)typeof(InputManager).GetField("m_currentRegisteredDevices", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(InputManager.Instance)).Clear();
        }

        /// <summary>
        /// Held for one frame, as the game sees a short press: the listener takes it on that
        /// frame, the input override on the next.
        /// </summary>
        public void PressConfirm(GameDriver d)
        {
            Confirm = true;
            d.Frames(1);
            Confirm = false;
            d.Frames(1);
        }

        public override bool OnConfirm() { return m_confirm && !m_lastConfirm; }
        public override bool OnSignal() { return m_signal && !m_lastSignal; }
        public override bool IsSignalPressed() { return m_signal; }
        public override bool IsUpPressed() { return Up; }
        public override bool IsDownPressed() { return Down; }
        public override bool IsLeftPressed() { return Left; }
        public override bool IsRightPressed() { return Right; }
        public override bool IsConnected() { return true; }

        public override void Update()
        {
            m_lastConfirm = m_confirm;
            m_confirm = Confirm;
            m_lastSignal = m_signal;
            m_signal = Signal;
        }
    }

    public class MultiplayerTests
    {
        private static object Field(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
                if (f != null)
                {
                    return f.GetValue(o);
                }
            }
            throw new MissingFieldException(o.GetType().Name, name);
        }

        /// <summary>
        /// Boots to the menu with two pads plugged in; pad one chooses "Two Player", the entry below
        /// "Play Game", so it becomes player one as the device that confirmed.
        /// </summary>
        private static void WithTwoPlayerChosen(Action<GameDriver, TestPad, TestPad> test)
        {
            using (GameDriver d = new GameDriver())
            {
                StartTests.BootToMenu(d);
                try
                {
                    TestPad one = TestPad.Plug();
                    TestPad two = TestPad.Plug();
                    d.Press(ButtonListenerTypes.Down);
                    one.PressConfirm(d);
                    Assert.IsType<WaitingForPlayerTwoToHitConfirm>(d.Game.GetActiveButtonListener());
                    // The wait ignores its first frames, so the press that opened it does not count.
                    d.Frames(5);
                    test(d, one, two);
                }
                finally
                {
                    TestPad.Unplug();
                }
            }
        }

        private static void Join(GameDriver d, TestPad two)
        {
            two.PressConfirm(d);
            d.RunUntil(() => d.Game.GetGameState() == GameStates.RunningGame && d.Game.GetEntityManager().hasEntity("player_two"));
            d.Frames(3);
        }

        private static Vector2 Pos(GameDriver d, string name)
        {
            return d.Game.GetEntityManager().getEntity(name).getPosition();
        }

        [Fact]
        public void ASecondDeviceJoinsIntoMphubAndEachPlayerMovesByItsOwnDevice()
        {
            WithTwoPlayerChosen((d, one, two) =>
            {
                Join(d, two);
                Assert.Equal(GameModes.Multi, d.Game.GetGameMode());
                Assert.Equal("mphub", d.Game.GetCurrentLevel().GetName());

                Vector2 p1 = Pos(d, "player_one"), p2 = Pos(d, "player_two");
                one.Right = true;
                d.Frames(10);
                one.Right = false;
                Assert.True(Pos(d, "player_one").X > p1.X);
                Assert.Equal(p2, Pos(d, "player_two"));

                p1 = Pos(d, "player_one");
                two.Left = true;
                d.Frames(10);
                two.Left = false;
                Assert.True(Pos(d, "player_two").X < p2.X);
                Assert.Equal(p1, Pos(d, "player_one"));
            });
        }

        [Fact]
        public void CancelFromPlayerOnesDeviceEndsTheWait()
        {
            WithTwoPlayerChosen((d, one, two) =>
            {
                one.PressConfirm(d);
                Assert.IsType<Menu>(d.Game.GetActiveButtonListener());

                // Another device's confirm on the menu's Exit entry only asks to exit; it must no
                // longer start a two-player game as well.
                d.Press(ButtonListenerTypes.Up);
                d.Press(ButtonListenerTypes.Up);
                two.PressConfirm(d);
                d.Frames(10);
                Assert.IsType<ExitDialog>(d.Game.GetActiveButtonListener());
                Assert.NotEqual(GameModes.Multi, d.Game.GetGameMode());
            });
        }

        /// <summary>
        /// The texture of the round's banner, on the dialog the decision state shows.
        /// </summary>
        private static string Banner(GameDriver d)
        {
            object dialog = Field(d.Game.GetActiveButtonListener(), "m_dialog");
            Assert.IsType<MultiplayerDialog>(dialog);
            return ((Logo)Field(Field(dialog, "m_menu"), "m_logo")).m_texture.Name;
        }

        /// <summary>
        /// Holds a direction until the round ends, then checks both scores and the winner's banner.
        /// </summary>
        private static void WalkToDeath(GameDriver d, Action<bool> hold, int p1Score, int p2Score, string banner)
        {
            hold(true);
            d.RunUntil(() => d.Game.GetGameState() == GameStates.WaitForDecision);
            hold(false);
            Assert.Equal(p1Score, d.Game.MultiPlayerTracker.P1Score);
            Assert.Equal(p2Score, d.Game.MultiPlayerTracker.P2Score);
            Assert.Equal(banner, Banner(d));
        }

        [Fact]
        public void ADeathScoresForTheOtherPlayerAndBothRoundEndOptionsWork()
        {
            WithTwoPlayerChosen((d, one, two) =>
            {
                Join(d, two);
                Vector2 start = Pos(d, "player_one");

                // Player one walks up into the enemy above it.
                WalkToDeath(d, held => one.Up = held, 0, 1, "intro\\mp_2win");

                // "Replay this Map" starts the round again; the score stays.
                d.Press(ButtonListenerTypes.Down);
                d.Press(ButtonListenerTypes.Confirm);
                d.RunUntil(() => d.Game.GetGameState() == GameStates.RunningGame);
                d.Frames(3);
                Assert.Equal(start, Pos(d, "player_one"));

                // Player two walks down into the enemy below it.
                WalkToDeath(d, held => two.Down = held, 1, 1, "intro\\mp_1win");

                // "Return to the Hub" loads mphub, the level's parent, afresh.
                d.Press(ButtonListenerTypes.Confirm);
                d.RunUntil(() => d.Game.GetGameState() == GameStates.RunningGame);
                d.Frames(3);
                Assert.Equal("mphub", d.Game.GetCurrentLevel().GetName());
                Assert.Equal(start, Pos(d, "player_one"));
            });
        }
        [Fact]
        public void AnEnemyKilledOnABadBlockRespawnsAfterItsDelay()
        {
            WithTwoPlayerChosen((d, one, two) =>
            {
                Join(d, two);
                Entity enemy = d.Game.GetEntityManager().getEntity("enemy0");
                Vector2 start = enemy.getPosition();

                // Player two steps out of the line of the enemy below it, then calls: the enemy
                // above player one heads for player two along its row, into the bad block there.
                two.Left = true;
                d.RunUntil(() => Pos(d, "player_two").X <= 880);
                two.Left = false;
                d.Frames(30);
                two.Signal = true;
                d.Frames(2);
                two.Signal = false;
                d.RunUntil(() => !enemy.isActive());

                d.RunUntil(() => enemy.isActive(), 2000);
                Assert.Equal(start, enemy.getPosition());
                Assert.Equal(GameStates.RunningGame, d.Game.GetGameState());
            });
        }
    }
}
