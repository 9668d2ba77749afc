using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ProjAlpha
{
    /// <summary>
    /// Holds the GUI elements and draws them through GuiCache* elements, which are rebuilt only
    /// when something marks the manager dirty. Shows dialog text page by page in the dialog
    /// window, and keeps the level-editor panels by slot.
    /// </summary>
    public class GuiManager
    {
        protected Game1 m_game;
        protected ContentManager m_contentManager;
        protected Vector2 m_screenDim;

        protected List<GuiBase> m_elements;
        protected List<GuiCacheElement> m_cache;
        protected bool m_isDirty;

        protected GuiWindow m_dialogWindow;
        protected GuiWindow m_propertyWindow;
        protected GuiWindow m_representationWindow;
        protected GuiBase[] m_levelEditorWindows;

        protected Paginator m_paginator;
        protected string m_dialogText;
        protected Texture2D m_dialogImage;
        protected double m_dialogTimeLeft;

        /// <summary>
        /// Border of the dialog box, in pixels; text and images sit inside it.
        /// </summary>
        protected int m_dialogPadding = 16;

        public GuiManager(Game1 game, ContentManager cm, Vector2 screenDim)
        {
            m_game = game;
            m_contentManager = cm;
            m_screenDim = screenDim;
            m_elements = new List<GuiBase>();
            m_cache = new List<GuiCacheElement>();
            m_levelEditorWindows = new GuiBase[4];
            m_isDirty = true;
        }

        public void SetIsDirty()
        {
            m_isDirty = true;
        }

        public void AddGuiElement(GuiBase el)
        {
            el.SetGuiManager(this);
            m_elements.Add(el);
            SetIsDirty();
        }

        public void RemoveGuiElementIfExists(GuiBase el)
        {
            if (m_elements.Remove(el))
            {
                SetIsDirty();
            }
        }

        public void SetDialogWindow(GuiWindow window)
        {
            m_dialogWindow = window;
        }

        public void SetPropertyWindow(GuiWindow window)
        {
            m_propertyWindow = window;
        }

        public void SetRepresentationWindow(GuiWindow window)
        {
            m_representationWindow = window;
        }

        /// <summary>
        /// The panels share one place on screen, so only the tools panel (slot 1) starts visible.
        /// </summary>
        public void AddLevelEditorWindow(int slot, GuiBase window)
        {
            m_levelEditorWindows[slot] = window;
            window.SetIsVisible(slot == 1);
            SetIsDirty();
        }

        /// <summary>
        /// Game1 sends the keys every frame while they are held, so nothing changes after the
        /// first frame. D1-D4 show panel slots 0-3, D0 hides them all.
        /// </summary>
        public void OnSpecialKeyDown(Keys key)
        {
            if (key >= Keys.D1 && key <= Keys.D4)
            {
                ShowLevelEditorWindow(key - Keys.D1);
            }
            else if (key == Keys.D0)
            {
                ShowLevelEditorWindow(-1);
            }
        }

        protected void ShowLevelEditorWindow(int slot)
        {
            for (int i = 0; i < m_levelEditorWindows.Length; i++)
            {
                if (m_levelEditorWindows[i] != null && m_levelEditorWindows[i].IsVisible() != (i == slot))
                {
                    m_levelEditorWindows[i].SetIsVisible(i == slot);
                    SetIsDirty();
                }
            }
        }

        /// <summary>
        /// Text already showing is left alone, because some callers set it every frame.
        /// </summary>
        public void SetDialogText(string text, ButtonListener listener)
        {
            if (text == m_dialogText && m_paginator != null)
            {
                return;
            }
            ClearDialogText();
            m_dialogText = text;
            m_paginator = new Paginator(m_game, text, SplitIntoPages(text), listener);
            m_paginator.SetGuiManager(this);
            ShowDialogWindow();
        }

        /// <summary>
        /// Shows the text and clears it after timeout milliseconds.
        /// </summary>
        public void SetDialogText(string text, int timeout)
        {
            SetDialogText(text, null);
            m_dialogTimeLeft = timeout;
        }

        /// <summary>
        /// An image dialog has the empty string as its text, which is what its entity clears.
        /// </summary>
        public void SetDialogImage(Texture2D image)
        {
            ClearDialogText();
            m_dialogText = "";
            m_dialogImage = image;
            ShowDialogWindow();
        }

        public void ClearDialogTextIfMatches(string text)
        {
            if (m_dialogText != null && m_dialogText.Equals(text))
            {
                ClearDialogText();
            }
        }

        public void ClearDialogText()
        {
            if (m_paginator != null)
            {
                m_paginator.OnDestroy();
                m_paginator = null;
            }
            m_dialogText = null;
            m_dialogImage = null;
            m_dialogTimeLeft = 0;
            if (m_dialogWindow != null)
            {
                m_dialogWindow.SetIsVisible(false);
            }
            SetIsDirty();
        }

        /// <summary>
        /// The box goes to the half of the screen the player is not in.
        /// </summary>
        protected void ShowDialogWindow()
        {
            Vector2 pos = m_dialogWindow.GetPosition();
            pos.Y = m_game.IsPlayerInTopHalfOfScreen() ? m_screenDim.Y - m_dialogWindow.GetDimensions().Y : pos.X;
            m_dialogWindow.SetPosition(pos);
            m_dialogWindow.SetIsVisible(true);
            SetIsDirty();
        }

        protected Rectangle GetDialogInnerRect()
        {
            Vector2 pos = m_dialogWindow.GetAbsolutePosition(Vector2.Zero);
            Vector2 dim = m_dialogWindow.GetDimensions();
            return new Rectangle((int)pos.X + m_dialogPadding, (int)pos.Y + m_dialogPadding,
                (int)dim.X - m_dialogPadding * 2, (int)dim.Y - m_dialogPadding * 2);
        }

        /// <summary>
        /// Wraps the words to the dialog's width and cuts the lines into pages of what fits in its
        /// height. "*L*" breaks a line. Each page holds its lines joined by '\n'.
        /// </summary>
        protected List<string> SplitIntoPages(string text)
        {
            Rectangle inner = GetDialogInnerRect();
            SpriteFont font = m_game.GetGuiFont();
            List<string> lines = new List<string>();
            string line = "";
            float width = 0;
            foreach (string word in text.Split(' '))
            {
                if (word.Equals("*L*"))
                {
                    lines.Add(line);
                    line = "";
                    width = 0;
                    continue;
                }
                float wordWidth = LayoutWord(word, Vector2.Zero, null) + font.MeasureString(" ").X;
                if (width + wordWidth > inner.Width && line.Length > 0)
                {
                    lines.Add(line);
                    line = "";
                    width = 0;
                }
                line = line.Length > 0 ? line + " " + word : word;
                width += wordWidth;
            }
            lines.Add(line);

            int linesPerPage = Math.Max(1, inner.Height / font.LineSpacing);
            List<string> pages = new List<string>();
            for (int i = 0; i < lines.Count; i += linesPerPage)
            {
                pages.Add(string.Join("\n", lines.GetRange(i, Math.Min(linesPerPage, lines.Count - i))));
            }
            return pages;
        }

        /// <summary>
        /// Lays out one word at pos and returns its width. "&amp;name&amp;" draws the icon
        /// gui\gui\name and "_X_" the button icon gui\xboxControllerButtonX, each one line high,
        /// followed by any text after it. With a null list it only measures.
        /// </summary>
        protected float LayoutWord(string word, Vector2 pos, List<GuiCacheElement> cache)
        {
            SpriteFont font = m_game.GetGuiFont();
            int size = font.LineSpacing;
            string icon = null;
            if (word.StartsWith("&") && word.IndexOf('&', 1) > 0)
            {
                icon = "gui\\gui\\" + word.Substring(1, word.IndexOf('&', 1) - 1);
                word = word.Substring(word.IndexOf('&', 1) + 1);
            }
            else if (word.Length >= 3 && word[0] == '_' && word[2] == '_')
            {
                icon = "gui\\xboxControllerButton" + word[1];
                word = word.Substring(3);
            }
            float width = font.MeasureString(word).X;
            if (icon != null)
            {
                if (cache != null)
                {
                    cache.Add(new GuiCacheTexture(new Rectangle((int)pos.X, (int)pos.Y, size, size), m_contentManager.Load<Texture2D>(icon)));
                }
                pos.X += size;
                width += size;
            }
            if (cache != null && word.Length > 0)
            {
                cache.Add(new GuiCacheTextElement(null, pos, word, font, Color.Black));
            }
            return width;
        }

        protected void AddDialogToCache(Rectangle rect)
        {
            m_cache.Add(new GuiCacheDialogWindowElement(m_dialogWindow, m_contentManager, rect, false));
            Rectangle inner = GetDialogInnerRect();
            if (m_dialogImage != null)
            {
                m_cache.Add(new GuiCacheTexture(inner, m_dialogImage));
            }
            else if (m_paginator != null)
            {
                SpriteFont font = m_game.GetGuiFont();
                Vector2 pos = new Vector2(inner.X, inner.Y);
                foreach (string line in m_paginator.GetCurrentPageText().Split('\n'))
                {
                    pos.X = inner.X;
                    foreach (string word in line.Split(' '))
                    {
                        pos.X += LayoutWord(word, pos, m_cache) + font.MeasureString(" ").X;
                    }
                    pos.Y += font.LineSpacing;
                }
                if (m_paginator.DoesPaginatorHasEventOrAnotherPage())
                {
                    int size = font.LineSpacing;
                    GuiCacheTexture next = new GuiCacheTexture(new Rectangle(inner.Right - size, inner.Bottom - size, size, size),
                        m_contentManager.Load<Texture2D>(Singletons.Instance.Globals.DialogAvailableIcon));
                    next.SetIsBottomRightIcon();
                    m_cache.Add(next);
                }
            }
        }

        /// <summary>
        /// Walks the visible tree, parents before children, so children draw on top.
        /// </summary>
        protected void AddToCache(GuiBase el)
        {
            if (el == null || !el.IsVisible())
            {
                return;
            }
            Vector2 pos = el.GetAbsolutePosition(Vector2.Zero);
            Vector2 dim = el.GetDimensions();
            Rectangle rect = new Rectangle((int)pos.X, (int)pos.Y, (int)dim.X, (int)dim.Y);
            if (el == m_dialogWindow)
            {
                AddDialogToCache(rect);
            }
            else if (el is GuiWindow)
            {
                m_cache.Add(new GuiCacheWindowElement(el, rect));
                foreach (GuiBase child in (el as GuiWindow).GetChildren())
                {
                    AddToCache(child);
                }
            }
            else if (el is GuiPaginator)
            {
                AddToCache((el as GuiPaginator).GetCurrentPage());
            }
            else if (el is GuiButton)
            {
                m_cache.Add(new GuiCacheButtonElement(m_contentManager, el, rect));
            }
            else if (el is GuiCheckBox)
            {
                m_cache.Add(new GuiCacheCheckBox(m_contentManager, el, rect));
            }
            else if (el is GuiTextInput)
            {
                m_cache.Add(new GuiCacheTextInput(m_contentManager, el, pos, dim, m_game.GetGuiFont()));
            }
            else if (el is GuiTexture)
            {
                if ((el as GuiTexture).GetTexture() != null)
                {
                    m_cache.Add(new GuiCacheTexture(el, rect, (el as GuiTexture).GetTexture()));
                }
            }
            else if (el is GuiText)
            {
                m_cache.Add(new GuiCacheTextElement(el, pos, (el as GuiText).GetString(), m_game.GetGuiFont(), Color.White));
            }
        }

        protected virtual void RebuildCache()
        {
            m_cache = new List<GuiCacheElement>();
            foreach (GuiBase el in m_elements)
            {
                AddToCache(el);
            }
            m_isDirty = false;
        }

        public void Render(SpriteBatch batch, GameTime gameTime)
        {
            if (m_dialogTimeLeft > 0)
            {
                m_dialogTimeLeft -= gameTime.ElapsedGameTime.TotalMilliseconds;
                if (m_dialogTimeLeft <= 0)
                {
                    ClearDialogText();
                }
            }
            if (m_isDirty)
            {
                RebuildCache();
            }
            foreach (GuiCacheElement el in m_cache)
            {
                el.Draw(batch);
            }
        }
    }
}
