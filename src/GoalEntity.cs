/*
 * Checks its own collisions on each update and adds one enemy_hit_goal event for each dangerous
 * fleeing entity it finds.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace ProjAlpha
{
    /// <summary>
    /// Goal that reports dangerous robots touching it; a fleeing ally reports its own arrival.
    /// </summary>
    public class GoalEntity : Entity
    {
        /// <summary>
        /// Has no fields of its own, so copying relies entirely on the base attributes.
        /// </summary>
        public override Entity MakeCopy()
        {
            GoalEntity copy = new GoalEntity(name);
            CopyAttributesFromAtoB(this, copy);
            return copy;
        }

        public GoalEntity(String myName)
            : base(myName)
        {

        }

        /// <summary>
        /// Unlike FleeEntity, it does not call base.update, and it does nothing without an entity
        /// manager.
        /// </summary>
        public override void update(GameTime time, List<string> eventsList)
        {
            if (eManager != null)
            {
                List<Entity> collisions = eManager.getEntitiesThatCollideWith(this);
                if (collisions.Count > 0)
                {
                    foreach (Entity entity in collisions)
                    {
                        // Other entity types and harmless FleeEntity instances add nothing here;
                        // harmless ones report ally_reached_goal from their own update.
                        if (entity is FleeEntity)
                        {
                            if (((FleeEntity)entity).isDangerous())
                            {
                                eventsList.Add("enemy_hit_goal");
                            }
                        }
                    }
                }
            }

        }
    };
}
