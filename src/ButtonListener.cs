/*
 * Receives button presses, each tagged with one of five ButtonListenerTypes values.
 */
namespace ProjAlpha
{
    public interface ButtonListener
    {
        void OnPressed( ButtonListenerTypes type );
    }

    public enum ButtonListenerTypes
    {
        Confirm,
        Cancel,
        Down,
        Up,
        Interact
    }
}
