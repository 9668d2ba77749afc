/*
 * Holds the text a GUI label shows, plus a flag, false until set, recording whether the parent's
 * border affects it.
 */
using Microsoft.Xna.Framework;

namespace ProjAlpha
{
    public class GuiText : GuiBase
    {
        string m_string;
        bool m_isAffected;

        public GuiText(string str)
        {
            m_string = str;
            m_isAffected = false;
        }

        public bool GetIsAffectedByParentBorder()
        {
            return m_isAffected;
        }

        public void SetIsAffectedByParentBorder(bool affected)
        {
            m_isAffected = affected;
        }

        public void SetString(string str)
        {
            m_string = str;
        }

        public string GetString()
        {
            return m_string;
        }
    }
}
