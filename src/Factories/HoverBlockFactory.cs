/*
 * Passes the key "hover_block" to the base factory; Create builds a HoverBlock with the given name
 * and ignores argsIn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha.Factories
{
    public class HoverBlockFactory : EntityFactory
    {
      public HoverBlockFactory(Game1 game) : base("hover_block", game)
        {

        }

        public override Entity Create(string name, FactoryArgsIn argsIn)
        {
            return new HoverBlock(name);
        }
    }
}
