/*
 * Base for deferred events; subclasses put their action in OnEvent.
 */
using Microsoft.Xna.Framework;

namespace ProjAlpha
{
  public class EventBase
  {
    public virtual void OnEvent()
    {
    }
  }
}
