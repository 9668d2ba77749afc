/*
 * A block entity with no behavior beyond the base Entity. MakeCopy returns an instance with the
 * same name and the base attributes copied.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using ProjAlpha;

namespace ProjAlpha
{
    public class EmptyBlockEntity : Entity
    {
        public EmptyBlockEntity(string name)
            : base(name)
        {

        }

        public override Entity MakeCopy()
        {
            EmptyBlockEntity ret = new EmptyBlockEntity(this.name);
            CopyAttributesFromAtoB(this, ret);
            return ret;
        }
    }
}
