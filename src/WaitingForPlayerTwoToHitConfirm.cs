using Microsoft.Xna.Framework;

namespace ProjAlpha
{
    public class WaitingForPlayerTwoToHitConfirm : SingleActionDialog
    {
        /// <summary>
        /// Offers only a cancel button, which hands control back to the dialog that opened it.
        /// </summary>
        public WaitingForPlayerTwoToHitConfirm(string st, Game1 game, ActivateConfirmDialog suspendDialog)
            : base(game, st, "Cancel", new OnCancelConfirmDialog(suspendDialog))
        { }
    }
}
