/*
 * Lays out a tab container's labels as a row of boxes and draws each box with its text. The
 * constructor walks the tab names once, starting at the container's absolute position, and stores
 * a Box and the name under the same index, which Draw uses to pair them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace ProjAlpha
{
    public class GuiCacheTabContainer : GuiCacheElement
    {
        protected Dictionary<int, Box> m_labels;
        protected Dictionary<int, string> m_labelNames;
        protected Box m_box;
        protected Rectangle m_rect;
        SpriteFont m_font;

        public GuiCacheTabContainer(GuiTabContainer el, SpriteFont font)
            : base(el)
        {
            m_font = font;
            
            Vector2 cur = el.GetAbsolutePosition(Vector2.Zero);

            float initialX = cur.X;
            float initialY = cur.Y;

            int i = 0;
            float height = 0;

            m_labels = new Dictionary<int, Box>();
            m_labelNames = new Dictionary<int, string>();

            foreach (String str in el.GetTabs())
            {
                // Each box is the measured text plus 10 in each direction. For a tab measuring
                // (30,12) at X 0, the box is 40 by 22.
                Vector2 dim = m_font.MeasureString(str);
                dim.X += 10;
                dim.Y += 10;
                Box b = new Box(new Rectangle((int)cur.X, (int)cur.Y, (int)dim.X, (int)dim.Y),
                    new Color(1f, 1f, 1f, 1f),
                    new Color(.5f, .5f, .5f, .5f));

                // The next box starts 10 past this one's right side, at X 50 in the example. After
                // the loop cur.X is 10 past the last box, so the overall rectangle's width
                // includes that final gap.
                cur.X += dim.X + 10;
                height = Math.Max(height, dim.Y);

                m_labels.Add(i, b);
                m_labelNames.Add(i, str);
                i++;
            }

            // The tabs share one row, so the rect is as high as the tallest tab box.
            m_rect = new Rectangle((int)initialX, (int)initialY, (int)(cur.X - initialX), (int)height);
        }

        public override Rectangle GetRect()
        {
            return m_rect;
        }

        public override void Draw(SpriteBatch drawSurface)
        {
            foreach (int i in m_labels.Keys)
            {
                // The box is drawn straight through the graphics device, then the label in white
                // at the box's top-left corner.
                m_labels[i].render(drawSurface.GraphicsDevice);
                drawSurface.DrawString(m_font, m_labelNames[i], m_labels[i].GetPosition(), Color.White);
            }
        }

        /// <summary>
        /// Tabs accept left clicks; hover and right click keep the base defaults.
        /// </summary>
        public override Boolean IsLeftClickable()
        {
            return true;
        }

    }
}
