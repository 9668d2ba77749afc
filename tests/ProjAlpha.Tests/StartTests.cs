/*
 * Checks the boot sequence and the main menu. The game starts in Loading, passes to Intro, and two
 * confirms skip the logo screens to the Menu. BootToMenu does this for all other test classes as
 * well. The other tests rely on the menu wrapping: from the first entry, Up reaches Exit and a
 * second Up reaches the entry that opens the credits.
 */
using ProjAlpha;
using Xunit;

namespace ProjAlpha.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Loads, then skips both logo screens to the main menu.
        /// </summary>
        internal static void BootToMenu(GameDriver d)
        {
            // Loading ends when the game reaches Intro; one more frame runs before the first
            // press.
            d.RunUntil(() => d.Game.GetGameState() == GameStates.Intro);
            d.Frames(1);
            // One confirm for each of the two logo screens.
            d.Press(ButtonListenerTypes.Confirm);
            d.Press(ButtonListenerTypes.Confirm);
            Assert.IsType<Menu>(d.Game.GetActiveButtonListener());
        }

        [Fact]
        public void BootsThroughLoadingAndLogosToTheMainMenu()
        {
            using (GameDriver d = new GameDriver())
            {
                // Straight after construction, before any frame, the game is still loading.
                Assert.Equal(GameStates.Loading, d.Game.GetGameState());
                BootToMenu(d);
                // Boot finished the library's loading; playerBlock has several animation sequences
                // and wall has only one.
                Assert.False(d.Game.GetEntityLibrary().needToLoadMore());
                Assert.True(d.Game.GetEntityLibrary().getRepresentation("playerBlock").HasMultipleSequences());
                Assert.False(d.Game.GetEntityLibrary().getRepresentation("wall").HasMultipleSequences());
            }
        }

        [Fact]
        public void CreditsRollToTheirEndAndReturnToTheMenu()
        {
            using (GameDriver d = new GameDriver())
            {
                BootToMenu(d);
                // From the first entry Up wraps to Exit, and a second Up reaches the entry that
                // opens the credits.
                d.Press(ButtonListenerTypes.Up);
                d.Press(ButtonListenerTypes.Up);
                d.Press(ButtonListenerTypes.Confirm);
                d.RunUntil(() => d.Game.GetGameState() == GameStates.Credits);
                // The roll has 2000 frames to end and hand back to Intro.
                d.RunUntil(() => d.Game.GetGameState() == GameStates.Intro, 2000);
            }
        }

        [Fact]
        public void ExitAsksFirstAndOnlyConfirmExits()
        {
            using (GameDriver d = new GameDriver())
            {
                BootToMenu(d);
                ButtonListener menu = d.Game.GetActiveButtonListener();
                d.Press(ButtonListenerTypes.Up);
                d.Press(ButtonListenerTypes.Confirm);
                Assert.IsType<ExitDialog>(d.Game.GetActiveButtonListener());

                // The dialog's first item cancels, returning to the very same menu instance
                // without asking the game to exit.
                d.Press(ButtonListenerTypes.Confirm);
                Assert.Same(menu, d.Game.GetActiveButtonListener());
                Assert.False(d.IsExitRequested());

                d.Press(ButtonListenerTypes.Confirm);
                // Reopened, Up moves to the item that exits, which the driver records as an exit
                // request.
                d.Press(ButtonListenerTypes.Up);
                d.Press(ButtonListenerTypes.Confirm);
                d.RunUntil(() => d.IsExitRequested());
            }
        }
    }
}
