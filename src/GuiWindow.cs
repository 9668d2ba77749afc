/*
 * A GUI container that holds position, size, tint and texture plus a list of child elements.
 * AddChild makes the window each child's parent before storing it. SetGuiManager passes the
 * manager down to the children present at that moment, so a child added later needs the manager
 * set again.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ProjAlpha
{
    public class GuiWindow : GuiBase
    {
        protected Color m_color;
        protected Texture2D m_texture;
        protected List<GuiBase> m_children;

        protected bool m_isMoving;
        protected MouseState m_state;

        public GuiWindow(Vector2 pos, Vector2 dim, Color col, Texture2D texture)
        {
            SetPosition(pos);
            SetDimensions(dim);
            SetColor(col);
            SetTexture(texture);

            m_children = new List<GuiBase>();
            m_isMoving = false;
        }

        public void OnConstrainWindowToParent()
        {
            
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
            // Moves only this window's own position field. The children's positions are not
            // touched here.
            m_position += trans;
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes made by callers change the window's
        /// children.
        /// </summary>
        public List<GuiBase> GetChildren()
        {
            return m_children;
        }

        public void AddChild(GuiBase gb)
        {
            gb.SetParent(this);
            m_children.Add(gb);
        }

        public void ClearChildren()
        {
            // Swaps in a new list. A list fetched earlier by GetChildren keeps the old children,
            // and the removed children keep this window as their parent.
            m_children = new List<GuiBase>();
        }

        public override void SetGuiManager(GuiManager manager)
        {
            m_guiManager = manager;
            foreach (GuiBase child in m_children)
            {
                child.SetGuiManager(manager);
            }
        }
    }
}
