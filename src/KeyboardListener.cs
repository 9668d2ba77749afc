using Microsoft.Xna.Framework.Input;

namespace ProjAlpha
{
    /// <summary>
    /// Interface to be used for objects wishing to listen for keyboard input messages.
    /// </summary>
    public interface KeyboardListener
    {
        /// <summary>
        /// Called when a key is down.
        /// </summary>
        /// <param name="k">The key that was down.</param>
        /// <param name="ks">The KeyboardState at the time of the event.</param>
        void OnKeyDown(Keys k, KeyboardState ks);
    }
}
