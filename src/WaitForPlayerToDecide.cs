/*
 * Game state shown between levels that sequences an optional cut scene and a result dialog,
 * sending button presses to whichever is active. The constructor picks the cut scene and the
 * dialog from the game mode and the beatLevel and openScene flags, then registers for button
 * presses. Update and Render defer to the cut scene while one exists. After that, the state ends
 * on retry or when there is no dialog.
 */
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;

namespace ProjAlpha
{
    public class WaitForPlayerToDecide : GameState, ButtonListener
    {
        protected bool m_isResettingLevel;
        private SuspendDialog m_dialog;
        private CutScene m_cutScene;
        /// <summary>
        /// True while the beat-level cut scene waits for the screen fade. SetIsWaiting clears it
        /// and starts the scene; until then, presses and updates skip the scene.
        /// </summary>
        private bool isWaitingForFadeIn;

        /// <summary>
        /// Set once the final cut scene frame requests its fade, so further presses do not queue
        /// another.
        /// </summary>
        public bool m_hasFadedOut;


        public void SetIsWaiting()
        {
            this.isWaitingForFadeIn = false;
            m_cutScene.Start();
        }

        public WaitForPlayerToDecide(Game1 game, bool beatLevel, bool openScene)
            : base(game)
        {
            m_game.killAllEntityCues();

            // Single mode with beatLevel shows a WinDialog after any beat-level scene. With only
            // openScene there is no dialog, so the state ends once the scene is done. With neither
            // flag it shows a WinDialog built with false. Multiplayer plays the stinger and shows
            // a MultiplayerDialog.
            if( game.GetGameMode() == GameModes.Single )
            {
                if (beatLevel || openScene)
                {
                    if (beatLevel)
                    {
                        if (m_game.GetCurrentLevel().getBeatLevelScreens().Count > 0)
                        {
                            m_cutScene = new CutScene(m_game.GetCurrentLevel().getBeatLevelScreens(), false);

                            FadeCutsceneIn trigger = new FadeCutsceneIn(this);
                            isWaitingForFadeIn = true;
                            m_game.FadeOutTrigger(trigger);
                        }
                        m_dialog = new WinDialog(game, this,true);
                    }

                    if (openScene)
                    {
                        if (m_game.GetCurrentLevel().getOpenSceneScreens().Count > 0)
                        {
                            m_cutScene = new CutScene(m_game.GetCurrentLevel().getOpenSceneScreens(), true);
                        }
                    }
                }
                else
                {
                    m_dialog = new WinDialog(game, this,false);
                }
            }
            else
            {
                m_game.PlayMusicCue("victory_stinger", true);
                m_dialog = new MultiplayerDialog(game, this, beatLevel);
            }


            m_isResettingLevel = false;

            m_game.RegisterButtonListener(this);
        }

        public void OnPressed(ButtonListenerTypes type)
        {
            // The cut scene takes every press while it exists; the dialog gets presses only after
            // the scene is gone.
            if (m_cutScene != null)
            {
                if (!isWaitingForFadeIn)
                {
                    if (m_cutScene.IsLastFrame())
                    {
                        if (!m_hasFadedOut)
                        {
                            m_hasFadedOut = true;

                            m_game.FadeOutTrigger(new ResumeLevelEvent(this));
                        }
                    }
                    else
                    {
                        m_cutScene.OnNextFrame();

                        if (m_cutScene.IsDone())
                        {
                            m_cutScene = null;
                        }
                    }
                }
            }
            else if (m_dialog != null)
            {
                m_dialog.OnPressed(type);
            }
            else
            {
                m_game.SetIsDoneWithGameState();
            }
        }

        /// <summary>
        /// Advances one frame as a press does, without the last-frame check, and drops the scene
        /// once it reports done.
        /// </summary>
        public void RemoveCutScene()
        {
            m_cutScene.OnNextFrame();

            if (m_cutScene.IsDone())
            {
                m_cutScene = null;
            }
        }

        public void SetRetry()
        {
            m_isResettingLevel = true;
        }


        public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {

            if (m_cutScene != null)
            {
                if (!isWaitingForFadeIn)
                {
                    m_cutScene.Update(gameTime);
                }
            }
            else
            {
                // A retry requests the current level again and ends this state.
                if (m_isResettingLevel)
                {
                    m_game.RequestLevelChange(ChangeLevelType.CurrentLevel);
                    m_game.SetIsDoneWithGameState();
                }

                if (m_dialog == null)
                {
                    m_game.SetIsDoneWithGameState();
                }
            }
        }

        public void Render(SpriteBatch drawSurface)
        {
            // The dialog is hidden while a cut scene is active; the cut scene itself is not drawn
            // here.
            if ((m_dialog != null) && (m_cutScene == null))
            {
                m_dialog.Render(drawSurface);
            }            
        }
    }
}
