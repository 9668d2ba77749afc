using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha.Factories
{
    /// <summary>
    /// Registered as "trigger"; takes no arguments and builds the pad doors listen to.
    /// </summary>
    public class TriggerFactory : EntityFactory
    {
        public TriggerFactory(Game1 game) : base("trigger", game)
        {

        }

        public override Entity Create(string name, FactoryArgsIn argsIn)
        {
            return new TriggerEntity(name);
        }
    }
}
