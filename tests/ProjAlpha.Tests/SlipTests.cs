/*
 * Covers single-player edge cases one test each: rescues, kills in the same frame, slow motion,
 * melting ice, turrets, path walkers, effects, fades and pause. Most tests start from
 * StoryTests.WithLab1Beaten and use its helpers, imported statically, to enter a level, place the
 * player, fire a power and step frames before checking positions, textures or the game state. When
 * a shipped level has no entity in the needed spot, Add builds one from the entity library and
 * registers the entity and its representation with their managers. Wait counts real time, so the
 * tests about thaw times and fades depend on wall-clock milliseconds rather than frame counts.
 */
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using ProjAlpha;
using Xunit;
using static ProjAlpha.Tests.StoryTests;

namespace ProjAlpha.Tests
{
    /// <summary>
    /// Plain slips of the single-player game, each shown in the shipped levels; where a level
    /// lacks the case, an entity is placed as the level loader places it.
    /// </summary>
    public class SlipTests
    {
        /// <summary>
        /// Builds an entity through the game's own factory and representation, as Level does.
        /// </summary>
        static Entity Add(GameDriver d, string type, string representation, string name, float x, float y)
        {
            // The type string picks the entity class in the library; the name given is what Get
            // and getEntity find it by later.
            Entity e = d.Game.GetEntityLibrary().CreateEntityType(null, type, name);
            e.movePosition(new Vector2(x, y));
            e.setRepresentation(d.Game.GetEntityLibrary().getRepresentation(representation));
            // The entity and its representation go to two separate managers, and both
            // registrations are made here.
            d.Game.GetEntityManager().addEntity(e);
            d.Game.GetRepresentationManager().addRepresentation(e.getRepresentation());
            return e;
        }

        [Fact]
        public void AFleeingAllyAtAGoalIsOneRescue()
        {
            using (GameDriver d = WithLab1Beaten())
            {
                // Cell (9, 2) is final's teleporter in the hub.
                Enter(d, 9, 2, "final");
                Entity stray = Add(d, "flee_ally", "fleeAlly", "stray", 750, 570);
                // The test waits for the ally to reach X -6000, the position these tests wait for
                // after an entity is rescued at a goal or killed on a bad block.
                d.RunUntil(() => stray.getPosition().X == -6000);
                d.Frames(20);
                // Twenty frames after the rescue the level must still be running, neither won nor
                // lost through this one ally.
                Assert.Equal(GameStates.RunningGame, d.Game.GetGameState());
            }
        }

        [Fact]
        public void ARescueInTheFrameAnEnemyHitsABadBlockStillCounts()
        {
            using (GameDriver d = WithLab1Beaten())
            {
                Enter(d, 3, 10, "lab1");
                // (330, 150) puts the enemy where it reaches a bad block as the ally reaches the
                // exit, so both land in the same frame.
                Get(d, "enemy").movePosition(new Vector2(330, 150));
                Get(d, "ally").movePosition(Get(d, "exit").getPosition());
                d.RunUntil(() => d.Game.GetGameState() == GameStates.WaitForDecision, 120);
                // The enemy's X shows it did hit the bad block, while the state still became
                // WaitForDecision from the rescue.
                Assert.Equal(-6000, Get(d, "enemy").getPosition().X);
            }
        }

        [Fact]
        public void AnAllyMovingWithAnEnemyInSlowMotionIsNotHit()
        {
            using (GameDriver d = WithLab1Beaten())
            {
                PlayerController c = Enter(d, 3, 10, "lab1");
                Entity ally = Get(d, "ally");
                // The enemy starts on the ally's position, so the two overlap from the first
                // frame.
                Get(d, "enemy").movePosition(ally.getPosition());
                Put(d, 7, 6);
                // From cell (7, 6), power 1, the remote call, sets the robots moving together.
                Use(d, c, 1);
                d.Game.GameSpeed_Slow();
                d.Frames(30);
                // The ally has moved (X below 1150), still shares the enemy's position and is
                // still active, so overlapping during slow motion is not a hit.
                Assert.True(ally.getPosition().X < 1150);
                Assert.Equal(Get(d, "enemy").getPosition(), ally.getPosition());
                Assert.True(ally.isActive());
            }
        }

        [Fact]
        public void IceMeltsInItsThawTimeAndOnlyALiveHeatBurstMeltsIt()
        {
            using (GameDriver d = WithLab1Beaten())
            {
                PlayerController c = Enter(d, 3, 10, "lab1");
                Put(d, 7, 6);
                // Facing right from cell (7, 6) aims the heat ray at the ice.
                Walk(d, c, 1, 0, 10);
                Use(d, c, 2);
                d.Frames(2);
                Entity ice = Get(d, "ice");
                Assert.Equal("melt", ice.getRepresentation().CurrentTextureName);
                // 1800 ms of real time is short of the ice's thaw time, so the ice must still be
                // there.
                Wait(d, 1800);
                Assert.True(d.Game.GetEntityManager().hasEntity("ice"));

                Put(d, 12, 6);
                Walk(d, c, 1, 0, 2);
                Use(d, c, 2);
                // The last shot in the list is taken as the one just fired.
                List<Entity> shots = d.Game.GetEntityManager().getEntitiesOfType(typeof(HeatProjectile));
                Entity shot = shots[shots.Count - 1];
                // After 700 ms the shot's burst is no longer live, though the shot entity can
                // still be read.
                Wait(d, 700);
                Rectangle spot = shot.getCollisionBox();
                // Fresh ice placed on the old shot's box tests only the burst's liveness, since
                // this ice was never hit while the burst was live.
                Entity late = Add(d, "normal_block", "ice", "lateIce", spot.X, spot.Y);
                d.Frames(3);
                // "idle" rather than "melt" shows the spent burst did not start a melt.
                Assert.Equal("idle", late.getRepresentation().CurrentTextureName);
            }
        }

