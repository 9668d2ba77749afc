using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
namespace ProjAlpha
{
    /// <summary>
    /// Grid overlay for the level editor that places, copies and removes blocks at snapped block
    /// centres.
    /// </summary>
    class LevelEditorGrid : RenderTarget
    {
        private Vector2 m_blockDim; // The width and height of each block, width MUST equal height for now
        private Vector2 m_gridDim; // The width and height of the grid. Should be a multiple of blockDim.
        private VertexPositionColor[] m_rowPoints; //The points defining the horizontal line
        private short[] m_rowIndicis;
        private VertexPositionColor[] m_colPoints; //The points defining the vertical lines
        private short[] m_colIndicis;
        private Box m_box;
        private bool m_isSelectionBoxVisible;
        // The active block type we are placing on the level
        private string m_activeBlockType;
        private string m_activeRepresentation;
        private Entity m_copyEntity;
        private EntityLibrary m_entityLibrary;
        private EntityManager m_entityManager;
        private RepresentationManager m_representationManager;
        public LevelEditorGrid(Vector2 gridDimensions, Vector2 blockDimensions, EntityLibrary elib, EntityManager em, RepresentationManager rm)
        {
            m_blockDim = blockDimensions;
            m_gridDim = gridDimensions;
            m_isSelectionBoxVisible = true;
            CreateGrid();
            m_box = new Box(blockDimensions, new Vector2(50, 50), new Color(1.0f, 1.0f, 1.0f, 1.0f), new Color(0, 0, 1.0f, .25f));
            m_entityLibrary = elib;
            m_representationManager = rm;
            m_entityManager = em;
            m_activeBlockType = "not_set_yet";
            m_activeRepresentation = "normalBlock";
            m_copyEntity = null;
        }
        public void SetCopyBlock(Entity e)
        {
            m_copyEntity = e;
        }

        public void SetActiveBlockType(string blockName)
        {
            m_activeBlockType = blockName;
        }

        public void SetActiveBlockRepresentation(string blockName)
        {
            m_activeRepresentation = blockName;
        }

        // Called when the mouse is clicked for placing a tile.
        // The mouse needs to be position according to the grid before its placed in the grid system.
        public void OnCreateItem(MouseState state)
        {
            //Don't do anything if there is not an active block type
            if ("not_set_yet" == m_activeBlockType)
            {
                return;
            }

            // First, convert mouse positions into grid positions, THEN place the block.
            Vector2 pos = new Vector2(state.X, state.Y);
            // Clicks outside the screen are ignored; the camera offset is applied after this test.
            if (!MathUtils.IsVectInRect(pos, new Rectangle(0, 0, (int)Singletons.Instance.Game.GetScreenDimensions().X, (int)Singletons.Instance.Game.GetScreenDimensions().Y)))
            {
                return;
            }
            pos.X -= Singletons.Instance.Game.m_camera.pos.X;
            pos.Y -= Singletons.Instance.Game.m_camera.pos.Y;
            pos = TruncateScreenCoordsToBlockCoords(pos);

            // Remove a block at the position
            RemoveItem(pos);

            if (m_activeBlockType == "delete")
            {
                return;
            }

            if (m_activeBlockType == "copy")
            {
                OnCopyEntityAtPosition(pos, m_copyEntity);
                return;
            }

            OnCreateBlock(pos);
        }

        public Entity GetEntityAtPosition(Vector2 pos)
        {
            pos.X -= Singletons.Instance.Game.m_camera.pos.X;
            pos.Y -= Singletons.Instance.Game.m_camera.pos.Y;
            pos = TruncateScreenCoordsToBlockCoords(pos);
            return m_entityManager.getEntityAtPosition(pos);
        }


