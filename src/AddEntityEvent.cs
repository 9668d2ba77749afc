/*
 * Deferred event that, when fired, adds its entity to the shared entity manager and, if a
 * representation was given, adds that to the representation manager.
 */
namespace ProjAlpha
{
  public class AddEntityEvent : EventBase
  {
    private Entity m_entity;
    private EntityRepresentation m_rep;

    public AddEntityEvent(Entity e, EntityRepresentation er)
    {
      m_entity = e;
      m_rep = er;
    }

    public override void OnEvent()
    {
      Singletons.Instance.EntityManager.addEntity(m_entity);
      if (null != m_rep)
      {
        Singletons.Instance.RepresentationManager.addRepresentation(m_rep);
      }
    }
  }
}
