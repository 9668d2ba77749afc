/*
 * Drives start-up: two logo screens shown in turn, then the main menu. Confirm presses advance
 * through the logos. After the last one the system stops listening, starts the menu, and switches
 * Update and Render over to it. The system also hosts a confirmation dialog and draws it over
 * whatever is current until the dialog is cancelled or removed. ReturnControlTo rewinds everything
 * to the first logo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha
{
    public class MenuSystem : ButtonListener, ActivateConfirmDialog
    {
        /// <summary>
        /// Keyed 0 and 1 in display order. m_currentLogo indexes this until it reaches Count, at
        /// which point m_isInMenu takes over.
        /// </summary>
        private Dictionary<int, FSM> m_logoScreens;
        private Menu m_menu;
        private int m_currentLogo, m_numLogo;
        private Game1 m_game;
        private bool m_isInMenu;
        private ConfirmDialog m_confirmDialog;

        public MenuSystem(Game1 game, ContentManager cm, Rectangle screenRect)
        {
            m_confirmDialog = null;
            m_game = game;

            m_logoScreens = new Dictionary<int, FSM>();

            Vector2 nil = new Vector2();

            Logo solsaLioLogo = new Logo(cm, "intro\\ALTALIX_mascot_01", screenRect, 1.0f, default(Vector2), false, false, "whale_logo");
            
            m_logoScreens[0] = new LogoScreen(m_game, this, solsaLioLogo, false, nil, nil, nil,
                                        Singletons.Instance.Globals.SolsaLioLogoTime, Color.Black, Color.White, Singletons.Instance.Globals.SolsaLioLogoFadeInTime,
                                        Singletons.Instance.Globals.DelayBetweenIntroScreens, Singletons.Instance.Globals.SolsaLioLogoFadeOutTime );

            Logo coverLogo = new Logo(cm, "intro\\cover_crop", screenRect, 1.0f, default(Vector2), false, true, null);
            Logo coverLogo2 = new Logo(cm, "intro\\cover_crop2", screenRect, 1.0f, default(Vector2), false, true, null);

            m_logoScreens[1] = new LogoScreen(m_game, this, coverLogo, false, nil, nil, nil,
                                         Singletons.Instance.Globals.SecondLogoTime, Color.Black, Color.White, Singletons.Instance.Globals.SolsaLioLogoFadeInTime,
                                         Singletons.Instance.Globals.DelayBetweenIntroScreens, Singletons.Instance.Globals.SecondLogoFadeOutTime);
            
            // Keys come from the running Count, so they stay contiguous. With save data the
            // options are 0 to 4. Without it, Credits and Exit move down to 2 and 3.
            Dictionary<int, MenuOption> optionsList = new Dictionary<int, MenuOption>();
            optionsList[optionsList.Count] = new MenuOption(Singletons.Instance.Globals.MainMenuSinglePlayerString, new OnSelectSinglePlayerGame(m_game));
            optionsList[optionsList.Count] = new MenuOption(Singletons.Instance.Globals.MainMenuMultiplayerString, new OnSelectMultiPlayerGame(m_game, this));

            if (m_game.HasSaveData())
            {
                optionsList[optionsList.Count] = new MenuOption(Singletons.Instance.Globals.ClearSaveQuery, new OnSelectClearDialog(m_game, this));
            }
            
            optionsList[optionsList.Count] = new MenuOption(Singletons.Instance.Globals.CreditsQuery, new OnSelectCreditsScreen(m_game, this));
            optionsList[optionsList.Count] = new MenuOption(Singletons.Instance.Globals.MainMenuExitString, new OnSelectExitDialog(m_game, this));
            Logo[] logoList = { coverLogo2 };
            // Black with alpha 200 of 255, so the menu backdrop is partly transparent.
            Color backgroundColor = new Color((byte)0, (byte)0, (byte)0, (byte)200);
            m_menu = new Menu(m_game, logoList, cm, optionsList, screenRect, "", Color.White, backgroundColor, Color.White);

            // Construction uses the same reset as later calls, so both start from the same state.
            ReturnControlTo();
        }

        public void ReturnControlTo()
        {
            m_game.RegisterButtonListener(this);
            m_isInMenu = false;
            m_currentLogo = 0;

            // Every stored value is a LogoScreen, so this cast from FSM holds. Each screen is
            // reset so it starts over.
            foreach (LogoScreen logoScreen in m_logoScreens.Values)
            {
                logoScreen.Reset();
            }
        }

        public void OnPressed(ButtonListenerTypes type)
        {
            // Presses are dropped while the game is loading, so they cannot skip logos.
            if (m_game.GetGameState() == GameStates.Loading)
                return;
            if (type == ButtonListenerTypes.Confirm)
            {
                IncrementLogo();
            }
        }

        public void IncrementLogo()
        {
            m_currentLogo++;

            // Past the last logo the listener is dropped and the menu takes over Update and
            // Render. m_currentLogo stays at Count, which is never used as an index while
            // m_isInMenu is set.
            if (m_currentLogo >= m_logoScreens.Count)
            {
                m_game.DeregisterButtonListener(this);
                m_menu.Start();
                m_isInMenu = true;
            }

            // Menu music starts on the move from the first logo to the second.
            if (m_currentLogo == 1)
            {
                m_game.StartMenuMusic();
            }
        }

        public void Update(GameTime gameTime)
        {
            if (m_isInMenu)
                m_menu.Update(gameTime);
            else
                m_logoScreens[m_currentLogo].Update(gameTime);
        }

        public void Render(SpriteBatch drawSurface)
        {
            if (m_isInMenu)
                m_menu.Render(drawSurface);
            else
                m_logoScreens[m_currentLogo].Render(drawSurface);

            if (m_confirmDialog != null)
            {
                m_confirmDialog.Render(drawSurface);
            }
        }

        public void OnActivateConfirmDialog( ConfirmDialog confirm )
        {
            m_confirmDialog = confirm;
            m_confirmDialog.Activate();
        }

        /// <summary>
        /// Both handlers need an active dialog, because they call Deactivate before clearing the
        /// field.
        /// </summary>
        public void OnCancelConfirmDialog()
        {
            m_confirmDialog.Deactivate();
            m_confirmDialog = null;
        }
        public void OnRemoveConfirmDialog()
        {
            m_confirmDialog.Deactivate();
            m_confirmDialog = null;
        }
    }
}
