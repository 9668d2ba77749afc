/*
 * Measures progress through a span of game time using absolute totals rather than summed deltas.
 * Start turns the stored length into an end time by adding the current total, so it must be called
 * once, before Update and GetRatio. Update only records the latest total. Example: 500 ms started
 * at 2000 ms ends at 2500, and an update at 2250 gives a ratio of 0.5.
 */
using Microsoft.Xna.Framework;

namespace ProjAlpha
{
    public class SmoothTimer
    {
        private float m_time;
        private float m_length;

        double m_start;
        double m_now;
        double m_end;

        public SmoothTimer(long timeInMilliseconds)
        {
            m_end = timeInMilliseconds;
        }

        public void Start(GameTime t)
        {
            m_start = t.TotalGameTime.TotalMilliseconds;
            m_end += m_start;
        }

        public float GetRatio()
        {
            // A zero length divides by zero in float and yields NaN or infinity rather than
            // throwing. The capped version passes NaN through unchanged.
            return (float)(m_now - m_start) / (float)(m_end - m_start);
        }

        public float GetRatioCapped()
        {
            float ratio = GetRatio();
            if (ratio > 1)
                return 1;

            return ratio;
        }

        public void Update(GameTime dt)
        {
            m_now = dt.TotalGameTime.TotalMilliseconds;
        }

        public bool HasExpired()
        {
            // Strictly greater, so a total exactly equal to the end time is not yet expired.
            return m_now > m_end;
        }

        public void Stop()
        {
            
        }
    }
}
