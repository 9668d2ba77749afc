/*
 * Builds a PowerLocker under the key "locker_entity" and gives it the game object m_game. Its
 * power number is taken from the arguments.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha.Factories
{
    public class PowerLockerFactory : EntityFactory
    {

        public PowerLockerFactory(Game1 game) : base("locker_entity", game)
        {

        }

        public override Entity Create(string name, FactoryArgsIn argsIn)
        {
            PowerLocker power = new PowerLocker(name, m_game);

            // Null arguments give the power number -1. The unlocker factory uses the same
            // fallback.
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
