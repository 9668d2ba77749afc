/*
 * Confirmation that asks whether to exit. Cancel hands control back to the calling dialog, and
 * confirm runs the exit-to-dashboard action for it.
 */
namespace ProjAlpha
{
    public class ExitDialog : ConfirmDialog
    {
        public ExitDialog(Game1 game, ActivateConfirmDialog suspendDialog)
            : base(game, Singletons.Instance.Globals.ExitQuery,
                              Singletons.Instance.Globals.Cancel, Singletons.Instance.Globals.Confirm, new OnCancelConfirmDialog(suspendDialog),
                              new OnExitToDashboard(suspendDialog))
        { }
    }
}
