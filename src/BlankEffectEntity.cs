/*
 * An effect entity that waits for SetReadyToFinish instead of an animation. From then on each
 * update calls OnFinish, which fires the trigger once and, on later updates, removes the entity if
 * removal is enabled.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using ProjAlpha;

namespace ProjAlpha
{
    public class BlankEffectEntity : EffectEntity
    {
        private bool m_isReadyToFinish;

        public BlankEffectEntity(string name) : base(name)
        {
            m_isReadyToFinish = false;
        }

        public void SetReadyToFinish()
        {
            m_isReadyToFinish = true;
        }

        public override void update(GameTime time, List<string> eventsList)
        {
            if (m_isReadyToFinish)
                OnFinish(time, eventsList);
        }
    }
}
