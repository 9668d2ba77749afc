/*
 * Base for game states that hold the game and override Update.
 */
using Microsoft.Xna.Framework;

namespace ProjAlpha
{
  public class GameState
  {
    protected Game1 m_game;
    public GameState( Game1 game)
    {
      m_game = game;
    }

    public virtual void Update(GameTime gameTime)
    {
    }
  }
}
