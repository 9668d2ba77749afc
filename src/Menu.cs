/*
 * Drives the game's front-end screens: timed logo splash screens, text menus, pause-style dialogs
 * with nested confirm dialogs, and the actions that menu entries run. A LogoScreen fades the
 * background between two colours over elapsed milliseconds, can slide its Logo between bounds, and
 * tells the MenuSystem to advance when time runs out. A Menu lays out MenuOptions in a vertical
 * list, moves a highlight on Up/Down and runs the highlighted OnSelectAction on Confirm. A
 * SuspendDialog wraps a Menu, takes over the game's button listener while active, and while a
 * ConfirmDialog is stacked on it renders only that dialog. Actions either open a confirm dialog,
 * act at once, or hand an EventBase to FadeOutTrigger so the scene change runs as part of a fade.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace ProjAlpha
{
    public class Logo
    {
        /// <summary>
        /// Loads the texture and works out its draw rectangle. With fillScreen the rectangle is the
        /// whole screenRect; otherwise the scaled texture is centred, then trimmed by 10% on every
        /// side. Example: a 400x200 texture at scale 1 on a 1280x720 screen gives x=440, y=260; the
        /// border moves it to 480,280 and shrinks it to 320x160, still centred. The sound cue is
        /// only stored here.
        /// </summary>
        public Logo(ContentManager content, string imageName, Rectangle screenRect, float scale, Vector2 initialPos, bool over, bool fillScreen, string soundCue)
        {
            m_texture = content.Load<Texture2D>(imageName);
            m_soundCue = soundCue;
            m_color = Color.White;

            if (fillScreen)
            {
                m_rect = screenRect;
            }
            else
            {
                int width = (int)(m_texture.Width * scale);
                int height = (int)(m_texture.Height * scale);

                // Centring uses only the screen's width and height, so screenRect.X and Y have no
                // effect on the position.
                int x = (screenRect.Width / 2) - width / 2;
                int y = (screenRect.Height / 2) - height / 2;

                const float borderPercent = 0.1f;
                const float scalePercent = (1.0f) - (borderPercent * 2);

                // The shift is taken from the pre-shrink size, so 10% in from each edge plus 80%
                // of the size keeps the centre where it was.
                x += (int)(width * (borderPercent));
                y += (int)(height * (borderPercent));

                height = (int)(height * scalePercent);
                width = (int)(width * scalePercent);

                m_rect = new Rectangle(x, y, width, height);

                // The offset applies only in the non-filling case; a full-screen logo ignores
                // initialPos.
                if (over)
                {
                    m_rect.X += (int)initialPos.X;
                    m_rect.Y += (int)initialPos.Y;
                }
            }
        }

        public void SetColor(Color c)
        {
            m_color = c;
        }

        public void Render(SpriteBatch drawSurface)
        {
            drawSurface.Draw(m_texture, m_rect, m_color);
        }

        /// <summary>
        /// Public because LogoScreen moves m_rect directly each frame.
        /// </summary>
        public Texture2D m_texture;
        public Rectangle m_rect;
        public Color m_color;
        public string m_soundCue;
    }

    public class LogoScreen : ProjAlpha.FSM
    {
        /// <summary>
        /// Times are milliseconds, matching the accumulation in Update. The Logo must already have
        /// its final rectangle, because its size is read here to adjust the bounds.
        /// </summary>
        public LogoScreen(
            Game1 game,
            MenuSystem sys,
            Logo logo,
            bool isMoving,
            Vector2 movingVec,
            Vector2 min,
            Vector2 max,
            double timeToDisplay,
            Color start,
            Color end,
            double fadeIn,
            double delay,
            double fadeOutTime)
        {
            m_fadeOutTime = fadeOutTime;
            m_game = game;

            m_logo = logo;

            m_startColor = start;
            m_endColor = end;
            m_fadeInTime = fadeIn;

            m_timeToDisplay = timeToDisplay;

            m_movingVec = movingVec;
            m_min = min;
            // The bounds are shifted by half the logo's size, so min and max are given for the
            // logo's centre but compared against the rectangle's top-left. Example: a 320-wide
            // logo with min.X 100 gives a top-left limit of -60.
            m_min.X -= m_logo.m_rect.Width / 2;
            m_min.Y -= m_logo.m_rect.Height / 2;
            m_max = max;
            m_max.X -= m_logo.m_rect.Width / 2;
            m_max.Y -= m_logo.m_rect.Height / 2;
            m_isMoving = isMoving;
            m_menuSystem = sys;

            m_delay = delay;
        }

        /// <summary>
        /// Makes the next Update restart the clock; the logo colour goes back to the start colour
        /// right away.
        /// </summary>
        public void Reset()
        {
            m_hasStarted = false;
            m_currentColor = m_startColor;
        }

        /// <summary>
        /// Weights a by p1 and b by 1 - p1 after clamping p1 to 0..1, so p1 = 1 gives a and p1 = 0
        /// gives b. Example: a.R 200, b.R 0, p1 0.25 gives R 50. Each channel is truncated to a
        /// byte.
        /// </summary>
        public Color InterpolateColors(Color a, Color b, double p1)
        {
            if (p1 > 1.0)
            {
                p1 = 1.0;
            }
            if (p1 < 0.0)
            {
                p1 = 0.0;
            }

            double p2 = 1.0 - p1;

            return new Color(
                (byte)(a.R * p1 + b.R * p2),
                (byte)(a.G * p1 + b.G * p2),
                (byte)(a.B * p1 + b.B * p2),
                (byte)(a.A * p1 + b.A * p2)
             );
        }

        /// <summary>
        /// The first call after construction or Reset only zeroes the clock and sets the start
        /// colour; time starts counting on the next frame.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (m_hasStarted == false)
            {
                m_currentTime = 0.0;
                m_hasStarted = true;
                m_game.SetBackgroundColor(m_startColor);
            }
            else
            {
                // Times are in milliseconds, the whole elapsed time of each frame.
                m_currentTime += gameTime.ElapsedGameTime.TotalMilliseconds;

                // Fade-in weights the start colour by 1 - ratio, so the colour moves from start to
                // end. Example: fadeIn 1000 at 250 ms gives 75% start and 25% end; past 1000 ms it
                // stays at the end colour.
                if (m_fadeInTime > 0.0)
                {
                    double ratio = m_currentTime / m_fadeInTime;
                    if (ratio > 1.0)
                    {
                        m_currentColor = m_endColor;
                        m_game.SetBackgroundColor(m_endColor);
                    }
                    else
                    {
                        m_currentColor = InterpolateColors(m_startColor, m_endColor, 1.0 - ratio);
                        m_game.SetBackgroundColor(m_currentColor);
                    }
                }

                // Fade-out runs after fade-in in the same frame, so where the two windows overlap
                // fade-out decides the colour. The ratio goes from 1 to 0 over the last fadeOut
                // milliseconds before timeToDisplay. Example: display 3000, fadeOut 500, 2750 ms
                // gives ratio 0.5, a halfway mix. With both fade times at zero the colour stays as
                // Reset set it.
                if (m_fadeOutTime > 0.0)
                {
                    double ratio = (m_timeToDisplay - m_currentTime) / m_fadeOutTime;
                    if (ratio <= 1.0)
                    {
                        m_currentColor = InterpolateColors(m_endColor, m_startColor, ratio);
                        m_game.SetBackgroundColor(m_currentColor);
                    }
                    // Past timeToDisplay the ratio is negative, the clamp turns it into the start
                    // colour, and the background is held there during the delay.
                    if (ratio < 0.0)
                    {
                        m_game.SetBackgroundColor(m_startColor);
                    }
                }
            }

            // The screen ends after display time plus delay. Clearing m_hasStarted makes the next
            // Update zero the clock again, so this screen can be shown again.
            if (m_currentTime > m_timeToDisplay + m_delay)
            {
                m_hasStarted = false;
                m_game.SetBackgroundColor(m_startColor);
                m_menuSystem.IncrementLogo();
            }

            // Static logos skip the movement and bound checks.
            if (m_isMoving == false)
            {
                return;
            }

            // Movement is a fixed step per frame, truncated to whole pixels, so components between
            // -1 and 1 produce no motion.
            m_logo.m_rect.X += (int)m_movingVec.X;
            m_logo.m_rect.Y += (int)m_movingVec.Y;

            bool flip = false;

            if (m_logo.m_rect.X < m_min.X)
            {
                flip = true;
                m_logo.m_rect.X = (int)m_min.X;
            }
            if (m_logo.m_rect.Y < m_min.Y)
            {
                flip = true;
                m_logo.m_rect.Y = (int)m_min.Y;
            }

            // Reaching a min bound also advances the logo sequence, not just the timeout. Reaching
            // a max bound only clamps.
            if (flip)
            {
                m_menuSystem.IncrementLogo();
            }

            if (m_logo.m_rect.X > m_max.X)
            {
                m_logo.m_rect.X = (int)m_max.X;
            }
            if (m_logo.m_rect.Y > m_max.Y)
            {
                m_logo.m_rect.Y = (int)m_max.Y;
            }

        }

        /// <summary>
        /// The colour computed in Update tints the logo at draw time, so the logo fades along with
        /// the background.
        /// </summary>
        public override void Render(SpriteBatch drawSurface)
        {
            m_logo.SetColor(m_currentColor);
            m_logo.Render(drawSurface);
        }

        Vector2 m_movingVec;
        Vector2 m_min;
        Vector2 m_max;
        bool m_isMoving = false;

        Logo m_logo;
        MenuSystem m_menuSystem;

        double m_timeToDisplay;
        double m_currentTime;
        bool m_hasStarted = false;

        Color m_startColor;
        Color m_endColor;

        // fade in information.
        double m_fadeInTime;

        Game1 m_game;

        double m_delay;

        Color m_currentColor;

        double m_fadeOutTime;
    }

    /// <summary>
    /// Loads the first single-player level named in the game globals.
    /// </summary>
    public class StartSinglePlayerGameTrigger : EventBase
    {
        public override void OnEvent()
        {
            Singletons.Instance.Game.loadFirstLevel(Singletons.Instance.Globals.FirstSinglePlayerLevel);
        }
    }
    /// <summary>
    /// Registers the start trigger as a post-frame event, so the level loads after the current
    /// frame finishes instead of inside the handler.
    /// </summary>
    public class RegisterStartSinglePlayerGameTrigger : EventBase
    {
        public override void OnEvent()
        {
            Singletons.Instance.Game.RegisterPostFrameEvent(new StartSinglePlayerGameTrigger());
        }
    }

    public class OnSelectSinglePlayerGame : OnSelectAction
    {
        public OnSelectSinglePlayerGame(Game1 game)
        {
            m_game = game;
        }

        /// <summary>
        /// Binds controller slot 1 to the device that pressed Confirm, drops the menu's button
        /// listener and sets single-player mode. The level load goes to FadeOutTrigger as an event,
        /// so it runs through the fade rather than here.
        /// </summary>
        public void OnSelect()
        {
            InputManager.Instance.ClearAndRegisterController(1, InputManager.Instance.GetLastConfirmPressed());
            Singletons.Instance.Game.DeregisterButtonListener(null);
            Singletons.Instance.Game.SetMode(GameModes.Single);
            StartSinglePlayerGameTrigger startTrigger = new StartSinglePlayerGameTrigger();
            m_game.FadeOutTrigger(startTrigger);
        }

        private Game1 m_game;
    }

    public class OnSelectMultiPlayerGame : OnSelectAction
    {
        /// <summary>
        /// The waiting dialog is built once here and reused on every selection.
        /// </summary>
        public OnSelectMultiPlayerGame(Game1 game, ActivateConfirmDialog suspendDialog)
        {
            m_game = game;
            m_suspendDialog = suspendDialog;
            m_confirmDialog = new WaitingForPlayerTwoToHitConfirm(Singletons.Instance.Globals.WaitingForAnotherPlayerToHitSomething, game, suspendDialog);
        }

        /// <summary>
        /// Player one is the device that pressed Confirm. The override is given this instance, so
        /// it can call OnReadyForMultiplayer once a second device is found.
        /// </summary>
        public void OnSelect()
        {
            InputManager.Instance.ClearAndRegisterController(1, InputManager.Instance.GetLastConfirmPressed());
            m_suspendDialog.OnActivateConfirmDialog(m_confirmDialog);
            // The dialog takes every device's confirm as Cancel; the override sees the same press
            // on the next frame and joins a device no player holds, or ends the wait.
            m_game.SetInputOverride(new Game1.WaitingForPlayer2ToHitSomething(m_game, this));
        }

        /// <summary>
        /// Loads the multiplayer level at once, without a fade, and switches the game state to
        /// running.
        /// </summary>
        public void OnReadyForMultiplayer()
        {
            m_game.DeregisterButtonListener(null);
            m_game.SetMode(GameModes.Multi);
            m_game.loadFirstLevel(Singletons.Instance.Globals.FirstMultiPlayerLevel);
            m_game.SetState(GameStates.RunningGame);
        }

        private Game1 m_game;
        private ActivateConfirmDialog m_suspendDialog;
        private ConfirmDialog m_confirmDialog;
    }

    public class OnSelectExitDialog : OnSelectAction
    {
        /// <summary>
        /// The exit confirm dialog is built once and shown by the host dialog on each selection.
        /// The clear, return-to-lab, restart and main-menu actions below follow the same pattern.
        /// </summary>
        public OnSelectExitDialog(Game1 game, ActivateConfirmDialog suspendDialog)
        {
            m_suspendDialog = suspendDialog;
            m_confirmDialog = new ExitDialog(game, suspendDialog);
        }

        public void OnSelect()
        {
            m_suspendDialog.OnActivateConfirmDialog(m_confirmDialog);
        }

        private ActivateConfirmDialog m_suspendDialog;
        private ConfirmDialog m_confirmDialog;
    }

    public class OnSelectClearDialog : OnSelectAction
    {
        public OnSelectClearDialog(Game1 game, ActivateConfirmDialog suspendDialog)
        {
            m_suspendDialog = suspendDialog;
            m_confirmDialog = new ClearDialog(game, suspendDialog);
        }

        public void OnSelect()
        {
            m_suspendDialog.OnActivateConfirmDialog(m_confirmDialog);
        }

        private ActivateConfirmDialog m_suspendDialog;
        private ConfirmDialog m_confirmDialog;
    }

    /// <summary>
    /// Run as the fade-out event: fades back in and starts the credits dialog.
    /// </summary>
    public class SwitchToCreditsScreen : EventBase
    {
        public override void OnEvent()
        {
            Singletons.Instance.Game.FadeIn();
            Singletons.Instance.Game.RollCredits(new CreditsDialog(Singletons.Instance.Game));
        }
    }

    public class OnSelectCreditsScreen : OnSelectAction
    {
        public OnSelectCreditsScreen(Game1 game, ActivateConfirmDialog suspendDialog)
        {
            m_suspendDialog = suspendDialog;
            m_game = game;
        }

        /// <summary>
        /// Drops button input and fades out; the credits start in SwitchToCreditsScreen when the
        /// fade runs that event.
        /// </summary>
        public void OnSelect()
        {
            Singletons.Instance.Game.DeregisterButtonListener(null);
            m_game.FadeOutTrigger(new SwitchToCreditsScreen());
        }

        private ActivateConfirmDialog m_suspendDialog;
        private ConfirmDialog m_confirmDialog;
        private Game1 m_game;
    }

    public class OnSelectReturnToLabDialog : OnSelectAction
    {
        public OnSelectReturnToLabDialog(Game1 game, ActivateConfirmDialog suspendDialog)
        {
            m_suspendDialog = suspendDialog;
            m_confirmDialog = new ReturnToLabDialog(game, suspendDialog);
        }

        public void OnSelect()
        {
            m_suspendDialog.OnActivateConfirmDialog(m_confirmDialog);
        }

        private ActivateConfirmDialog m_suspendDialog;
        private ConfirmDialog m_confirmDialog;
    }

    public class OnSelectRestartLevelDialog : OnSelectAction
    {
        public OnSelectRestartLevelDialog(Game1 game, ActivateConfirmDialog suspendDialog)
        {
            m_suspendDialog = suspendDialog;
            m_confirmDialog = new RestartLevelDialog(game, suspendDialog);
        }

        public void OnSelect()
        {
            m_suspendDialog.OnActivateConfirmDialog(m_confirmDialog);
        }

        private ActivateConfirmDialog m_suspendDialog;
        private ConfirmDialog m_confirmDialog;
    }

    public class OnSelectReturnToMainMenuDialog : OnSelectAction
    {
        public OnSelectReturnToMainMenuDialog(Game1 game, ActivateConfirmDialog suspendDialog)
        {
            m_suspendDialog = suspendDialog;
            m_confirmDialog = new ReturnToMainMenuDialog(game, suspendDialog);
        }

        public void OnSelect()
        {
            m_suspendDialog.OnActivateConfirmDialog(m_confirmDialog);
        }

        private ActivateConfirmDialog m_suspendDialog;
        private ConfirmDialog m_confirmDialog;
    }

    /// <summary>
    /// Closes the host's confirm dialog through its cancel path, which also plays the cancel sound.
    /// </summary>
    public class OnCancelConfirmDialog : OnSelectAction
    {
        public OnCancelConfirmDialog(ActivateConfirmDialog suspendDialog)
        {
            m_suspendDialog = suspendDialog;
        }

        public void OnSelect()
        {
            m_suspendDialog.OnCancelConfirmDialog();
        }

        private ActivateConfirmDialog m_suspendDialog;
    }

    /// <summary>
    /// Helper, not a menu action: removes the host's confirm dialog without the cancel sound. The
    /// actions and fade events below use it after their own work.
    /// </summary>
    public class OnFinishDialog
    {
        public OnFinishDialog(ActivateConfirmDialog suspendDialog)
        {
            m_suspendDialog = suspendDialog;
        }

        public void OnSelect()
        {
            m_suspendDialog.OnRemoveConfirmDialog();
        }

        private ActivateConfirmDialog m_suspendDialog;
    }

    public class OnWaitingForAnotherPlayerToHitSomething : OnSelectAction
    {
        public OnWaitingForAnotherPlayerToHitSomething(Game1 game, ActivateConfirmDialog suspendDialog)
        {
            m_finishDialog = new OnFinishDialog(suspendDialog);
            m_game = game;
        }


        /// <summary>
        /// Update and OnSelect are both empty, so an option bound to this action only plays the
        /// menu click.
        /// </summary>
        public void Update()
        {
        }

        public void OnSelect()
        {
        }



        Game1 m_game;
        OnFinishDialog m_finishDialog;
    }

    public class OnClearSaveData : OnSelectAction
    {
        public OnClearSaveData(Game1 game, ActivateConfirmDialog suspendDialog)
        {
            m_finishDialog = new OnFinishDialog(suspendDialog);
            m_game = game;
        }

        /// <summary>
        /// Clears the save, closes the confirm dialog, then goes back to the main menu, in that
        /// order.
        /// </summary>
        public void OnSelect()
        {
            m_game.ClearSaveData();
            m_finishDialog.OnSelect();
            m_game.ReturnToMainMenu();
        }

        Game1 m_game;
        OnFinishDialog m_finishDialog;
    }

    public class ReturnToLabFade : EventBase
    {
        /// <summary>
        /// A null host is allowed; WinDialog passes null, and then no dialog is closed when the
        /// event runs.
        /// </summary>
        public ReturnToLabFade(ActivateConfirmDialog suspendDialog)
        {
            if (suspendDialog != null)
            {
                m_finishDialog = new OnFinishDialog(suspendDialog);
            }
        }

        /// <summary>
        /// Runs when the fade-out fires: goes to the lab, toggles pause without sound, then closes
        /// the dialog if there is one.
        /// </summary>
        public override void OnEvent()
        {
            Singletons.Instance.Game.ReturnToLab();
            Singletons.Instance.Game.PauseOrUnpauseSilent();
            if (m_finishDialog != null)
            {
                m_finishDialog.OnSelect();
            }
        }

        OnFinishDialog m_finishDialog;
    }

    /// <summary>
    /// The fade event is built once in the constructor, so repeated selections reuse the same host
    /// reference.
    /// </summary>
    public class OnReturnToLab : OnSelectAction
    {
        public OnReturnToLab(ActivateConfirmDialog suspendDialog)
        {
            m_event = new ReturnToLabFade(suspendDialog);
        }

        public void OnSelect()
        {
            Singletons.Instance.Game.FadeOutTrigger(m_event);
        }

        ReturnToLabFade m_event;
    }

    public class JustRetryLevel : OnSelectAction
    {
        public JustRetryLevel(WaitForPlayerToDecide waiter)
        {
            m_waiter = waiter;
        }

        /// <summary>
        /// Only records the retry choice on the waiter; acting on it is left to the waiter.
        /// </summary>
        public void OnSelect()
        {
            m_waiter.SetRetry();
        }

        WaitForPlayerToDecide m_waiter;
    }

    public class OnRestartLevel : OnSelectAction
    {
        public OnRestartLevel(Game1 game, ActivateConfirmDialog suspendDialog)
        {
            m_finishDialog = new OnFinishDialog(suspendDialog);
            m_game = game;
        }

        /// <summary>
        /// Restarts at once, without a fade, toggles pause, then closes the confirm dialog.
        /// </summary>
        public void OnSelect()
        {
            m_game.RestartLevel();
            m_game.PauseOrUnpause();
            m_finishDialog.OnSelect();
        }

        Game1 m_game;
        OnFinishDialog m_finishDialog;
    }

    /// <summary>
    /// Same shape as ReturnToLabFade, but returns to the main menu and does not touch pause.
    /// </summary>
    public class GoToMainMenuFade : EventBase
    {
        public GoToMainMenuFade(ActivateConfirmDialog suspendDialog)
        {
            if (suspendDialog != null)
            {
                m_finishDialog = new OnFinishDialog(suspendDialog);
            }
        }

        public override void OnEvent()
        {
            Singletons.Instance.Game.ReturnToMainMenu();
            if (m_finishDialog != null)
            {
                m_finishDialog.OnSelect();
            }
        }

        OnFinishDialog m_finishDialog;
    }

    public class OnReturnToMainMenu : OnSelectAction
    {
        public OnReturnToMainMenu(ActivateConfirmDialog suspendDialog)
        {
            m_event = new GoToMainMenuFade(suspendDialog);
        }

        public void OnSelect()
        {
            Singletons.Instance.Game.FadeOutTrigger(m_event);
        }

        EventBase m_event;
    }

    /// <summary>
    /// Same shape again, calling ExitGame before closing any dialog.
    /// </summary>
    public class ExitGameFade : EventBase
    {
        public ExitGameFade(ActivateConfirmDialog suspendDialog)
        {
            if (suspendDialog != null)
            {
                m_finishDialog = new OnFinishDialog(suspendDialog);
            }
        }

        public override void OnEvent()
        {
            Singletons.Instance.Game.ExitGame();
            if (m_finishDialog != null)
            {
                m_finishDialog.OnSelect();
            }
        }

        OnFinishDialog m_finishDialog;
    }

    public class OnExitToDashboard : OnSelectAction
    {
        public OnExitToDashboard(ActivateConfirmDialog suspendDialog)
        {
            m_event = new ExitGameFade(suspendDialog);
        }

        public void OnSelect()
        {
            Singletons.Instance.Game.FadeOutTrigger(m_event);

        }

        EventBase m_event;
    }

    public class OnUnpauseGame : OnSelectAction
    {
        public OnUnpauseGame(Game1 game)
        {
            m_game = game;
        }

        /// <summary>
        /// Passes true to UnpauseTheGame; OnExitGameToDashboard2 makes the same call with false.
        /// </summary>
        public void OnSelect()
        {
            m_game.UnpauseTheGame(true);
        }

        Game1 m_game;
    }

    public class OnExitGameToDashboard2 : OnSelectAction
    {
        public OnExitGameToDashboard2(Game1 game, ActivateConfirmDialog suspendDialog)
        {
            m_game = game;
            m_exitDialog = new ExitDialog(m_game, suspendDialog);
        }

        public void OnSelect()
        {
            m_game.UnpauseTheGame(false);
        }

        Game1 m_game;
        ConfirmDialog m_exitDialog;
    }

    public class MenuOption
    {
        public MenuOption(string name, OnSelectAction action)
        {
            m_name = name;
            m_action = action;
        }

        public void SetAction(OnSelectAction a)
        {
            m_action = a;
        }

        public string GetString()
        {
            return m_name;
        }

        /// <summary>
        /// A null action leaves the option inert: no click sound and nothing runs.
        /// </summary>
        public void OnAction()
        {
            if (m_action != null)
            {
                Utils.PlayMenuClick();
                m_action.OnSelect();
            }
        }


        string m_name;

        OnSelectAction m_action;
    }

    /// <summary>
    /// Option keys must run 0..Count-1 without gaps, because navigation and rendering look options
    /// up by list index.
    /// </summary>
    public class Menu : ProjAlpha.FSM, ButtonListener
    {
        /// <summary>
        /// All three constructors go through Init; the shorter ones default the inner and text
        /// colours to white and the downward offset to 0.
        /// </summary>
        public Menu(Game1 game, Logo[] logos, ContentManager cm, Dictionary<int, MenuOption> options, Rectangle screenSpace, string prompt, Color promptColor)
        {
            Init(game, logos, cm, options, screenSpace, prompt, promptColor, Color.White, Color.White, 0);
        }

        public Menu(Game1 game, Logo[] logos, ContentManager cm, Dictionary<int, MenuOption> options, Rectangle screenSpace, string prompt, Color promptColor, Color innerColor, Color textColor)
        {
            Init(game, logos, cm, options, screenSpace, prompt, promptColor, innerColor, textColor, 0);
        }

        public Menu(Game1 game, Logo[] logos, ContentManager cm, Dictionary<int, MenuOption> options, Rectangle screenSpace, string prompt, Color promptColor, Color innerColor, Color textColor, int moveDownBy)
        {
            Init(game, logos, cm, options, screenSpace, prompt, promptColor, innerColor, textColor, moveDownBy);
        }

        public void SetStartingIndex(int i)
        {
            m_startingIndex = i;
        }

        /// <summary>
        /// Only the first logo in the array is used. A non-empty prompt adds a box covering the
        /// whole screenSpace. Entries are stacked from the vertical centre. The inner box is sized
        /// from the same layout loop.
        /// </summary>
        protected void Init(Game1 game, Logo[] logos, ContentManager cm, Dictionary<int, MenuOption> options, Rectangle screenSpace, string prompt, Color promptColor, Color innerColor, Color textColor, int moveDownBy)
        {
            m_startingIndex = 0;

            m_promptTextColor = textColor;

            if (logos == null)
            {
                m_logo = null;
            }
            else
            {
                m_logo = logos[0];
            }
            m_font = cm.Load<SpriteFont>("fonts\\04b08");
            m_prompt = "";
            m_promptBox = null;
            m_prompt = prompt;
            int padding = 12;

            m_unselectedColor = new Color(0.8f, 0.8f, 0.8f, 0.25f);
            m_selectedColor = new Color(0.8f, 1.0f, 0.8f, 0.55f);

            int innerBoxY = screenSpace.Y + 200;

            if (m_prompt != "")
            {
                m_promptBox = new DialogBox(cm, screenSpace, padding, promptColor, false);
                m_promptRect = screenSpace;
                m_unselectedColor.A = 255;
                m_selectedColor.A = 255;
            }

            // render new box here.
            {
                m_game = game;
                m_contentManager = cm;

                m_options = options;

                int numEntries = options.Count;

                int halfHeight = screenSpace.Height / 2;
                int halfWidth = screenSpace.Width / 2;

                int centerX = halfWidth;
                centerX += screenSpace.X;

                int spaceBetween = 24;
                var menuItemSize = m_font.MeasureString("Test Stringy.");
                int spaceTaken = (int)menuItemSize.Y;

                int spaceAlloted = spaceTaken + spaceBetween;

                int extraQuote = 0;

                // Starts the list half the entries' height above the middle of the screen area.
                // Example: height 720, 4 entries, 16 px lines gives a 40 px step and a first line
                // at 280, then 320, 360 and 400. The division is integer, so odd counts sit
                // slightly low.
                int centerY = halfHeight - (numEntries / 2) * spaceAlloted + moveDownBy;
                // Taken before screenSpace.Y is added, so the box top is relative to the area
                // while the later centerY values include its Y offset.
                innerBoxY = centerY - spaceBetween - extraQuote;
                centerY += screenSpace.Y;

                m_pos = new Dictionary<int, Vector2>();
                for (int i = 0; i < numEntries; i++)
                {
                    // Positions are top-left points for DrawString, so each entry's text starts at
                    // the horizontal centre rather than being centred on it.
                    m_pos.Add(i, new Vector2(centerX, centerY));
                    centerY += spaceAlloted;
                }

                // Starts just off the left edge and is four screen widths wide, so the inner box
                // spans the full width. Its height runs from one gap above the first entry to one
                // step below the last. In the example above, 440 - 256 = 184.
                Rectangle innerRect = new Rectangle(-padding, innerBoxY, screenSpace.Width * 2, (centerY - innerBoxY));
                innerRect.Width = innerRect.Width * 2 ;
                m_innerBox = new DialogBox(cm, innerRect, padding, innerColor, false);

                if (m_prompt != "")
                {
                    Vector2 promptSize = m_font.MeasureString(m_prompt);
                    // Centres the prompt horizontally in the prompt area and places it one text
                    // height plus padding above the inner box.
                    m_promptPosition = new Vector2(m_promptRect.X + (m_promptRect.Width / 2) - promptSize.X / 2, innerBoxY - (int)promptSize.Y - padding);
                }

                m_onHoverItem = 0;
                OnHover(0);
            }
        }

        protected Rectangle CenterRectOntoOther(Rectangle a, Rectangle b)
        {
            a.X = b.X + (b.Width / 2) - (a.Width / 2);
            a.Y = b.Y + (b.Height / 2) - (a.Height / 2);
            return a;
        }

        /// <summary>
        /// Moves the highlight back to the starting index; SuspendDialog.Activate calls this each
        /// time it opens.
        /// </summary>
        public void Reset()
        {
            OnHover(m_startingIndex);
        }


        /// <summary>
        /// Reads the logo without a null check, so it expects a menu built with a logo.
        /// </summary>
        public void Start()
        {
            m_logo.SetColor(Color.White);
            m_game.RegisterButtonListener(this);
        }

        public void OnPressed(ButtonListenerTypes type)
        {
            if (ButtonListenerTypes.Up == type)
            {
                // C# remainder keeps the sign, so -1 % n is -1 and the check below wraps it to the
                // last entry. Example: 3 entries, hovering 0, gives 2. With no options the modulo
                // throws DivideByZeroException.
                int prev = (m_onHoverItem - 1) % m_options.Count;
                if (prev < 0)
                {
                    prev = m_options.Count - 1;
                }
                Utils.PlayMenuClick2();
                OnHover(prev);
            }
            if (ButtonListenerTypes.Down == type)
            {
                // Down wraps from the last entry to 0, using a different click sound from Up.
                int next = (m_onHoverItem + 1) % m_options.Count;
                Utils.PlayMenuClick();
                OnHover(next);
            }
            if (ButtonListenerTypes.Confirm == type)
            {
                // Confirm with an empty option list would throw on this lookup.
                m_options[m_onHoverItem].OnAction();
            }
        }

        /// <summary>
        /// Intentionally empty: the menu changes only through OnPressed.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
        }

        public void OnHover(int item)
        {
            m_onHoverItem = item;
        }

        /// <summary>
        /// Draw order sets layering: prompt box and text, then logo, then inner box, then the
        /// option strings on top.
        /// </summary>
        public override void Render(SpriteBatch drawSurface)
        {
            // render box.
            m_game.SetBackgroundColor(Color.Black);

            if (m_promptBox != null)
            {
                m_promptBox.Render(drawSurface);
                drawSurface.DrawString(m_font, m_prompt, m_promptPosition, m_promptTextColor);
            }
            if (m_logo != null)
            {
                m_logo.Render(drawSurface);
            }
            if (m_innerBox != null)
            {
                m_innerBox.Render(drawSurface);
            }

            {
                for (int i = 0; i < m_options.Count; i++)
                {
                    if (m_onHoverItem == i)
                    {
                        drawSurface.DrawString(m_font, m_options[i].GetString(), m_pos[i],  Color.CornflowerBlue);
                    }
                    else
                    {
                        drawSurface.DrawString(m_font, m_options[i].GetString(), m_pos[i], Color.White);
                    }
                }
            }
        }


        private ContentManager m_contentManager;
        private SpriteFont m_font;

        private Dictionary<int, MenuOption> m_options;
        private Dictionary<int, Vector2> m_pos;
        private Dictionary<int, DialogBox> m_boxes;
        private int m_onHoverItem;
        private Game1 m_game;
        private Logo m_logo;

        private Color m_unselectedColor;
        private Color m_selectedColor;
        private string m_prompt;

        DialogBox m_promptBox;

        DialogBox m_innerBox;

        Vector2 m_promptPosition;

        Rectangle m_promptRect;

        Color m_promptTextColor;

        int m_startingIndex;
    }

    public class SuspendDialog : ButtonListener, ActivateConfirmDialog
    {
        /// <summary>
        /// Same as the full Init with no logo and no downward offset.
        /// </summary>
        public void Init(Game1 g, string Query, Dictionary<int, MenuOption> options, int startingOption)
        {
            Init(g, Query, options, startingOption, null, 0);
        }

        /// <summary>
        /// Builds the Menu over the full screen rectangle with translucent black boxes and white
        /// text. Without a logo, moveDownBy is not passed on, so the menu uses 0. m_confirmDialog
        /// is cleared so no stale nested dialog renders.
        /// </summary>
        public void Init(Game1 g, string Query, Dictionary<int, MenuOption> options, int startingOption, Logo logo, int moveDownBy)
        {
            m_confirmDialog = null;

            m_game = g;

            Color innerBoxColor = new Color(0.0f, 0.0f, 0.0f, .75f);
            Color boxColor = new Color(0.0f, 0.0f, 0.0f, .75f);

            Color textColor = new Color(1f, 1f, 1f, 1f);

            // Do the width and height from globals...
            int w = Singletons.Instance.Globals.ExitDialogWidth;
            int h = Singletons.Instance.Globals.ExitDialogHeight;

            // go from game coordinates to safe region.
            int x = m_game.GetSafeDrawRectangle().Center.X - w / 2;
            int y = m_game.GetSafeDrawRectangle().Center.Y - h / 2;

            Rectangle safeRect = new Rectangle(x, y, w, h);

            Rectangle promptRect = m_game.GetScreenRect();

            if (logo != null)
            {
                Logo[] screenLogos = { logo };
                m_menu =  new Menu(m_game, screenLogos, m_game.Content, options, promptRect, Query, boxColor, innerBoxColor, textColor, moveDownBy);
            }
            else
            {
                m_menu = new Menu(m_game, null, m_game.Content, options, promptRect, Query, boxColor, innerBoxColor, textColor);
            }
            m_menu.SetStartingIndex(startingOption);
        }

        /// <summary>
        /// Saves whichever listener was active and installs this dialog, so Deactivate can hand
        /// input back. A nested ConfirmDialog is itself a SuspendDialog, so its Activate saves this
        /// host and takes input until it is deactivated. Deactivate before any Activate restores a
        /// null listener.
        /// </summary>
        public void Activate()
        {
            m_hijackedButtonListener = m_game.GetActiveButtonListener();
            m_game.RegisterButtonListener(this);
            m_menu.Reset();
        }

        public void Deactivate()
        {
            m_game.RegisterButtonListener(m_hijackedButtonListener);
        }

        public void OnPressed(ButtonListenerTypes type)
        {
            m_menu.OnPressed(type);
        }

        public void Update(GameTime gameTime)
        {
            m_menu.Update(gameTime);
        }

        /// <summary>
        /// While a confirm dialog is stacked, only it is drawn; the host menu stays hidden until it
        /// is removed.
        /// </summary>
        public void Render(SpriteBatch drawSurface)
        {
            if (m_confirmDialog != null)
            {
                m_confirmDialog.Render(drawSurface);
                return;
            }
            m_game.SetBackgroundColor(Color.Black);
            m_menu.Render(drawSurface);
        }

        public void OnActivateConfirmDialog(ConfirmDialog confirm)
        {
            m_confirmDialog = confirm;
            m_confirmDialog.Activate();
        }

        /// <summary>
        /// Expects a confirm dialog to be showing; with none, the Deactivate call throws.
        /// Deactivating it gives input back to this host.
        /// </summary>
        public void OnCancelConfirmDialog()
        {
            m_confirmDialog.Deactivate();
            m_confirmDialog = null;
            Utils.PlayMenuCancel();
        }

        /// <summary>
        /// Same as cancel but silent; used by actions that finished their work.
        /// </summary>
        public void OnRemoveConfirmDialog()
        {
            m_confirmDialog.Deactivate();
            m_confirmDialog = null;
        }

        private Menu m_menu;
        private Game1 m_game;

        private ButtonListener m_hijackedButtonListener;

        private ConfirmDialog m_confirmDialog;
    }

    public class ConfirmDialog : SuspendDialog
    {
        /// <summary>
        /// Does nothing, so subclasses build their own options and call Init themselves.
        /// </summary>
        public ConfirmDialog()
        {
        }

        /// <summary>
        /// Decline sits at index 0 and confirm at index 1, and the highlight starts on confirm.
        /// </summary>
        public ConfirmDialog(Game1 g, string Query, string ConfirmStatement, string DeclineStatement, OnSelectAction onConfirm, OnSelectAction onDecline)
        {
            Dictionary<int, MenuOption> options = new Dictionary<int, MenuOption>();
            options[0] = new MenuOption(DeclineStatement, onDecline);
            options[1] = new MenuOption(ConfirmStatement, onConfirm);

            Init(g, Query, options, 1);
        }
    }

    public class SingleActionDialog : ConfirmDialog
    {
        /// <summary>
        /// One option at index 0, highlighted from the start.
        /// </summary>
        public SingleActionDialog(Game1 g, string Query, string ConfirmStatement, OnSelectAction onConfirm)
        {
            Dictionary<int, MenuOption> options = new Dictionary<int, MenuOption>();
            options[0] = new MenuOption(ConfirmStatement, onConfirm);

            Init(g, Query, options, 0);
        }
    }

    public class WinDialog : SuspendDialog
    {
        /// <summary>
        /// On a win Return to Lab is listed first; on a loss Retry Level is. The starting index is
        /// 0 either way, so the first-listed option is highlighted by default. The logo is placed
        /// 200 px above centre and the options 100 px lower; only a win plays the victory stinger.
        /// </summary>
        public WinDialog(Game1 game, WaitForPlayerToDecide waiter, bool didWin)
        {
            Dictionary<int, MenuOption> options = new Dictionary<int, MenuOption>();

            string result = "";
            Logo logo = null;
            int returnIndex = 0;
            int retryIndex = 1;
            if (didWin == true)
            {
                result = Singletons.Instance.Globals.WinStatement;
                logo = new Logo(game.Content, "intro\\level_cleared", game.GetScreenRect(), 1.0f, new Vector2(0, -200), true, false, null);

                returnIndex = 0;
                retryIndex = 1;

                game.PlayMusicCue("victory_stinger", true);
            }
            else
            {
                result = Singletons.Instance.Globals.LoseStatement;
                logo = new Logo(game.Content, "intro\\level_failed", game.GetScreenRect(), 1.0f, new Vector2(0, -200), true, false, null);

                retryIndex = 0;
                returnIndex = 1;
            }

            // Passes a null host, so returning to the lab closes no confirm dialog.
            options[returnIndex] = new MenuOption("Return to Lab", new OnReturnToLab(null));
            options[retryIndex] = new MenuOption("Retry Level", new JustRetryLevel(waiter));

            Init(game, result, options, 0, logo, 100);
        }
    }
}
