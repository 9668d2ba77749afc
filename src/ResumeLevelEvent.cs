/*
 * When fired, removes the decision object's cut scene and then starts the game's fade-in.
 */
namespace ProjAlpha
{
    class ResumeLevelEvent : EventBase
    {
        WaitForPlayerToDecide m_wp;
        public ResumeLevelEvent(WaitForPlayerToDecide wp)
        {
            m_wp = wp;
        }
        public override void OnEvent()
        {            
            m_wp.RemoveCutScene();
            Singletons.Instance.Game.FadeIn();
        }
    }
}
