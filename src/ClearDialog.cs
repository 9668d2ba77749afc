/*
 * Yes/no confirmation that asks whether to clear save data. Cancel hands control back to the
 * calling dialog, and confirm runs the save-clearing action with the game.
 */
namespace ProjAlpha
{
    public class ClearDialog : ConfirmDialog
    {
        public ClearDialog(Game1 game, ActivateConfirmDialog suspendDialog)
            : base(game, Singletons.Instance.Globals.ReallyClearSaveQuery,
                              Singletons.Instance.Globals.Cancel, Singletons.Instance.Globals.Confirm, new OnCancelConfirmDialog(suspendDialog),
                              new OnClearSaveData(game, suspendDialog))
        { }
    }
}
