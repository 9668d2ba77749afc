/*
 * A clickable GUI element that holds a texture, a tint color, an active flag and a click handler
 * that OnClick forwards to. A shared list of boxes can be attached for radio-style grouping, and
 * the class only stores and returns that list.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha
{
    class GuiCheckBox : GuiBase
    {
        protected Color m_color;
        protected Microsoft.Xna.Framework.Graphics.Texture2D m_texture;
        protected GuiButtonEvent m_buttonEvent;
        protected List<GuiCheckBox> m_radioBoxList;

        protected bool m_isActive;

        /// <summary>
        /// Position and size go through the base class setters, and the box always starts inactive.
        /// </summary>
        public GuiCheckBox(Vector2 pos, Vector2 dim,   Color col, Texture2D texture,
                    GuiButtonEvent buttonEvent)
        {
            SetPosition(pos);
            SetDimensions(dim);
            SetColor(col);
            SetTexture(texture);
            m_buttonEvent = buttonEvent;
            m_isActive = false;
            
        }

        public void SetRadioBoxList(List<GuiCheckBox> list)
        {
            m_radioBoxList = list;
        }

        public List<GuiCheckBox> GetRadioBoxList()
        {
            return m_radioBoxList;            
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
            // The handler given at construction runs on each click, with no check of the active
            // flag.
            m_buttonEvent.OnClickEvent();
        }

        public void SetIsActive(bool active)
        {
            m_isActive = active;
        }

        public bool GetIsActive()
        {
            return m_isActive;
        }

        public void SetTexture(Texture2D texture)
        {
            m_texture = texture;
        }

        public void SetColor(Color color)
        {
            m_color = color;
        }

        public void TranslatePosition(Vector2 trans)
        {
            // Moves the box by an offset, writing the base position field directly instead of
            // going through SetPosition.
            m_position += trans;
        }
    }
}
