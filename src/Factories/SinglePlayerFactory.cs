using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha.Factories
{
    /// <summary>
    /// Registered as "single_player"; the story player reads the device registered for player one.
    /// </summary>
    public class SinglePlayerFactory : EntityFactory
    {
        public SinglePlayerFactory(Game1 game) : base("single_player", game)
        {

        }

        public override Entity Create(string name, FactoryArgsIn argsIn)
        {
            PlayerEntity player = new PlayerEntity(m_game, name, PlayerType.Single);
            player.setController(new SinglePlayerController(m_game, InputManager.Instance.GetRegisteredDeviceNumber(1)), true);
            return player;
        }
    }
}
