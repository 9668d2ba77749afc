/*
 * A GUI element holding a tint color, a texture and a click event. OnClick forwards to that event,
 * which must be non-null. TranslatePosition shifts the inherited position by an offset.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha
{
    class GuiButton : GuiBase
    {
        protected Color m_color;
        protected Texture2D m_texture;

        protected GuiButtonEvent m_buttonEvent;

        public GuiButton(Vector2 pos, Vector2 dim, Color col, Texture2D texture, GuiButtonEvent buttonEvent)
        {
            SetPosition(pos);
            SetDimensions(dim);
            SetColor(col);
            SetTexture(texture);

            m_buttonEvent = buttonEvent;
        }

        public Texture2D GetTexture()
        {
            return m_texture;
        }

        public Color GetColor()
        {
            return m_color;
        }

        public void OnClick()
        {
            m_buttonEvent.OnClickEvent();
        }

        public void SetTexture(Texture2D texture)
        {
            m_texture = texture;
        }

        public void SetColor(Color color)
        {
            m_color = color;
        }

        /// <summary>
        /// Adds to the current position rather than replacing it, so applying (10, 0) twice moves
        /// the button 20 units right.
        /// </summary>
        public void TranslatePosition (Vector2 trans)
        {
            m_position += trans;
        }
    }
}
