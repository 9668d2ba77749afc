using System;
using Microsoft.Xna.Framework;

namespace ProjAlpha
{
    /// <summary>
    /// This Representation will try to follow a given target to with in 1 direction change
    /// of matching the position of the target.
    /// </summary>
    public class FollowController : EntityController
    {
        public bool movingUp;
        public bool movingDown;
        public bool movingLeft;
        public bool movingRight;
        public bool moving;

        public FollowController()
        {
            stopMoving();
        }

        public void stopMoving()
        {
            this.moving = false;
            this.movingDown = false;
            this.movingLeft = false;
            this.movingRight = false;
            this.movingUp = false;
        }
        
        /// <summary>
        /// Drops each direction once the other box's center lies on the far side of this box in
        /// that direction. moving is cleared only after all four directions are cleared.
        /// </summary>
        public void stopMoving(Rectangle myBox,Rectangle otherBox)
        {
            if (movingDown && otherBox.Center.Y > myBox.Center.Y)
            {
                movingDown = false;
            }
            if (movingLeft && otherBox.Center.X < myBox.Center.X)
            {
                movingLeft = false;
            }
            if (movingRight && otherBox.Center.X > myBox.Center.X)
            {
                movingRight = false;
            }
            if (movingUp && otherBox.Center.Y < myBox.Center.Y)
            {
                movingUp = false;
            }
            if (!movingDown && !movingLeft && !movingRight && !movingUp)
            {
                moving = false;
            }
        }
        
        /// <summary>
        /// Codes: 1 right, 2 left, 3 down, 4 up, 0 none. When several flags are set, right wins,
        /// then left, then down.
        /// </summary>
        public int getMoving()
        {
            if (movingRight) return 1;
            if (movingLeft) return 2;
            if (movingDown) return 3;
            if (movingUp) return 4;
            return 0;
        }

        /// <summary>
        /// Updates the entities position to make it closer to the point p
        /// </summary>
        /// <param name="goPoint">The position to go to</param>
        /// <param name="position">Current position of the entity</param>
        public void setMove(Vector2 goPoint, Vector2 position)
        {
            // A new direction is picked only while stopped, so one call sets at most one direction
            // and later calls do nothing until movement is stopped.
            if (!this.moving)
            {
                //Calculate the difference between the points
                Vector2 difference = Vector2.Subtract(goPoint, position);
                //Dominant axis facing => X
                if (Math.Abs(difference.X) > Math.Abs(difference.Y))
                {
                    if (difference.X < 0)
                    {
                        this.moving = true;
                        this.movingLeft = true;
                    }
                    else
                    {
                        this.moving = true;
                        this.movingRight = true;
                    }
                }   //Dominant axis facing => Y
                else if (Math.Abs(difference.X) < Math.Abs(difference.Y))
                {
                    if (difference.Y < 0)
                    {
                        this.moving = true;
                        this.movingUp = true;
                    }
                    else
                    {
                        this.moving = true;
                        this.movingDown = true;
                    }
                }
            }
        }

    }
}
