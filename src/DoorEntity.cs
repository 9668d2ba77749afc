/*
 * Door that opens while any other entity is within an inflated radius of 120 of it and closes
 * otherwise. Each frame it swaps its representation between an animated open door and a
 * closed-door obstacle. It can also register as a listener on a trigger entity, which it finds by
 * name among the manager's entities.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha
{
  public class DoorEntity : Entity, ListenBehavior
  {
    public enum DoorStates
    {
      Open,
      Close,
      Opening,
      Closing
    }

    protected DoorStates m_state;

    protected string m_listensTo;

    public DoorEntity(string name):base(name)
    {
      m_state = DoorStates.Close;
      m_listensTo = "";
    }


    public string GetTriggerName()
    {
      return m_listensTo;
    }


    public void SetTriggerToListenTo(string name)
    {
      m_listensTo = name;

      AttemptToBindListener();
    }

    /// <summary>
    /// Every entity whose name matches and that is a TriggerEntity gets this door as a listener; a
    /// match that is not a trigger is skipped.
    /// </summary>
    public void AttemptToBindListener()
    {
      List<Entity> allEnts = Singletons.Instance.EntityManager.getEntities();
      TriggerEntity trigger;
      foreach (Entity ent in allEnts)
      {
        if (ent.name == m_listensTo)
        {
          trigger = ent as TriggerEntity;
          if (trigger != null)
          {
            trigger.GetTriggerBehavior().AddListener(this);
          }
        }
      }
    }

    public override void update(GameTime time, List<string> eventsList)
    {
      List<Entity> ents = eManager.getEntitiesThatCollideWithInflated(this, 120);

      bool shouldActivate = false;
      // A single collision is enough; the loop only tells whether the list is empty.
      foreach (Entity ent in ents)
      {
        shouldActivate = true;
      }
      if (shouldActivate)
      {
        OnActivate();
      }
      else
      {
        OnDeactivate();
      }
    }

    public void OnActivate()
    {
      // Only a closed door starts opening; once in Opening, repeated activations leave the
      // animation running.
      if (DoorStates.Close == m_state)
      {
        Vector2 oldPos = getPosition();
        // The position is saved and reapplied, and the old representation removed before the new
        // one is added.
        Singletons.Instance.RepresentationManager.removeRepresentation(getRepresentation());
        EntityRepresentation er = Singletons.Instance.EntityLibrary.getRepresentation("ani_2x2_door");
        if (null != er)
        {
          this.setRepresentation(er);
        }

        this.moveToPosition(oldPos);

        Singletons.Instance.RepresentationManager.addRepresentation(this.getRepresentation());
        m_state = DoorStates.Opening;
      }
    }

    /// <summary>
    /// Runs on every frame with nothing near, with no state check.
    /// </summary>
    public void OnDeactivate()
    {
      Vector2 oldPos = getPosition();
      Singletons.Instance.RepresentationManager.removeRepresentation(getRepresentation());
      EntityRepresentation er = Singletons.Instance.EntityLibrary.getRepresentation("obs_2x2_doorclosed");
      if (null != er)
      {
        this.setRepresentation(er);
      }

      this.moveToPosition(oldPos);

      Singletons.Instance.RepresentationManager.addRepresentation(this.getRepresentation());
      m_state = DoorStates.Close;
    }



  }
}
