/*
 * Plays an animation as a one-shot effect, then fires an optional event string and kills an
 * optional linked entity. update adds the game-speed fraction to an accumulator on each call and
 * steps one frame whenever it reaches 1. Once the representation reports it is done, update calls
 * OnFinish. The first OnFinish sends the trigger; later calls queue the entity for removal unless
 * setRemove(false) was used. setRepresentation must run before update, which reads the wrapper
 * without a null check.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using ProjAlpha;

namespace ProjAlpha
{
    public class EffectEntity : Entity
    {
        protected EffectEntityRepresentation m_myRepresentation;
        protected Entity m_kill;
        protected string m_event;

        protected bool m_sentTrigger;
        protected bool m_removeAtEnd;

        private float m_time;

        public EffectEntity(string name) : base(name)
        {
            m_sentTrigger = false;
            m_time = 0;
            m_removeAtEnd = true;
        }

        public override void setRepresentation(EntityRepresentation newRepresentation)
        {
            base.setRepresentation(newRepresentation);

            this.m_myRepresentation = new EffectEntityRepresentation(this.representation);
            this.representation = m_myRepresentation;
        }

        public void setTrigger(string trigger)
        {
            m_event = trigger;
        }

        public void setKill(Entity kill)
        {
            m_kill = kill;
        }

        public Entity getKill()
        {
            return m_kill;
        }

        public void setRemove(bool willRemove)
        {
            m_removeAtEnd = willRemove;
        }

        public void OnFinish(GameTime time, List<String> eventsList)
        {
            // m_sentTrigger limits the event and the kill to one time. Each later call only
            // handles removal.
            if (!m_sentTrigger)
            {
                m_sentTrigger = true;

                if (m_myRepresentation != null)
                    m_myRepresentation.setRender(false);
                // With a kill target the event carries its name, for example trigger open and
                // target door give open|door.
                if (m_event != null && m_kill != null)
                    eventsList.Add(m_event + "|" + this.m_kill.name);
                // Without a kill target the effect is shown again after being hidden above, so it
                // stays visible when it ends.
                if (m_event != null && m_kill == null)
                {
                    if (m_myRepresentation != null)
                        m_myRepresentation.setRender(true);
                    eventsList.Add(m_event);
                }
                if (m_kill != null)
                    m_kill.killMe();
            }
            else if(m_removeAtEnd)
            {
                eManager.setToRemove(this);
            }
        }

        public override void update(GameTime time, List<string> eventsList)
        {
            // Example: a speed of 1/2 adds 0.5 per update, so a frame advances every second
            // update.
            m_time += Singletons.Instance.Game.GetGameSpeedNominator() / (float)Singletons.Instance.Game.GetGameSpeedDenominator();
            if (m_time >= 1)
            {
                // Resetting to 0 discards any excess. At 2/3 the total goes 0.667 then 1.333 and
                // drops to 0, giving one frame per two updates rather than two per three.
                m_time = 0;
                if (!m_myRepresentation.isDone())
                {
                m_myRepresentation.updateFrame();
                }
                else
                {
                    OnFinish(time, eventsList);
                }
            }
        }
    }
}