        // Called when the mouse is clicked on when we want to delete a tile
        public void OnRemoveItem(MouseState state)
        {
            // First, convert mouse positions into grid positions, THEN remove the block.
            Vector2 pos = new Vector2(state.X, state.Y);
            pos.X -= Singletons.Instance.Game.m_camera.pos.X;
            pos.Y -= Singletons.Instance.Game.m_camera.pos.Y;
            // Removal is limited to the grid area, tested after the camera offset is applied.
            if (!MathUtils.IsVectInRect(pos, new Rectangle(0, 0, (int)m_gridDim.X, (int)m_gridDim.Y)))
            {
                return;
            }
            pos = TruncateScreenCoordsToBlockCoords(pos);
            RemoveItem(pos);
        }

        protected void RemoveItem(Vector2 pos)
        {
            // Given a position, remove the block (if possible)
            int x = (int)pos.X;
            int y = (int)pos.Y;
            // Tests a half-block rectangle whose corner sits at the block centre, so only the
            // entity in that cell is hit.
            int width = (int)m_blockDim.X / 2;
            int height = (int)m_blockDim.Y / 2;

            Rectangle testRect = new Rectangle(x, y, width, height);
            List<Entity> list = m_entityManager.getEntitiesThatCollideWithRect(testRect);
            foreach (Entity e in list)
            {
                if (e != null)
                {
                    m_representationManager.removeRepresentation(e.getRepresentation());
                    m_entityManager.removeEntity(e);
                }
            }
        }

        protected void OnCreateBlock(Vector2 pos)
        {
            Random r = new Random();
            string goodName = "";
            // Retries random names until one is free; this only ends while fewer than 100000 names
            // are taken.
            while (goodName.Equals("") || m_entityManager.hasEntity(goodName))
            {
                goodName = "entity" + r.Next(100000).ToString();
            }

            // Create and add the block to the game
            Entity toAdd = m_entityLibrary.CreateEntityType(null, m_activeBlockType, goodName);
            if (toAdd == null)
            {
                return;
            }
            toAdd.movePosition(pos);

            // Set the representation of the new block.
            toAdd.setRepresentation(m_entityLibrary.getRepresentation(m_activeRepresentation));

            // Moved again after the representation is set so the new representation is placed as
            // well.
            toAdd.moveToPosition(pos);
            m_entityManager.addEntity(toAdd);
            m_representationManager.addRepresentation(toAdd.getRepresentation());
        }

        protected void OnCopyEntityAtPosition(Vector2 pos, Entity e)
        {
            if (e == null)
            {
                return;
            }
            Entity toAdd = e.MakeCopy();
            toAdd.movePosition(pos); 
            // Gives the copy a fresh representation from the library by name rather than sharing
            // the source one.
            toAdd.setRepresentation(m_entityLibrary.getRepresentation(e.getRepresentation().GetName()));
            toAdd.moveToPosition(pos);
            m_entityManager.addEntity(toAdd);
            m_representationManager.addRepresentation(toAdd.getRepresentation());
        }

        //Number of rows and number of columns depend on the level size
        protected int GetNumRows()
        {
            // Integer division; a partial row at the edge is dropped, e.g. 500/32 gives 15.
            return (int)m_gridDim.Y / (int)m_blockDim.Y;
        }

        protected int GetNumColumns()
        {
            return (int)m_gridDim.X / (int)m_blockDim.X;
        }
        // Convert a screen coordinate into a grid coordinate.
        public Vector2 TruncateScreenCoordsToBlockCoords(Vector2 pos)
        {
            pos = TruncateScreenCoordsGridCoords(pos);
            //mouse position is top left of block, block center is (x - blockDimX/2, y - blockDimY/2) relative to truncated mouse position,
            //but we truncate the mouse position to that position, so; the block center is relative to the grid.
            pos.X += m_blockDim.X / 2;
            pos.Y += m_blockDim.Y / 2;
            return pos;
        }
        public Vector2 TruncateScreenCoordsGridCoords(Vector2 pos)
        {
            // Floors to the cell corner; e.g. x=70 with 32 blocks gives 64, and x=-10 gives -32.
            pos.X /= m_blockDim.X;
            pos.Y /= m_blockDim.Y;
            pos.X = (float)Math.Floor(pos.X) * m_blockDim.X;
            pos.Y = (float)Math.Floor(pos.Y) * m_blockDim.Y;
            return pos;
        }

