/*
 * Builds the level editor's side panels out of GUI windows and registers them with the GuiManager.
 * GuiPaginator holds a list of pages and one current index that wraps around, and the
 * Previous/NextPageButtonEvent classes turn arrow clicks into page changes. GuiDebug.Create runs
 * Debug2, which lays out paged representation lists, a behavior list, and empty property and
 * representation windows. The checkbox events forward the chosen name to the LevelEditorGrid.
 * Every page and window shares the same position and size from the globals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace ProjAlpha
{
    /// <summary>
    /// Shows one page of many; AddPage appends pages, and OnChangePage keeps the current index in
    /// range.
    /// </summary>
    class GuiPaginator : GuiBase
    {

        GuiManager m_gm;
        public List<GuiBase> m_pages;

        protected int m_currentPage;

        public GuiPaginator( GuiManager gm )
        {
            m_gm = gm;
            m_pages = new List<GuiBase>();
            m_currentPage = 0;
        }

        public void NextPage()
        {
            OnChangePage( m_currentPage + 1 );
        }

        public void PreviousPage()
        {
            OnChangePage( m_currentPage - 1 );
        }

        /// <summary>
        /// Adding the first page selects index 0 and marks the manager dirty; later pages leave the
        /// current page alone.
        /// </summary>
        public void AddPage( GuiBase p )
        {
            m_pages.Add( p );
            if ( m_pages.Count == 1 )
            {
                OnChangePage( 0 );
            }
        }

        public GuiBase GetCurrentPage()
        {
            // With no pages added the list is empty, and this index access throws
            // ArgumentOutOfRangeException.
            return m_pages[ m_currentPage ];
        }

        public override void SetPosition( Vector2 pos )
        {
            // Every page, not just the current one, is moved to pos.
            foreach ( GuiBase b in m_pages )
            {
                b.SetPosition( pos );
            }
        }

        protected void OnChangePage( int page )
        {
            // Only one step out of range is wrapped: -1 becomes the last index, and any value at
            // or past Count becomes 0. With 3 pages, NextPage from 2 gives 0. With no pages,
            // PreviousPage leaves the index at -1. Every call marks the manager dirty, even when
            // the page does not change.
            m_currentPage = page;
            if ( m_currentPage < 0 )
            {
                m_currentPage = m_pages.Count - 1;
            }
            if ( m_currentPage >= m_pages.Count )
            {
                m_currentPage = 0;
            }
            m_gm.SetIsDirty();
        }
    }

    /// <summary>
    /// Click handler that advances the given paginator by one page, wrapping to the first after the
    /// last.
    /// </summary>
    class NextPageButtonEvent : GuiButtonEvent
    {

        GuiPaginator m_paginator;

        public NextPageButtonEvent( GuiPaginator p )
        {
            m_paginator = p;
        }

        public override void OnClickEvent()
        {
            m_paginator.NextPage();
        }

    }

    /// <summary>
    /// Click handler that moves the given paginator back one page, wrapping to the last from the
    /// first.
    /// </summary>
    class PreviousPageButtonEvent : GuiButtonEvent
    {

        GuiPaginator m_paginator;

        public PreviousPageButtonEvent( GuiPaginator p )
        {
            m_paginator = p;
        }

        public override void OnClickEvent()
        {
            m_paginator.PreviousPage();
        }

    }

    class GuiDebug
    {

        protected GuiManager m_guiManager;

        public GuiDebug( GuiManager gr )
        {
            m_guiManager = gr;
        }

        public void Create( Game g, Microsoft.Xna.Framework.Content.ContentManager contentManager, EntityManager em, EntityLibrary el, LevelEditorGrid grid )
        {
            // Only Debug2 builds the panels; the Game is passed through to it.
            Debug2( contentManager, em, el, grid, g );
        }

        /// <summary>
        /// Builds a test window with a child window holding a button whose click throws, plus a
        /// long text line, and registers the parent.
        /// </summary>
        protected void Debug1( Microsoft.Xna.Framework.Content.ContentManager contentManager, EntityLibrary el, LevelEditorGrid grid )
        {
            // some shared values
            Vector2 pos = new Vector2( 800, 100 );
            Vector2 scale = new Vector2( 400, 400 );
            Color color = new Color( 1.0f, 1.0f, 1.0f );
            Texture2D tex1 = contentManager.Load<Texture2D>( "player_n" );
            Texture2D tex2 = contentManager.Load<Texture2D>( "enemy_n" );

            // Parent window
            GuiWindow win = new GuiWindow( pos, scale, color, tex1 );
            
            // Child window
            GuiWindow crossWin = new GuiWindow( new Vector2( 10, 10), new Vector2( 100, 50 ), color, tex2 );

            GuiText text = new GuiText( "This is a test of making sure a string isn't wider than it's containing window. Click the red window to move it." );

            GuiButton btn = new GuiButton( new Vector2( 10, 10 )/*pos*/, new Vector2( 10, 10 )/*scale*/, color, tex2, new GuiExceptionEvent() );

            win.AddChild( crossWin );
            win.AddChild( text );
            crossWin.AddChild( btn );

            m_guiManager.AddGuiElement( win );
        }

        /// <summary>
        /// Registers four level editor windows with the manager: a GuiPaginator of representation
        /// pages in slot 2, a behavior list in slot 1, and empty property and representation
        /// windows in slots 0 and 3.
        /// </summary>
        protected void Debug2( Microsoft.Xna.Framework.Content.ContentManager contentManager, EntityManager em, EntityLibrary el, LevelEditorGrid grid, Game game )
        {

            // Every window takes the white texture; texture holds each representation's preview,
            // its first texture or null.
            Texture2D white = contentManager.Load<Texture2D>( "white" );
            Texture2D texture = null;

            // set up some constants to be used later
            List<string> leftStringList = new List<string>();
            leftStringList.Add( "Creation" );
            leftStringList.Add( "Selection" );
            leftStringList.Add( "Level" );

            Vector2 size = Singletons.Instance.Globals.LevelEditorDim;
            Vector2 position = Singletons.Instance.Globals.LevelEditorPos;

            // Layout values in pixels: uiLines is the row height, textStart is the x of each
            // preview texture, and names start textBtwnImg * 2 further right.
            int uiLines = 32;
            int textBtwnImg = 24;
            int buttonImageSize = 12;
            int textStart = 48;

            Vector2 arrowButtonSize = new Vector2( 24, 12 );

            // lineStart - 104 (496) is the height budget, used only for counting pages below.
            int lineStart = 600;

            // parse out names to fit all on one page.
            List<string> representationList = el.GetListOfPossibleRepresentations();
            int currentLine = 0;
            int row = 0;
            int tabs = 1;
            // Estimates 22 names per page. Name k on a page sits at (k + 1) * 22, so the 23rd name
            // reaches 506 > 496 and starts a new tab. For example, 30 names reach tabs = 2 here.
            foreach ( string str in representationList )
            {
                currentLine = ( row + 1 ) * ( buttonImageSize + 10 );
                if ( currentLine > lineStart - 104 )
                {
                    tabs++;
                    currentLine = 0;
                    row = 0;
                }
                row++;
            }
            // One more page is added after the count, so 30 names give tabs = 3.
            tabs += 1;

            GuiPaginator paginator = new GuiPaginator( m_guiManager );
            // cIndx is the next unplaced name and carries across pages, so each page resumes where
            // the previous one stopped.
            int cIndx = 0;
            for ( int j = 0; j < tabs; j++ )
            {

                GuiWindow vertWindow = new GuiWindow( position, size, Color.White, white );
                {
                    row = 0;
                    List<GuiCheckBox> radioBoxList = new List<GuiCheckBox>();
                    currentLine = 0;
                    // Rows are uiLines apart: row 0 at y 32 holds the page header, row 1 at y 64
                    // holds the arrow buttons, and names start at row 2 (y 96).
                    currentLine = ( row + 1 ) * uiLines;
                    GuiText rt = new GuiText( "Representations: Page " + ( j + 1 ) + "/" + ( tabs ) );
                    rt.SetPosition( new Vector2( 54, currentLine ) );
                    vertWindow.AddChild( rt );
                    row++;
                    currentLine = ( row + 1 ) * uiLines;

                    // The arrow buttons have no texture, and every page's arrows point at the same
                    // paginator.
                    GuiButton prevBtn = new GuiButton( new Vector2( 10, currentLine ), arrowButtonSize, Color.White, null, new PreviousPageButtonEvent( paginator ) );
                    GuiButton nextBtn = new GuiButton( new Vector2( 80, currentLine ), arrowButtonSize, Color.White, null, new NextPageButtonEvent( paginator ) );
                    vertWindow.AddChild( prevBtn );
                    vertWindow.AddChild( nextBtn );

                    row++;
                    // i and cIndx rise together, so the name read is always representationList[i].
                    // The loop stops at the end of the list or when the page is full.
                    for ( int i = cIndx; i < representationList.Count; i++ )
                    {

                        string name = representationList[ cIndx ];
                        cIndx++;

                        currentLine = ( row + 1 ) * uiLines;
                        // Choosing this box sets the grid's active block representation to this
                        // name.
                        GuiCheckBox checkBox = new GuiCheckBox( new Vector2( 10, currentLine + 2 ), arrowButtonSize, Color.White, null, new GuiChangeActiveRepresentation( name, grid ) );
                        radioBoxList.Add( checkBox );
                        vertWindow.AddChild( checkBox );

                        texture = null;
                        GuiText t = new GuiText( name );
                        t.SetPosition( new Vector2( textStart + textBtwnImg * 2, currentLine ) );
                        vertWindow.AddChild( t );

                        // Takes only the first texture as the preview; with none, texture stays
                        // null and the GuiTexture is built with null.
                        foreach ( Texture2D tex in el.getRepresentation( name ).getTextures() )
                        {
                            texture = tex;
                            break;
                        }
                        // The preview is 24x24 at x 48, raised 6 px above the row line.
                        GuiTexture gTex = new GuiTexture( texture, new Vector2( textStart, currentLine - buttonImageSize / 2 ), new Vector2( textBtwnImg, textBtwnImg ) );
                        vertWindow.AddChild( gTex );

                        // The page-full check runs after the row is added, so the breaking row
                        // stays on this page. If size.Y were 600, the limit would be 536: row 16
                        // at y 544 breaks, giving rows 2 to 16, or 15 names per page.
                        if ( currentLine > size.Y - uiLines * 2 )
                        {
                            break;
                        }
                        row++;
                    }

                    // Each box on this page receives the same list of this page's boxes, so
                    // grouping is per page, not across pages.
                    foreach ( GuiCheckBox cbox in radioBoxList )
                    {
                        cbox.SetRadioBoxList( radioBoxList );
                    }

                    // The first page added becomes current.
                    paginator.AddPage( vertWindow );
                }
            }

            // The paginator is both registered as level editor window slot 2 and added as a GUI
            // element.
            m_guiManager.AddLevelEditorWindow( 2, paginator );
            m_guiManager.AddGuiElement( paginator );

            {
                GuiWindow vertWindow = new GuiWindow( position, size, Color.White, white );
                {
                    // Behavior choices are the entity names followed by two extra entries,
                    // "delete" and "copy", each passed as a plain key to SetActiveBlockType.
                    List<string> stringList = el.GetListOfPossibleEntities();
                    stringList.Add( "delete" );
                    stringList.Add( "copy" );

                    {
                        int cLine = 0;
                        {
                            List<GuiCheckBox> radioBoxList = new List<GuiCheckBox>();
                            {
                                // Header at y 32, then one row per entry from y 64, 32 px apart;
                                // rows here are not checked against size.Y and there is no paging.
                                currentLine = ( cLine + 1 ) * uiLines;
                                GuiText text = new GuiText( "Behavior: " );
                                text.SetPosition( new Vector2( 54, currentLine ) );
                                vertWindow.AddChild( text );
                                cLine++;
                                foreach ( string str in stringList )
                                {
                                    currentLine = ( cLine + 1 ) * uiLines;
                                    // Choosing this box calls SetActiveBlockType with the entry's
                                    // string.
                                    GuiCheckBox checkBox = new GuiCheckBox( new Vector2( 10, currentLine + 2 ), arrowButtonSize, Color.White, null, new GuiChangeActiveTool( str, grid ) );
                                    radioBoxList.Add( checkBox );
                                    vertWindow.AddChild( checkBox );

                                    texture = null;
                                    GuiText t = new GuiText( str );
                                    t.SetPosition( new Vector2( 54, currentLine ) );
                                    vertWindow.AddChild( t );
                                    cLine++;

                                }


                                foreach ( GuiCheckBox cbox in radioBoxList )
                                {
                                    cbox.SetRadioBoxList( radioBoxList );
                                }

                                // Registered both as a GUI element and as level editor window slot
                                // 1.
                                m_guiManager.AddGuiElement( vertWindow );
                                m_guiManager.AddLevelEditorWindow( 1, vertWindow );


                                {
                                    // The property window starts empty; it is handed to the
                                    // manager through SetPropertyWindow and registered in slot 0.
                                    GuiWindow propertyWindow = new GuiWindow( position, size, Color.White, white );
                                    m_guiManager.AddGuiElement( propertyWindow );
                                    m_guiManager.SetPropertyWindow( propertyWindow );
                                    m_guiManager.AddLevelEditorWindow( 0, propertyWindow );

                                    {
                                        // The representation window, also empty, goes to
                                        // SetRepresentationWindow and slot 3.
                                        GuiWindow reprWindow = new GuiWindow( position, size, Color.White, white );
                                        m_guiManager.AddGuiElement( reprWindow );
                                        m_guiManager.SetRepresentationWindow( reprWindow );
                                        m_guiManager.AddLevelEditorWindow( 3, reprWindow );

                                    }



                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Button event used by Debug1; clicking it throws System.OutOfMemoryException.
        /// </summary>
        class GuiExceptionEvent : GuiButtonEvent
        {
            public override void OnClickEvent()
            {
                throw new System.OutOfMemoryException();
            }
        }

        /// <summary>
        /// Stores a key and a grid; a click sets the grid's active block type to that key.
        /// </summary>
        class GuiChangeActiveTool : GuiButtonEvent
        {
            protected string m_key;
            protected LevelEditorGrid m_grid;

            public GuiChangeActiveTool( string str, LevelEditorGrid grid )
            {
                m_key = str;
                m_grid = grid;
            }

            public override void OnClickEvent()
            {
                m_grid.SetActiveBlockType( m_key );
            }
        }

        /// <summary>
        /// Works like GuiChangeActiveTool, but a click sets the grid's active block representation
        /// instead.
        /// </summary>
        class GuiChangeActiveRepresentation : GuiButtonEvent
        {
            protected string m_key;
            protected LevelEditorGrid m_grid;

            public GuiChangeActiveRepresentation( string str, LevelEditorGrid grid )
            {
                m_key = str;
                m_grid = grid;
            }

            public override void OnClickEvent()
            {
                m_grid.SetActiveBlockRepresentation( m_key );
            }
        }
    }
}
