/*
 * Holds a camera position as an integer point that starts at the origin.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha
{
    public class Camera
    {
        public Point pos;

        public Camera()
        {
            this.pos = new Point(0, 0);
        }
    }
}
