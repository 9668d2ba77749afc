/*
 * Callbacks for a confirm dialog being activated, cancelled or removed.
 */
namespace ProjAlpha
{
    public interface ActivateConfirmDialog
    {
        void OnActivateConfirmDialog( ConfirmDialog confirm );
        void OnCancelConfirmDialog();
        void OnRemoveConfirmDialog();
    }
}
