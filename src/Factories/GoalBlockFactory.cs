/*
 * Passes the key "goal_block" to the base factory; Create builds a GoalEntity with the given name
 * and ignores argsIn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha.Factories
{
    public class GoalBlockFactory : EntityFactory
    {
        public GoalBlockFactory(Game1 game) : base("goal_block", game)
        {

        }

        public override Entity Create(string name, FactoryArgsIn argsIn)
        {
            return new GoalEntity(name);
        }
    }
}
