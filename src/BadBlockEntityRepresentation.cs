/*
 * Draws a one-shot overlay animation over an entity's normal sprite, using every texture whose
 * label is "trigger". findSignalTexture gathers the frames and triggerSignal queues a play. render
 * starts the animation and draws the current frame. updateFrame advances the frame and recenters
 * it on the center point plus the center offset, going back to idle (-1) after the last frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha
{
    public class BadBlockEntityRepresentation : EntityRepresentation
    {
        /// <summary>
        /// Overlay frames in label order. m_currentFrame indexes this list, and -1 means nothing is
        /// playing.
        /// </summary>
        protected List<Texture2D> m_triggerEffectTextures;
        protected bool m_triggerSignal;
        protected int m_currentFrame;
        protected Rectangle m_renderRectangle;

        public BadBlockEntityRepresentation(EntityRepresentation r) :
            base(r)
        {
            m_triggerEffectTextures = new List<Texture2D>();
            m_triggerSignal = false;
            m_currentFrame = -1;
            m_renderRectangle = new Rectangle();
        }

        public void findSignalTexture()
        {
            // m_textureLabels and m_textures must line up by index. Each pass searches from just
            // past the previous match, so every "trigger" index is found once. Each call appends
            // to the existing list.
            for (int i = 0, index = 0; (index = m_textureLabels.IndexOf("trigger", i)) != -1; i = index + 1)
            {
                m_triggerEffectTextures.Add(m_textures[index]);
            }
        }

        public void triggerSignal()
        {
            m_triggerSignal = true;
        }

        public override void updateFrame()
        {
            base.updateFrame();

            // With 3 frames the sequence is 0 (set by render), then 1, then 2. On the update after
            // frame 2, 2 + 1 >= 3 resets it to -1. An empty list resets at once.
            if (m_currentFrame + 1 >= m_triggerEffectTextures.Count)
                m_currentFrame = -1;

            if (m_currentFrame == -1)
                return;

            m_currentFrame++;

            m_renderRectangle.Width = m_triggerEffectTextures[m_currentFrame].Width;
            m_renderRectangle.Height = m_triggerEffectTextures[m_currentFrame].Height;
            m_renderRectangle.Location = getCenterPoint();
            // Integer halving: a 65-pixel-wide frame shifts left by 32, which centers the frame on
            // the point before the center offset is added.
            m_renderRectangle.Offset(m_renderRectangle.Width / -2, m_renderRectangle.Height / -2);
            m_renderRectangle.Offset(getCenterOffset());
        }

        public override void render(SpriteBatch drawSurface)
        {
            base.render(drawSurface);

            // A request made while an animation plays stays pending, because the flag is cleared
            // only when a new run starts.
            if (m_triggerSignal && m_currentFrame == -1)
            {
                m_currentFrame = 0;
                m_triggerSignal = false;
                if (m_triggerEffectTextures.Count > 0)
                {
                    // The first frame is placed here, as updateFrame places the later ones.
                    m_renderRectangle = new Rectangle(getCenterPoint().X - m_triggerEffectTextures[0].Width / 2 + getCenterOffset().X,
                                                      getCenterPoint().Y - m_triggerEffectTextures[0].Height / 2 + getCenterOffset().Y,
                                                      m_triggerEffectTextures[0].Width, m_triggerEffectTextures[0].Height);
                }
            }
            if (m_currentFrame != -1 && m_currentFrame < m_triggerEffectTextures.Count)
            {
                drawSurface.Draw(m_triggerEffectTextures[m_currentFrame], m_renderRectangle, Color.White);
            }
        }
    }
}
