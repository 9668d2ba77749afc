/*
 * Confirmation that asks whether to go back to the main menu. Cancel hands control back to the
 * calling dialog, and confirm runs the return-to-main-menu action.
 */
namespace ProjAlpha
{
    public class ReturnToMainMenuDialog : ConfirmDialog
    {
        public ReturnToMainMenuDialog(Game1 game, ActivateConfirmDialog suspendDialog)
            : base(game, Singletons.Instance.Globals.ReturnToMainMenuQuery,
                              Singletons.Instance.Globals.Cancel, Singletons.Instance.Globals.Confirm, new OnCancelConfirmDialog(suspendDialog),
                              new OnReturnToMainMenu(suspendDialog))
        { }
    }
}
