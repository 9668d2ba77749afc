/*
 * Counts seconds of elapsed game time while active and reports progress against a fixed length.
 * Start zeroes and activates the timer, Update adds each frame's elapsed seconds, and Stop freezes
 * the count. Reset zeroes the time without changing whether it runs. Until Start is called Update
 * adds nothing, because m_active defaults to false.
 */
using Microsoft.Xna.Framework;

namespace ProjAlpha
{
    public class Timer
    {
        private float m_time;
        private float m_length;
        private bool m_active;
        public Timer(float length)
        {
            m_length = length;
        }

        public void SetTime(float time)
        {
            m_time = time;
        }

        public void Start()
        {
            m_time = 0;
            m_active = true;
        }

        public void Reset()
        {
            m_time = 0;
        }

        public float GetTime()
        {
            return m_time;
        }

        public float GetRatio()
        {
            // A zero length reports a ratio of 1, so such a timer looks complete at once instead
            // of dividing by zero.
            if (m_length == 0)
                return 1;

            return m_time / m_length;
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
            // Adds the whole elapsed time, fractions of a millisecond included.
            if(m_active)
            m_time += (float)dt.ElapsedGameTime.TotalSeconds;
        }

        public bool HasExpired()
        {
            // Strictly greater. Example: with length 2 and time exactly 2, the ratio is 1 but this
            // is still false.
            return m_time > m_length;
        }

        public void Stop()
        {
            m_active = false;
        }
    }
}
