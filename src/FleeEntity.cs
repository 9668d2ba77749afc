/*
 * Moves an entity at a fixed speed per second according to its controller's direction flags, then
 * handles whatever it touches. Each update applies movement unless paused. When the entity is idle
 * and watching another entity, it picks an animation from the direction between them. Blocks stop
 * the entity and push it back out. A dangerous entity reports hits on the player, the goal and
 * harmless follow entities, while a harmless one reports reaching a goal. The animation is then
 * set from the movement flags. wantToMove feeds the controller, and update relies on the wrapper
 * that setRepresentation installs.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
namespace ProjAlpha
{
    internal class FleeEntity : Entity
    {
        /// <summary>
        /// Holds the direction flags read on every update; it is cleared by reset and by block or
        /// goal collisions.
        /// </summary>
        protected FleeController controller;
        /// <summary>
        /// Speed in units per second, taken from the global flee speed at construction and carried
        /// over by MakeCopy.
        /// </summary>
        protected int currentSpeed;
        /// <summary>
        /// Selects the collision response: hits are reported against the player, the goal and
        /// harmless follow entities when true, and goal arrival is reported when false.
        /// </summary>
        protected bool dangerous;
        /// <summary>
        /// The entity that this one faces while idle; null turns facing off.
        /// </summary>
        protected Entity observed;
        /// <summary>
        /// Holds the same object as representation once setRepresentation has run, and gives access
        /// to the confused state.
        /// </summary>
        protected FollowEntityRepresentation myRepresentation;
        /// <summary>
        /// The copy is built through the name constructor, so it starts with its own fresh
        /// controller and the global speed before attributes are copied over.
        /// </summary>
        public override Entity MakeCopy()
        {
            FleeEntity copy = new FleeEntity(name);
            CopyAttributesFromAtoB(this, copy);
            return copy;
        }
        /// <summary>
        /// Beyond the base attributes, only dangerous and currentSpeed are copied; observed is left
        /// unset on the copy.
        /// </summary>
        protected override void CopyAttributesFromAtoB(Entity a, Entity b)
        {
            FleeEntity A, B;
            A = a as FleeEntity;
            B = b as FleeEntity;
            base.CopyAttributesFromAtoB(A, B);
            B.dangerous = A.dangerous;
            B.currentSpeed = A.currentSpeed;
        }

        public FleeEntity(string myName)
            : base(myName)
        {
            currentSpeed = Singletons.Instance.Globals.FleeEntitySpeed;
            controller = new FleeController();
            dangerous = false;
        }

        public override void setRepresentation(EntityRepresentation newRepresentation)
        {
            // The base call runs first so that representation holds the new object, which is then
            // wrapped and replaced by the wrapper.
            base.setRepresentation(newRepresentation);
            myRepresentation = new FollowEntityRepresentation(representation);
            representation = myRepresentation;
            myRepresentation.findConfusedTexture();
        }

        public override void reset()
        {
            // Stops the controller before the base reset, so that no leftover direction moves the
            // entity on the next update.
            controller.stopMoving();
            base.reset();
        }

        public void setDangerous(bool isDangerous)
        {
            dangerous = isDangerous;
        }

        public bool isDangerous()
        {
            return dangerous;
        }

        public void setInterestingEntity(Entity interestingEntity)
        {
            observed = interestingEntity;
        }

        public override void update(GameTime time, List<string> eventsList)
        {
            base.update(time, eventsList);
            bool moved = false;
            // Speed is per second; e.g. speed 120 over a 16 ms frame moves 1.92 units.
            float distanceMoved = currentSpeed * (float)time.ElapsedGameTime.TotalMilliseconds / 1000.0f;
            // Only movement is skipped while paused; collisions, facing and animation still run
            // below.
            if (!paused)
            {
                // Opposite flags set together cancel out, and a diagonal moves the full distance
                // on each axis, e.g. 1.92 on X and 1.92 on Y.
                if (controller.movingUp)
                {
                    position.Y -= distanceMoved;
                    moved = true;
                }
                if (controller.movingDown)
                {
                    position.Y += distanceMoved;
                    moved = true;
                }
                if (controller.movingLeft)
                {
                    position.X -= distanceMoved;
                    moved = true;
                }
                if (controller.movingRight)
                {
                    position.X += distanceMoved;
                    moved = true;
                }
            }
            if (moved)
            {
                movePosition(position);
            }

            // Facing happens only when no direction flag is set and an observed entity exists.
            if (!controller.movingUp && !controller.movingDown && !controller.movingLeft && !controller.movingRight && observed != null)
            {
                // The vector points from the observed entity to this one. For example, this entity
                // at (10, 2) and the observed one at (0, 0) give (10, 2); X dominates and is
                // positive, so the animation becomes "right".
                Vector2 vectorToEnt = Vector2.Subtract(position, observed.getPosition());
                if (Math.Abs(vectorToEnt.X) > Math.Abs(vectorToEnt.Y))
                {
                    myRepresentation.setConfused(false);
                    if (vectorToEnt.X > 0)
                    {
                        representation.changeAnimation("right");
                    }
                    if (vectorToEnt.X < 0)
                    {
                        representation.changeAnimation("left");
                    }
                }
                if (Math.Abs(vectorToEnt.Y) > Math.Abs(vectorToEnt.X))
                {
                    myRepresentation.setConfused(false);
                    if (vectorToEnt.Y > 0)
                    {
                        representation.changeAnimation("down");
                    }

                    if (vectorToEnt.Y < 0)
                    {
                        representation.changeAnimation("up");
                    }
                }
                // Equal magnitudes, including both being zero when the positions coincide, set
                // confused instead and leave the animation unchanged.
                if (Math.Abs(vectorToEnt.Y) == Math.Abs(vectorToEnt.X))
                {
                    myRepresentation.setConfused(true);
                }
            }
            // Collisions need an entity manager; without one, the entity passes through
            // everything.
            if (eManager != null)
            {
                List<Entity> collisions = eManager.getEntitiesThatCollideWith(this);
                if (collisions.Count > 0)
                {
                    foreach (Entity entity in collisions)
                    {
                        // A block collision plays a bounce cue, stops all movement and pushes the
                        // entity out of the block.
                        if (entity is BlockEntity)
                        {
                            //Block collision
                            eManager.queueCueToBePlayed("robot_bounce", 3);

                            controller.stopMoving();
                            // The overlap rectangle decides the push-out axis, with its thinner
                            // side as the depth. An overlap 10 wide and 3 tall pushes 3 along Y,
                            // and equal sides push along X.
                            Rectangle collisionSquare = Rectangle.Intersect(getCollisionBox(), entity.getCollisionBox());
                            if (collisionSquare.Height < collisionSquare.Width)
                            {
                                // A zero height means the boxes only touch, so no push is applied.
                                if (collisionSquare.Height > 0)
                                {
                                    // Dividing by the magnitude leaves only the sign, so the push
                                    // moves away from the block's position; coinciding positions
                                    // push in the positive direction.
                                    float dist = position.Y - entity.getPosition().Y;
                                    if (dist == 0)
                                    {
                                        dist = 1;
                                    }
                                    dist = dist / (Math.Abs(dist));
                                    position.Y += collisionSquare.Height * dist;
                                }
                            }
                            else
                            {
                                if (collisionSquare.Width > 0)
                                {
                                    float dist = position.X - entity.getPosition().X;
                                    if (dist == 0)
                                    {
                                        dist = 1;
                                    }
                                    dist = dist / (Math.Abs(dist));
                                    position.X += collisionSquare.Width * dist;
                                }
                            }
                            // Commits the pushed position; the collision list is not recomputed,
                            // so later entries still come from the original list.
                            movePosition(position);
                        }
                        // GoalEntity's own update also adds enemy_hit_goal when it finds a
                        // dangerous FleeEntity among its collisions.
                        if (dangerous)
                        {
                            if (entity is PlayerEntity)
                            {
                                eManager.queueCueToBePlayed("robot_explosion", 3);
                                eventsList.Add("enemy_hit_player");
                            }
                            if (entity is GoalEntity)
                            {
                                eManager.queueCueToBePlayed("robot_explosion", 3);
                                eventsList.Add("enemy_hit_goal");
                            }
                            if (entity is FollowEntity)
                            {
                                if (!((FollowEntity)entity).isDangerous())
                                {
                                    eManager.queueCueToBePlayed("robot_explosion", 3);
                                    eventsList.Add("enemy_hit_ally");
                                }
                            }
                        }
                        // A harmless entity touching a goal stops, is placed at a fixed far
                        // negative coordinate and reports its arrival.
                        if (!dangerous)
                        {
                            if (entity is GoalEntity)
                            {
                                controller.stopMoving();
                                movePosition(new Vector2(-6000, -6000));
                                eventsList.Add("ally_reached_goal");
                            }
                        }
                    }
                }
            }
            // Position is committed on every update, even when nothing moved.
            movePosition(position);
            // Vertical animations apply only without horizontal movement, so a diagonal shows left
            // or right; with both left and right set, no movement animation is chosen.
            if (controller.movingUp && !controller.movingLeft && !controller.movingRight)
            {
                representation.changeAnimation("up");
            }
            if (controller.movingDown && !controller.movingLeft && !controller.movingRight)
            {
                representation.changeAnimation("down");
            }

            if (controller.movingLeft && !controller.movingRight)
            {
                representation.changeAnimation("left");
            }
            if (controller.movingRight && !controller.movingLeft)
            {
                representation.changeAnimation("right");
            }
        }

        /// <summary>
        /// Passes the target together with the current position to the controller; later updates
        /// then move by whichever direction flags the controller holds.
        /// </summary>
        public virtual void wantToMove(Vector2 pos)
        {
            controller.setMove(pos, position);
        }
    };
}
