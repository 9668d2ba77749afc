/*
 * Draws an axis-aligned rectangle as four coloured vertices: a filled quad made of two triangles,
 * with a closed outline drawn over it. Init stores the colours and size, builds the vertices at
 * the origin through InitPointArray, builds both index lists, and then shifts the vertices with
 * SetPosition. render reuses the same four vertices for both draws, writing the fill colours and
 * then the border colours into them before each call, so each colour array needs at least four
 * entries, one per corner.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace ProjAlpha
{
    public class Box
    {
        private VertexPositionColor[] m_points;
        private short[] m_indicies;
        private short[] m_fillIndicies;

        private Color[] m_borderColors;
        private Color[] m_fillColors;

        private Vector2 m_position;
        private Vector2 m_dim;

        /// <summary>
        /// Writes the corners into m_points in the order top-left, top-right, bottom-right,
        /// bottom-left, relative to the origin. m_points must already hold four slots, and
        /// colors[i] goes to corner i. For dim (40,20) the corners are (0,0), (40,0), (40,20),
        /// (0,20).
        /// </summary>
        public void InitPointArray(VertexPositionColor[] points, Vector2 dim, Color[] colors)
        {
            int z = 1; //z value; shouldnt matter
            m_points[0] = (new VertexPositionColor(new Vector3(0, 0, z), colors[0]));
            m_points[1] = (new VertexPositionColor(new Vector3(dim.X, 0, z), colors[1]));
            m_points[2] = (new VertexPositionColor(new Vector3(dim.X, dim.Y, z), colors[2]));
            m_points[3] = (new VertexPositionColor(new Vector3(0, dim.Y, z), colors[3]));
        }

        /// <summary>
        /// Returns the position stored by Init.
        /// </summary>
        public Vector2 GetPosition()
        {
            return m_position;
        }

        /// <summary>
        /// Takes the rectangle's X and Y as the position and its width and height as the size, and
        /// gives the single border colour and fill colour to all four corners.
        /// </summary>
        public Box(Rectangle rect, Color borderColor, Color fillColor)
        {
            Vector2 Position = new Vector2(rect.X, rect.Y);
            Vector2 Dim = new Vector2(rect.Width, rect.Height);
            
            Color[] BorderColors = { borderColor, borderColor, borderColor, borderColor };
            Color[] FillColors = { fillColor, fillColor, fillColor, fillColor };

            Init(Dim, Position, BorderColors, FillColors);
        }

        public Box(Rectangle rect, Color[] borderColors, Color[] fillColors)
        {
            Vector2 Position = new Vector2(rect.X, rect.Y);
            Vector2 Dim = new Vector2(rect.Width, rect.Height);
            Init(Dim, Position, borderColors, fillColors);
        }

        public Box(Vector2 dim, Vector2 position, Color borderColor, Color fillColor)
        {
            Color[] borderColors = {borderColor, borderColor, borderColor, borderColor};
            Color[] fillColors = {fillColor, fillColor, fillColor, fillColor};
            Init(dim, position, borderColors, fillColors);
        }

        /// <summary>
        /// Stores the arrays themselves. The new colours take effect at the next render, which
        /// copies them into the vertices.
        /// </summary>
        public void ChangeColors(Color[] border, Color[] fill)
        {
            m_borderColors = border;
            m_fillColors = fill;
        }

        public void Init(Vector2 dim, Vector2 position, Color[] borderColors, Color[] fillColors)
        {
            m_position = position;
            m_fillColors = fillColors;
            m_borderColors = borderColors;
            m_dim = dim;

            m_points = new VertexPositionColor[4];
            int numberOfRectangleCorners = 5;
            m_indicies = new short[numberOfRectangleCorners];

            InitPointArray(m_points, dim, borderColors);

            // Fills 0,1,2,3,4; the last slot is then set back to 0, so the line strip runs
            // 0,1,2,3,0 and closes the outline with four segments.
            for (int i = 0; i < numberOfRectangleCorners; i++)
            {
                m_indicies[i] = (short)i;
            }

            m_indicies[m_indicies.Length - 1] = 0;

            // The order 0,1,3,2 makes the triangle strip form triangles (0,1,3) and (1,3,2), which
            // together cover the rectangle; going around as 0,1,2,3 would not.
            m_fillIndicies = new short[4];
            m_fillIndicies[0] = 0;
            m_fillIndicies[1] = 1;
            m_fillIndicies[2] = 3;
            m_fillIndicies[3] = 2;

            SetPosition(position);
        }

        /// <summary>
        /// Moves by the difference between pos and the current top-left vertex, so pos is absolute.
        /// Vertices start at the origin, so from Init the delta equals pos; a later call to (15,20)
        /// from (10,20) moves all four vertices by (5,0).
        /// </summary>
        public void SetPosition(Vector2 pos)
        {

            Vector2 delta = new Vector2(pos.X - m_points[0].Position.X, pos.Y - m_points[0].Position.Y);

            for (int i = 0; i < 4; i++)
            {
                m_points[i].Position.X += delta.X;
                m_points[i].Position.Y += delta.Y;
            }
        }

        public void render(GraphicsDevice graphicsDevice)
        {
            graphicsDevice.BlendState = BlendState.NonPremultiplied;
           //2 Triangles per rectangle.

            for (int i = 0; i < m_points.Length; i++)
            {
                // Fill colours are written into the shared vertices just before the fill draw,
                // because the border pass below overwrites them.
                m_points[i].Color = m_fillColors[i];
            }

            graphicsDevice.DrawUserIndexedPrimitives<VertexPositionColor>(
                PrimitiveType.TriangleStrip,//Triangle type
                m_points, 0, m_points.Length,//vertices to draw
                m_fillIndicies, 0, 2);//indices ordering to use

            for (int i = 0; i < m_points.Length; i++)
            {
                m_points[i].Color = m_borderColors[i];
            }

            // Four primitives from the five indices, one for each side of the closed outline.
            graphicsDevice.DrawUserIndexedPrimitives<VertexPositionColor>(
                PrimitiveType.LineStrip,
                m_points, 0, m_points.Length,//vertices to draw
                m_indicies, 0, 4);//indices ordering to use
        }
    }
}
