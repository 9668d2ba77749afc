/*
 * Passes the key "bad_block" to the base factory; Create builds a BadBlockEntity with the given
 * name and ignores argsIn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha.Factories
{
    public class BadBlockFactory : EntityFactory
    {
        public BadBlockFactory(Game1 game) : base("bad_block", game)
        {

        }

        public override Entity Create(string name, FactoryArgsIn argsIn)
        {
            return new BadBlockEntity(name);
        }
    }
}
