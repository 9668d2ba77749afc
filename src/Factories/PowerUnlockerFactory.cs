/*
 * Builds a PowerUnlockerEntity under the key "power_entity" and gives it the game object m_game.
 * Its power number is taken from the arguments.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha.Factories
{
    public class PowerUnlockerFactory : EntityFactory
    {

        public PowerUnlockerFactory(Game1 game) : base("power_entity", game)
        {

        }

        public override Entity Create(string name, FactoryArgsIn argsIn)
        {
            PowerUnlockerEntity power = new PowerUnlockerEntity(name, m_game);

            // Null arguments give the power number -1. The locker factory uses the same fallback,
            // so both sides agree on the value.
            if (argsIn != null)
            {
                power.setPowerNum(argsIn.GetPower());
            }
            else
            {
                power.setPowerNum(-1);
            }
            return power;
        }
    }
}