        public void OnMouseMove(MouseState state)
        {
            Vector2 pos = new Vector2(state.X, state.Y);
            pos.X -= Singletons.Instance.Game.m_camera.pos.X;
            pos.Y -= Singletons.Instance.Game.m_camera.pos.Y;
            // As for removal, the hover test is on the grid area after the camera offset.
            if (!MathUtils.IsVectInRect(pos, new Rectangle(0, 0, (int)m_gridDim.X, (int)m_gridDim.Y)))
            {
                m_isSelectionBoxVisible = false;
                return;
            }
            pos = TruncateScreenCoordsGridCoords(pos);
            m_isSelectionBoxVisible = true;
            // The box draws in screen pixels, so the camera offset goes back on the world cell.
            m_box.SetPosition(pos + new Vector2(Singletons.Instance.Game.m_camera.pos.X, Singletons.Instance.Game.m_camera.pos.Y));
        }

        protected int GetIndex(int rowNumber, int pointNumber)
        {
            // Each line uses two vertices, so line i holds indices 2i and 2i+1.
            return rowNumber * 2 + pointNumber;
        }

        protected void CreateGrid()
        {
            m_rowPoints = new VertexPositionColor[GetNumRows() * 2];
            m_colPoints = new VertexPositionColor[GetNumColumns() * 2];
            m_rowIndicis = new short[GetNumRows() * 2];
            m_colIndicis = new short[GetNumColumns() * 2];

            // Lines are drawn at index 0 only; no closing line is drawn at the far edge.
            float depth = 1;
            // Create all the horizontal lines for our grid
            for (int i = 0; i < GetNumRows(); i++)
            {
                m_rowPoints[GetIndex(i, 0)] = new VertexPositionColor(new Vector3(0, i * m_blockDim.Y, depth), Color.Black);
                m_rowPoints[GetIndex(i, 1)] = new VertexPositionColor(new Vector3(GetNumColumns() * m_blockDim.X, i * m_blockDim.Y, depth), Color.Black);
                m_rowIndicis[GetIndex(i, 0)] = (short)GetIndex(i, 0);
                m_rowIndicis[GetIndex(i, 1)] = (short)GetIndex(i, 1);
            }
            // Create all the vertical lines for our grid
            for (int i = 0; i < GetNumColumns(); i++)
            {
                m_colPoints[GetIndex(i, 0)] = new VertexPositionColor(new Vector3(i * m_blockDim.X, 0, depth), Color.Black);
                m_colPoints[GetIndex(i, 1)] = new VertexPositionColor(new Vector3(i * m_blockDim.X, GetNumRows() * m_blockDim.Y, depth), Color.Black);
                m_colIndicis[GetIndex(i, 0)] = (short)GetIndex(i, 0);
                m_colIndicis[GetIndex(i, 1)] = (short)GetIndex(i , 1);
            }
        }

        public void Render(GraphicsDevice graphicsDevice)
        {
            // Render horizontal lines
            graphicsDevice.DrawUserIndexedPrimitives<VertexPositionColor>(
                PrimitiveType.LineList,
                m_rowPoints,
                0,  // vertex buffer offset to add to each element of the index buffer
                m_rowPoints.Length,  // number of vertices to draw
                m_rowIndicis,
                0,  // first index element to read
                GetNumRows()  // number of primitives to draw
            );
            // Render vertical lines
            graphicsDevice.DrawUserIndexedPrimitives<VertexPositionColor>(
                PrimitiveType.LineList,
                m_colPoints,
                0,  // vertex buffer offset to add to each element of the index buffer
                m_colPoints.Length,  // number of vertices to draw
                m_colIndicis,
                0,  // first index element to read
                GetNumColumns()  // number of primitives to draw
            );
            if (m_isSelectionBoxVisible)
            {
                m_box.render(graphicsDevice);
            }
        }
    }
}
