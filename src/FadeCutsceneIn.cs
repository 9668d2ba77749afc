/*
 * When fired, puts the decision object into its waiting state and then starts the game's fade-in.
 */
namespace ProjAlpha
{
    class FadeCutsceneIn : EventBase
    {
        WaitForPlayerToDecide m_wp;

        public FadeCutsceneIn(WaitForPlayerToDecide wp)
        {
            m_wp = wp;
        }

        public override void OnEvent()
        {                        
            m_wp.SetIsWaiting();
            Singletons.Instance.Game.FadeIn();
        }
    }
}
