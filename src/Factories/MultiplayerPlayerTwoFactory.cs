using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha.Factories
{
    /// <summary>
    /// Builds the second player; mirrors the player one factory with every slot number set to 2.
    /// </summary>
    public class MultiplayerPlayerTwoFactory : EntityFactory
    {
        public MultiplayerPlayerTwoFactory(Game1 game) : base("player_two", game)
        {

        }

        public override Entity Create(string name, FactoryArgsIn argsIn)
        {
            PlayerEntity player  = new PlayerEntity(m_game, name, PlayerType.Second);

            PlayerController controller;

            //are we sharing a keyboard?
            //if we share the keyboard use the shared keyboard controls for player two
            //otherwise use the device registered for player two
            if(m_game.IsKeyboardUsedForBothPlayers())
            {
                // Slot 2 selects the player two half of the shared keyboard, so it must differ
                // from player one's slot.
                controller = new TwoPlayerKeyboardController(2);
            }
            else
            {
                // Reads the device registered for player two, which is separate from player one's
                // when the keyboard isn't shared.
                controller = new SinglePlayerController(m_game, InputManager.Instance.GetRegisteredDeviceNumber(2));
            }
            player.setController(controller, true);

            return player;
        }
    }
}
