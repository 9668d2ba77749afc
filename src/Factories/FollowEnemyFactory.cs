/*
 * Builds a FollowEntity under the key "follow_enemy", gives it the game object m_game, and marks
 * it dangerous. argsIn is ignored.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha.Factories
{
    public class FollowEnemyFactory : EntityFactory
    {
        public FollowEnemyFactory(Game1 game) : base("follow_enemy", game)
        {

        }

        public override Entity Create(string name, FactoryArgsIn argsIn)
        {
            FollowEntity follow = new FollowEntity(name, m_game);
            follow.setDangerous(true);
            return follow;
        }
    }
}
