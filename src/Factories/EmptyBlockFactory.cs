/*
 * Passes the key "empty_block" to the base factory; Create builds an EmptyBlockEntity with the
 * given name and ignores argsIn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha.Factories
{
    public class EmptyBlockFactory : EntityFactory
    {
        public EmptyBlockFactory(Game1 game) : base("empty_block", game)
        {

        }

        public override Entity Create(string name, FactoryArgsIn argsIn)
        {
            return new EmptyBlockEntity(name);
        }
    }
}
