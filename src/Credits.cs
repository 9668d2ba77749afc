/*
 * Holds the credits roll and a reconnect-controller notice. CreditsDialog reads credits.txt and,
 * each time the spawn timer expires, launches the next line as a MovingTextParticle that climbs
 * from below the screen to above it. It ends once every line is used and no particle remains, or
 * when Confirm or Interact is pressed. Ending starts a fade-out carrying an EndCredits event,
 * whose OnEvent fades back in and calls EndAfterFade. ConnectControllerDialog rebuilds a centered
 * three-line message naming the disconnected players.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.IO;

using Microsoft.Xna.Framework.Graphics.PackedVector;

namespace ProjAlpha
{
    /// <summary>
    /// CreditsDialog.End passes this event to FadeOutTrigger. Its OnEvent fades the game in, then
    /// lets the dialog deregister and return to the main menu.
    /// </summary>
    public class EndCredits : EventBase
    {
        private CreditsDialog m_dialog;

        public EndCredits( CreditsDialog dialog )
        {
            m_dialog = dialog;
        }

        public override void OnEvent()
        {
            Singletons.Instance.Game.FadeIn();
            m_dialog.EndAfterFade();
        }
    }

    public class ConnectControllerDialog
    {
        private DialogBox m_db;
        private Game1 m_game;
        private Logo m_logo;
        private List<TextParticle> m_lines;
        private bool m_hasEnded;

        private OverlayScreen m_overlayScreen;

        public ConnectControllerDialog(Game1 game)
        {
            m_game = game;
            m_db = new DialogBox(game.Content, game.GetScreenRect(), 1, Color.Black, false);
            m_logo = new Logo(game.Content, "intro\\cover_crop",
                    game.GetScreenRect(), 1.0f, new Vector2(), false, true, null);
            m_overlayScreen = new OverlayScreen(1.0f, false);
            m_overlayScreen.SetTimer(Singletons.Instance.Globals.Credits_Darkness);
        }

        public void EndAfterFade()
        {
        }

        public void Update(GameTime gameTime)
        {
            // The message is rebuilt from scratch on every update, so it follows players
            // connecting or disconnecting without other bookkeeping.
            List<string> players = InputManager.Instance.GetDisconnectedPlayers();

            m_lines = new List<TextParticle>();
            String str = "Please reconnect";

            m_lines.Add(new TextParticle(str, new Vector2()));

            str = "";
            int playerNum = 0;
            // For two players A and B the middle line reads "A's, and B's". With no disconnected
            // players it is an empty line.
            foreach (String player in players)
            {
                if (playerNum > 0)
                    str += ", and ";
                str += player + "'s";
                playerNum++;
            }
            m_lines.Add(new TextParticle(str, new Vector2()));

            str = "";
            str += "controller.";
            m_lines.Add(new TextParticle(str, new Vector2()));
            str = "";

            Vector2 screenDimensions = Singletons.Instance.Game.GetScreenDimensions();

            // Line spacing is twice the height of a sample string. With a 20-pixel height the step
            // is 40 and three lines take 120. On a 720-pixel screen startY is then 300, giving
            // rows at 300, 340 and 380.
            int incrementInY = (int)(m_game.GetGameFont().MeasureString("test").Y) * 2;
            int totalYIncrement = incrementInY * m_lines.Count;

            int startY = (int)(m_game.GetScreenDimensions().Y - totalYIncrement) / 2;

            foreach (TextParticle text in m_lines)
            {
                int yPos = startY;
                int xPos = (int)m_game.GetScreenDimensions().X / 2 - (int)m_game.GetGameFont().MeasureString(text.m_line).X / 2;
                text.m_pos.X = xPos;
                text.m_pos.Y = yPos;

                startY += incrementInY;
            }
        }

        protected void End()
        {
        }

        public void Render(SpriteBatch drawSurface)
        {
            drawSurface.Begin();

            m_overlayScreen.Draw(drawSurface);

            // m_lines is null until the first Update, so a render before then draws only the
            // overlay.
            if (m_lines != null)
            {
                foreach (TextParticle t in m_lines)
                    t.Render(drawSurface);
            }
            drawSurface.End();
        }
    }

    public class CreditsDialog : ButtonListener
    {
        private DialogBox m_db;
        private Game1 m_game;
        private Logo m_logo;
        private List<string> m_lines;
        private List<MovingTextParticle> m_particles;
        private int m_nextLineIndex;
        private SmoothTimer m_timer;
        private float m_timeToReachTop;
        private float m_differenceBetweenGeneration;
        private Timer m_spawnTimer;
        /// <summary>
        /// Guards End so the fade-out is requested at most once, whether the ending comes from the
        /// last line or from a button press.
        /// </summary>
        private bool m_hasEnded;

        private OverlayScreen m_overlayScreen;

        public CreditsDialog(Game1 game)
        {
            m_game = game;
            m_db = new DialogBox(game.Content, game.GetScreenRect(), 1, Color.Black, false);
            // Registered here and removed only in EndAfterFade, so Confirm or Interact can cut the
            // credits short while they roll.
            m_game.RegisterButtonListener(this);
            LoadFile(m_game.Content, Path.Combine("Content", "credits.txt"));

            m_logo = new Logo(game.Content, "intro\\wingame",
                    game.GetScreenRect(), 1.0f, new Vector2(), false, true, null);
            m_nextLineIndex = 0;

            m_timeToReachTop = Singletons.Instance.Globals.Credits_TimeToReachTop;
            m_differenceBetweenGeneration = Singletons.Instance.Globals.Credits_TimeBetweenGeneratingNewLine;
            m_spawnTimer = new Timer(m_differenceBetweenGeneration);
            m_spawnTimer.Start();
            m_particles = new List<MovingTextParticle>();
            m_overlayScreen = new OverlayScreen(1.0f, false);
            m_overlayScreen.SetTimer(Singletons.Instance.Globals.Credits_Darkness);
        }

        public void Update(GameTime gameTime)
        {
            // Finished particles are collected first and removed after the loop, because removing
            // from m_particles while iterating it would throw.
            List<MovingTextParticle> toRemove = new List<MovingTextParticle>();
            foreach (MovingTextParticle mtt in m_particles)
            {
                mtt.Update(gameTime);
                if (mtt.IsDone())
                {
                    toRemove.Add(mtt);
                }
            }

            foreach (MovingTextParticle mtt in toRemove)
            {
                m_particles.Remove(mtt);
            }

            m_spawnTimer.Update(gameTime);

            if( m_spawnTimer.HasExpired() )
            {
                m_spawnTimer.Reset();
                
                // Place a new message
                string line = GetNextLine();
                // Once the lines run out, this return also skips the end check below for this
                // call. The check runs on the next call where the timer has not just expired.
                if (line == null)
                    return;

                Vector2 pos = new Vector2();

                pos.X = m_game.GetScreenDimensions().X / 2.0f - m_game.GetGameFont().MeasureString(line).X / 2.0f;
                // A line starts 50 pixels below the bottom edge and travels to y = -50 over
                // Credits_TimeToReachTop.
                pos.Y = m_game.GetScreenDimensions().Y + 50;

                Timer timer = new Timer(m_timeToReachTop);
                timer.Start();

                m_particles.Add(new MovingTextParticle(timer, line, (int)pos.Y, -50, pos));
            }

            if (m_particles.Count <= 0 && m_nextLineIndex >= m_lines.Count)
                End();
        }

        protected string GetNextLine()
        {
            // Walks the list to position m_nextLineIndex; a null return means every line has been
            // used. Blank lines are still returned and take up a slot.
            int i = 0;
            foreach (string s in m_lines)
            {
                if (i == m_nextLineIndex)
                {
                    m_nextLineIndex++;
                    return s;
                }
                i++;
            }
            return null;
        }

        public void LoadFile(ContentManager cm, String file)
        {
            // The path is relative to the working directory. Every line is trimmed, and blank
            // lines are kept so they still take a spawn slot.
            StreamReader input = new StreamReader(file);

            m_lines = new List<String>();

            string line;
            while ((line = input.ReadLine()) != null)
            {
                m_lines.Add(line.Trim());
            }

            input.Close();
        }

        public void OnPressed(ButtonListenerTypes type)
        {
            if (type == ButtonListenerTypes.Confirm || type == ButtonListenerTypes.Interact)
            {
                End();
            }
        }

        protected void End()
        {
            if (!m_hasEnded)
            {
                m_hasEnded = true;
                m_game.FadeOutTrigger(new EndCredits(this));
            }
        }

        /// <summary>
        /// Runs from EndCredits.OnEvent after End. It drops the listener registered in the
        /// constructor and leaves the credits.
        /// </summary>
        public void EndAfterFade()
        {
            m_game.DeregisterButtonListener(this);
            m_game.ReturnToMainMenu();
        }

        public void Render(SpriteBatch drawSurface)
        {
            drawSurface.Begin();
            m_db.Render(drawSurface);
            m_logo.Render(drawSurface);

            // The overlay is drawn after the box and logo but before the text, so the lines appear
            // on top of it.
            m_overlayScreen.Draw(drawSurface);

            foreach (MovingTextParticle tp in m_particles)
            {
                tp.Render(drawSurface);
            }
            drawSurface.End();
        }
    }
}
