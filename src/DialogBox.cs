/*
 * Draws a framed panel from four textures loaded per style: a corner piece, an edge piece, a
 * background fill and an optional tail, plus an optional icon over the interior. The constructor
 * reads the style from the global settings in Singletons, which must be set before a box is built.
 * It then splits the rectangle into a frame one padding wide, computing four corner rectangles,
 * four edge rectangles and the inner background. One corner texture and one edge texture serve all
 * sides. Corners are mirrored with sprite effects, and edges are rotated about their top-left
 * point, so the side edges are stored with width and height swapped and anchored where the
 * rotation swings from. Translate moves every stored rectangle together, so the pieces stay
 * aligned after SetTargetPosition.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha
{
    public class DialogBox
    {
        Texture2D m_cornerTexture;
        Texture2D m_topTexture;
        Texture2D m_backgroundTexture;
        Texture2D m_tailTexture;

        Rectangle m_rect;
        Vector2 m_zero;

        Rectangle[] m_cornerRects;
        Rectangle[] m_edgeRects;

        List<SpriteEffects> m_cornerFlipEffects;
        List<float> m_edgeRotations;

        Rectangle m_background;
        Color m_color;

        int m_padding;

        bool m_hasTail;
        Rectangle m_tailRect;

        Texture2D m_icon;
        Rectangle m_iconRect;

        public DialogBox(ContentManager cm, Rectangle rect, int padding, Color c, bool hasTail)
        {
            m_icon = null;
            m_padding = padding;
            m_color = c;
            m_rect = rect;

            String style = Singletons.Instance.Globals.DialogBoxStyle;
            m_cornerTexture = cm.Load<Texture2D>("gui\\" + style + "\\edge");
            m_topTexture = cm.Load<Texture2D>("gui\\" + style + "\\top");
            m_backgroundTexture = cm.Load<Texture2D>("gui\\" + style + "\\back");
            m_tailTexture = cm.Load<Texture2D>("gui\\" + style + "\\tail");

            // For rect (0,0,100,60) with padding 10, xRight is 90 and yBottom is 50: the top-left
            // corners of the right and bottom padding strips.
            int xRight = rect.X + rect.Width - padding;
            int yBottom = rect.Y + rect.Height - padding;

            m_hasTail = hasTail;

            m_zero = Vector2.Zero;
            m_cornerRects = new Rectangle[4];
            m_edgeRects = new Rectangle[4];

            m_cornerRects[0] = new Rectangle(rect.X, rect.Y, padding, padding);
            m_cornerRects[1] = new Rectangle(xRight, rect.Y, padding, padding);
            m_cornerRects[2] = new Rectangle(rect.X, yBottom, padding, padding);
            m_cornerRects[3] = new Rectangle(xRight, yBottom, padding, padding);

            int xLeft;
            int yTop;
            int xDim;
            int yDim;

            xLeft = m_rect.X + padding;
            yTop = m_rect.Y;
            xDim = xRight - xLeft;
            yDim = padding;
                
            // Top edge, unrotated: (10,0,80,10) in the example.
            m_edgeRects[0] = new Rectangle(xLeft, yTop, xDim, yDim);

            yTop = yBottom;
            // Bottom edge, anchored at its bottom-right corner (90,60) and turned 180 degrees, so
            // it covers x 10 to 90 and y 50 to 60 with the texture upside down.
            m_edgeRects[1] = new Rectangle(xLeft + xDim, yTop + yDim, xDim, yDim);

            yTop = m_rect.Y + m_rect.Height - padding;
            xLeft = m_rect.X;
            // Length of the side edges, the height between the top and bottom corners: 40 in the
            // example.
            yDim = yBottom - (m_rect.Y + padding);            
            xDim = padding;

            // Left edge: (0,50,40,10) turned 270 degrees swings up from its anchor to cover x 0 to
            // 10 and y 10 to 50.
            m_edgeRects[2] = new Rectangle(xLeft, yTop, yDim, xDim);

            xLeft = m_rect.X + m_rect.Width;
            yTop = m_rect.Y + padding;

            // Right edge: (100,10,40,10) turned 90 degrees swings down and left to cover x 90 to
            // 100 and y 10 to 50.
            m_edgeRects[3] = new Rectangle(xLeft, yTop, yDim, xDim);

            // Interior inside the frame: (10,10,80,40) in the example.
            m_background = new Rectangle((m_rect.X + padding), (m_rect.Y + padding), (m_rect.Width - (2 * padding)), (m_rect.Height - (2 * padding)));

            m_iconRect = m_background;

            // Each index matches m_cornerRects: top-left unchanged, top-right mirrored
            // horizontally, bottom-left vertically, bottom-right both ways.
            m_cornerFlipEffects = new List<SpriteEffects>();
            m_cornerFlipEffects.Add(SpriteEffects.None);
            m_cornerFlipEffects.Add(SpriteEffects.FlipHorizontally);
            m_cornerFlipEffects.Add(SpriteEffects.FlipVertically);
            m_cornerFlipEffects.Add(SpriteEffects.FlipVertically | SpriteEffects.FlipHorizontally);

            m_edgeRotations = new List<float>();
            m_edgeRotations.Add(0);
            m_edgeRotations.Add(MathHelper.Pi);
            m_edgeRotations.Add(MathHelper.ToRadians(270));
            m_edgeRotations.Add(MathHelper.ToRadians(90));
            
            if (m_hasTail)
            {
                // The tail is three paddings square. It starts two paddings left of the right side
                // and one pixel above the bottom so it joins the frame: (80,59,30,30) in the
                // example.
                int dim = m_padding * 3;
                m_tailRect = new Rectangle(m_rect.X + m_rect.Width - (m_padding * 2), m_rect.Y + m_rect.Height - 1, 
                    dim, dim);
            }
        }

        /// <summary>
        /// The icon always covers the whole interior.
        /// </summary>
        public void SetIcon(Texture2D icon)
        {
            m_icon = icon;
            m_iconRect = m_background;
        }

        /// <summary>
        /// Shifts the panel so the bottom-right corner of its outer rectangle lands on target. From
        /// (0,0,100,60), a target of (300,200) moves every piece by (200,140).
        /// </summary>
        public void SetTargetPosition(Vector2 target)
        {
            float dx = target.X - (m_rect.X + m_rect.Width) ;
            float dy = target.Y - (m_rect.Y + m_rect.Height) ;

            Translate(new Vector2(dx, dy));
        }

        /// <summary>
        /// The int casts truncate any fraction of the offset. Rectangle is a struct, so it is
        /// passed by ref to change the stored field or array element itself.
        /// </summary>
        protected void TranslateRect(ref Rectangle rect, Vector2 v)
        {
            rect.X += (int)v.X;
            rect.Y += (int)v.Y;
        }

        protected void Translate(Vector2 delta)
        {
            TranslateRect(ref m_rect, delta);
            // The tail rectangle is moved even when no tail is drawn.
            TranslateRect(ref m_tailRect, delta);
            TranslateRect(ref m_background, delta);
            TranslateRect(ref m_iconRect, delta);

            for (int i = 0; i < 4; i++)
            {
                TranslateRect(ref m_edgeRects[i], delta);
                TranslateRect(ref m_cornerRects[i], delta);
            }
        }

        public void SetColor(Color c)
        {
            m_color = c;
        }

        public void Render(SpriteBatch drawSurface)
        {
            float none = 0;
            // Pieces are drawn in this order: edges, corners, background, tail, icon. Each is
            // tinted with m_color and drawn at layer depth 0.
            for (int i = 0; i < 4; i++)
            {
                drawSurface.Draw(m_topTexture,
                    m_edgeRects[i],
                    null,
                    m_color,
                    m_edgeRotations[i],
                    m_zero,
                    SpriteEffects.None,
                    0);
            }

            for (int i = 0; i < 4; i++)
            {
                drawSurface.Draw(m_cornerTexture,
                        m_cornerRects[i],
                        null,
                        m_color,
                        none,
                        m_zero,
                        m_cornerFlipEffects[i],
                        0);
            }

            drawSurface.Draw(m_backgroundTexture,
                m_background,
                null,
                m_color,
                none,
                m_zero,
                SpriteEffects.None,
                0);

            if (m_hasTail)
            {
                drawSurface.Draw(m_tailTexture,
                    m_tailRect,
                    null,
                    m_color,
                    none,
                    m_zero,
                    SpriteEffects.None,
                    0);
            }

            if (m_icon != null)
            {
                drawSurface.Draw(m_icon,
                    m_iconRect,
                    null,
                    m_color,
                    none,
                    m_zero,
                    SpriteEffects.None,
                    0);
            }
        }
    }
}
