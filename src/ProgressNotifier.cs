/*
 * Draws a vertical list of unlocked abilities, each row an icon with a controller button image to
 * its right. updateInfo copies three flags from the progress data. Render stacks only the enabled
 * rows downward from the starting position, so hidden rows leave no gaps. All drawing uses white
 * at the RechargeBarAlpha transparency.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace ProjAlpha
{
    public class ProgressNotifier
    {
        /// <summary>
        /// Index 0 is the controller, 1 the robot buddy and 2 the waver, matching the row order in
        /// Render; all start false, so nothing is drawn before updateInfo.
        /// </summary>
        private bool[] m_draw;

        Texture2D m_buttonATex;
        Texture2D m_buttonBTex;
        Texture2D m_buttonYTex;
        Texture2D m_controllerTex;
        Texture2D m_waverTex;
        Texture2D m_buddyTex;

        Vector2 m_startingPos;

        Color m_color;

        public ProgressNotifier(ContentManager contentManager, Vector2 startingPos)
        {
            m_draw = new bool[3];

            m_startingPos = startingPos;

            m_buttonATex = contentManager.Load<Texture2D>("gui\\xboxControllerButtonA");
            m_buttonBTex = contentManager.Load<Texture2D>("gui\\xboxControllerButtonB");
            m_buttonYTex = contentManager.Load<Texture2D>("gui\\xboxControllerButtonY");
            m_controllerTex = contentManager.Load<Texture2D>("gui\\gui\\UIr");
            m_waverTex = contentManager.Load<Texture2D>("gui\\gui\\UIh");
            m_buddyTex = contentManager.Load<Texture2D>("gui\\gui\\UIs");

            m_color = new Color(1f, 1f, 1f, Singletons.Instance.Globals.RechargeBarAlpha);
        }

        public void updateInfo(ProgressData newData)
        {
            m_draw[0] = newData.ControllerUnlocked;
            m_draw[1] = newData.HasRoboBuddy;
            m_draw[2] = newData.MacrowaverUnlocked;
        }

        public void Render(SpriteBatch drawSurface)
        {
            Vector2 offset = new Vector2(0, 0);

            if (m_draw[0])
            {
                drawSurface.Draw(m_controllerTex, Vector2.Add(m_startingPos, offset), m_color);
                offset.X += m_controllerTex.Width + 10;
                Vector2 butLoc = Vector2.Add(m_startingPos, offset);
                // The button is drawn 10 pixels right of the icon and scaled to the controller
                // icon's size; the other rows scale their buttons the same way.
                Rectangle destination = new Rectangle((int)butLoc.X, (int)butLoc.Y, m_controllerTex.Width, m_controllerTex.Height);
                drawSurface.Draw(m_buttonATex, destination, m_color);
                offset.X = 0;
                // The next row starts below this icon plus 10 pixels; for example, with a 64-high
                // icon, the second row sits at startingPos.Y + 74.
                offset.Y += Math.Max(m_controllerTex.Height, 0) + 10;
            }

            if (m_draw[1])
            {
                drawSurface.Draw(m_buddyTex, Vector2.Add(m_startingPos, offset), m_color);
                offset.X += m_buddyTex.Width + 10;
                Vector2 butLoc = Vector2.Add(m_startingPos, offset);
                Rectangle destination = new Rectangle((int)butLoc.X, (int)butLoc.Y, m_controllerTex.Width, m_controllerTex.Height);
                drawSurface.Draw(m_buttonYTex, destination, m_color);
                offset.X = 0;
                offset.Y += Math.Max(m_buddyTex.Height, 0) + 10;
            }

            if (m_draw[2])
            {
                drawSurface.Draw(m_waverTex, Vector2.Add(m_startingPos, offset), m_color);
                offset.X += m_waverTex.Width + 10;
                Vector2 butLoc = Vector2.Add(m_startingPos, offset);
                Rectangle destination = new Rectangle((int)butLoc.X, (int)butLoc.Y, m_controllerTex.Width, m_controllerTex.Height);
                drawSurface.Draw(m_buttonBTex, destination, m_color);
                offset.X = 0;
                offset.Y += Math.Max(m_waverTex.Height, 0) + 10;
            }

        }
    }
}
