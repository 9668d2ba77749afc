/*
 * Steps through a dialog's pages with the Interact button and then hands control to an optional
 * finish listener. It registers itself with the game as a button listener on construction, and
 * only OnDestroy removes it. Interact on any page but the last advances and marks the GUI dirty.
 * On the last page it calls the listener and asks the game to clear dialog text matching m_string.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace ProjAlpha
{
    public class Paginator : GuiBase, ButtonListener
    {
        protected List<string> m_pages;
        protected int m_page;
        protected int m_count;
        protected string m_string;
        protected Game1 m_game;

        protected ButtonListener m_onFinish;

        public Paginator(Game1 game, string str, List<string> pages, ButtonListener onFinish)
        {
            m_game = game;
            m_string = str;
            m_pages = pages;

            int count = 0;
            foreach (string pageString in pages)
                count++;

            // An empty page list gives a count of 0. The first Interact then goes straight to the
            // finish path, and GetCurrentPageText returns an empty string.
            m_count = count;
            m_page = 0;
            m_onFinish = onFinish;

            m_game.RegisterButtonListener(this);
        }

        public bool DoesPaginatorHasEventOrAnotherPage()
        {
            // Example: with 3 pages this is true on pages 0 and 1. On page 2 it is true only if a
            // finish listener was given.
            return (m_onFinish != null || m_page < m_count - 1);
        }

        public void OnDestroy()
        {
            m_game.DeregisterButtonListener(this);
        }

        public void OnPressed(ButtonListenerTypes type)
        {
            switch (type)
            {
                case ButtonListenerTypes.Interact:
                    if (m_page < m_count - 1)
                    {
                        m_page++;
                        m_guiManager.SetIsDirty();
                    }
                    else
                    {
                        // The listener receives the same Interact type that reached the paginator.
                        // Every further Interact on the last page calls it again.
                        if (m_onFinish != null)
                            m_onFinish.OnPressed(type);

                        m_game.ClearDialogTextIfMatches(m_string);
                    }
                    break;
                case ButtonListenerTypes.Cancel:
                    break;
            }
        }

        public string GetText()
        {
            return m_string;
        }

        /// <summary>
        /// Walks the list to the current index. An index past the end yields an empty string.
        /// </summary>
        public string GetCurrentPageText()
        {
            int index = 0;
            foreach (string pageString in m_pages)
            {
                if (index == m_page)
                    return pageString;

                index++;
            }

            return "";
        }
    }
}
