/*
 * Replaces one entity with another when the event fires. The new entity is moved to the old one's
 * position, the old entity and its representation leave their managers, and the new entity and its
 * representation join them. The new entity must already have its representation, since that is
 * what gets registered.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using ProjAlpha;

namespace ProjAlpha
{
    public class SwitchEntityToOtherEntity : EventBase
    {
        private Entity m_beforeEntity;
        private Entity m_newEntity;

        public SwitchEntityToOtherEntity(Entity before, Entity newEntity)
        {
            m_beforeEntity = before;
            m_newEntity = newEntity;
        }

        public override void OnEvent()
        {
            m_newEntity.movePosition(m_beforeEntity.getPosition());
            Singletons.Instance.RepresentationManager.removeRepresentation(m_beforeEntity.getRepresentation());
            Singletons.Instance.EntityManager.removeEntity(m_beforeEntity);
            Singletons.Instance.EntityManager.addEntity(m_newEntity);
            Singletons.Instance.RepresentationManager.addRepresentation(m_newEntity.getRepresentation());
        }
    }
}
