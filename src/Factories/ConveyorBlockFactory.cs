using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha.Factories
{
    /// <summary>
    /// Registered as "conveyor_block"; without arguments the belt keeps whatever direction and
    /// speed the entity starts with.
    /// </summary>
    public class ConveyorBlockFactory : EntityFactory
    {
        public ConveyorBlockFactory(Game1 game) : base("conveyor_block", game)
        {

        }

        public override Entity Create(string name, FactoryArgsIn argsIn)
        {
            ConveyorEntity block = new ConveyorEntity(name);
            if (argsIn != null)
            {
                block.SetDirection(argsIn.GetConveyorBeltDirection());
                // The speed is converted to an int, so a fractional or out-of-range value is
                // rounded or throws here.
                block.SetSpeed(System.Convert.ToInt32(argsIn.GetConveyorBeltSpeed()));
            }
            return block;
        }
    }
}
