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
    /// window, and keeps the level-editor panels by slot. Polls the mouse and keyboard once a
    /// frame: clicks go to the element under the mouse, or to the level-editor grid off the GUI,
    /// and typed keys to the focused text input.
    /// </summary>
    public class GuiManager : MouseListener, KeyboardListener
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

        private LevelEditorGrid m_grid;
        private GuiEvent_OnMouseLeftClickGridAdd m_gridAdd;
        private GuiEvent_OnMouseRightClickGridRemove m_gridRemove;
        private GuiEvent_OnMouseMoveGridHighlight m_gridHighlight;
        protected object m_propertyOwner;

        protected MouseState m_prevMouse;
        protected KeyboardState m_prevKeyboard;
        protected GuiCacheTextInput m_focusedInput;
        protected GuiCacheElement m_hovered;
        protected GuiWindow m_draggedWindow;
        protected Vector2 m_dragFrom;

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
        /// Clicks and moves off the GUI go to this grid.
        /// </summary>
        internal void SetLevelEditorGrid(LevelEditorGrid grid)
        {
            m_grid = grid;
            m_gridAdd = new GuiEvent_OnMouseLeftClickGridAdd(grid);
            m_gridRemove = new GuiEvent_OnMouseRightClickGridRemove(grid);
            m_gridHighlight = new GuiEvent_OnMouseMoveGridHighlight(grid);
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
        /// first frame. D1-D4 show panel slots 0-3, D9 shows the current level's fields in the
        /// property window (slot 0), D0 hides them all. While a text input has focus the digits
        /// are typed into it instead.
        /// </summary>
        public void OnSpecialKeyDown(Keys key)
        {
            if (m_focusedInput != null)
            {
                return;
            }
            if (key >= Keys.D1 && key <= Keys.D4)
            {
                ShowLevelEditorWindow(key - Keys.D1);
            }
            else if (key == Keys.D9 && m_game.GetCurrentLevel() != null)
            {
                if (m_propertyOwner != m_game.GetCurrentLevel())
                {
                    m_propertyOwner = m_game.GetCurrentLevel();
                    FillWindow(m_propertyWindow, GetLevelRows(m_game.GetCurrentLevel()));
                }
                ShowLevelEditorWindow(0);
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
        /// Turns this frame's mouse and keyboard states into the listener calls: a move first, so
        /// a window dragged up to a release lands where the mouse was let go, then button edges,
        /// then newly pressed keys.
        /// </summary>
        public void Update()
        {
            MouseState ms = Mouse.GetState();
            if (ms.X != m_prevMouse.X || ms.Y != m_prevMouse.Y)
            {
                OnMouseMove(ms);
            }
            if (ms.LeftButton != m_prevMouse.LeftButton)
            {
                if (ms.LeftButton == ButtonState.Pressed)
                {
                    OnLeftMouseDown(ms);
                }
                else
                {
                    OnLeftMouseUp(ms);
                }
            }
            if (ms.RightButton != m_prevMouse.RightButton)
            {
                if (ms.RightButton == ButtonState.Pressed)
                {
                    OnRightMouseDown(ms);
                }
                else
                {
                    OnRightMouseUp(ms);
                }
            }
            if (ms.MiddleButton == ButtonState.Pressed && m_prevMouse.MiddleButton == ButtonState.Released)
            {
                OnMiddleMouseDown(ms);
            }
            m_prevMouse = ms;

            KeyboardState ks = Keyboard.GetState();
            foreach (Keys k in ks.GetPressedKeys())
            {
                if (m_prevKeyboard.IsKeyUp(k))
                {
                    OnKeyDown(k, ks);
                }
            }
            m_prevKeyboard = ks;
        }

        /// <summary>
        /// The topmost element under the mouse that takes clicks (windows do), or null when the
        /// mouse is off the GUI.
        /// </summary>
        protected GuiCacheElement GetElementAt(MouseState ms)
        {
            if (m_isDirty)
            {
                RebuildCache();
            }
            for (int i = m_cache.Count - 1; i >= 0; i--)
            {
                if (m_cache[i].IsLeftClickable() && MathUtils.IsMouseInRect(ms, m_cache[i].GetRect()))
                {
                    return m_cache[i];
                }
            }
            return null;
        }

        protected void SetFocus(GuiCacheTextInput input)
        {
            if (m_focusedInput != null)
            {
                m_focusedInput.SetUnactive();
            }
            m_focusedInput = input;
            if (input != null)
            {
                input.SetActive();
            }
        }

        /// <summary>
        /// Clicks a button or check box, focuses a text input, or starts dragging a window. Off
        /// the GUI the click goes to the grid. A click that throws (a save row given bad text, a
        /// block placed with no representation chosen) shows its message instead of ending the
        /// game.
        /// </summary>
        public void OnLeftMouseDown(MouseState ms)
        {
            GuiCacheElement el = GetElementAt(ms);
            SetFocus(el as GuiCacheTextInput);
            try
            {
                if (el == null && m_grid != null)
                {
                    m_gridAdd.SetMouseState(ms);
                    m_gridAdd.Update();
                }
                else if (el is GuiCacheButtonElement)
                {
                    (el.GetGuiElement() as GuiButton).OnClick();
                }
                else if (el is GuiCacheCheckBox)
                {
                    (el as GuiCacheCheckBox).OnClick();
                    (el.GetGuiElement() as GuiCheckBox).OnClick();
                }
                else if (el is GuiCacheWindowElement && Singletons.Instance.Globals.LevelEditorIsToolsMovable)
                {
                    m_draggedWindow = el.GetGuiElement() as GuiWindow;
                    m_dragFrom = new Vector2(ms.X, ms.Y);
                }
            }
            catch (Exception e)
            {
                m_game.SetDialogText(e.Message);
            }
        }

        public void OnLeftMouseUp(MouseState ms)
        {
            m_draggedWindow = null;
        }

        public void OnRightMouseDown(MouseState ms)
        {
            if (m_grid != null && GetElementAt(ms) == null)
            {
                m_gridRemove.SetMouseState(ms);
                m_gridRemove.Update();
            }
        }

        public void OnRightMouseUp(MouseState ms)
        {
        }

        /// <summary>
        /// A middle click on the level selects the entity in that cell: it becomes the copy
        /// tool's source, and the property and representation windows show its fields.
        /// </summary>
        public void OnMiddleMouseDown(MouseState ms)
        {
            if (m_grid == null || GetElementAt(ms) != null)
            {
                return;
            }
            Entity e = m_grid.GetEntityAtPosition(new Vector2(ms.X, ms.Y));
            if (e != null)
            {
                m_grid.SetCopyBlock(e);
                m_propertyOwner = e;
                FillWindow(m_propertyWindow, GetEntityRows(e));
                FillWindow(m_representationWindow, GetRepresentationRows(e));
            }
        }

        /// <summary>
        /// Drags the window held down, kept on screen, except that it may move up until its
        /// lowest row shows; a paginator's pages move together. Off the GUI the grid highlights
        /// the cell under the mouse.
        /// </summary>
        public void OnMouseMove(MouseState ms)
        {
            if (m_draggedWindow != null)
            {
                Vector2 pos = m_draggedWindow.GetPosition() + MathUtils.VectorDifference(new Vector2(ms.X, ms.Y), m_dragFrom);
                Vector2 dim = m_draggedWindow.GetDimensions();
                float bottom = dim.Y;
                foreach (GuiBase child in m_draggedWindow.GetChildren())
                {
                    bottom = Math.Max(bottom, child.GetPosition().Y + child.GetDimensions().Y);
                }
                int top = (int)Math.Min(0, m_screenDim.Y - bottom);
                pos = MathUtils.ConstrainVectToRect(pos, new Rectangle(0, top, (int)(m_screenDim.X - dim.X), (int)(m_screenDim.Y - dim.Y) - top));
                m_dragFrom = new Vector2(ms.X, ms.Y);
                m_draggedWindow.SetPosition(pos);
                foreach (GuiBase el in m_elements)
                {
                    if (el is GuiPaginator && (el as GuiPaginator).GetCurrentPage() == m_draggedWindow)
                    {
                        el.SetPosition(pos);
                    }
                }
                SetIsDirty();
                return;
            }
            GuiCacheElement over = GetElementAt(ms);
            GuiCacheElement hovered = (over != null && over.IsHoverable()) ? over : null;
            if (hovered != m_hovered)
            {
                if (m_hovered != null)
                {
                    m_hovered.OnMouseOut();
                }
                if (hovered != null)
                {
                    hovered.OnMouseOver();
                }
                m_hovered = hovered;
            }
            if (over == null && m_grid != null)
            {
                m_gridHighlight.SetMouseState(ms);
                m_gridHighlight.Update();
            }
        }

        public void OnKeyDown(Keys k, KeyboardState ks)
        {
            if (m_focusedInput != null)
            {
                m_focusedInput.OnKeyDown(k, ks);
            }
        }

        /// <summary>
        /// Replaces the window's contents with the rows and a Save button that saves them all.
        /// FieldRow puts a row 12 px down per row number and its inputs are 24 px high, so the
        /// rows take every third number.
        /// </summary>
        private void FillWindow(GuiWindow window, List<FieldRow> rows)
        {
            window.ClearChildren();
            int row = 1;
            foreach (FieldRow f in rows)
            {
                f.CreateAndAttach(window, row);
                row += 3;
            }
            new FieldRowButton("Save", new FieldGroupSave(rows)).CreateAndAttach(window, row);
            SetIsDirty();
        }

        /// <summary>
        /// The level's own fields; the last row saves the level file.
        /// </summary>
        private List<FieldRow> GetLevelRows(Level l)
        {
            List<FieldRow> rows = new List<FieldRow>();
            rows.Add(new FieldRow("Level", l.GetName(), new OnSaveLevelNameEvent(l)));
            rows.Add(new FieldRow("Title", l.GetDisplayName(), new OnSaveLevelDisplayNameEvent(l)));
            rows.Add(new FieldRow("To rescue", l.GetNumToRescue().ToString(), new OnSaveLevelNumToSaveEvent(l)));
            rows.Add(new FieldRow("Tile", l.GetTileImageName(), new OnSaveTileName(l)));
            rows.Add(new FieldRow("Music cue", l.GetMusicCue(), new OnSaveMusicCue(l)));
            rows.Add(new FieldRow("Cut scene", l.getBeatLevelScreenPath(), new OnSaveCutScene(l)));
            rows.Add(new FieldRow("Open scene", l.getOpenScenePath(), new OnSaveOpenScene(l)));
            rows.Add(new FieldRow("Root level", l.GetRootLevelName(), new OnSaveLevelRootEvent(l)));
            rows.Add(new FieldRow("World", l.GetWorldNum().ToString(), new OnSaveLevelWorldNum(l)));
            rows.Add(new FieldRow("Scroll dir", l.GetScrollDir(), new OnSaveScrollDir(l)));
            rows.Add(new FieldRow("Save level", "", new OnSaveLevelEvent(m_game), false));
            return rows;
        }

        /// <summary>
        /// The fields every entity has, then those of its type.
        /// </summary>
        private List<FieldRow> GetEntityRows(Entity e)
        {
            EntityRepresentation rep = e.getRepresentation();
            List<FieldRow> rows = new List<FieldRow>();
            rows.Add(new FieldRow("Name", e.name, new OnSaveEntityNameEvent(e)));
            rows.Add(new FieldRow("Animation", rep.CurrentTextureName == null ? "" : rep.CurrentTextureName, new OnSaveEntityAnimationEvent(e)));
            rows.Add(new FieldRow("Dialog", e.GetDialogFilename() == null ? "" : e.GetDialogFilename(), new OnSaveDialog(m_game, e)));
            rows.Add(new FieldRow("Flip", rep.GetFlipEffect().ToString(), new OnSaveFlipEffect(m_game, e)));
            rows.Add(new FieldRow("Z depth", rep.getZDepth().ToString(), new OnSaveZDepth(m_game, rep)));
            if (e is LevelChangerEntity)
            {
                LevelChangerEntity lc = e as LevelChangerEntity;
                rows.Add(new FieldRow("Destination", lc.GetLevelDestination(), new OnSaveLevelChangerEntityDestination(lc)));
                rows.Add(new FieldRow("Title", lc.GetLevelDesinationDisplayName(), new OnSaveLevelChangerEntityDestinationDisplay(lc)));
                rows.Add(new FieldRow("Required", lc.RequiredCompleted.ToString(), new OnSaveLevelChangerRequiredNum(lc)));
                rows.Add(new FieldRow("From world", lc.RequiredWorld.ToString(), new OnSaveLevelChangerRequiredWorld(lc)));
                rows.Add(new FieldRow("Play effect", lc.canPlayEffect().ToString(), new OnSaveCanPlayEvent(lc)));
            }
            if (e is ConveyorEntity)
            {
                rows.Add(new FieldRow("Direction", (e as ConveyorEntity).GetDirection(), new OnSaveConveyorDirection(m_game, e as ConveyorEntity)));
                rows.Add(new FieldRow("Speed", (e as ConveyorEntity).GetSpeed().ToString(), new OnSaveConveyorSpeed(m_game, e as ConveyorEntity)));
            }
            if (e is PowerUnlockerEntity)
            {
                rows.Add(new FieldRow("Power", (e as PowerUnlockerEntity).getPowerNum().ToString(), new OnSavePowerNum(m_game, e as PowerUnlockerEntity)));
            }
            if (e is PowerLocker)
            {
                rows.Add(new FieldRow("Power", (e as PowerLocker).getPowerNum().ToString(), new OnSavePowerLockerNum(m_game, e as PowerLocker)));
            }
            if (e is PathEntity)
            {
                rows.Add(new FieldRow("Path file", (e as PathEntity).getPathFilename(), new OnSavePathFilename(m_game, e as PathEntity)));
            }
            if (e is TurretEntity)
            {
                rows.Add(new FieldRow("Facing", (e as TurretEntity).getFacing().ToString(), new OnSaveTurretFacingEvent(e as TurretEntity)));
            }
            if (e is ListenBehavior)
            {
                rows.Add(new FieldRow("Listens to", (e as ListenBehavior).GetTriggerName(), new OnSaveListensTo(m_game, e as ListenBehavior)));
            }
            return rows;
        }

        /// <summary>
        /// The fields of the entity's representation (offsets and boxes of its first frame, where
        /// it has them); the last row applies the representation and writes its file.
        /// </summary>
        private List<FieldRow> GetRepresentationRows(Entity e)
        {
            EntityRepresentation rep = e.getRepresentation();
            List<FieldRow> rows = new List<FieldRow>();
            if (rep.getCenterOffsets().Count > 0)
            {
                rows.Add(new FieldRow("Offset X", rep.GetOffsetAtIndex(0).X.ToString(), new OnSaveCollisionOffsetX(m_game, 0, rep)));
                rows.Add(new FieldRow("Offset Y", rep.GetOffsetAtIndex(0).Y.ToString(), new OnSaveCollisionOffsetY(m_game, 0, rep)));
            }
            if (rep.getCollisionBoxes().Count > 0)
            {
                Rectangle box = rep.GetCollisionBoxAtIndex(0);
                string[] labels = { "Box X", "Box Y", "Box width", "Box height" };
                int[] values = { box.X, box.Y, box.Width, box.Height };
                for (int i = 0; i < labels.Length; i++)
                {
                    rows.Add(new FieldRow(labels[i], values[i].ToString(), new OnSaveCollisionRect(m_game, 0, e, rep, i)));
                }
            }
            rows.Add(new FieldRow("Frame rate", rep.getFramerateScale().ToString(), new OnSaveFramerateScale(m_game, e, rep)));
            rows.Add(new FieldRow("Meltable", rep.getIsMeltable().ToString(), new OnSaveRepresentationIsMeltable(m_game, e, rep)));
            rows.Add(new FieldRow("Melts into", rep.getMeltsIntoRep(), new OnSaveRepresentationMeltsIntoRep(m_game, e, rep)));
            rows.Add(new FieldRow("Melts as", rep.getMeltsIntoBehavior(), new OnSaveRepresentationMeltsIntoBehavior(m_game, e, rep)));
            rows.Add(new FieldRow("Name", rep.GetName(), new OnSaveEntityRepresentation(m_game, e, rep), false));
            return rows;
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
            pos.Y = m_game.IsPlayerInTopHalfOfScreen() ? m_screenDim.Y - m_dialogWindow.GetDimensions().Y : GuiDialogCreator.topAndBottomMargin;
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

        /// <summary>
        /// The new cache elements get their radio groups, and the focused input and the hovered
        /// button stay so.
        /// </summary>
        protected virtual void RebuildCache()
        {
            m_cache = new List<GuiCacheElement>();
            foreach (GuiBase el in m_elements)
            {
                AddToCache(el);
            }
            m_isDirty = false;

            GuiBase focused = m_focusedInput == null ? null : m_focusedInput.GetGuiElement();
            GuiBase hovered = m_hovered == null ? null : m_hovered.GetGuiElement();
            m_focusedInput = null;
            m_hovered = null;
            foreach (GuiCacheElement el in m_cache)
            {
                if (el.IsHoverable() && el.GetGuiElement() == hovered)
                {
                    el.OnMouseOver();
                    m_hovered = el;
                }
                if (el is GuiCacheCheckBox)
                {
                    List<GuiCheckBox> group = (el.GetGuiElement() as GuiCheckBox).GetRadioBoxList();
                    List<GuiCacheCheckBox> boxes = new List<GuiCacheCheckBox>();
                    foreach (GuiCacheElement other in m_cache)
                    {
                        if (other is GuiCacheCheckBox && group != null && group.Contains(other.GetGuiElement() as GuiCheckBox))
                        {
                            boxes.Add(other as GuiCacheCheckBox);
                        }
                    }
                    (el as GuiCacheCheckBox).SetList(boxes);
                }
                if (el is GuiCacheTextInput && el.GetGuiElement() == focused)
                {
                    SetFocus(el as GuiCacheTextInput);
                }
            }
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
