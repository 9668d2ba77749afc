/*
 * Builds a FleeEntity under the key "flee_ally" and marks it not dangerous. argsIn is ignored, and
 * the flag is the only difference from the enemy variant.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha.Factories
{
    public class FleeAllyFactory : EntityFactory
    {
        public FleeAllyFactory(Game1 game) : base("flee_ally", game)
        {

        }

        public override Entity Create(string name, FactoryArgsIn argsIn)
        {
            FleeEntity flee = new FleeEntity(name);
            flee.setDangerous(false);
            return flee;
        }
    }
}
