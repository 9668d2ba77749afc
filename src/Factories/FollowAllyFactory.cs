/*
 * Builds a FollowEntity under the key "follow_ally", gives it the game object m_game, and marks it
 * not dangerous. argsIn is ignored.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha.Factories
{
    public class FollowAllyFactory : EntityFactory
    {
        public FollowAllyFactory(Game1 game) : base("follow_ally", game)
        {

        }

        public override Entity Create(string name, FactoryArgsIn argsIn)
        {
            FollowEntity follow = new FollowEntity(name, m_game);
            follow.setDangerous(false);
            return follow;
        }
    }
}
