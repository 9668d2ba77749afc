using System.Collections.Generic;

namespace ProjAlpha
{
    public class PauseDialog : SuspendDialog
    {
        /// <summary>
        /// Menu keys 0 to 4 fix the listed order; the last four open confirmation dialogs owned by
        /// this pause dialog.
        /// </summary>
        public PauseDialog(Game1 game)
        {
            Dictionary<int, MenuOption> menu = new Dictionary<int, MenuOption>();
            menu[0] = new MenuOption("Resume Game", new OnUnpauseGame(game));
            menu[1] = new MenuOption("Restart Level", new OnSelectRestartLevelDialog(game, this));
            menu[2] = new MenuOption(Singletons.Instance.Globals.PauseScreenReturnToLabString, new OnSelectReturnToLabDialog(game, this));
            menu[3] = new MenuOption("Exit To Main Menu", new OnSelectReturnToMainMenuDialog(game, this));
            menu[4] = new MenuOption(Singletons.Instance.Globals.MainMenuExitString, new OnSelectExitDialog(game, this));

            // Resume is preselected so a stray confirm press simply unpauses.
            Init(game, "Paused", menu, 0);
        }
    }
}
