using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace ProjAlpha
{
    /// <summary>
    /// A vertical bar: a base of tip, middle and flipped tip, with a coloured inner bar that fills
    /// upward from the bottom tip.
    /// </summary>
    public class ProgressBar
    {
        protected float m_percentage;
        protected int m_height;
        protected int m_width;

        private Vector2 m_startPos;
        private int m_length;
        private ImageAndRect m_baseTip = null;
        private ImageAndRect m_baseTip2 = null;
        private ImageAndRect m_baseMiddle = null;

        private ImageAndRect m_barTip = null;
        private ImageAndRect m_barTip2 = null;
        private ImageAndRect m_barMiddle = null;
        private List<ImageAndRect> m_images = null;
        private double timer;
        private float m_alpha;

        public ProgressBar(Vector2 pos, int length, int width, int height, Vector2 translateImageDim, float alpha)
        {
            m_percentage = 0.0f;
            m_startPos = pos;
            m_length = length;
            m_width = width;
            m_height = height;

            m_images = new List<ImageAndRect>();
            m_baseTip = new ImageAndRect(Singletons.Instance.Game.Content.Load<Texture2D>("gui\\progressbar\\base_tip"), alpha);
            // translateImageDim is in units of the base tip's size. For example, (-0.5, 0) with a
            // 20-pixel tip shifts the bar 10 pixels left.
            m_startPos.X += m_baseTip.tex.Width * translateImageDim.X;
            m_startPos.Y += m_baseTip.tex.Height * translateImageDim.Y;

            m_images.Add(m_baseTip);
            m_baseTip2 = new ImageAndRect(Singletons.Instance.Game.Content.Load<Texture2D>("gui\\progressbar\\base_tip"), alpha);
            m_images.Add(m_baseTip2);

            m_baseMiddle = new ImageAndRect(Singletons.Instance.Game.Content.Load<Texture2D>("gui\\progressbar\\base_middle"), alpha);
            m_images.Add(m_baseMiddle);

            m_barTip = new ImageAndRect(Singletons.Instance.Game.Content.Load<Texture2D>("gui\\progressbar\\inner_tip"), alpha);
            m_images.Add(m_barTip);
            m_barTip2 = new ImageAndRect(Singletons.Instance.Game.Content.Load<Texture2D>("gui\\progressbar\\inner_tip"), alpha);
            m_images.Add(m_barTip2);

            m_barMiddle = new ImageAndRect(Singletons.Instance.Game.Content.Load<Texture2D>("gui\\progressbar\\inner_middle"), alpha);
            m_images.Add(m_barMiddle);
            m_alpha = alpha;
            // Initialize must run after every image is added and m_alpha is set, because it reads
            // all six rectangles and gives the inner bar that alpha.
            Initialize();
            timer = 1;
        }

        /// <summary>
        /// Change each of our recangles to be in terms of the window space instead of relative to ourselves
        /// </summary>
        protected void Translate()
        {
            // Translate only adds, so every rectangle coordinate must be reset to relative values
            // before each call, or the bar drifts.
            foreach (ImageAndRect iar in m_images)
            {
                iar.rect.X += (int)m_startPos.X;
                iar.rect.Y += (int)m_startPos.Y;
            }
        }


        /// <summary>
        /// Initializes each of our relative renctangles for us to use to draw our bar.
        /// </summary>
        protected void Initialize()
        {
            // Make the base at relative 0,0
            m_baseTip.rect.X = 0;
            m_baseTip.rect.Y = 0;

            m_barTip2.rect.X = 0;
            m_barTip2.rect.Y = 0;
            
            // Place the middle base directly below the tips and make the rectangles length this long.
            m_baseMiddle.rect.Height = m_length;
            m_baseMiddle.rect.X = m_baseTip.rect.X;
            m_baseMiddle.rect.Y = m_baseTip.rect.Height + m_baseTip.rect.Y;

            // Place the last base tip directly below the middle
            m_baseTip2.rect.X = m_baseMiddle.rect.X;
            m_baseTip2.rect.Y = m_baseMiddle.rect.Height + m_baseMiddle.rect.Y;

            // The bar tips have differing heights, so we need to know this and calculate it before we can proceed.
            Color col = new Color(1 - m_percentage, 0, 0 + m_percentage);
            m_barMiddle.col = col;
            m_barMiddle.SetAlpha(m_alpha);
            m_barTip.col = col;
            m_barTip.SetAlpha(m_alpha);
            m_barTip2.col = col;
            m_barTip2.SetAlpha(m_alpha);

            m_barTip2.rect.X = m_baseTip2.rect.X;
            m_barTip2.rect.Y = m_baseTip2.rect.Y;
            // The fill height is truncated. For example, length 100 at 0.25 gives a 25-pixel
            // middle ending at the bottom tip's top.
            m_barMiddle.rect.Height = (int)(m_length * m_percentage);
            m_barMiddle.rect.X = m_barTip2.rect.X;
            m_barMiddle.rect.Y = m_barTip2.rect.Y - m_barMiddle.rect.Height;
            m_barTip.rect.X = m_baseTip.rect.X;
            m_barTip.rect.Y = m_barMiddle.rect.Y - m_barTip.rect.Height;
            Translate();

        }

        public void SetPercentage(float number)
        {
            m_percentage = number;
            Initialize();
        }

        public void update(GameTime time)
        {
            // Milliseconds / 100 drains the 1.0 timer in about 100 ms. Each step adds 0.1, and the
            // value wraps to 0 once it passes 1.
            timer -= time.ElapsedGameTime.TotalMilliseconds / 100.0;
            if (timer <= 0.0)
            {
                timer++;
                float number = m_percentage + 0.1f;
                if (number > 1.0f)
                {
                    number = 0.0f;
                }
                SetPercentage(number);
            }
        }

        public void Render(SpriteBatch drawSurface)
        {
            // Figure out rendering irrelevant to the top left of the images we draw
            Vector2 zeroVec = new Vector2(0, 0);

            drawSurface.Draw(m_baseTip.tex, m_baseTip.rect, null, m_baseTip.col, 0.0f, zeroVec, SpriteEffects.None, 0);
            drawSurface.Draw(m_baseMiddle.tex, m_baseMiddle.rect, null, m_baseMiddle.col, 0.0f, zeroVec, SpriteEffects.None, 0);
            drawSurface.Draw(m_baseTip2.tex, m_baseTip2.rect, null, m_baseTip2.col, 0.0f, zeroVec, SpriteEffects.FlipVertically, 0);

            drawSurface.Draw(m_barTip.tex, m_barTip.rect, null, m_barTip.col, 0.0f, zeroVec, SpriteEffects.None, 0);
            drawSurface.Draw(m_barMiddle.tex, m_barMiddle.rect, null, m_barMiddle.col, 0.0f, zeroVec, SpriteEffects.None, 0);
            drawSurface.Draw(m_barTip2.tex, m_barTip2.rect, null, m_barTip2.col, 0.0f, zeroVec, SpriteEffects.FlipVertically, 0);
        }
    }
}
