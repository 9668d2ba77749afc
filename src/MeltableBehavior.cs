/*
 * Gives an entity a timed melt. OnStartMelting starts a countdown from the global thaw time and
 * switches the entity to the melt animation. UpdateMelting must be called every frame to count it
 * down. At zero the entity is replaced by a new one built from the behavior and representation
 * names its current representation supplies. The swap is registered as a post-frame event rather
 * than done at once.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha
{
    public class MeltableBehavior
    {
        private bool m_isMelting;
        private double m_meltTime;
        private Entity m_entity;

        private bool m_isDone;

        public MeltableBehavior(Entity e)
        {
            m_isMelting = false;
            m_entity = e;
            m_isDone = false;
        }

        public bool IsDoneMelting()
        {
            return m_isDone;
        }

        public virtual void OnStartMelting()
        {
            // A repeated call while melting does not restart the countdown. After the melt is
            // done, m_isMelting is false again, so a new call would start over.
            if (!m_isMelting)
            {
                m_meltTime = Singletons.Instance.Globals.HeatGun_ThawTime;
                m_isMelting = true;
                m_entity.getRepresentation().changeAnimation("melt");
            }
        }

        public void OnFinishMelting()
        {
            SwitchRepresentation();
        }

        protected void SwitchRepresentation()
        {
            string meltsIntoRep = m_entity.getRepresentation().getMeltsIntoRep();
            string meltsIntoBehavior = m_entity.getRepresentation().getMeltsIntoBehavior();
            Entity newEntity = Singletons.Instance.EntityLibrary.CreateEntityType(null, meltsIntoBehavior, "MELTED_FACE_PALACE");
            newEntity.setRepresentation(Singletons.Instance.EntityLibrary.getRepresentation(meltsIntoRep));

            // The replacement is only queued here. SwitchEntityToOtherEntity does the removal and
            // addition once the frame has ended.
            Singletons.Instance.Game.RegisterPostFrameEvent(new SwitchEntityToOtherEntity(m_entity, newEntity));
        }
        public void UpdateMelting(GameTime time, List<string> eventsList)
        {
            if (m_isMelting)
            {
                // Example: a thaw time of 2 s at 60 updates per second finishes after about 120
                // updates.
                m_meltTime -= time.ElapsedGameTime.TotalSeconds;
                if (m_meltTime <= 0)
                {
                    OnFinishMelting();
                    m_isMelting = false;
                    m_isDone = true;
                }
            }
        }
    }
}
