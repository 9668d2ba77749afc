/*
 * Static point and rectangle helpers over XNA vectors and mouse state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ProjAlpha
{
    class MathUtils
    {

        /// <summary>
        /// All four edges count as inside: for a 10x10 rect at (0, 0), the point (10, 10) is
        /// inside.
        /// </summary>
        public static bool IsVectInRect( Vector2 vect, Rectangle rect )
        {
            return vect.X <= rect.X + rect.Width && vect.Y <= rect.Y + rect.Height && vect.X >= rect.X && vect.Y >= rect.Y;
        }

        public static bool IsMouseInRect( MouseState ms, Rectangle rect )
        {
            return ms.X <= rect.X + rect.Width && ms.Y <= rect.Y + rect.Height && ms.X >= rect.X && ms.Y >= rect.Y;
        }

        /// <summary>
        /// Clamps each axis on its own to [X, X + Width] and [Y, Y + Height]. Vector2 is a struct,
        /// so the caller's vector is unchanged. For example, (15, -2) in (0, 0, 10, 10) gives (10,
        /// 0).
        /// </summary>
        public static Vector2 ConstrainVectToRect( Vector2 a, Rectangle rect )
        {
            if ( a.X > rect.X + rect.Width ) { a.X = rect.X + rect.Width; }
            if ( a.Y > rect.Y + rect.Height ) { a.Y = rect.Y + rect.Height; }
            if ( a.X < rect.X ) { a.X = rect.X; }
            if ( a.Y < rect.Y ) { a.Y = rect.Y; }
            return a;
        }

        /// <summary>
        /// Gives the same result as a - b.
        /// </summary>
        public static Vector2 VectorDifference( Vector2 a, Vector2 b )
        {
            return new Vector2( a.X - b.X, a.Y - b.Y );
        }
    }
}
