using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace ProjAlpha
{
  //A basic controller class for entities.
  public class EntityController
  {
    ////Make entity work after controller made some decisions.
    /// This may function to change representation states and etc.
    /// This is a stub.
    public virtual void update(GameTime t)
    {

    }

    /// <summary>
    /// This overload also receives the frame's event list, so controllers can add events to it.
    /// </summary>
    public virtual void update(GameTime t, List<string> eventsList)
    {

    }
  }
}
