/*
 * Builds a TurretEntity under the key "follow_turret" and gives it the game object m_game. It is
 * always marked dangerous, and its facing comes from the arguments.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha.Factories
{
    public class FollowTurretFactory : EntityFactory
    {
        public FollowTurretFactory(Game1 game) : base("follow_turret", game)
        {

        }

        public override Entity Create(string name, FactoryArgsIn argsIn)
        {
            TurretEntity turret = new TurretEntity(name, m_game);
            turret.setDangerous(true);

            // Without arguments the turret falls back to facing "right". Otherwise the string from
            // argsIn.getFacing() is passed on as it is.
            if (argsIn == null)
            {
                turret.setFacing("right");
            }
            else
            {
                turret.setFacing(argsIn.getFacing());
            }

            return turret;
        }
    }
}
