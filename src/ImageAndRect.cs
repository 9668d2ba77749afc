/*
 * Pairs a texture with a window-space rectangle and a tint; by default the rectangle sits at the
 * origin with the texture's size, and the tint is White.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha
{
    /// <summary>
    /// A representation of a texture and a rectangle in window space.
    /// </summary>
    class ImageAndRect
    {
        public Texture2D tex;
        public Rectangle rect;
        public Color col;
        private float rot;

        public ImageAndRect(Texture2D texture)
        {
            tex = texture;
            rect = new Rectangle(0, 0, tex.Width, tex.Height);
            rot = 0;
            col = Color.White;
        }

        public ImageAndRect(Texture2D texture, float alpha)
        {
            tex = texture;
            rect = new Rectangle(0, 0, tex.Width, tex.Height);
            rot = 0;
            col = Color.White;
            SetAlpha(alpha);
        }

        public void SetAlpha(float alpha)
        {
            // Keeps the tint's RGB and replaces only the alpha; for White and 0.5 the result is
            // (1, 1, 1, 0.5) as floats.
            Vector4 result = col.ToVector4();
            result.W = alpha;
            col = new Color(result.X, result.Y, result.Z, result.W);
        }
    }

}
