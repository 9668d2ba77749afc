/*
 * Models a rectangular screen element placed relative to an optional parent, with a visibility
 * flag, a link to a GuiManager and overridable mouse handlers. Positions are stored locally, and
 * GetAbsolutePosition walks up the parent chain to turn them into screen coordinates, while
 * GetRect stays in local space. Both constructors go through Init, which sets the position to zero
 * and visibility to true.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ProjAlpha
{
    // base GUI element
    // an element is a texture that IS DRAWN to the screen
    public class GuiBase
    {
        // parent that MUST BE SPECIFIED in Gui Manager level files
        protected GuiBase m_parent;
        /// <summary>
        /// Offset from the parent's position, or from the screen origin when there is no parent.
        /// </summary>
        protected Vector2 m_position;
        protected GuiManager m_guiManager;
        /// <summary>
        /// Width and height. Init does not set it, so it stays (0,0) until SetDimensions or a
        /// subclass assigns it.
        /// </summary>
        protected Vector2 m_dimensions;
        protected bool m_isVisible;

        // default constructor
        public GuiBase()
        {
            // An element built this way has no parent and no manager until SetParent and
            // SetGuiManager are called.
            Init(null, null);
        }

        // constructor for continuing
        public GuiBase(GuiBase parent, GuiManager manager)
        {
            Init(parent, manager);
        }

        public GuiBase GetParent()
        {
            return m_parent;
        }

        public Rectangle GetRect()
        {
            // Uses the local position, not the absolute one, and truncates each component toward
            // zero, so (10.7, 5.2) becomes (10, 5).
            return new Rectangle((int)m_position.X, (int)m_position.Y, (int)m_dimensions.X, (int)m_dimensions.Y);
        }

        public Vector2 GetPosition()
        {
            return m_position;
        }

        public virtual void SetPosition(Vector2 pos)
        {
            m_position = pos;
        }

        public Vector2 GetDimensions()
        {
            return m_dimensions;
        }

        public void SetDimensions(Vector2 dim)
        {
            m_dimensions = dim;
        }

        protected void Init(GuiBase parent, GuiManager manager)
        {
            m_isVisible = true;
            m_parent = parent;
            m_guiManager = manager;
            m_position = new Vector2(0, 0);
        }

        public Vector2 GetAbsolutePosition(Vector2 inPos)
        {
            // Adds this element's offset, then recurses through each ancestor. A child at (10,5)
            // whose parent sits at (100,50) with no parent of its own turns (0,0) into (10,5) and
            // then into (110,55).
            inPos += m_position;
            if (m_parent != null)
            {
                return m_parent.GetAbsolutePosition(inPos);
            }
            return inPos;
        }

        // get if visible
        public bool IsVisible()
        {
            return m_isVisible;
        }

        public void SetIsVisible(bool v)
        {
            m_isVisible = v;
        }

        public void SetParent(GuiBase parent)
        {
            m_parent = parent;
        }

        // on left mouse down, just for any type of button
        public virtual bool OnLeftMouseDown(MouseState ms, Vector2 translatedMousePos)
        {
            // In the base class every mouse handler returns false, and subclasses override only
            // the events they react to.
            return false;
        }

        // on left mouse up, just for any type of button
        public virtual bool OnLeftMouseUp(MouseState ms, Vector2 translatedMousePos)
        {
            return false;
        }

        public virtual bool OnRightMouseDown(MouseState ms, Vector2 translatedMousePos)
        {
            return false;
        }

        public virtual bool OnRightMouseUp(MouseState ms, Vector2 translatedMousePos)
        {
            return false;
        }

        public virtual bool OnMouseMove(MouseState ms, Vector2 translatedMousePos)
        {
            return false;
        }

        public virtual void SetGuiManager(GuiManager manager)
        {
            m_guiManager = manager;
        }
    }
}
