/*
 * Text input element that sets the position and size inherited from GuiBase and holds the current
 * string, which starts as a fixed prompt until SetString replaces it.
 */
using System;
using Microsoft.Xna.Framework;

namespace ProjAlpha
{
    public class GuiTextInput : GuiBase
    {
        string m_string;

        public GuiTextInput(Vector2 pos, Vector2 dim)
        {
            m_position = pos;
            m_dimensions = dim;
            m_string = "Enter String Here";
        }

        public void SetString(string str)
        {
            m_string = str;
        }

        public string GetString()
        {
            return m_string;
        }

        public void OnEnter()
        {

        }
    }
}
