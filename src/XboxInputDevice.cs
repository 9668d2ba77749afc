/*
 * Adapts one gamepad, chosen by PlayerIndex, to the InputDevice actions. Update takes a snapshot
 * of a fixed set of buttons and the left thumbstick each frame and keeps the previous frame's
 * values. IsPressed and the Is...Pressed overrides read the current snapshot, while IsOnPressed
 * and the On overrides compare it with the previous one to detect a press that started this frame.
 * Update must be called once per frame before any queries; otherwise the same two snapshots stay
 * in place and an edge keeps reporting true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace ProjAlpha
{
    public class XboxInputDevice : InputDevice
    {
        // system to check if a button is pressed this frame
        protected List<Buttons> m_previousPressedButtons;
        /// <summary>
        /// Buttons that were down at the last Update; the previous list holds the state from the
        /// Update before that. Both lists start empty, so nothing counts as pressed before the
        /// first Update.
        /// </summary>
        protected List<Buttons> m_currentPressedButtons;

        // base buttons
        Buttons m_cancelButton;
        Buttons m_confirmButton;
        Buttons m_leftButton;
        Buttons m_rightButton;
        Buttons m_upButton;
        Buttons m_downButton;

        Buttons m_interactButton;
        Buttons m_escapeButton;
        Buttons m_signalButton;
        Buttons m_meltButton;
        Buttons m_launchButton;

        // thumbstick
        bool m_moveUp;
        bool m_moveDown;

        double m_previousThumbY;
        double m_currentThumbY;
        double m_currentThumbX;
        double m_previousThumbX;

        /// <summary>
        /// The gamepad slot that Update and IsConnected read.
        /// </summary>
        PlayerIndex m_player;


        public XboxInputDevice(PlayerIndex playerIndex)
        {
            m_previousPressedButtons = new List<Buttons>();
            m_currentPressedButtons = new List<Buttons>();


            // A serves as both confirm and signal, and B as both cancel and melt, so one press
            // fires both actions in a pair.
            m_cancelButton = Buttons.B;
            m_signalButton = Buttons.A;
            m_confirmButton = Buttons.A;
            m_interactButton = Buttons.X;
            m_launchButton = Buttons.Y;
            m_escapeButton = Buttons.Start;
            m_currentThumbX = 0;
            m_currentThumbY = 0;
            m_previousThumbY = 0;
            m_previousThumbX = 0;
            m_leftButton = Buttons.DPadLeft;
            m_rightButton = Buttons.DPadRight;
            m_upButton = Buttons.DPadUp;
            m_downButton = Buttons.DPadDown;
            m_meltButton = Buttons.B;

            m_player = playerIndex;
        }

        // on cancel
        public override bool OnCancel()
        {
            return IsOnPressed(m_cancelButton);
        }

        // on confirm
        public override bool OnConfirm()
        {
            return IsOnPressed(m_confirmButton);
        }
        public override bool OnInteract()
        {
            return IsOnPressed(m_interactButton);
        }
        public override bool OnSignal()
        {
            return IsOnPressed(m_signalButton);
        }
        public override bool OnMelt()
        {
            return IsOnPressed(m_meltButton);
        }

        // controller specific
        public override bool OnEscape()
        {
            return IsOnPressed(m_escapeButton);
        }

        public override bool OnLaunch()
        {
            return IsOnPressed(m_launchButton);
        }

        public override bool OnUp()
        { // only check thumb for "on" presses
            // Fires only when the stick crosses 0.5 going up: previous 0.3 and current 0.6 gives
            // true, and holding at 0.7 the next frame gives false. A D-pad up press that starts
            // this frame also counts.
            return (m_previousThumbY < 0.5 && m_currentThumbY >= 0.5) || IsOnPressed(m_upButton);
        }

        public override bool OnDown()
        {
            // Works like OnUp, mirrored at -0.5; a value of exactly -0.5 counts as down.
            return (m_previousThumbY > -0.5 && m_currentThumbY <= -0.5) || IsOnPressed(m_downButton);
        }

        public override bool IsUpPressed() // checks thumb and button state for up
        {
            return m_currentThumbY >= 0.5 || IsPressed(m_upButton);
        }

        public override bool IsDownPressed()
        {
            return m_currentThumbY <= -0.5 || IsPressed(m_downButton);
        }

        public override bool IsLeftPressed()
        {
            // Left and right have no On variant here, only held checks at plus or minus 0.5 on the
            // X axis.
            return m_currentThumbX <= -0.5 || IsPressed(m_leftButton);
        }

        public override bool IsRightPressed()
        {
            return m_currentThumbX >= 0.5 || IsPressed(m_rightButton);
        }

        public override bool IsSignalPressed()
        {
            return IsPressed(m_signalButton);
        }
        public override bool IsMeltPressed()
        {
            return IsPressed(m_meltButton);
        }

        public override bool IsInteractPressed()
        {
            return IsPressed(m_interactButton);
        }

        public override bool IsLaunchPressed()
        {
            return IsPressed(m_launchButton);
        }

        public bool IsPressed(Buttons b)
        {
            return m_currentPressedButtons.Contains(b);
        }

        // if akey is on pressed
        public bool IsOnPressed(Buttons button)
        {
            // True only on the first frame a button appears in the current list after being absent
            // from the previous one.
            return (!m_previousPressedButtons.Contains(button) && m_currentPressedButtons.Contains(button));
        }

        public override bool IsConnected()
        {
            // Reads the gamepad live instead of using the snapshot from Update.
            return GamePad.GetState(m_player).IsConnected;
        }

        // keeping track of controller states
        public override void Update()
        {
            // Only these ten buttons are tracked, so any other button never appears in the lists
            // and IsPressed returns false for it. Back is tracked even though no action field uses
            // it.
            List<Buttons> buttons = new List<Buttons>();
            buttons.Add(Buttons.A);
            buttons.Add(Buttons.B);
            buttons.Add(Buttons.Back);
            buttons.Add(Buttons.Y);
            buttons.Add(Buttons.Start);
            buttons.Add(Buttons.X);
            buttons.Add(Buttons.DPadLeft);
            buttons.Add(Buttons.DPadRight);
            buttons.Add(Buttons.DPadUp);
            buttons.Add(Buttons.DPadDown);

            List<Buttons> pressedButtons = new List<Buttons>();
            foreach (Buttons button in buttons)
            {
                GamePadState gs = GamePad.GetState(this.m_player);
                if (gs.IsButtonDown(button))
                {
                    pressedButtons.Add(button);
                }
            }

            // The previous thumb values are saved before the new ones are read, so the On checks
            // compare last frame with this frame.
            m_previousThumbX = m_currentThumbX;
            m_previousThumbY = m_currentThumbY;

            m_currentThumbX = GamePad.GetState(this.m_player).ThumbSticks.Left.X;
            m_currentThumbY = GamePad.GetState(this.m_player).ThumbSticks.Left.Y;

            // Reads PlayerIndex.One regardless of m_player; nothing reads m_moveUp or
            // m_moveDown.
            GamePadState controllerState;
            controllerState = GamePad.GetState(PlayerIndex.One);
            GamePadThumbSticks thumbSticks = controllerState.ThumbSticks;
            if (thumbSticks.Left.Y < -.5f)
            {
                m_moveDown = true;
            }
            else
            {
                m_moveDown = false;
            }
            if (GamePad.GetState(PlayerIndex.One).ThumbSticks.Left.Y > .5f)
            {
                m_moveUp = true;
            }
            else
            {
                m_moveUp = false;
            }
            // The old current list becomes the previous list before the new one is filled, which
            // is what lets IsOnPressed detect a fresh press.
            m_previousPressedButtons = m_currentPressedButtons;
            m_currentPressedButtons = new List<Buttons>();
            foreach (Buttons bu in pressedButtons)
            {
                m_currentPressedButtons.Add(bu);

            }
        }
    }
}
