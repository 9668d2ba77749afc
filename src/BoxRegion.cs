/*
 * Draws a tinted, optionally rotated texture stretched into a screen rectangle, using the asset
 * named white when no texture name is given. Every constructor goes through Init, which loads the
 * texture through the game's content manager. The position setters move the rectangle's top-left
 * corner. Draw hands rectangle, colour, rotation and an optional source region to SpriteBatch.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha
{
    public class BoxRegion
    {

        private Texture2D m_backgroundTexture;
        private Rectangle m_rect;
        private Color m_color;

        private float m_rotation;
       
        /// <summary>
        /// Stays the zero vector, and Draw uses it as the rotation origin, so a rotated box turns
        /// about its top-left corner.
        /// </summary>
        private Vector2 m_center;

        public BoxRegion(Rectangle rect, Color c)
        {
            Init("white", rect, c, false, 0);
        }

        public Vector2 GetPosition()
        {
            return new Vector2(m_rect.X, m_rect.Y);
        }

        public BoxRegion(Rectangle rect, Color c, Boolean isCentered)
        {
            Init("white", rect, c, isCentered, 0);
        }

        public BoxRegion(Rectangle rect, Color c, Boolean isCentered, float rotation)
        {
            Init("white", rect, c, isCentered, rotation);
        }

        public BoxRegion(String textureName, Rectangle rect, Color c)
        {
            Init(textureName, rect, c, false, 0);
        }

        public BoxRegion(String textureName, Rectangle rect, Color c, Boolean isCentered, float rotation)
        {
            Init(textureName, rect, c, isCentered, rotation);
        }

        protected void Init(String textureName, Rectangle rect, Color c, Boolean isCentered, float rotation)
        {
            m_color = c;
            m_rect = rect;

            // Loading happens at construction, so the game's content manager must be ready before
            // any BoxRegion is built.
            m_backgroundTexture = Singletons.Instance.Game.Content.Load<Texture2D>(textureName);
            m_rotation = rotation;
            m_center = new Vector2();
        }

        /// <summary>
        /// Keeps X and Y and copies only the size. A 64x32 texture makes the rectangle 64x32
        /// wherever it sits.
        /// </summary>
        public void MatchRectDimensionsToImage()
        {
            m_rect.Width = m_backgroundTexture.Width;
            m_rect.Height = m_backgroundTexture.Height;        
        }

        /// <summary>
        /// Uses integer halves. Example: a 100x40 box centred on (300, 200) gets its corner at
        /// (250, 180); a width of 101 would still subtract 50.
        /// </summary>
        public void Center(Vector2 pos)
        {
            m_rect.X = (int)pos.X - m_rect.Width / 2;
            m_rect.Y = (int)pos.Y - m_rect.Height / 2;
        }

        /// <summary>
        /// The int casts truncate toward zero, so 10.9 becomes 10 and -1.5 becomes -1.
        /// </summary>
        public void SetTargetPosition(Vector2 target)
        {
            m_rect.X = (int)(target.X);
            m_rect.Y = (int)(target.Y);
        }

        public void SetColor(Color c)
        {
            m_color = c;
        }

        public Color GetColor()
        {
            return m_color;
        }

        public void SetPosition(Point pos)
        {
            m_rect.X = pos.X;
            m_rect.Y = pos.Y;
        }

        protected Rectangle m_textureRegion;
        private bool m_useRegion;
        /// <summary>
        /// m_useRegion is only ever set true here, so after the first call every Draw samples just
        /// this part of the texture.
        /// </summary>
        public void SetTextureRegion(Rectangle rect)
        {
            m_useRegion = true;
            this.m_textureRegion = rect;
        }

        public void Draw(SpriteBatch drawSurface)
        {
            if (m_useRegion)
                drawSurface.Draw(m_backgroundTexture, m_rect, m_textureRegion, m_color, m_rotation, m_center, SpriteEffects.None, 0.0f);
            else
                drawSurface.Draw(m_backgroundTexture, m_rect, null, m_color, m_rotation, m_center, SpriteEffects.None, 0.0f);
        }
    }
}
