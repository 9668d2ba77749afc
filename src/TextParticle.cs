/*
 * Draws text in white in the game font at a position. MovingTextParticle adds a timer, moves its y
 * linearly from a start value to an end value as the timer runs, and reports done when the timer
 * expires.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha
{
    public class TextParticle
    {
        public Vector2 m_pos;
        public string m_line;

        public TextParticle(string line, Vector2 pos)
        {
            m_line = line;
            m_pos = pos;
        }

        public void Render(SpriteBatch drawSurface)
        {
            drawSurface.DrawString(Singletons.Instance.Game.GetGameFont(), m_line, m_pos, Color.White);
        }
    }

    public class MovingTextParticle : TextParticle
    {
        public int m_startY;
        public int m_endY;
        private Timer m_timer;

        public MovingTextParticle(Timer t, string line, int startY, int endY, Vector2 pos)
            : base(line, pos)
        {
            m_timer = t;
            m_startY = startY;
            m_endY = endY;
        }

        public void MovePos()
        {
            // With startY 770, endY -50 and ratio 0.5, y = -820 * 0.5 + 770 = 360. X is never
            // changed.
            m_pos.Y = (m_endY - m_startY) * m_timer.GetRatioCapped() + m_startY;
        }

        public void Update(GameTime time)
        {
            m_timer.Update(time);

            MovePos();
        }

        public bool IsDone()
        {
            return m_timer.HasExpired();
        }

        /// <summary>
        /// This hides the base Render rather than overriding it, so a call through a TextParticle
        /// reference runs the base version, which draws the same way.
        /// </summary>
        public new void Render(SpriteBatch drawSurface)
        {
            drawSurface.DrawString(Singletons.Instance.Game.GetGameFont(), m_line, m_pos, Color.White);
        }
    }
}
