/*
 * Builds a FleeEntity under the key "flee_enemy" and marks it dangerous. argsIn is ignored, and
 * the flag is the only difference from the ally variant.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha.Factories
{
    public class FleeEnemyFactory : EntityFactory
    {
        public FleeEnemyFactory(Game1 game) : base("flee_enemy", game)
        {

        }

        public override Entity Create(string name, FactoryArgsIn argsIn)
        {
            FleeEntity flee = new FleeEntity(name);
            flee.setDangerous(true);
            return flee;
        }
    }
}
