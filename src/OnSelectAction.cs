namespace ProjAlpha
{
    /// <summary>
    /// Interface for actions dispatched on the selection of an Item.
    /// </summary>
    public interface OnSelectAction
    {
        /// <summary>
        /// Method that will be called on Item selection.
        /// </summary>
        void OnSelect();
    }
}
