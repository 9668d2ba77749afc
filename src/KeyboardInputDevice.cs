/*
 * Turns the keyboard into per-frame input answers by keeping two snapshots. Update moves the
 * current snapshot into the previous one and reads a fresh one. The On methods report a key that
 * went down since the last Update, and the Is…Pressed methods report a key held now. Update must
 * run once per frame before any query, or every answer describes a stale frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace ProjAlpha
{
    /// <summary>
    /// The PC keyboard as one more device, always connected. Arrows move, Enter confirms,
    /// Backspace cancels, Z interacts, Escape pauses, and Space, C and V signal, melt and launch.
    /// </summary>
    public class KeyboardInputDevice : InputDevice
    {
        /// <summary>
        /// Snapshot from the previous Update. Both fields start as the default state with no key
        /// down, so a key already held at the first Update counts as newly pressed.
        /// </summary>
        protected KeyboardState m_previousState;
        protected KeyboardState m_currentState;

        public override bool OnConfirm()
        {
            // Confirm and cancel take their keys from ControllerTypes; the other actions name a
            // fixed key here.
            return IsOnPressed(ControllerTypes.Confirm());
        }

        public override bool OnCancel()
        {
            return IsOnPressed(ControllerTypes.Cancel());
        }

        public override bool OnInteract()
        {
            return IsOnPressed(Keys.Z);
        }

        public override bool OnSignal()
        {
            return IsOnPressed(Keys.Space);
        }

        public override bool OnMelt()
        {
            return IsOnPressed(Keys.C);
        }

        public override bool OnLaunch()
        {
            return IsOnPressed(Keys.V);
        }

        public override bool OnEscape()
        {
            return IsOnPressed(Keys.Escape);
        }

        public override bool OnUp()
        {
            return IsOnPressed(Keys.Up);
        }

        public override bool OnDown()
        {
            return IsOnPressed(Keys.Down);
        }

        public override bool IsUpPressed()
        {
            // Reads only the current snapshot, so this stays true on every frame the key is held,
            // unlike OnUp.
            return m_currentState.IsKeyDown(Keys.Up);
        }

        public override bool IsDownPressed()
        {
            return m_currentState.IsKeyDown(Keys.Down);
        }

        public override bool IsLeftPressed()
        {
            return m_currentState.IsKeyDown(Keys.Left);
        }

        public override bool IsRightPressed()
        {
            return m_currentState.IsKeyDown(Keys.Right);
        }

        public override bool IsSignalPressed()
        {
            return m_currentState.IsKeyDown(Keys.Space);
        }

        public override bool IsMeltPressed()
        {
            return m_currentState.IsKeyDown(Keys.C);
        }

        public override bool IsInteractPressed()
        {
            return m_currentState.IsKeyDown(Keys.Z);
        }

        public override bool IsLaunchPressed()
        {
            return m_currentState.IsKeyDown(Keys.V);
        }

        /// <summary>
        /// True only on the first frame the key is down.
        /// </summary>
        public bool IsOnPressed(Keys key)
        {
            // Example: Z goes down between frames 4 and 5. On frame 5 current is down and previous
            // is up, so true; on frame 6 both are down, so false.
            return m_currentState.IsKeyDown(key) && !m_previousState.IsKeyDown(key);
        }

        public override bool IsConnected()
        {
            return true;
        }

        public override void Update()
        {
            // The copy must come before the read; reversed, both fields would hold the same state
            // and IsOnPressed could never be true.
            m_previousState = m_currentState;
            m_currentState = Keyboard.GetState();
        }
    }
}
