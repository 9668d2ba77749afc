/*
 * Anything that draws itself onto a given GraphicsDevice implements Render.
 */
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha
{
    interface RenderTarget
    {

        void Render( GraphicsDevice graphicsDevice );

    }
}
