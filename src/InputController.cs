using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace ProjAlpha
{
    /// <summary>
    /// Class that holds a support for keyboard and controllers
    /// This is an example of how we can hold similar input from 
    /// multiple sources.
    /// </summary>
    public class InputController
    {
        /// <summary>
        /// The keyboard is shared by every InputController, so keyboard presses show up for each
        /// player's controller.
        /// </summary>
        KeyboardState m_previousKeyDown;
        KeyboardState m_currentKeyDown;
        GamePadState m_prevGamePad;
        GamePadState m_currGamePad;
        
        PlayerIndex m_index;

        public InputController(PlayerIndex index)
        {
            Reset(index);
        }

        /// <summary>
        /// Previous and current start equal, so a key or button already held at reset does not
        /// count as a new press.
        /// </summary>
        public void Reset(PlayerIndex index)
        {
            m_index = index;
            m_currentKeyDown = Keyboard.GetState();
            m_currGamePad = GamePad.GetState(m_index);

            m_previousKeyDown = m_currentKeyDown;
            m_prevGamePad = m_currGamePad;
        }

        /// <summary>
        /// If current keydown/gamepad does not match the previous...
        /// Useful for ignoring input you already had before you show a menu
        /// </summary>
        /// <returns></returns>
        public bool HasChanged()
        {
            // Compares only Space and A; other keys do not count as a change.
            return m_previousKeyDown.IsKeyDown(Keys.Space) != m_currentKeyDown.IsKeyDown(Keys.Space) ||
                m_prevGamePad.IsButtonDown(Buttons.A) != m_currGamePad.IsButtonDown(Buttons.A);
        }
        
        /// <summary>
        /// If the key is down. Do a check to see if it was HasChanged() for StateChange
        /// </summary>
        /// <returns></returns>
        public bool IsDown()
        {
            return m_currentKeyDown.IsKeyDown(Keys.Space) || m_currGamePad.IsButtonDown(Buttons.A);
        }

        /// <summary>
        /// If it was just pressed
        /// </summary>
        /// <returns></returns>
        public bool OnDown()
        {
            // && binds tighter than ||, so this is keyboard edge OR gamepad edge.
            return !m_previousKeyDown.IsKeyDown(Keys.Down) && m_currentKeyDown.IsKeyDown(Keys.Down) ||
                !m_prevGamePad.IsButtonDown(Buttons.DPadDown) && m_currGamePad.IsButtonDown(Buttons.DPadDown);
        }

        public bool OnUp()
        {
            return !m_previousKeyDown.IsKeyDown(Keys.Up) && m_currentKeyDown.IsKeyDown(Keys.Up) ||
                !m_prevGamePad.IsButtonDown(Buttons.DPadUp) && m_currGamePad.IsButtonDown(Buttons.DPadUp);
        }

        public bool OnRight()
        {
            return !m_previousKeyDown.IsKeyDown(Keys.Right) && m_currentKeyDown.IsKeyDown(Keys.Right) ||
                !m_prevGamePad.IsButtonDown(Buttons.DPadRight) && m_currGamePad.IsButtonDown(Buttons.DPadRight);
        }

        /// <summary>
        /// The action key
        /// </summary>
        /// <returns></returns>
        public bool OnSpace()
        {
            // A triggers both OnSpace and OnEnter on a gamepad.
            return !m_previousKeyDown.IsKeyDown(Keys.Space) && m_currentKeyDown.IsKeyDown(Keys.Space) ||
                !m_prevGamePad.IsButtonDown(Buttons.A) && m_currGamePad.IsButtonDown(Buttons.A);
        }
        
        /// <summary>
        /// The backup action key
        /// </summary>
        /// <returns></returns>
        public bool OnEnter()
        {
            return !m_previousKeyDown.IsKeyDown(Keys.Enter) && m_currentKeyDown.IsKeyDown(Keys.Enter) ||
                !m_prevGamePad.IsButtonDown(Buttons.A) && m_currGamePad.IsButtonDown(Buttons.A);
        }

        public bool OnLeft()
        {
            return !m_previousKeyDown.IsKeyDown(Keys.Left) && m_currentKeyDown.IsKeyDown(Keys.Left) ||
                !m_prevGamePad.IsButtonDown(Buttons.DPadLeft) && m_currGamePad.IsButtonDown(Buttons.DPadLeft);
        }

        /// <summary>
        /// Keeps key states up to date
        /// </summary>
        public void Update()
        {
            // Current must shift into previous before resampling, or every On* check compares a
            // state to itself.
            m_previousKeyDown = m_currentKeyDown;
            m_prevGamePad = m_currGamePad;
            
            m_currentKeyDown = Keyboard.GetState();
            m_currGamePad = GamePad.GetState(m_index);

        }
    }
}
