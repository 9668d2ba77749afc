/*
 * Counts unpaused play time in milliseconds and shows it as text on every update. Time builds up
 * only while not paused, but the label is rewritten every time. The representation must therefore
 * be a TextEntityRepresentation, or the cast throws.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace ProjAlpha
{
    public class LevelTimerEntity : Entity
    {
        private double m_elapsedTime;
        private double m_lastTime;

        public LevelTimerEntity(String name, GameTime time) : base(name)
        {
            m_elapsedTime = 0;
            // m_lastTime is stored but never read.
            m_lastTime = time.TotalGameTime.TotalMilliseconds;
        }

        public override void update(GameTime time, List<string> eventsList)
        {
            if(!paused)
                m_elapsedTime += time.ElapsedGameTime.TotalMilliseconds;

            ((TextEntityRepresentation)this.representation).setMessage("Elapsed Time: " + Decimal.Round(((decimal)m_elapsedTime) / 1000, 2) + " s");
        }

        public double levelTime()
        {
            return m_elapsedTime;
        }
    }
}
