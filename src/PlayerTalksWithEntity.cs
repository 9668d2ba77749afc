using System;

namespace ProjAlpha
{
  /// <summary>
  /// /This object will talk with an entity, be it context sensitive text or an image.
  ///</summary>
  public class PlayerTalksWithEntity
  {
    private PlayerEntity m_player;
    private Entity m_entity;
    private Game1 m_game;

    private String m_text;

    public PlayerTalksWithEntity(Game1 game, Entity e, PlayerEntity player)
    {
      m_player = player;
      m_entity = e;
      m_game = game;
      m_text = e.GetDialogText();
      // A dialog file ending in .txt is shown as text. Any other name is an image, loaded as the
      // content asset in dialogs\ with the extension removed: intro.png becomes dialogs\intro.
      if (e.GetDialogFilename().EndsWith(".txt"))
      {
        m_game.SetDialogText(m_text);
      }
      else
      {
        m_game.SetDialogImage(m_game.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("dialogs\\" + e.GetDialogFilename().Substring(0, e.GetDialogFilename().LastIndexOf("."))));
      }
    }

    /// <summary>
    /// Uses the same inflated test that found the entity, so the dialog stays while the player
    /// stands beside it.
    /// </summary>
    public bool IsPlayerStillInside()
    {
      return m_game.GetEntityManager().getEntitiesThatCollideWithInflated(m_player,
        Singletons.Instance.Globals.DialogDiameterInflation + Singletons.Instance.Globals.PlayerBorderForRegularBlocks).Contains(m_entity);
    }

    /// <summary>
    /// The dialog is cleared only if it still shows this text, so a newer dialog is not removed.
    /// </summary>
    public void OnDestroy()
    {
      m_game.ClearDialogTextIfMatches(m_text);
    }

  }
}
