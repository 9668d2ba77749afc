/*
 * Holds two player scores that start at zero, as plain read-write properties with no bounds or
 * checks.
 */
namespace ProjAlpha
{
    public class MultiplayerTracker
    {
        private int m_p1Score;
        private int m_p2Score;

        public MultiplayerTracker()
        {
            m_p1Score = 0;
            m_p2Score = 0;
        }
        public int P1Score
        {
            get { return m_p1Score; }
            set { m_p1Score = value; }
        }
        public int P2Score
        {
            get { return m_p2Score; }
            set { m_p2Score = value; }
        }
    }
}
