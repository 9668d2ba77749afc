/*
 * Static helpers for drawing text centred on the screen, in a box or on its own midpoint, and for
 * shrinking or growing a rectangle about its centre. Other helpers queue menu sounds and read
 * line-based text files. The drawing helpers measure the string with the font, scale the size, and
 * move the draw position before calling SpriteBatch.DrawString. The file helpers read line by line
 * with a StreamReader and return the lines as a list.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.IO;

namespace ProjAlpha
{
    public class Utils
    {
        public static void DrawCenteredString(SpriteBatch batch, SpriteFont font, string str, Vector2 pos, Color c, float scale)
        {
            Vector2 dimensions = Singletons.Instance.Game.GetScreenDimensions();
            // ignoreY is true here, so only X is centred across the screen and the caller's Y is
            // kept.
            DrawCenteredOnPointString(batch, font, str, pos, c, scale, new Point((int)dimensions.X, (int)dimensions.Y), true);
        }
        public static void DrawCenteredOnPointString(SpriteBatch batch, SpriteFont font, string str, Vector2 pos,Color c, float scale, Point p, bool ignoreY)
        {
            int x = (int)((font.MeasureString(str).X) * scale);
            int y = (int)(font.MeasureString(str).Y * scale);

            // Centres within a box from (0, 0) to p rather than around p itself. Example: a box
            // width of 1280 and a string 200 wide at scale 1 give an X of 540.
            int screenX = (p.X - x) / 2;
            int screenY = (p.Y - y) / 2;

            pos.X = screenX;
            if(!ignoreY)
                pos.Y = screenY;

            batch.DrawString(font, str, pos, c, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
        }


        public static void DrawCenteredOnSelf(SpriteBatch batch, SpriteFont font, string str, Vector2 pos, Color c, float scale)
        {
            int x = (int)((font.MeasureString(str).X) * scale);
            int y = (int)((font.MeasureString(str).Y) * scale);

            // pos is taken as the text's centre. Example: text 40x20 at scale 1 with pos (100, 50)
            // is drawn from (80, 40).
            int screenX = (int)(pos.X - (x / 2));
            int screenY = (int)(pos.Y - (y / 2));

            pos.X = screenX;
            pos.Y = screenY;
            batch.DrawString(font, str, pos, c, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
        }

        public static Rectangle ScaleRect(Rectangle rect, float scale)
        {
            // Positive differences shrink the rectangle inward and scales above 1 grow it outward.
            // Example: (0, 0, 100, 50) at 0.5 becomes (25, 12, 50, 25), with 12.5 truncated to 12.
            float widthDiff = rect.Width - rect.Width * scale;
            float heightDiff = rect.Height - rect.Height * scale;

            return new Rectangle((int)(rect.X + widthDiff / 2), (int)(rect.Y + heightDiff / 2), (int)(rect.Width * scale), (int)(rect.Height * scale));
        }

        public static void PlayMenuClick()
        {
            Singletons.Instance.Game.QueueSoundToBePlayed("menu_click", 2);
        }

        public static void PlayMenuCancel()
        {
            Singletons.Instance.Game.QueueSoundToBePlayed("menu_cancel", 2);
        }

        public static void PlayMenuClick2()
        {
            Singletons.Instance.Game.QueueSoundToBePlayed("menu_click2", 2);
        }

        public static List<string> LoadLinesFromFile(string path)
        {
            List<string> lines = new List<string>();
            StreamReader reader = new StreamReader(path);
            string ln;
            // Reading stops at the first empty line as well as at end of file. Example: lines a,
            // b, blank, c yield only a and b.
            while ((ln = reader.ReadLine()) != null && ln.Length > 0)
            {
                lines.Add(ln);
            }
            reader.Close();

            return lines;
        }

        /// <summary>
        /// A file of blocks, each starting with a %DLGS% line and followed by a line beginning with
        /// the dialog name. The lines after that name line, up to the next %DLGS% line, are
        /// returned; the name line is not, since callers join the lines as the dialog's text. If
        /// there is no match, the list is empty.
        /// </summary>
        public static List<string> FindDialogLines(string path, string dialogName)
        {
            List<string> lines = new List<string>();
            StreamReader reader = new StreamReader(path);
            string ln;
            bool hitLine = false;
            bool hitRight = false;
            // hitLine means the previous line was a %DLGS% header, so this line is checked as a
            // name. hitRight means the reader is inside the matching block. A name line only has
            // to begin with dialogName, so the first block whose name starts with it wins.
            while ((ln = reader.ReadLine()) != null)
            {
                // This test runs before the name check, so the name line itself is skipped, and
                // later lines are added until a header appears.
                if (hitRight && ln.IndexOf("%DLGS%") != 0)
                    lines.Add(ln);

                if (hitLine)
                {
                    if (ln.IndexOf(dialogName) == 0)
                        hitRight = true;
                    hitLine = false;
                }

                // The header test comes last, so a header that ends the matching block stops the
                // loop before it is ever added.
                if (ln.IndexOf("%DLGS%") == 0)
                {
                    hitLine = true;
                    if (hitRight)
                        break;
                }
            }
            reader.Close();

            return lines;
        }
    }
}
