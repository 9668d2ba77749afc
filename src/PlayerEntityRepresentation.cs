/*
 * The same one-shot overlay as the trigger effect, but drawn from textures labelled "signal".
 * findSignalTexture collects them and triggerSignal queues a play. render starts and draws the
 * animation, and updateFrame steps the frames and recenters them on getCenterPoint without any
 * center offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha
{
    public class PlayerEntityRepresentation : EntityRepresentation
    {
        protected List<Texture2D> m_signalEffectTextures;
        protected bool m_triggerSignal;
        protected int m_currentFrame;
        protected Rectangle m_renderRectangle;

        public PlayerEntityRepresentation(EntityRepresentation r) :
            base(r)
        {
            m_signalEffectTextures = new List<Texture2D>();
            m_triggerSignal = false;
            m_currentFrame = -1;
            m_renderRectangle = new Rectangle();
        }

        public void findSignalTexture()
        {
            // Collects every "signal" index by searching from just past each match. The texture
            // and label lists must line up by index.
            for( int i = 0, index = 0; (index = m_textureLabels.IndexOf("signal", i)) != -1; i = index + 1 )
            {
                m_signalEffectTextures.Add(m_textures[index]);
            }
        }

        public void triggerSignal()
        {
            m_triggerSignal = true;
        }

        public override void updateFrame()
        {
            base.updateFrame();

            // Each frame from 0 to Count - 1 is drawn once. With 2 frames, render shows 0, the
            // next update shows 1, and the update after that resets to idle.
            if (m_currentFrame + 1 >= m_signalEffectTextures.Count)
                m_currentFrame = -1;

            if (m_currentFrame == -1)
                return;

            m_currentFrame++;

            m_renderRectangle.Width = m_signalEffectTextures[m_currentFrame].Width;
            m_renderRectangle.Height = m_signalEffectTextures[m_currentFrame].Height;
            m_renderRectangle.Location = getCenterPoint();
            // Integer halving: a 33-pixel-wide frame shifts left by 16, which centers the frame on
            // the point.
            m_renderRectangle.Offset(m_renderRectangle.Width / -2, m_renderRectangle.Height / -2);
        }

        public override void render(SpriteBatch drawSurface)
        {
            base.render(drawSurface);

            // Frame 0 is drawn on the first render after the request. A repeat request made while
            // playing waits until the current run ends.
            if (m_triggerSignal && m_currentFrame == -1)
            {
                m_currentFrame = 0;
                m_triggerSignal = false;
                if (m_signalEffectTextures.Count > 0)
                {
                    // The first frame is placed here, as updateFrame places the later ones.
                    m_renderRectangle = new Rectangle(getCenterPoint().X - m_signalEffectTextures[0].Width / 2, getCenterPoint().Y - m_signalEffectTextures[0].Height / 2,
                                                      m_signalEffectTextures[0].Width, m_signalEffectTextures[0].Height);
                }
            }
            if (m_currentFrame != -1 && m_currentFrame < m_signalEffectTextures.Count)
            {
                drawSurface.Draw(m_signalEffectTextures[m_currentFrame], m_renderRectangle, Color.White);
            }
        }
    }
}
