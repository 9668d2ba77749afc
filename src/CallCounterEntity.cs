using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


// A type of entity that keeps a call counter and shows it through its text representation on update.
namespace ProjAlpha
{
    /// <summary>
    /// Shows its call count as "Calls: N" on each update; its representation must be a text
    /// representation, or the cast throws.
    /// </summary>
    public class CallCounterEntity : Entity
    {
        private int callCount;

        public CallCounterEntity(String name) : base(name)
        {
            callCount = 0;
        }

        public void increaseCallCount()
        {
            callCount++;
        }

        public int currentCallCount()
        {
            return callCount;
        }

        /// <summary>
        /// Only refreshes the text; the count itself changes only through increaseCallCount.
        /// </summary>
        public override void update(GameTime time, List<String> eventsList)
        {
			((TextEntityRepresentation)this.representation).setMessage("Calls: " + callCount.ToString());
        }

    }
}
