/*
 * Checks that progress saved to disk carries over between runs of the game. Each test builds a
 * GameDriver over a save root: a fresh one, or one from StoryTests.WithLab1Beaten, which already
 * holds XML save files. It then drives the menu or the story helpers and reads back progress,
 * level records and the .sav files themselves. The first test plays in one driver and reopens its
 * root in a second, so the second game sees only what the first wrote to disk. Menu entries are
 * read by reflection from Menu's option dictionary.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ProjAlpha;
using Xunit;

namespace ProjAlpha.Tests
{
    /// <summary>
    /// Saved progress through the storage stand-in, each test on a save folder of its own.
    /// </summary>
    public class SaveTests
    {
        /// <summary>
        /// The entries of the menu that has the input, read from its own field: it has no getter.
        /// </summary>
        private static List<string> MenuEntries(GameDriver d)
        {
            // GetValue needs the active listener to be a Menu: on any other listener the reflected
            // field does not belong to the target and the call throws.
            Dictionary<int, MenuOption> options = (Dictionary<int, MenuOption>)typeof(Menu).GetField("m_options", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(d.Game.GetActiveButtonListener());
            List<string> entries = new List<string>();
            // Keys are read as 0 to Count-1, so the list follows display order only while options
            // are keyed by position from zero; a gap in the keys would throw KeyNotFoundException.
            for (int i = 0; i < options.Count; i++)
            {
                entries.Add(options[i].GetString());
            }
            return entries;
        }

        [Fact]
        public void BeatingALevelKeepsItsPowersRecordAndOpenedTeleporterForTheNextStart()
        {
            // Both values live outside the first using block so the second driver can reopen the
            // same folder and compare against the text captured before the first game was
            // disposed.
            string root;
            string record;
            using (GameDriver d = new GameDriver())
            {
                StoryTests.StartInHub(d);
                StoryTests.BeatLab1(d);
                // Cell (3, 10) is lab1's teleporter in the hub; standing on it opens its dialog,
                // whose text holds the level's record.
                StoryTests.Put(d, 3, 10);
                record = StoryTests.DialogText(d);
                root = d.SaveRoot;
            }
            // Only the start of the record is pinned here; the whole text is compared again after
            // the reload.
            Assert.StartsWith("Lab 1 *L* &UIt& ", record);

            // A new game on the same root carries nothing over from the first game's memory, only
            // its files.
            using (GameDriver d = new GameDriver(root))
            {
                StoryTests.Start(d);
                // Waiting for either state lets the next assert tell the two kinds of start apart:
                // a first start opens on the scene in WaitForDecision, while a start with saved
                // progress goes straight to RunningGame.
                d.RunUntil(() => d.Game.GetGameState() == GameStates.RunningGame || d.Game.GetGameState() == GameStates.WaitForDecision);
                Assert.Equal(GameStates.RunningGame, d.Game.GetGameState());
                d.Frames(3);
                Assert.True(d.Game.getProgress().ControllerUnlocked);
                Assert.True(d.Game.getProgress().MacrowaverUnlocked);
                // The teleporter can show "complete" only from the lab1 record that was just read
                // back.
                Assert.Equal("complete", StoryTests.Get(d, "teleLab1").getRepresentation().CurrentTextureName);
                StoryTests.Put(d, 3, 10);
                Assert.Equal(record, StoryTests.DialogText(d));
                // Cell (9, 2) is final's teleporter; before lab1 is beaten it shows a locked
                // message, so this open prompt shows the saved record unlocked it.
                StoryTests.Put(d, 9, 2);
                Assert.Equal("Press _X_ to change to Robotics Lab.", StoryTests.DialogText(d));

                // Cleared in the same run, the game plays as on a first start: the opening scene.
                d.Game.ReturnToMainMenu();
                StartTests.BootToMenu(d);
                // Down twice reaches "Clear Save Game", the third entry; its dialog starts on the
                // item that keeps the files, so Up before the second Confirm picks the one that
                // deletes them.
                d.Press(ButtonListenerTypes.Down);
                d.Press(ButtonListenerTypes.Down);
                d.Press(ButtonListenerTypes.Confirm);
                d.Press(ButtonListenerTypes.Up);
                d.Press(ButtonListenerTypes.Confirm);
                // Start boots to the menu again and chooses Play Game on the now empty save.
                StoryTests.Start(d);
                d.RunUntil(() => d.Game.GetGameState() == GameStates.RunningGame || d.Game.GetGameState() == GameStates.WaitForDecision);
                // With the files gone, the opening scene's WaitForDecision comes up again, as on a
                // first start.
                Assert.Equal(GameStates.WaitForDecision, d.Game.GetGameState());
            }
        }

        [Fact]
        public void ASaveFileThatIsNotXmlIsPassedOverAndTheRestLoad()
        {
            // The broken file is named like a level's save file, so the game meets it while
            // loading records and must skip it.
            using (GameDriver d = StoryTests.WithLab1Beaten("finalgamedata.sav"))
            {
                StartTests.BootToMenu(d);
                Assert.True(d.Game.getProgress().MacrowaverUnlocked);
                // NumCalls of 2 is the value WithLab1Beaten wrote, so lab1's file still loaded
                // beside the broken one.
                Assert.Equal(2, d.Game.getSaveDataForALevel("lab1", false).NumCalls);
            }
        }

        /// <summary>
        /// A level without a timer takes its time from the game clock; a slower win keeps the
        /// better time, as with a timer.
        /// </summary>
        [Fact]
        public void ASlowerWinOfALevelWithoutATimerKeepsTheBetterTime()
        {
            using (GameDriver d = StoryTests.WithLab1Beaten())
            {
                StoryTests.Enter(d, 3, 10, "lab1");
                // With the timer entity removed the level has no timer, so its time has to come
                // from the game clock.
                d.Game.GetEntityManager().removeEntity(StoryTests.Get(d, "timer"));
                // A stored time of 1 is shorter than any real run, so the win below is always the
                // slower one and must not replace it.
                d.Game.getSaveDataForALevel("lab1", true).TotalLevelTime = 1;
                // Moving the ally onto the exit wins the level without playing it.
                StoryTests.Get(d, "ally").movePosition(StoryTests.Get(d, "exit").getPosition());
                // The 120-frame bound keeps a win that never comes from hanging the test.
                d.RunUntil(() => d.Game.GetGameState() == GameStates.WaitForDecision, 120);
                Assert.Equal(1, d.Game.getSaveDataForALevel("lab1", true).TotalLevelTime);
            }
        }

        [Fact]
        public void ClearSaveGameKeepsTheFilesOnCancelAndOnConfirmDeletesThemAndLeavesTheMenu()
        {
            using (GameDriver d = StoryTests.WithLab1Beaten())
            {
                // The game's save folder under the driver's root, where the .sav files are
                // counted.
                string folder = Path.Combine(d.SaveRoot, "ReturnAllRobots");
                StartTests.BootToMenu(d);
                // The entry sits at index 2 only because save files exist; on a fresh start it is
                // absent, as the tests below check.
                Assert.Equal("Clear Save Game", MenuEntries(d)[2]);
                d.Press(ButtonListenerTypes.Down);
                d.Press(ButtonListenerTypes.Down);
                d.Press(ButtonListenerTypes.Confirm);
                Assert.IsType<ClearDialog>(d.Game.GetActiveButtonListener());
                // The dialog's first item keeps the files and returns to the same menu.
                d.Press(ButtonListenerTypes.Confirm);
                Assert.IsType<Menu>(d.Game.GetActiveButtonListener());
                // Two files: progressdata.sav and lab1gamedata.sav, as WithLab1Beaten wrote them.
                Assert.Equal(2, Directory.GetFiles(folder, "*.sav").Length);

                // The menu's selection is still on "Clear Save Game", so Confirm reopens the
                // dialog; Up then moves to the deleting item.
                d.Press(ButtonListenerTypes.Confirm);
                d.Press(ButtonListenerTypes.Up);
                d.Press(ButtonListenerTypes.Confirm);
                Assert.Empty(Directory.GetFiles(folder, "*.sav"));
                // After deleting, the game leaves the menu, so it has to be booted back to it
                // before its entries can be read.
                StartTests.BootToMenu(d);
                Assert.DoesNotContain("Clear Save Game", MenuEntries(d));
            }
        }

        [Fact]
        public void AFirstStartMakesTheSaveFolderAndPlaysAsNew()
        {
            using (GameDriver d = new GameDriver())
            {
                StartTests.BootToMenu(d);
                // The first boot must create the folder itself.
                Assert.True(Directory.Exists(Path.Combine(d.SaveRoot, "ReturnAllRobots")));
                Assert.DoesNotContain("Clear Save Game", MenuEntries(d));
                // Confirm goes straight to the menu's listener rather than through a device, so
                // player one is then bound to the keyboard (device 4) by hand, as StoryTests.Start
                // does.
                d.Game.GetActiveButtonListener().OnPressed(ButtonListenerTypes.Confirm);
                InputManager.Instance.ClearAndRegisterController(1, 4);
                d.RunUntil(() => d.Game.GetGameState() == GameStates.WaitForDecision);
                Assert.Equal("Foyer0", d.Game.GetCurrentLevel().GetName());
                Assert.False(d.Game.getProgress().ControllerUnlocked);
                // With no records saved, final's teleporter starts closed.
                Assert.Equal("closed", StoryTests.Get(d, "teleFinal").getRepresentation().CurrentTextureName);
            }
        }

        [Fact]
        public void AStorageRootThatCantBeMadeStillBootsToTheMenu()
        {
            // GetTempFileName creates an empty file, so a "saves" path under it can never be made
            // a directory.
            string file = Path.GetTempFileName();
            using (GameDriver d = new GameDriver(Path.Combine(file, "saves")))
            {
                StartTests.BootToMenu(d);
                Assert.DoesNotContain("Clear Save Game", MenuEntries(d));
            }
            // The file is deleted only after the driver is disposed, so the game never sees its
            // parent path vanish.
            File.Delete(file);
        }
    }
}
