/*
 * Builds a LevelChangerEntity under the key "teleporter_block". It sets the destination, display
 * name, effect flag and the required level and world, either from fixed defaults or from the
 * arguments.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha.Factories
{
    public class TeleporterBlockFactory : EntityFactory
    {
        public TeleporterBlockFactory(Game1 game) : base("teleporter_block", game)
        {

        }

        public override Entity Create(string name, FactoryArgsIn argsIn)
        {
            LevelChangerEntity level;
            // Without arguments the teleporter points at "default_level" with an empty display
            // name and no effect. Its required levels and world are both zero.
            if (argsIn == null)
            {
                level = new LevelChangerEntity(name, m_game);
                level.SetLevelDestination("default_level");
                level.RequiredCompleted = 0;
                level.RequiredWorld = 0;
                level.SetLevelDestinationDisplayName("");
                level.SetPlayEffect(false);
            }
            else
            {
                // The required level and world values go both to the constructor and, below, to
                // the RequiredCompleted and RequiredWorld properties. As a result, the properties
                // end up holding the argument values whatever the constructor did with them.
                level = new LevelChangerEntity(name, m_game, argsIn.GetRequiredLevels(), argsIn.GetRequiredWorld());
                level.SetLevelDestination(argsIn.GetTeleporterDestination());
                level.SetLevelDestinationDisplayName(argsIn.GetTeleporterDisplayName());
                level.SetPlayEffect(argsIn.CanPlayEffect());
                level.RequiredCompleted = argsIn.GetRequiredLevels();
                level.RequiredWorld = argsIn.GetRequiredWorld();
            }
            return level;
        }
    }
}
