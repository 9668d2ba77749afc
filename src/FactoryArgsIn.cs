/*
 * Supplies default factory arguments through virtual getters, which subclasses override to report
 * real settings. The defaults are empty strings for text values, zero for the required level count
 * and world, minus one for power and false for playing an effect. FactoryArgsOut holds the
 * matching setters.
 */
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha
{
    public class FactoryArgsIn
    {
        public virtual string GetTeleporterDestination()
        {
            return "";
        }

        public virtual string GetTeleporterDisplayName()
        {
            return "";
        }

        public virtual string GetFlipValue()
        {
            // Flip defaults to "00", not the empty string that the other text getters return.
            return "00";
        }

        public virtual string GetConveyorBeltSpeed()
        {
            return "";
        }

        public virtual string GetConveyorBeltDirection()
        {
            return "";
        }

        public virtual int GetRequiredLevels()
        {
            return 0;
        }

        public virtual int GetRequiredWorld()
        {
            return 0;
        }

        public virtual string GetListensTo()
        {
            return "";
        }

        public virtual string GetPathFilename()
        {
            return "";
        }

        public virtual int GetPower()
        {
            return -1;
        }

        public virtual bool CanPlayEffect()
        {
            return false;
        }

        public virtual string getFacing()
        {
            return "";
        }
    }
}
