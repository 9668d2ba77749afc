/*
 * Fades a black rectangle of 1920x720 in or out over a set number of seconds. The Timer starts at
 * construction. Each Update advances it and sets the alpha to the capped ratio, inverted when
 * isInverse so the screen starts opaque and clears. OverlayScreenWithTrigger fires its EventBase
 * once from OnFinish. OverlayTrigger_BlankEffectEntityTrigger is one such event: it lets a waiting
 * BlankEffectEntity finish and sends unpause.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha
{
    public class OverlayScreen 
    {
        private Timer m_overlayTimer;
        private BoxRegion m_screen;

        private bool m_isInverse;

        public virtual void OnFinish()
        {
            
        }

        public OverlayScreen(float time, bool isInverse)
        {
            m_isInverse = isInverse;

            float alpha = 0;
            if (isInverse)
                alpha = 1;

            // Only the float Color overload accepts alpha here, so alpha runs 0 to 1, and the
            // starting value matches what UpdateColor will compute.
            m_screen = new BoxRegion(new Rectangle(0, 0, 1920, 720), new Color(0, 0, 0, alpha));
            m_overlayTimer = new Timer(time);
            m_overlayTimer.Start();
        }

        protected void UpdateColor()
        {
            // Example: a 2 s overlay, 0.5 s in, has ratio 0.25, giving alpha 0.25, or 0.75 when
            // inverse. Past the end the ratio stays at 1.
            float val = m_overlayTimer.GetRatioCapped();
            if (m_isInverse)
                val = 1 - val;

            m_screen.SetColor(new Color(0, 0, 0, val));
        }

        public void Update(GameTime time)
        {
            m_overlayTimer.Update(time);

            UpdateColor();
        }

        /// <summary>
        /// Jumps the fade to a given number of seconds and repaints the colour right away instead
        /// of waiting for the next Update.
        /// </summary>
        public void SetTimer(float t)
        {
            m_overlayTimer.SetTime(t);
            UpdateColor();
        }

        public bool HasExpired()
        {
            return m_overlayTimer.HasExpired();
        }

        public void Draw(SpriteBatch batch)
        {
            m_screen.Draw(batch);
        }

    }

    public class OverlayTrigger_BlankEffectEntityTrigger : EventBase
    {
        private BlankEffectEntity m_ent;
        public OverlayTrigger_BlankEffectEntityTrigger(BlankEffectEntity ent)
        {
            m_ent = ent;
        }

        public override void OnEvent()
        {
            m_ent.SetReadyToFinish();
            Singletons.Instance.Game.GetEntityManager().sendMessage("unpause");
        }
    }

    public class OverlayScreenWithTrigger : OverlayScreen
    {
        EventBase m_trigger;
        public OverlayScreenWithTrigger(float time, bool isInverse, EventBase trigger) : base(time, isInverse)
        {
            m_trigger = trigger;
        }

        public override void OnFinish()
        {
            if (m_trigger != null)
            {
                m_trigger.OnEvent();
                // Clearing the trigger makes later OnFinish calls do nothing, so the event fires
                // at most once.
                m_trigger = null;
            }
        }
    }
}
