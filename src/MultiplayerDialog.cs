/*
 * End-of-match dialog for multiplayer. The winner decides the statement and the logo image, and
 * both logos use the same (0, -200) offset. Menu key 0 returns to the hub, and key 1 replays the
 * map through the waiter.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace ProjAlpha
{
    public class MultiplayerDialog : SuspendDialog
    {
        public MultiplayerDialog(Game1 game, WaitForPlayerToDecide waiter, bool playerOneWon)
        {
            Dictionary<int, MenuOption> menu = new Dictionary<int, MenuOption>();
            string line = "";

            Logo logo = null;
           
            if (playerOneWon)
            {
                line = Singletons.Instance.Globals.MPStatement1;
                logo = new Logo(game.Content, "intro\\mp_1win",
                    game.GetScreenRect(), 1.0f, new Vector2(0, -200f), true, false, null);
            }
            else
            {
                line = Singletons.Instance.Globals.MPStatement2;
                logo = new Logo(game.Content, "intro\\mp_2win",
                    game.GetScreenRect(), 1.0f, new Vector2(0, -200), true, false, null);
            }

            int MP_returnToLabTab = 0;
            int MP_restartLevel = 1;

            // Only the replay option uses the waiter. The hub option is built with a null
            // argument.
            menu[MP_returnToLabTab] = new MenuOption("Return to the Hub", new OnReturnToLab(null));
            menu[MP_restartLevel] = new MenuOption("Replay this Map", new JustRetryLevel(waiter));
            Init(game, line, menu, 0, logo, 100);
        }
    }
}
