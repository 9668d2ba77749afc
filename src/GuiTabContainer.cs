/*
 * Keeps one GUI window per tab name and exposes the selected one. AddGuiElement wraps each element
 * in a new 400 by 600 window placed at (0, 30) and parented to the container. GetActiveTabGuiBase
 * returns the selected tab's window, picking the first enumerated tab when none is selected.
 * SetGuiManager passes the manager down to every tab window.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;

namespace ProjAlpha
{
    public class GuiTabContainer : GuiBase
    {
        protected Dictionary<String, GuiBase> m_children;
        protected String m_activeTabName;

        public GuiTabContainer( List<String> tabs ) : 
            base()
        {
            m_children = new Dictionary<string, GuiBase>();
        }

        public List<String> GetTabs()
        {
            List<String> tabs = new List<String>();
            foreach (String tab in m_children.Keys)
            {
                tabs.Add(tab);
            }

            return tabs;
        }

        public void AddGuiElement( String tab, GuiBase guiWindow )
        {
            m_dimensions = new Vector2(400, 600);
            GuiWindow win = new GuiWindow(new Vector2(0, 30), new Vector2(400, 600), Color.White, null);
            win.AddChild(guiWindow);
            win.SetParent(this);

            // An existing tab with the same name is replaced, not merged.
            m_children[tab] = win;
        }

        public void SelectTab( String tabName )
        {
            m_activeTabName = tabName;
        }

        public GuiBase GetActiveTabGuiBase()
        {
            // With no tabs the name stays null and the lookup below throws. A name set through
            // SelectTab that was never added throws KeyNotFoundException.
            if ( m_activeTabName == null )
            {
                foreach (String key in m_children.Keys)
                {
                    m_activeTabName = key;
                    break;
                }
            }

            return m_children[m_activeTabName];
        }

        public override void SetGuiManager(GuiManager manager)
        {
            m_guiManager = manager;
            foreach (String key in m_children.Keys)
            {
                m_children[key].SetGuiManager(manager);
            }
        }
    }
}
