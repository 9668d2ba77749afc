/*
 * Maps the confirm and cancel actions to fixed keys, Enter and Back.
 */
using Microsoft.Xna.Framework.Input;

namespace ProjAlpha
{
    public class ControllerTypes
    {
        public static Keys Confirm()
        {
            return Keys.Enter;
        }

        public static Keys Cancel()
        {
            return Keys.Back;
        }
    }
}
