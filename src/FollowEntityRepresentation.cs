/*
 * Draws a robot and, while the confused flag is set, overlays a looping animation centred on it.
 * findConfusedTexture must run after the labels and textures are loaded; until then the frame list
 * is empty and no overlay is drawn. updateFrame advances and places the overlay, and render draws
 * it over the base drawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha
{
    /// <summary>
    /// Draws a robot and, while it is confused, loops the frames labelled "confused" over its
    /// centre.
    /// </summary>
    public class FollowEntityRepresentation : EntityRepresentation
    {
        protected List<Texture2D> m_confusedTextures;
        protected bool m_isConfused;
        protected int m_currentFrame;
        protected Rectangle m_renderRectangle;

        public FollowEntityRepresentation(EntityRepresentation r) :
            base(r)
        {
            m_confusedTextures = new List<Texture2D>();
            m_isConfused = false;
            m_currentFrame = 0;
            m_renderRectangle = new Rectangle();
        }

        public void findConfusedTexture()
        {
            // Each search starts just past the last match, so every "confused" label is collected
            // in order. For example, labels idle, confused, confused give indices 1 and 2. Calling
            // this twice adds duplicates.
            for (int i = 0, index = 0; (index = m_textureLabels.IndexOf("confused", i)) != -1; i = index + 1)
            {
                m_confusedTextures.Add(m_textures[index]);
            }
        }

        public void setConfused(bool confused)
        {
            m_isConfused = confused;
        }

        public bool isConfused()
        {
            return m_isConfused;
        }

        public override void updateFrame()
        {
            base.updateFrame();

            if (!m_isConfused || m_confusedTextures.Count == 0)
                return;

            // With three frames the index cycles 1, 2, 0, and so on.
            m_currentFrame = (m_currentFrame + 1) % m_confusedTextures.Count;
            m_renderRectangle.Width = m_confusedTextures[m_currentFrame].Width;
            m_renderRectangle.Height = m_confusedTextures[m_currentFrame].Height;
            m_renderRectangle.Location = getCenterPoint();
            // This centres the frame on the centre point: a frame 32 wide moves 16 left.
            m_renderRectangle.Offset(m_renderRectangle.Width / -2, m_renderRectangle.Height / -2);
            m_renderRectangle.Offset(getCenterOffset());
        }

        public override void render(SpriteBatch drawSurface)
        {
            base.render(drawSurface);

            if (m_isConfused && m_confusedTextures.Count > 0)
            {
                drawSurface.Draw(m_confusedTextures[m_currentFrame], m_renderRectangle, Color.White);
            }
        }
    }
}
