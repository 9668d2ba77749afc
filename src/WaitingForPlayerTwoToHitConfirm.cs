/*
 * Single-button dialog that shows the given text, with a Cancel action that hands control back to
 * the calling dialog.
 */
using Microsoft.Xna.Framework;

namespace ProjAlpha
{
    public class WaitingForPlayerTwoToHitConfirm : SingleActionDialog
    {
        public WaitingForPlayerTwoToHitConfirm(string text, Game1 game, ActivateConfirmDialog suspendDialog)
            : base(game, text, "Cancel", new OnCancelConfirmDialog(suspendDialog))
        { }
    }
}
