/*
 * Picks one direction that leads away from a point by setting a single direction flag plus the
 * moving flag. setMove chooses only while moving is false, so stopMoving must run before a new
 * direction can be picked. The flags are public, so other code reads them to learn the chosen
 * direction.
 */
using System;
using Microsoft.Xna.Framework;

namespace ProjAlpha
{
    class FleeController : EntityController
    {
        public bool movingUp;
        public bool movingDown;
        public bool movingLeft;
        public bool movingRight;
        public bool moving;

        public FleeController() {
            stopMoving();
        }

        /// <summary>
        /// Clears all five flags, which lets the next setMove choose again.
        /// </summary>
        public void stopMoving()
        {
            this.moving = false;
            this.movingDown = false;
            this.movingLeft = false;
            this.movingRight = false;
            this.movingUp = false;
        }

        public void setMove(Vector2 goPoint, Vector2 position)
        {
            // A direction already set is kept. When |X| equals |Y|, for example a difference of
            // (3, -3), neither branch runs and no flag is set.
            if (!this.moving)
            {
                //Calculate the difference between the points
                Vector2 difference = Vector2.Subtract(goPoint, position);
                //Dominant axis facing => X
                if (Math.Abs(difference.X) > Math.Abs(difference.Y))
                {
                    // Flags go opposite the difference's sign: goPoint to the left (X < 0) sets
                    // movingRight.
                    if (difference.X < 0)
                    {
                        this.moving = true;
                        this.movingRight = true;
                    }
                    else
                    {
                        this.moving = true;
                        this.movingLeft= true;
                    }
                }   //Dominant axis facing => Y
                else if (Math.Abs(difference.X) < Math.Abs(difference.Y))
                {
                    // Y dominates here; a negative Y difference sets movingDown and a positive one
                    // sets movingUp.
                    if (difference.Y < 0)
                    {
                        this.moving = true;
                        this.movingDown = true;
                    }
                    else
                    {
                        this.moving = true;
                        this.movingUp = true;
                    }
                }
            }
        }
    }
}
