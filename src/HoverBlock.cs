/*
 * Bobs an entity up and down around the point it occupied on its first unpaused update. That point
 * is latched once. Each update then adds scaled elapsed seconds to a phase and sets Y to the
 * origin plus sin(phase) times the global amplitude, leaving X fixed.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using ProjAlpha;

namespace ProjAlpha
{
    public class HoverBlock : Entity
    {
        private bool m_isHovering;
        private float m_time;

        private bool m_hasStarted;
        private Vector2 m_originalPos;

        public HoverBlock(string name)
            : base(name)
        {
            m_isHovering = true;
            m_hasStarted = false;
        }

        public override void update(GameTime time, List<string> eventsList)
        {
            // Returning before base.update means the base entity update is also skipped while
            // paused.
            if (paused)
                return;

            base.update(time, eventsList);

            if (!m_isHovering)
                return;

            if (!m_hasStarted)
            {
                m_originalPos = representation.getPoint();
                m_hasStarted = true;
            }

            // The whole elapsed time counts. Example: at 60 fps, 16.7 ms and speed 2 add 0.033 to
            // the phase.
            m_time += (float)(time.ElapsedGameTime.TotalMilliseconds / 1000.0f) * Singletons.Instance.Globals.HoverSpeed;

            Vector2 pos = m_originalPos;
            // Example: an amplitude of 8 with a phase of pi/2 puts the block 8 pixels from its
            // origin; at phase pi it is back on the origin.
            pos.Y += (float)Math.Sin(m_time) * Singletons.Instance.Globals.HoverAmplitude;
            representation.setPoint(pos);
        }

        public override Entity MakeCopy()
        {
            HoverBlock ret = new HoverBlock(this.name);
            CopyAttributesFromAtoB(this, ret);

            // The copy takes over the phase and the latched origin, so a copy of a started block
            // hovers around the source's point rather than its own.
            ret.m_isHovering = m_isHovering;
            ret.m_time = m_time;
            ret.m_hasStarted = m_hasStarted;
            ret.m_originalPos = m_originalPos;

            return ret;
        }
    }
}
