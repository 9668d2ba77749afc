/*
 * Receives factory arguments through virtual setters whose base bodies do nothing, so only
 * overriding subclasses keep the values. The setters mirror the getters of FactoryArgsIn, although
 * flip arrives here as a SpriteEffects value rather than a string.
 */
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha
{
    public class FactoryArgsOut
    {
        public virtual void SetTeleporterDestination(string value)
        {

        }

        public virtual void SetTeleporterDisplayName(string value)
        {

        }

        public virtual void SetFlipValue(SpriteEffects effect)
        {

        }

        public virtual void SetConveyorBeltSpeed(string value)
        {

        }

        /// <summary>
        /// Takes in one call the two values that FactoryArgsIn returns separately from
        /// GetRequiredLevels and GetRequiredWorld.
        /// </summary>
        public virtual void SetTeleportationRequirements(int reqNum, int world)
        {
            
        }

        public virtual void SetConveyorBeltDirection(string value)
        {

        }

        public virtual void SetListensTo(string value)
        {

        }

        public virtual void SetPathFilename(string value)
        {
            
        }

        public virtual void SetPower(int value)
        {

        }

        public virtual void SetPlayEffect(bool canPlay)
        {

        }

        public virtual void SetFacing(string value)
        {

        }
    }
}
