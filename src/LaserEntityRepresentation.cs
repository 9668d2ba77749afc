/*
 * Draws a laser beam by repeating the current frame in strips across a render box, stepping half a
 * block (a quarter for Down) along the facing direction. The owner sets the box, block size and
 * direction, and facing Up also moves the beam to z-depth 0.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha
{
    public class LaserEntityRepresentation : EntityRepresentation
    {
        protected Rectangle m_renderBox;
        protected int m_blockSize;
        protected Facing m_direction;

        public LaserEntityRepresentation()
            : base()
        {
        }

        /// <summary>
        /// With no explicit initializer this runs the parameterless base constructor, so
        /// Initialize's defaults hold (index -1, zero position) and only the frame lists are shared
        /// with the source; nothing renders until a frame is selected.
        /// </summary>
        public LaserEntityRepresentation(EntityRepresentation copy)
        {
            m_collisionRectangles = copy.getCollisionBoxes();
            m_textures = copy.getTextures();
            m_textureLabels = copy.getTextureLabels();
            m_displayOffsets = copy.getCenterOffsets();
            m_renderBox = new Rectangle();
            m_blockSize = 0;
            // Depth 2 is the default for every direction; setDirection lowers it only for Up.
            setZDepth(2);
        }

        /// <summary>
        /// Copies the lists as the constructor above does, then the laser fields.
        /// </summary>
        public LaserEntityRepresentation(LaserEntityRepresentation copy)
            : this((EntityRepresentation)copy)
        {
            // The chained constructor shares the lists; these lines then copy the box, block size
            // and direction.
            m_renderBox = copy.m_renderBox;
            m_blockSize = copy.m_blockSize;
            m_direction = copy.m_direction;
        }

        /// <summary>
        /// Set the tile area where we will render if we run over more than one tile.
        /// This rectangle should be in terms of the tile coordinates, so it's
        /// position represents the upper left most tiles location, and it's dimensions
        /// represent the width and height of how many tiles we want to display over.
        /// </summary>
        public void setRenderBox(Rectangle r)
        {
            m_renderBox = r;
        }

        /// <summary>
        /// Set the size of the tile in pixels.
        /// </summary>
        public void setBlockSize(int s)
        {
            m_blockSize = s;
        }

        /// <summary>
        /// Set the facing direction for the laser entity.
        /// </summary>
        /// <param name="newDir"></param>
        public void setDirection(Facing newDir)
        {
            m_direction = newDir;
            if (newDir == Facing.Up)
            {
                setZDepth(0);
            }
        }

        public override void render(SpriteBatch drawSurface)
        {
            // Unlike the base render, the tint is fixed to White and no camera position is added.
            if (m_currentTextureIndex < m_textures.Count && m_currentTextureIndex >= 0)
            {
                Point displayOffset = getCenterOffset();
                Vector2 nothing = new Vector2();
                float angle = 0;
                // Each loop advances by m_blockSize / 2 or / 4, so m_blockSize must be large
                // enough for that step to be positive.
                if (m_direction == Facing.Up)
                {
                    // Example: box (0, 0, 32, 96), block 32, offset zero: strips 16 high start at
                    // y = -16 and six are drawn, the last spanning y 64 to 80; at y = 80 the test
                    // 96 < 96 fails.
                    Rectangle modifiedDrawRect = new Rectangle(m_renderBox.X - m_blockSize / 2 + displayOffset.X,
                                                               m_renderBox.Y - m_blockSize / 2 + displayOffset.Y,
                                                               m_renderBox.Width, m_blockSize / 2);
                    while (modifiedDrawRect.Y + modifiedDrawRect.Height < m_renderBox.Y + m_renderBox.Height + displayOffset.Y)
                    {
                        drawSurface.Draw(m_textures[m_currentTextureIndex], modifiedDrawRect, null, Color.White, angle,
                                         nothing, m_flipEffect, 0);
                        modifiedDrawRect.Offset(0, m_blockSize / 2);
                    }
                }
                else if (m_direction == Facing.Down)
                {
                    // Quarter-block strips start half a block above the box and stop once their
                    // bottom edge comes within one block plus |offset.Y| of the box bottom.
                    Rectangle modifiedDrawRect = new Rectangle(m_renderBox.X - m_blockSize / 2 + displayOffset.X,
                                                               m_renderBox.Y - m_blockSize / 2 + displayOffset.Y,
                                                               m_renderBox.Width, m_blockSize / 4);
                    while (modifiedDrawRect.Y + modifiedDrawRect.Height < m_renderBox.Y + m_renderBox.Height -
                                (Math.Abs(displayOffset.Y) + m_blockSize))
                    {
                        drawSurface.Draw(m_textures[m_currentTextureIndex], modifiedDrawRect, null, Color.White, angle,
                                         nothing, m_flipEffect, 0);
                        modifiedDrawRect.Offset(0, m_blockSize / 4);
                    }
                }
                else if (m_direction == Facing.Left)
                {
                    // Starts half a block right of the box's X and tiles half-block columns
                    // rightward until within half a block plus |offset.X| of the right edge.
                    Rectangle modifiedDrawRect = new Rectangle(m_renderBox.X + m_blockSize / 2 + displayOffset.X,
                                                               m_renderBox.Y - m_blockSize / 2 + displayOffset.Y,
                                                               m_blockSize / 2, m_renderBox.Height);
                    while (modifiedDrawRect.X + modifiedDrawRect.Width < m_renderBox.X + m_renderBox.Width -
                                (Math.Abs(displayOffset.X) + m_blockSize / 2))
                    {
                        drawSurface.Draw(m_textures[m_currentTextureIndex], modifiedDrawRect, null, Color.White, angle,
                                         nothing, m_flipEffect, 0);
                        modifiedDrawRect.Offset(m_blockSize / 2, 0);
                    }
                }
                else if (m_direction == Facing.Right)
                {
                    // Starts half a block left of the box and keeps going while the right edge is
                    // below the box's right minus offset.X plus half a block, so it can run past
                    // the box edge.
                    Rectangle modifiedDrawRect = new Rectangle(m_renderBox.X - m_blockSize / 2 + displayOffset.X,
                                                               m_renderBox.Y - m_blockSize / 2 + displayOffset.Y,
                                                               m_blockSize / 2, m_renderBox.Height);
                    while (modifiedDrawRect.X + modifiedDrawRect.Width < m_renderBox.X + m_renderBox.Width - displayOffset.X
                                + m_blockSize / 2)
                    {
                        drawSurface.Draw(m_textures[m_currentTextureIndex], modifiedDrawRect, null, Color.White, angle,
                                         nothing, m_flipEffect, 0);
                        modifiedDrawRect.Offset(m_blockSize / 2, 0);
                    }
                }
            }
        }
    }
}
