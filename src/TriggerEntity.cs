/*
 * An entity whose per-frame work is handed entirely to a TriggerableBehavior built around it.
 * update does not call the base Entity update, so only the behavior runs each frame.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using ProjAlpha;

namespace ProjAlpha
{
    public class TriggerEntity : Entity
    {
        private TriggerableBehavior m_triggerBehavior;

        public TriggerEntity(string name)
            : base(name)
        {
            m_triggerBehavior = new TriggerableBehavior(this);
        }

        public TriggerableBehavior GetTriggerBehavior()
        {
            return m_triggerBehavior;
        }

        public override void update(GameTime time, List<string> eventsList)
        {
            m_triggerBehavior.UpdateTrigger(time, eventsList);
        }
    }
}
