/*
 * Builds a ConveyorEntity under the key "conveyor_block" and copies the belt direction and speed
 * from the arguments when they are given.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha.Factories
{
    public class ConveyorBlockFactory : EntityFactory
    {
        public ConveyorBlockFactory(Game1 game) : base("conveyor_block", game)
        {

        }

        public override Entity Create(string name, FactoryArgsIn argsIn)
        {
            ConveyorEntity block = new ConveyorEntity(name);
            // With null arguments no direction or speed is set here, so the conveyor keeps
            // whatever its constructor gave it.
            if (argsIn != null)
            {
                block.SetDirection(argsIn.GetConveyorBeltDirection());
                // The speed is a float, as the level saves it.
                block.SetSpeed(System.Convert.ToSingle(argsIn.GetConveyorBeltSpeed()));
            }
            return block;
        }
    }
}
