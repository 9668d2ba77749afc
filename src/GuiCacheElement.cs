/*
 * Base for drawable wrappers around a GuiBase element, with defaults for an element that does
 * nothing: an empty rectangle, no drawing, no click or hover support and empty mouse handlers.
 * Subclasses override only what they use, and GetGuiElement returns the wrapped element.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace ProjAlpha
{
    //Don't know if we really need this specific class, but it works for naming behaviors right now
    public class GuiCacheElement
    {
        protected GuiBase m_el;

        public GuiCacheElement(GuiBase el)
        {
            m_el = el;
        }

        public GuiBase GetGuiElement()
        {
            return m_el;
        }

        public virtual Rectangle GetRect()
        {
            return new Rectangle();
        }

        public virtual void Draw(SpriteBatch drawSurface)
        {
        }

        public virtual Boolean IsLeftClickable()
        {
            return false;
        }

        public virtual Boolean IsRightClickable()
        {
            return false;
        }

        public virtual Boolean IsHoverable()
        {
            return false;
        }

        public virtual void OnMouseOver()
        {

        }

        public virtual void OnMouseOut()
        {

        }

    }
}
