/*
 * A plain block entity with no behavior beyond the base Entity. MakeCopy returns an instance with
 * the same name and the base attributes copied.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using ProjAlpha;

namespace ProjAlpha
{
    public class BlockEntity : Entity
    {
        public BlockEntity(String name)
            : base(name)
        {
        }

        public override Entity MakeCopy()
        {
            BlockEntity ret = new BlockEntity(this.name);
            CopyAttributesFromAtoB(this, ret);
            return ret;
        }
    }
}