        [Fact]
        public void AKilledTurretsBeamNeitherKillsNorDraws()
        {
            using (GameDriver d = WithLab1Beaten())
            {
                Enter(d, 9, 2, "final");
                Entity laser = Get(d, "turrets laser");
                // The bad block at (1050, 270) is where the turret dies.
                Add(d, "bad_block", "hazard", "trap", 1050, 270);
                d.RunUntil(() => !Get(d, "turret").isActive());
                // Cell (17, 7) lies in the laser's path, which kills the player while the turret
                // lives.
                Put(d, 17, 7);
                d.Frames(30);
                Assert.True(Player(d).isActive());
                // The beam's representation must also be gone from the drawn list.
                Assert.DoesNotContain(laser.getRepresentation(), d.Game.GetRepresentationManager().getRepresentations());
            }
        }

        [Fact]
        public void ThePathWalkerStartsWithTheFirstMoveOfItsFile()
        {
            using (GameDriver d = new GameDriver())
            {
                StartInHub(d);
                Entity walker = Get(d, "assistant");
                // The walker starts at X 630; the first change of X must be a step right, the
                // direction of the first move in its file.
                d.RunUntil(() => walker.getPosition().X != 630);
                Assert.True(walker.getPosition().X > 630);
            }
        }

        [Fact]
        public void AnEffectFindsItsVictimByNameAfterAnotherEffectIsGone()
        {
            using (GameDriver d = WithLab1Beaten())
            {
                PlayerController c = Enter(d, 3, 10, "lab1");
                EntityManager em = d.Game.GetEntityManager();
                // Power 2, the heat ray, creates effect entities; waiting until none are left
                // leaves an earlier effect removed before the next one comes.
                Use(d, c, 2);
                d.RunUntil(() => em.getEntitiesOfType(typeof(EffectEntity)).Count == 0);
                // The intruder is placed at (330, 150), where an enemy in lab1 meets a bad block,
                // so the next effect that comes is for its death.
                Entity intruder = Add(d, "follow_enemy", "enemy", "intruder", 330, 150);
                d.RunUntil(() => em.getEntitiesOfType(typeof(EffectEntity)).Count > 0, 120);
                // The effect must point at the intruder itself, found by name once the earlier
                // effect is gone.
                Assert.Same(intruder, ((EffectEntity)em.getEntitiesOfType(typeof(EffectEntity))[0]).getKill());
            }
        }

        /// <summary>
        /// The fade's timer and the level clock see the same frames, so they gain the same time.
        /// </summary>
        [Fact]
        public void AFadeTimerCountsEveryFractionOfAFrame()
        {
            using (GameDriver d = WithLab1Beaten())
            {
                Enter(d, 3, 10, "lab1");
                LevelTimerEntity clock = (LevelTimerEntity)Get(d, "timer");
                object overlay = typeof(Game1).GetField("m_overlayScreen", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(d.Game);
                Timer fade = (Timer)typeof(OverlayScreen).GetField("m_overlayTimer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(overlay);
                // The clock and the fade start at different moments, so their gap is measured
                // once; the fade's time in seconds is scaled by 1000 to match the clock's
                // milliseconds.
                double lag = clock.levelTime() - fade.GetTime() * 1000;
                d.Frames(30);
                // After 30 frames the gap may move by at most 1 ms either way.
                Assert.InRange(clock.levelTime() - fade.GetTime() * 1000 - lag, -1, 1);
            }
        }

        [Fact]
        public void TheRoboBuddyStopsFlyingWhileTheGameIsPaused()
        {
            using (GameDriver d = WithLab1Beaten())
            {
                PlayerController c = Enter(d, 9, 2, "final");
                // Walking up from (4, 10) picks the buddy up, then from (7, 6) one frame up aims
                // before power 3 launches it, as StoryTests.LaunchBuddy does.
                Put(d, 4, 10);
                Walk(d, c, 0, -1, 10);
                Put(d, 7, 6);
                Walk(d, c, 0, -1, 1);
                Use(d, c, 3);
                d.Frames(1);
                // Pausing one frame after the launch catches the buddy in flight.
                d.Game.PauseOrUnpause();
                d.Frames(1);
                Entity buddy = Get(d, "roboBuddy");
                Vector2 at = buddy.getPosition();
                d.Frames(10);
                Assert.Equal(at, buddy.getPosition());
                d.Game.PauseOrUnpause();
                // After unpausing it still flies on to (450, 150), the stop against the wall.
                d.RunUntil(() => buddy.getPosition() == new Vector2(450, 150));
            }
        }
    }
}
