/*
 * Confirmation that asks whether to return to the lab. Cancel hands control back to the calling
 * dialog, and confirm runs the return-to-lab action.
 */
namespace ProjAlpha
{
    public class ReturnToLabDialog : ConfirmDialog
    {
        public ReturnToLabDialog(Game1 game, ActivateConfirmDialog suspendDialog)
            : base(game, Singletons.Instance.Globals.ReturnToLabQuery,
                              Singletons.Instance.Globals.Cancel, Singletons.Instance.Globals.Confirm, new OnCancelConfirmDialog(suspendDialog),
                              new OnReturnToLab(suspendDialog))
        { }
    }
}
