/*
 * Holds three progress flags, all false on construction, each read and written through a matching
 * property. The class keeps no other state and does no saving or loading itself.
 */
using System.Xml.XPath;

namespace ProjAlpha
{
    public class ProgressData
    {
        bool m_controllerUnlocked;
        bool m_macrowaverUnlocked;
        bool m_hasRoboBuddy;

        public ProgressData()
        {
            m_controllerUnlocked = false;
            m_macrowaverUnlocked = false;
            m_hasRoboBuddy = false;
        }

        public bool MacrowaverUnlocked
        {
            get { return m_macrowaverUnlocked; }
            set { m_macrowaverUnlocked = value; }
        }

        public bool ControllerUnlocked
        {
            get { return m_controllerUnlocked; }
            set { m_controllerUnlocked = value; }
        }

        public bool HasRoboBuddy
        {
            get { return m_hasRoboBuddy; }
            set { m_hasRoboBuddy = value; }
        }
    } 
}
