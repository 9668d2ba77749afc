using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/*
 * A type of entity representation that meant to be purely visual and temporary.  Used for rendering a sprite sheet with
 * multiple frames.  Whether or not it loops can be set.  Once it reaches its final frame once, the entity representation
 * can be asked if it is done rendering.  Can remove itself from its representation manager.  Cannot be interacted with.
 */
namespace ProjAlpha
{
    public class EffectEntityRepresentation : EntityRepresentation
    {
        private bool m_looping, m_done;
        private bool m_toRender;

        public EffectEntityRepresentation(EntityRepresentation r)
            : base(r)
        {
            m_looping = false;
            m_done = false;
			// High depth, so effects sort after most representations and are drawn over them.
			m_zDepth = 8000;
            m_toRender = true;
        }

        public void destroy()
        {
            m_representationManager.removeRepresentation(this);
        }

        public void setLooping(bool islooping)
        {
            m_looping = islooping;
        }

        //overriding in order to allow for textures organized into spritesheets, changes the rectangle to show the next sprite.
        //  Rectangle sections are meant to be of equal size.
        public override void updateFrame()
        {
            //return if already finished rendering non-looping effect.
            if (m_done)
                return;
            // Frames in one sheet are neighbouring entries with the same label; a change of label
            // marks the end of that sheet.
            int nextIndex = m_currentTextureIndex + 1;

            //decide end of display, or beenning of display for looping
            if (nextIndex >= m_textureLabels.Count || !m_textureLabels[nextIndex].Equals(m_textureLabels[m_currentTextureIndex]))
            {
                // Looping goes back to index 0, so the loop is only right when the effect's sheet
                // starts at the first entry.
                if (m_looping)
                    nextIndex = 0;
                else
                {
                    m_done = true;
                    return;
                }
            }
                
            //only change frame if next texture still of the same "spritesheet" and not already there.
            if (nextIndex < m_textures.Count && m_textureLabels[nextIndex].Equals(m_textureLabels[m_currentTextureIndex])
                && nextIndex != m_currentTextureIndex)
            {
                changeTexture(nextIndex);
            }

        }

        public override void render(SpriteBatch drawSurface)
        {
            if (!m_toRender)
                return;

            //draw with rectangle chosen from sprite holder's selected rectangle
            if (m_textures[m_currentTextureIndex] != null)
            {
                drawSurface.Draw(m_textures[m_currentTextureIndex], m_drawRect, Color.White);
            }

        }

        /// <summary>
        /// Always false while looping.
        /// </summary>
        public bool isDone()
        {
            return m_done;
        }
        public void setRender(bool shouldRender)
        {
            m_toRender = shouldRender;
        }

    }
}
