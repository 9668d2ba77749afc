/*
 * Passes the key "normal_block" to the base factory; Create builds a plain BlockEntity with the
 * given name and ignores argsIn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha.Factories
{
    public class NormalBlockFactory : EntityFactory
    {
        public NormalBlockFactory(Game1 game) : base("normal_block", game)
        {

        }

        public override Entity Create(string name, FactoryArgsIn argsIn)
        {
            return new BlockEntity(name);
        }
    }
}
