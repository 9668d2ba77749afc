using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha.Factories
{
    /// <summary>
    /// Registered as "door"; with arguments the door listens to the trigger they name.
    /// </summary>
    public class DoorFactory : EntityFactory
    {
        public DoorFactory(Game1 game) : base("door", game)
        {

        }

        public override Entity Create(string name, FactoryArgsIn argsIn)
        {
            DoorEntity door = new DoorEntity(name);
            if (argsIn != null)
            {
                door.SetTriggerToListenTo(argsIn.GetListensTo());
            }
            return door;
        }
    }
}
