using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha
{
    /// <summary>
    /// Base state for the game states; both methods do nothing unless overridden.
    /// </summary>
    public class FSM
    {
        //Override the Update and Render methods to describe the behavior
        //of a particular state

        public virtual void Update(GameTime gameTime)
        {
        }

        public virtual void Render(SpriteBatch drawSurface)
        {
        }

        public FSM()
        {
        }
    }
}
