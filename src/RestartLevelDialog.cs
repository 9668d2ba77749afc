/*
 * Confirmation that asks whether to restart the level. Cancel hands control back to the calling
 * dialog, and confirm runs the restart action with the game.
 */
namespace ProjAlpha
{
    public class RestartLevelDialog : ConfirmDialog
    {
        public RestartLevelDialog(Game1 game, ActivateConfirmDialog suspendDialog)
            : base(game, Singletons.Instance.Globals.RestartLevelQuery,
                              Singletons.Instance.Globals.Cancel, Singletons.Instance.Globals.Confirm, new OnCancelConfirmDialog(suspendDialog),
                              new OnRestartLevel(game, suspendDialog))
        { }
    }
}
