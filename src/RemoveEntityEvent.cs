/*
 * Holds an entity and, optionally, its representation, and removes them through the shared
 * managers when the event fires.
 */
using Microsoft.Xna.Framework;

namespace ProjAlpha
{
    public class RemoveEntityEvent : EventBase
    {
        private Entity m_entity;
        private EntityRepresentation m_rep;

        public RemoveEntityEvent(Entity e, EntityRepresentation er)
        {
            m_entity = e;
            m_rep = er;
        }

        public override void OnEvent()
        {
            Singletons.Instance.EntityManager.removeEntity(m_entity);
            // A null representation is allowed, in which case only the entity is removed.
            if (m_rep != null)
                Singletons.Instance.RepresentationManager.removeRepresentation(m_rep);
        }
    }
}
