/*
 * Tracks whether any player is touching an entity and tells registered listeners when that state
 * changes. When called every update, UpdateTrigger fetches every PlayerEntity from the entity
 * manager. It activates on a colliding player and deactivates when none collide. Listeners hear
 * only the transitions, OnActivate once when contact starts and OnDeactivate once when it ends,
 * and nothing on updates where the state stays the same. Listeners are kept in the order added.
 * The same one can be added twice and then hears each transition twice.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha
{
    /// <summary>
    /// When a player touches the entity.
    /// </summary>
    public class TriggerableBehavior
    {
        private Entity m_entity;
        private bool m_isTriggered;
        private Entity m_triggeringEntity;
        private List<ListenBehavior> m_listeners;

        public TriggerableBehavior(Entity e)
        {
            m_entity = e;
            m_triggeringEntity = null;
            m_listeners = new List<ListenBehavior>();
        }

        public void UpdateTrigger(GameTime gt, List<string> list)
        {
            // A second player in contact keeps the trigger active after the first has left, since
            // collided is set for every colliding player.
            List<Entity> players = Singletons.Instance.EntityManager.getEntitiesOfType(typeof(PlayerEntity));

            bool collided = false;
            foreach (Entity e in players)
            {
                if (e.collidesWith(m_entity))
                {
                    ActivateTrigger(e);
                    collided = true;
                }
            }
            if (!collided)
            {
                OnDeactivate();
            }
        }

        public void AddListener(string name)
        {
            Entity e = Singletons.Instance.EntityManager.getEntity(name);
            // Names that find no ListenBehavior are ignored.
            if (e is ListenBehavior)
            {
                AddListener(e as ListenBehavior);
            }
        }

        public void RemoveListener(string name)
        {
            Entity e = Singletons.Instance.EntityManager.getEntity(name);
            if (e is ListenBehavior)
            {
                RemoveListener(e as ListenBehavior);
            }
        }

        public void AddListener(ListenBehavior lb)
        {
            m_listeners.Add(lb);
        }

        public void RemoveListener(ListenBehavior lb)
        {
            // List.Remove drops only the first occurrence of a listener that was added twice.
            m_listeners.Remove(lb);
        }

        protected void ActivateTrigger(Entity e)
        {
            
            // Only the first player to touch is recorded, and it is cleared only when no player
            // touches.
            if (m_triggeringEntity == null)
            {
                m_triggeringEntity = e;
                OnActivate();
            }
        }

        protected void OnActivate()
        {
            if (!m_isTriggered)
            {
                m_isTriggered = true;
                // A listener that adds or removes listeners during this loop makes the foreach
                // throw, since the list is being enumerated.
                foreach(ListenBehavior lb in m_listeners)
                {
                    lb.OnActivate();
                }
            }
        }

        protected void OnDeactivate()
        {
            if (m_isTriggered)
            {
                m_isTriggered = false;
                m_triggeringEntity = null;
                foreach (ListenBehavior lb in m_listeners)
                {
                    lb.OnDeactivate();
                }
            }
        }
    }
}
