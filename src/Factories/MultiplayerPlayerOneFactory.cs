using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha.Factories
{
    /// <summary>
    /// Builds the first player and picks its input source from how the keyboard is shared.
    /// </summary>
    public class MultiplayerPlayerOneFactory : EntityFactory
    {
        public MultiplayerPlayerOneFactory(Game1 game) : base("player_one", game)
        {

        }

        public override Entity Create(string name, FactoryArgsIn argsIn)
        {
            PlayerEntity player  = new PlayerEntity(m_game, name, PlayerType.First);
            PlayerController controller;

            //are we sharing a keyboard?
            //if we share the keyboard use the shared keyboard controls for player one
            //otherwise use the device registered for player one
            if(m_game.IsKeyboardUsedForBothPlayers())
            {
                // The shared-keyboard controller is told which half of the keys to read, so 1 here
                // must match the player one slot.
                controller = new TwoPlayerKeyboardController(1);
            }
            else
            {
                // Device number 1 asks the input manager for whatever device was registered for
                // player one.
                controller = new SinglePlayerController(m_game, InputManager.Instance.GetRegisteredDeviceNumber(1));
            }

            player.setController(controller, true);

            return player;
        }
    }
}
