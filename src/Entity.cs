/*
 * Base game object that keeps a position, a collision box, an animation timer and optional dialog
 * and behaviors, and is the type subclasses extend. setRepresentation binds an
 * EntityRepresentation, takes the collision box from it and syncs the framerate scale and meltable
 * flag. movePosition then places the entity, putting the box at position plus the representation's
 * collision offset and recording the first spot as initialPosition for reset. Each update adds
 * elapsed time and advances the representation's frame once the scaled interval is reached. Copies
 * go through MakeCopy and the overridable CopyAttributesFromAtoB, which subclasses extend for
 * their own fields.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ProjAlpha
{
    /// <summary>
    /// Entity that can be added to the game
    /// </summary>
    public class Entity
    {
        /// <summary>
        /// Public, and copied by CopyAttributesFromAtoB, so a copy carries the same name.
        /// </summary>
        public string name;
        protected bool paused;
        /// <summary>
        /// Top-left placement set by movePosition and moveToPosition; the collision box and draw
        /// center are derived from it when it changes, not stored relative to it.
        /// </summary>
        protected Vector2 position;
        /// <summary>
        /// Stays (0,0) until movePosition fills it, and reset returns the entity here.
        /// </summary>
        protected Vector2 initialPosition;
        protected Vector2 tilePosition;
        /// <summary>
        /// Per-texture boxes taken from the representation; setRepresentation picks the one at the
        /// current texture ID.
        /// </summary>
        protected List<Rectangle> collisionBoxes;
        protected EntityManager eManager;
        /// <summary>
        /// The single box every collision test reads. After a move its X/Y are position plus the
        /// representation's collision offset, truncated to int.
        /// </summary>
        protected Rectangle collisionBox;
        protected GameTime lastTime;
        protected int framesPerSec;
        /// <summary>
        /// Milliseconds per animation frame: 24 frames per second gives 1000/24 ≈ 41.67 ms.
        /// </summary>
        protected double timeBetweenFrames;
        /// <summary>
        /// Time gathered since the last frame advance; update resets it to zero rather than
        /// subtracting the interval.
        /// </summary>
        protected double totalMils;

        /// <summary>
        /// Set only by SetDialogFilename, when text was found or an image name was given while the
        /// dialogs file exists.
        /// </summary>
        protected bool m_hasDialog;
        protected string m_dialog;

        protected EntityRepresentation representation;

        protected string m_dialogFilename;
        protected Texture2D m_dialogImage;
        
        protected bool active;

        /// <summary>
        /// Divides the frame interval in update: 2 halves the wait to ≈20.83 ms at 24 fps, and 0.5
        /// doubles it. A scale of 0 makes the threshold infinite, so frames stop advancing.
        /// </summary>
        protected double m_framerateScale;

        // Behaviors
        protected MeltableBehavior m_meltableBehavior;
        protected TriggerableBehavior m_triggerableBehavior;

        /// <summary>
        /// Starts at (200,200) but leaves initialPosition at (0,0), so the first movePosition
        /// records the real starting point. Behaviors start detached until setRepresentation or
        /// MakeMeltable attaches one.
        /// </summary>
        public Entity(string myName)
        {
            this.name = myName;
            this.position = new Vector2(200f);
            this.tilePosition = new Vector2(0f);
            this.collisionBoxes = new List<Rectangle>(0);
            this.representation = new EntityRepresentation();
            this.eManager = null;
            this.collisionBox = new Rectangle(0, 0, 0, 0);
            this.paused = false;
            this.framesPerSec = 24;
            this.m_framerateScale = 1;
            this.timeBetweenFrames = 1000.0 / framesPerSec;
            this.totalMils = 0;

            m_hasDialog = false;
            m_dialog = "";

            active = true;

            m_meltableBehavior = null;
            m_triggerableBehavior = null;
        }

        /// <summary>
        /// The copy gets name, placement, boxes and timing through CopyAttributesFromAtoB; its
        /// representation, dialog, behaviors, flags and framerate scale keep the constructor's
        /// defaults.
        /// </summary>
        public virtual Entity MakeCopy()
        {
            Entity newEntity = new Entity(this.name);
            CopyAttributesFromAtoB(this, newEntity);
            return newEntity;
        }

        /// <summary>
        /// Empty hook for subclasses to release what they hold before removal.
        /// </summary>
        public virtual void CleanUpBeforeRemoving()
        {

        }

        public virtual bool HasDialog()
        {
            return m_hasDialog;
        }

        /// <summary>
        /// Writes the same field as setFramerateScale.
        /// </summary>
        public void SetTimeScale(double time)
        {
            m_framerateScale = time;
        }

        public bool IsMeltable()
        {
            return !(null == m_meltableBehavior);
        }
        public bool IsTriggerable()
        {
            return !(null == m_triggerableBehavior);
        }

        public MeltableBehavior GetBehaviorMeltable() { return m_meltableBehavior; }
        public TriggerableBehavior GetBehaviorTriggerable() { return m_triggerableBehavior; }

        /// <summary>
        /// Creates and registers a behavior only when none exists, so repeated calls keep the first
        /// behavior. The global entity manager is told, not the eManager field.
        /// </summary>
        public void MakeMeltable()
        {
            if (m_meltableBehavior == null)
            {
                m_meltableBehavior = new MeltableBehavior(this);
                Singletons.Instance.EntityManager.updateEntityBehavior(this);
            }
        }

        /// <summary>
        /// Notifies the global entity manager on every call, including when no behavior was
        /// attached.
        /// </summary>
        public void RemoveMeltable()
        {
            m_meltableBehavior = null;
            Singletons.Instance.EntityManager.updateEntityBehavior(this);
        }

        /// <summary>
        /// Unlike MakeMeltable, the entity manager is not notified here.
        /// </summary>
        public void MakeTriggerable()
        {
            if (m_triggerableBehavior == null)
            {
                m_triggerableBehavior = new TriggerableBehavior(this);
            }
        }

        public string GetDialogText()
        {
            return m_dialog;
        }

        public string GetDialogFilename()
        {
            return m_dialogFilename;
        }

        /// <summary>
        /// Stores the name, then branches on its case-sensitive extension. A ".txt" name pulls its
        /// lines from the shared dialogs file and appends them, with no separator, to whatever
        /// m_dialog already holds. An image name only flags dialog if that file exists. Other
        /// extensions store the name alone, and a null name throws at EndsWith.
        /// </summary>
        public void SetDialogFilename(string dialogFilename)
        {
            m_dialogFilename = dialogFilename;
            // Relative path, so it resolves against the working directory.
            string _dialogsFile = System.IO.Path.Combine("Content", "dialogs", "dialogs.dlgs");

            if (dialogFilename.EndsWith(".txt"))
            {
                List<string> theDialog = Utils.FindDialogLines(_dialogsFile, dialogFilename);
                foreach (string s in theDialog)
                {
                    m_dialog += s;
                }

                // An empty lookup leaves m_hasDialog as it was rather than clearing it.
                if (m_dialog != "") { m_hasDialog = true; }
            }

            if (dialogFilename.EndsWith(".jpg") || dialogFilename.EndsWith(".jpeg") ||
                dialogFilename.EndsWith(".png"))
            {
                if (System.IO.File.Exists(_dialogsFile))
                {
                    // The name is kept as given, so a saved level writes it back the same way;
                    // PlayerTalksWithEntity loads it as the asset dialogs\<name>.
                    m_hasDialog = true;
                    m_dialog = "";
                }
            }
        }

        /// <summary>
        /// Vectors and rectangles are structs, so each is an independent value. The collisionBoxes
        /// list is rebuilt so the two entities never share one list, while eManager and lastTime
        /// are shared references.
        /// </summary>
        protected virtual void CopyAttributesFromAtoB(Entity a, Entity b)
        {
            b.name = a.name;
            b.position = new Vector2(a.position.X, a.position.Y);
            b.initialPosition = new Vector2(a.initialPosition.X, a.initialPosition.Y);
            b.tilePosition = new Vector2(a.tilePosition.X, a.tilePosition.Y);
            b.collisionBoxes = new List<Rectangle>();
            foreach (Rectangle r in a.collisionBoxes)
            {
                b.collisionBoxes.Add(new Rectangle(r.X, r.Y, r.Width, r.Height));
            }
            b.eManager = a.eManager;
            b.collisionBox = new Rectangle(a.collisionBox.X, a.collisionBox.Y,
                a.collisionBox.Width, a.collisionBox.Height);
            b.lastTime = a.lastTime;
            b.framesPerSec = a.framesPerSec;
            b.timeBetweenFrames = a.timeBetweenFrames;
            b.totalMils = a.totalMils;
        }

        public void setEntityManager(EntityManager newEM)
        {
            this.eManager = newEM;
        }

        public void setFramerateScale(double time)
        {
            m_framerateScale = time;
        }

        /// <summary>
        /// Re-reads framerate scale and meltable flag from the current representation without
        /// touching the collision box or center.
        /// </summary>
        public void updateFromRepresentation()
        {
            m_framerateScale = representation.getFramerateScale();

            if (representation.getIsMeltable())
            {
                MakeMeltable();
            }
            else
            {
                RemoveMeltable();
            }
        }

        /// <summary>
        /// Time accumulates even while paused, so on unpause a frame advances at once if the
        /// interval has already passed. At 60 updates per second (≈16.67 ms each) and scale 1, the
        /// third update reaches 50 ms ≥ 41.67 ms, advances one frame and drops the extra ≈8.3 ms by
        /// resetting to zero.
        /// </summary>
        public virtual void update(GameTime time, List<string> eventsList)
        {
            // Increase the current frame, regardless of movement
            double deltaMils = time.ElapsedGameTime.TotalMilliseconds;
            this.totalMils += deltaMils;

            if (this.totalMils >= (this.timeBetweenFrames / m_framerateScale) && !paused)
            {
                this.representation.updateFrame();
                this.totalMils = 0;
            }

            this.lastTime = time;
        }

        public virtual void setPaused(bool isPaused)
        {
            this.paused = isPaused;
        }

        public bool isActive()
        {
            return this.active;
        }
        public bool isPaused()
        {
            return this.paused;
        }

        // Hack: Why is this necessary?
        protected Point getCorrectOffset()
        {
            // Returns the representation's collision offset as a new Point; movePosition and
            // moveToPosition add it to the position to place the box.
            return new Point(this.representation.getCollisionOffset().X, this.representation.getCollisionOffset().Y);
        }
        /// <summary>
        /// Updates position, collision box and draw center together, the center getting the
        /// representation's center offset. initialPosition is taken only while it still equals
        /// (0,0), so a first move to (0,0) leaves it to be set by a later move.
        /// </summary>
        public void movePosition(Vector2 newPos)
        {
            this.position.X = newPos.X;
            this.position.Y = newPos.Y;
            // Hack: idk how to get this offset
            Point offSet = this.getCorrectOffset();
            this.collisionBox.X = (int)newPos.X + offSet.X;
            this.collisionBox.Y = (int)newPos.Y + offSet.Y;

            Point drawOffset = this.representation.getCenterOffset();
            Vector2 drawOffSetVec = new Vector2(drawOffset.X, drawOffset.Y);
            this.representation.setCenter(Vector2.Add(position, drawOffSetVec));

            if (initialPosition.Equals(Vector2.Zero))
            {
                initialPosition = new Vector2(newPos.X, newPos.Y);
            }
        }
        /// <summary>
        /// Used to move the entity directly without tweening. Does not change initialPosition.
        /// </summary>
        /// <param name="newPos"></param>
        public void moveToPosition(Vector2 newPos)
        {
            this.position.X = newPos.X;
            this.position.Y = newPos.Y;
            // Hack: idk how to get this offset
            Point offSet = this.getCorrectOffset();
            this.collisionBox.X = (int)newPos.X + offSet.X;
            this.collisionBox.Y = (int)newPos.Y + offSet.Y;
        }

        public virtual void reset()
        {
            // Reset the position
            this.active = true;
            position.X = initialPosition.X;
            position.Y = initialPosition.Y;
            // Restores the same box and draw offsets that movePosition applies, so reset and move
            // stay in line.
            collisionBox.X = (int)initialPosition.X + representation.getCollisionOffset().X;
            collisionBox.Y = (int)initialPosition.Y + representation.getCollisionOffset().Y;
            representation.setCenter(Vector2.Add(position, new Vector2(representation.getCenterOffset().X, representation.getCenterOffset().Y)));
        }

        public Vector2 getPosition()
        {
            return position;
        }

        /// <summary>
        /// Integer center of the collision box, so it follows the offset box rather than position;
        /// a 5x5 box at (10,20) gives (12,22).
        /// </summary>
        public Vector2 getCenter()
        {
            return new Vector2(collisionBox.Center.X, collisionBox.Center.Y);
        }

        /// <summary>
        /// Rectangle is a struct, so callers get a copy and changing it does not move the entity's
        /// box.
        /// </summary>
        public Rectangle getCollisionBox()
        {
            return collisionBox;
        }

        /// <summary>
        /// Keeps X/Y, so the box grows right and down from its current corner.
        /// </summary>
        public void ResizeCollisionBox(int width, int height)
        {
            collisionBox.Width = width;
            collisionBox.Height = height;
        }

        //  adjust collision "to a relative offset, relative to its current position"
		//	use this instead of modifyCollisionRectangle so that you don't end up 
		//	in a weird place            
        public void MoveCollisionBox(int dx, int dy)
        {
            collisionBox.X += dx;
            collisionBox.Y += dy;
        }

        /// <summary>
        /// Any value outside 0–3 leaves the box unchanged. The copy in temp is edited and written
        /// back because Rectangle is a struct.
        /// </summary>
        public void SetCollisionRectangle(int which, int value)
        {
            // 0 - x, 1 - y, 2 - width, 3 - height
            
            Rectangle temp = this.collisionBox;
            switch (which)
            {
                case 0:
                    temp.X = value;
                    break;
                case 1:
                    temp.Y = value;
                    break;
                case 2:
                    temp.Width = value;
                    break;
                case 3:
                    temp.Height = value;
                    break;
            }

            collisionBox = temp;
        }

        /// <summary>
        /// Sets the center to the bare position, without the center offset movePosition adds. If
        /// the current texture ID is a valid index, that box replaces the whole collision box, X/Y
        /// included: with three boxes, ID 1 takes boxes[1], while ID -1 or 3 only copies the draw
        /// rectangle's width and height and keeps X/Y. It then syncs scale and the meltable
        /// behavior as updateFromRepresentation does.
        /// </summary>
        public virtual void setRepresentation(EntityRepresentation newRepresentation)
        {
            this.representation = newRepresentation;
            representation.setCenter(position);
            collisionBoxes = this.representation.getCollisionBoxes();
            if (collisionBoxes.Count > this.representation.getCurrentTextureID() && this.representation.getCurrentTextureID() != -1)
            {
                this.collisionBox = this.collisionBoxes[this.representation.getCurrentTextureID()];
            }
            else
            {
                this.collisionBox.Width = this.representation.getDrawRectangle().Width;
                this.collisionBox.Height = this.representation.getDrawRectangle().Height;
            }

            m_framerateScale = newRepresentation.getFramerateScale();
            if (newRepresentation.getIsMeltable())
            {
                MakeMeltable();
            }
            else
            {
                RemoveMeltable();
            }
        }

        public EntityRepresentation getRepresentation()
        {
            return this.representation;
        }
        
        /// <summary>
        /// Grows the other box by radius in total, with half of it moved to the left and top:
        /// radius 10 puts 5 on each side, and radius 5 puts 2 on the left/top and 3 on the
        /// right/bottom. Only the local copy changes.
        /// </summary>
        public bool collidesWithInflated(Entity o, int radius)
        {
            Rectangle other = o.getCollisionBox();
            int newRadius = radius/2;
            other.X -= newRadius;
            other.Y -= newRadius;
            other.Width += (radius);
            other.Height += (radius);
            return this.getCollisionBox().Intersects(other);
        }
        /// <summary>
        /// XNA Intersects treats boxes that only share an edge as not colliding.
        /// </summary>
        public bool collidesWith(Entity o)
        {
            return this.getCollisionBox().Intersects(o.getCollisionBox());
        }

        public bool collidesWithRect(Rectangle rect)
        {
            return this.getCollisionBox().Intersects(rect);
        }

        /// <summary>
        /// Derives behaviors should kill cues!
        /// </summary>
        public virtual void killAllCues() { }

        public void setActive(bool active)
        {
            this.active = active;
        }
        
        /// <summary>
        /// The base version only stops cues through killAllCues.
        /// </summary>
        public virtual void killMe()
        {
            // Should be overridden
            killAllCues();
        }

    }
}
