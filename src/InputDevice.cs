/*
 * Defines the action queries that every input source answers. Each query returns false by default
 * and Update does nothing, so a subclass overrides only the actions it supports. In the devices
 * shown, the On methods report a press that began this frame, and the Is...Pressed methods report
 * a control that is currently held.
 */
using Microsoft.Xna.Framework.Input;

namespace ProjAlpha
{
    /// <summary>
    /// Generic InputDevice for all types of input. Can have people register as controllers.
    /// </summary>
    public class InputDevice
    {
        public virtual bool OnConfirm()
        {
            return false;
        }

        public virtual bool OnCancel()
        {
            return false;
        }

        public virtual bool OnSignal()
        {
            return false;
        }

        public virtual bool OnMelt()
        {
            return false;
        }

        public virtual bool OnInteract()
        {
            return false;
        }


        public virtual bool OnLaunch()
        {
            return false;
        }


        public virtual bool OnUp()
        {
            return false;
        }

        public virtual bool OnDown()
        {
            return false;
        }



        public virtual bool OnEscape()
        {
            return false;
        }

        public virtual bool IsUpPressed()
        {
            return false;
        }

        public virtual bool IsDownPressed()
        {
            return false;
        }

        public virtual bool IsLeftPressed()
        {
            return false;
        }

        public virtual bool IsRightPressed()
        {
            return false;
        }

        public virtual bool IsSignalPressed()
        {
            return false;
        }
        public virtual bool IsMeltPressed()
        {
            return false;
        }

        public virtual bool IsInteractPressed()
        {
            return false;
        }


        public virtual bool IsLaunchPressed()
        {
            return false;
        }

        /// <summary>
        /// Because the default is false, any device that does not override this counts as
        /// disconnected in InputManager's disconnect checks.
        /// </summary>
        public virtual bool IsConnected()
        {
            return false;
        }

        /// <summary>
        /// Subclasses refresh their per-frame state here, and InputManager.Update calls it on every
        /// device once per frame.
        /// </summary>
        public virtual void Update()
        {

        }
    }
}
