/*
 * Pairs a Texture2D with a position and size; the implicit base constructor leaves the element
 * parentless, managerless and visible before these fields are set.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha
{
    // gui image just draws the image
    public class GuiTexture : GuiBase
    {
        Texture2D m_texture;

        public GuiTexture(Texture2D tex, Vector2 pos, Vector2 dim)
        {
            m_texture = tex;
            m_dimensions = dim;
            m_position = pos;
        }

        public Texture2D GetTexture()
        {
            return m_texture;
        }
    }
}
