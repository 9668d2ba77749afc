/*
 * Holds the drawable state of one game entity: a list of frame textures whose parallel label list
 * groups consecutive frames into named animations, per-frame display offsets and collision
 * rectangles, and a position and size that follow the current frame. changeTexture is the one
 * place that switches frames, resizing the draw rectangle around a fixed center, and updateFrame
 * and changeAnimation choose which index to pass it. render draws the current frame shifted by its
 * display offset and the camera position. The copy constructor shares the frame lists with its
 * source and takes over the source's place in its RepresentationManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha
{
    public class EntityRepresentation
    {
        /// <summary>
        /// Index into m_textures, m_textureLabels, m_displayOffsets and m_collisionRectangles for
        /// the shown frame; -1 means no frame is chosen and render draws nothing.
        /// </summary>
        protected int m_currentTextureIndex;
        protected int m_zDepth;
        protected SpriteEffects m_flipEffect = SpriteEffects.None;
        /// <summary>
        /// Parallel lists: entry i of each belongs to frame i, and equal labels on consecutive
        /// entries form one animation.
        /// </summary>
        protected List<Texture2D> m_textures;
        protected List<string> m_textureLabels;
        protected List<Point> m_displayOffsets;
        /// <summary>
        /// Top-left corner in pixels; m_dimensions is the current frame's texture size, and
        /// m_drawRect is these two truncated to ints.
        /// </summary>
        protected Vector2 m_point;
        protected Vector2 m_dimensions;
        protected Rectangle m_drawRect;
        /// <summary>
        /// The draw rectangle as it was before the latest setPoint or setCenter.
        /// </summary>
        protected Rectangle m_oldDrawRect;
        protected List<Rectangle> m_collisionRectangles;
        protected RepresentationManager m_representationManager;
        /// <summary>
        /// Set whenever position or frame changes, and cleared by render after a draw.
        /// </summary>
        protected bool m_isUpdated;
        protected string m_name;
        private string m_currentTextureName;
        private string m_fileName;
        private bool m_isReady;
        private string m_file;
        private bool m_hasMultipleSequences;
        private double m_framerateScale;
        private bool m_isMeltable;
        private string m_meltsIntoRep;
        private string m_meltsIntoBehavior;
        private Color m_color = Color.White;

        public bool GetIsReady()
        {
            return m_isReady;
        }

        public string CurrentTextureName
        {
            get { return m_currentTextureName; }
            set { m_currentTextureName = value; }
        }

        /// <summary>
        /// Sets the tint to be applied when drawing the animation.
        /// </summary>
        public void SetColor(Color c)
        {
            m_color = c;
        }

        /// <summary>
        /// Sets the area on the screen where we will draw the animation, this rect is relative to it's parent drawable object,
        /// such as the tile map grid or a menu.
        /// </summary>
        public void SetDrawRect(Rectangle rect)
        {
            m_drawRect = rect;
        }

        // We need to create a copy each time we choose to use this entity, to produce unique locations on the
        // bounding box, unlike its originator, while ensuring that they all have the same animation set.
        public EntityRepresentation(EntityRepresentation copy)
        {
            // Lists are reference types and are assigned, not cloned, so this copy and its source
            // share frames, labels, offsets and collision boxes; editing one's collision boxes
            // edits both, while position and draw rectangle are copied values that can diverge.
            m_name = copy.GetName();
            m_textureLabels = copy.getTextureLabels();
            m_textures = copy.getTextures();
            m_currentTextureIndex = copy.getCurrentTextureID();
            m_displayOffsets = copy.getCenterOffsets();
            m_zDepth = copy.getZDepth();
            m_point = copy.getPoint();
            m_dimensions = copy.getDims();
            m_drawRect = copy.getDrawRectangle();
            // Tint, flip effect and the ready flag are not copied, so the new instance starts
            // White, unflipped and with GetIsReady false.
            m_currentTextureName = copy.m_currentTextureName;

            m_collisionRectangles = copy.m_collisionRectangles;
            m_fileName = copy.m_fileName;
            m_hasMultipleSequences = copy.m_hasMultipleSequences;
            m_file = copy.m_file;
            m_framerateScale = copy.m_framerateScale;
            m_isMeltable = copy.m_isMeltable;
            m_meltsIntoRep = copy.m_meltsIntoRep;
            m_meltsIntoBehavior = copy.m_meltsIntoBehavior;
            // The copy replaces its source in the source's manager, so afterwards the manager
            // holds this instance in place of the source.
            if (copy.getMyManager() != null)
            {
                m_representationManager = copy.getMyManager();
                m_representationManager.removeRepresentation(copy);
                m_representationManager.addRepresentation(this);
            }
        }

        public string GetPathRelativeToContentDir()
        {
            return m_fileName;
        }

        public void SetFlipEffect(SpriteEffects flip)
        {
            m_flipEffect = flip;
        }

        /// <summary>
        /// Given a string ax where a, and x are characters. If 'a' is '1', the horizontal flip effect
        /// is applied to the sprite, if 'x' is '1', the vertical flip effect is applied to the sprite.
        /// </summary>
        public void SetFlipEffectViaString(string value)
        {
            // flip starts as None on each call, so an earlier flip never carries over. Example:
            // "10" gives horizontal only and "11" gives both. A null or one-character string makes
            // the indexing throw, and the catch falls back to None even when the first character
            // was '1'.
            SpriteEffects flip = SpriteEffects.None;
            try
            {
                if (value[0] == '1')
                {
                    flip |= SpriteEffects.FlipHorizontally;
                }
                if (value[1] == '1')
                {
                    flip |= SpriteEffects.FlipVertically;
                }
            }
            catch (Exception)
            {
                flip = SpriteEffects.None;
            }
            m_flipEffect = flip;
        }
        public SpriteEffects GetFlipEffect()
        {
            return m_flipEffect;
        }
        public void Initialize()
        {
            m_point = new Vector2(0, 0);
            m_dimensions = new Vector2(0, 0);
            m_drawRect = new Rectangle((int)m_point.X, (int)m_point.Y, (int)m_dimensions.X, (int)m_dimensions.Y);
            m_oldDrawRect = new Rectangle((int)m_point.X, (int)m_point.Y, (int)m_dimensions.X, (int)m_dimensions.Y);
            m_textures = new List<Texture2D>();
            m_textureLabels = new List<string>();
            m_displayOffsets = new List<Point>();
            // -1 marks no current frame; render, changeTexture and the offset lookups each check
            // for it.
            m_currentTextureIndex = -1;
            m_collisionRectangles = new List<Rectangle>();
            m_zDepth = 0;
            m_isUpdated = true;
            m_name = null;
            m_currentTextureName = "";
            m_hasMultipleSequences = false;
            m_file = "";
            m_framerateScale = 1.0;
            m_isMeltable = false;
            m_meltsIntoRep = "";
            m_meltsIntoBehavior = "";
        }
        public EntityRepresentation()
        {
            Initialize();
        }

        public bool HasMultipleSequences()
        {
            return m_hasMultipleSequences;
        }

        /// <summary>
        /// Return the name of this representation.
        /// </summary>
        public string GetName()
        {
            return m_name;
        }

        /// <summary>
        /// Return the file path to the rep.xml file this was created from.
        /// </summary>
        public string GetFile()
        {
            return m_file;
        }

        /// <summary>
        /// Change the current texture of the object.
        /// </summary>
        protected void SetCurrentTexture(int texture)
        {
            m_currentTextureIndex = texture;
            changeTexture(m_currentTextureIndex);
        }

        // Need to initialize the entity with all needed info
        public EntityRepresentation(List<Texture2D> givenTextures, List<string> labels, List<Point> offs,
            int initialTexture, List<Rectangle> collisions, int zDep, string name, string path,
            string file, bool isReady, bool hasMultipleSequences, double framerateScale, bool isMeltable)
        {
            // Initialize runs first so that every field this constructor does not set, such as the
            // melt targets, keeps its default.
            Initialize();
            m_framerateScale = framerateScale;
            m_textures = givenTextures;
            m_textureLabels = labels;
            m_displayOffsets = offs;
            // Must come after m_textures and m_textureLabels are assigned, since changeTexture
            // reads both to size the frame and name it.
            SetCurrentTexture(initialTexture);
            m_collisionRectangles = collisions;
            m_zDepth = zDep;
            m_name = name;
            m_fileName = path;
            m_isReady = isReady;
            m_hasMultipleSequences = hasMultipleSequences;
            // Keeps only the part after the first "\Content\"; for "bin\Content\reps\ice.xml" this
            // gives "reps\ice.xml".
            m_fileName = m_fileName.Substring(m_fileName.IndexOf("\\Content\\") + "\\Content\\".Length);
            m_file = file;
            m_isMeltable = isMeltable;
        }

        public double getFramerateScale()
        {
            return m_framerateScale;
        }
        public bool getIsMeltable()
        {
            return m_isMeltable;
        }
        public void setIsMeltable(bool isMeltable)
        {
            m_isMeltable = isMeltable;
        }
        
        public void setMeltsIntoRep(string targetRep)
        {
            m_meltsIntoRep = targetRep;
        }
        public string getMeltsIntoRep()
        {
            return m_meltsIntoRep;
        }
        public string getMeltsIntoBehavior()
        {
            return m_meltsIntoBehavior;
        }
        
        public void setMeltsIntoBehavior(string targetBehavior)
        {
            m_meltsIntoBehavior = targetBehavior;
        }
        
        public void setFramerateScale(double framerate)
        {
            m_framerateScale = framerate;
        }

        public void setManager(RepresentationManager newManager)
        {
            m_representationManager = newManager;
        }
        public RepresentationManager getMyManager()
        {
            return m_representationManager;
        }
        public List<Texture2D> getTextures()
        {
            return m_textures;
        }
        public List<string> getTextureLabels()
        {
            return m_textureLabels;
        }
        /// <summary>
        /// Advances one frame within the current animation: it moves to the next index only when
        /// that index carries the same label, otherwise it jumps back to the first index with the
        /// current label. Example with labels [idle, idle, run, run]: from 0 it goes to 1; from 1
        /// the next label is run, so it returns to IndexOf(idle) = 0. With no current frame (-1) it
        /// starts at index 0.
        /// </summary>
        public virtual void updateFrame()
        {
            int nextTexture = m_currentTextureIndex + 1;
            // Wraps to 0 past the last frame; the label check below decides whether index 0
            // belongs to the same animation.
            if (nextTexture >= m_textureLabels.Count)
            {
                nextTexture = 0;
            }
            // && binds tighter than ||, so the label lookup is skipped when the index is -1. A
            // one-frame animation wraps onto itself, fails nextTexture != current, and IndexOf
            // returns the same index, so nothing changes.
            if (m_currentTextureIndex == -1 || m_textureLabels[nextTexture].Equals(m_textureLabels[m_currentTextureIndex]) && 
                    nextTexture != m_currentTextureIndex)
            {
                changeTexture(nextTexture);
            }
            else
            {
                // effective ignore texture index as it loops within its own labels.
                int actualNext = m_textureLabels.IndexOf(m_textureLabels[m_currentTextureIndex]);
                if (actualNext != m_currentTextureIndex)
                {
                    changeTexture(actualNext);
                }
            }
        }

        public virtual void render(SpriteBatch drawSurface)
        {
            // Draws nothing while no frame is chosen or the index is past the texture list.
            if (m_currentTextureIndex < m_textures.Count && m_currentTextureIndex >= 0)
            {
                Point displayOffset = getCenterOffset();
                // The frame's display offset and the camera position both shift a temporary
                // rectangle; the stored m_drawRect stays untouched.
                displayOffset = new Point(displayOffset.X + Singletons.Instance.Game.GetCamera().pos.X, displayOffset.Y + Singletons.Instance.Game.GetCamera().pos.Y);
                Vector2 nothing = new Vector2();
                Rectangle modifiedDrawRect = new Rectangle(m_drawRect.X + displayOffset.X, m_drawRect.Y + displayOffset.Y,
                                                           m_drawRect.Width, m_drawRect.Height);
                float angle = 0;
                // A null source draws the whole texture scaled to the rectangle, with zero origin
                // and rotation and layer depth 0.
                drawSurface.Draw(m_textures[m_currentTextureIndex], modifiedDrawRect, null, m_color, angle, nothing,
                                 m_flipEffect, 0);
                m_isUpdated = false;
            }
        }

        public void setZDepth(int newZDepth)
        {
            m_zDepth = newZDepth;
        }
        public int getZDepth()
        {
            return m_zDepth;
        }
        /// <summary>
        /// Indexes directly, so it needs a chosen frame; getCollisionBox relies on it when there
        /// are no collision boxes.
        /// </summary>
        public Texture2D getCurrentTexture()
        {
            return m_textures[m_currentTextureIndex];
        }

        public Rectangle getDrawRectangle()
        {
            return m_drawRect;
        }

        public virtual void setPoint(Vector2 newPoint)
        {
            // Only the corner moves; the size stays that of the current frame.
            m_oldDrawRect = m_drawRect;
            m_point.X = newPoint.X;
            m_point.Y = newPoint.Y;
            m_drawRect = new Rectangle((int)m_point.X, (int)m_point.Y, (int)m_dimensions.X, (int)m_dimensions.Y);
            m_isUpdated = true;
        }

        public virtual void setCenter(Vector2 newPoint)
        {
            m_oldDrawRect = m_drawRect;
            // Example: center (50, 50) with dims (20, 10) puts the corner at (40, 45).
            m_point.X = newPoint.X - m_dimensions.X / 2;
            m_point.Y = newPoint.Y - m_dimensions.Y / 2;
            m_drawRect = new Rectangle((int)m_point.X, (int)m_point.Y, (int)m_dimensions.X, (int)m_dimensions.Y);
            m_isUpdated = true;
        }

        public void setCollisionBox(Rectangle collisionRect)
        {
            // Overwrites only entry 0, the one getCollisionBox returns, so the list must already
            // hold an entry; copies made from the same source see the change too.
            m_collisionRectangles[0] = collisionRect;
        }

        public Vector2 getPoint()
        {
            return m_point;
        }

        /// <summary>
        /// Does not share the same reference as the point, this is very slow, do not call it a lot.
        /// </summary>
        public Point getCenterPoint()
        {
            // Convert.ToInt32 rounds to the nearest int, whereas the draw rectangle truncates.
            return new Point(Convert.ToInt32(m_point.X + m_dimensions.X / 2), Convert.ToInt32(m_point.Y + m_dimensions.Y / 2));
        }

        public Vector2 getDims()
        {
            return m_dimensions;
        }
        public int getCurrentTextureID()
        {
            return m_currentTextureIndex;
        }

        /// <summary>
        /// Switches frame while keeping the sprite's center fixed, since frames may differ in size.
        /// Example: corner (10, 10) with dims 20x20 has center (20, 20); a 40x30 frame then gets
        /// corner (0, 5). An id of -1, as IndexOf returns for an unknown label, or one past the
        /// list is ignored.
        /// </summary>
        public void changeTexture(int newTextureID)
        {
            if (newTextureID < m_textures.Count && newTextureID != -1)
            {
                Vector2 center = new Vector2(m_point.X + m_dimensions.X / 2, m_point.Y + m_dimensions.Y / 2);
                m_currentTextureIndex = newTextureID;
                m_dimensions = new Vector2(m_textures[newTextureID].Width, m_textures[newTextureID].Height);
                m_point = new Vector2(center.X - m_dimensions.X / 2, center.Y - m_dimensions.Y / 2);
                m_drawRect = new Rectangle((int)m_point.X, (int)m_point.Y, (int)m_dimensions.X, (int)m_dimensions.Y);
                m_isUpdated = true;
                // Ties CurrentTextureName to the label of the newly shown frame.
                m_currentTextureName = m_textureLabels[m_currentTextureIndex];
            }
        }

        /// <summary>
        /// Switches to the given animation unless it is already the current one.
        /// </summary>
        public void changeAnimation(string newAnim)
        {
            // With no current frame it first selects the animation, so the comparison below has an
            // index to read.
            if (m_currentTextureIndex == -1)
            {
                m_currentTextureName = newAnim;
                changeTexture(m_textureLabels.IndexOf(newAnim));
            }
            // Asking again for the animation already playing does nothing, so calling this every
            // frame keeps the frame cycle running instead of restarting it at its first frame.
            if (!newAnim.Equals(m_textureLabels[m_currentTextureIndex]))
            {
                m_currentTextureName = newAnim;
                changeTexture(m_textureLabels.IndexOf(newAnim));
            }
        }

        public List<Rectangle> getCollisionBoxes()
        {
            return m_collisionRectangles;
        }

        /// <summary>
        /// Collision rectangles are looked up per frame here: it returns the corner of the entry at
        /// the current index, or Point.Zero when the list is null, the index is -1 or the list is
        /// too short.
        /// </summary>
        public Point getCollisionOffset()
        {
            if (m_collisionRectangles != null)
            {
                if (m_currentTextureIndex < m_collisionRectangles.Count && m_currentTextureIndex != -1)
                {
                    return new Point(m_collisionRectangles[m_currentTextureIndex].X, m_collisionRectangles[m_currentTextureIndex].Y);
                }
            }
            return Point.Zero;
        }

        /// <summary>
        /// Falls back to the current frame's full size at (0, 0) when there are no collision boxes.
        /// </summary>
        public Rectangle getCollisionBox()
        {
            if (m_collisionRectangles.Count > 0)
            {
                return GetCollisionBoxAtIndex(0);
            }
            return new Rectangle(0, 0, getCurrentTexture().Width, getCurrentTexture().Height);
        }

        /// <summary>
        /// Same per-frame lookup as getCollisionOffset; render adds the result to the draw
        /// position, and Point.Zero is used when the current frame has no entry.
        /// </summary>
        public Point getCenterOffset()
        {
            if (m_displayOffsets != null)
            {
                if (m_currentTextureIndex < m_displayOffsets.Count && m_currentTextureIndex != -1)
                {
                    return m_displayOffsets[m_currentTextureIndex];
                }
            }
            return Point.Zero;
        }

        /// <summary>
        /// Returns the textures index.
        /// </summary>
        public int GetCurrentTextureIndex()
        {
            return m_currentTextureIndex;
        }

        /// <summary>
        /// Returns the requested collision box.
        /// </summary>
        public Rectangle GetCollisionBoxAtIndex(int index)
        {
            return m_collisionRectangles[index];
        }

        /// <summary>
        /// Sets the specified collision box to the specified rectangle
        /// </summary>
        public void SetCollisionRectangleAtIndex(int index, Rectangle rect)
        {
            m_collisionRectangles[index] = rect;
        }

        /// <summary>
        /// which picks the field: 0 X, 1 Y, 2 Width, 3 Height; any other value writes the rectangle
        /// back unchanged.
        /// </summary>
        public void SetCollisionRectangleAtIndex(int index, int which, int value)
        {
            // Rectangle is a struct, so the list hands back a copy; the edit only takes effect
            // through the write-back below.
            Rectangle col = m_collisionRectangles[index];
            switch (which)
            {
                case 0:
                    col.X = value;
                    break;
                case 1:
                    col.Y = value;
                    break;
                case 2:
                    col.Width = value;
                    break;
                case 3:
                    col.Height = value;
                    break;
                default:
                    break;
            }
            m_collisionRectangles[index] = col;
        }

        public void SetCollisionRectangleForEverything(int which, int value)
        {
            // Applies the same field edit to every collision rectangle, e.g. which = 2 and value =
            // 16 give every box width 16; the copy and write-back are needed for the same struct
            // reason.
            for (int i = 0; i < m_collisionRectangles.Count; i++)
            {
                Rectangle col = m_collisionRectangles[i];
                switch (which)
                {
                    case 0:
                        col.X = value;
                        break;
                    case 1:
                        col.Y = value;
                        break;
                    case 2:
                        col.Width = value;
                        break;
                    case 3:
                        col.Height = value;
                        break;
                    default:
                        break;
                }
                m_collisionRectangles[i] = col;
            }
        }

        /// <summary>
        /// Returns the offset at the given index.
        /// </summary>
        public Point GetOffsetAtIndex(int index)
        {
            return m_displayOffsets[index];
        }

        /// <summary>
        /// Overwrites the display offsets of every frame, not the collision boxes.
        /// </summary>
        public void SetCenterOffsetForEverything(Point p)
        {
            // Afterwards every frame shares one display offset, which render adds to the draw
            // position.
            for (int i = 0; i < m_displayOffsets.Count; i++)
            {
                m_displayOffsets[i] = p;
            }
        }

        public void SetCenterOffset(int index, Point p)
        {
            m_displayOffsets[index] = p;
        }

        public List<Point> getCenterOffsets()
        {
            return m_displayOffsets;
        }
        public void setUpdate(bool isUpdated)
        {
            m_isUpdated = isUpdated;
        }
    }
}
