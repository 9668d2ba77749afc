using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/*
 * A type of class meant to render all entity representations stored inside a list.
 */
namespace ProjAlpha
{
    /// <summary>
    /// Owns the draw list and sorts it by depth each frame before drawing.
    /// </summary>
    public class RepresentationManager
    {
        protected List<EntityRepresentation> representationsList;

        public RepresentationManager()
        {
            representationsList = new List<EntityRepresentation>();
        }

        //adds an entity on top of old entity representations.
        public void addRepresentation(EntityRepresentation newRepresentation)
        {
            representationsList.Add(newRepresentation);
            // Links the representation back so it can remove itself, as effects do.
            newRepresentation.setManager(this);
        }

        //removes a specific entity representation.
        public bool removeRepresentation(EntityRepresentation toRemove)
        {
            // Removes by reference; returns false if it was not in the list.
            return representationsList.Remove(toRemove);
        }

        /// <summary>
        /// Out-of-range indexes are ignored and return false.
        /// </summary>
        public bool removeRepresentation(int toRemove)
        {
            if (toRemove >= 0 && toRemove < representationsList.Count)
            {
                representationsList.RemoveAt(toRemove);
                return true;
            }
            return false;
        }

        //call to render all entity representations to a SpriteBatch.  Typically should only be called ONCE
        //per event cycle, and should be called between SpriteBatch call to Begin() and End().
        public void render(GameTime time, SpriteBatch toDrawTo)
        {
            //Depth sorting
            representationsList.Sort(compareEntityRepresentations);

            //draw each entity from t op to bottom
            foreach (EntityRepresentation entity in representationsList)
            {
                // The list is sorted in ascending order, so later entries are drawn over earlier
                // ones.
                entity.render(toDrawTo);
            }
        }

        //accessor for representations storage.
        public List<EntityRepresentation> getRepresentations()
        {
            return this.representationsList;
        }

        //clear all entities to render.
        public void clearAll()
        {
            representationsList.Clear();
        }


        //used to unambiguously sort EntityRepresentations based on their z-levels.
        private static int compareEntityRepresentations(EntityRepresentation x, EntityRepresentation y)
        {
            //z-depth calculation
            if (x.getZDepth() > y.getZDepth())
                return 1;
            if (x.getZDepth() < y.getZDepth())
                return -1;

            //if no z-depth difference, check effective area of overlaps.
            Vector4 xRect = new Vector4(x.getPoint().X, x.getPoint().Y, x.getDims().X, x.getDims().Y);
            // Positions include the centre offset so the comparison uses where each sprite
            // actually appears.
            xRect.X += x.getCenterOffset().X;
            xRect.Y += x.getCenterOffset().Y;
            Vector4 yRect = new Vector4(y.getPoint().X, y.getPoint().Y, y.getDims().X, y.getDims().Y);
            yRect.X += y.getCenterOffset().X;
            yRect.Y += y.getCenterOffset().Y;

            //Effective bottom, the rectangle that is physically lower on screen wins.
            if (xRect.Y + xRect.W != yRect.Y + yRect.W)
            {
                // At equal depth, the one whose bottom edge is lower on screen is drawn later, so
                // it appears in front.
                if (xRect.Y + xRect.W > yRect.Y + yRect.W)
                    return 1;
                else
                    return -1;
            }
            //Effective right, the rectangle that is physically right on screen wins.
            if (xRect.X + xRect.Z != yRect.X + yRect.Z)
            {
                if (xRect.X + xRect.Z > yRect.X + yRect.Z)
                    return 1;
                else
                    return -1;
            }
            //Effective size, the larger rectangle wins.
            if (xRect.W * xRect.Z != yRect.W * yRect.Z)
            {
                if (xRect.W * xRect.Z > yRect.W * yRect.Z)
                    return 1;
                else
                    return -1;
            }

            //otherwise neither is higher.
            return 0;
        }

    }

}
