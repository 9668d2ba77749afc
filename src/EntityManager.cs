using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace ProjAlpha
{
  public class EntityManager
  {
    //A collection of entities
    protected List<Entity> entitiesList;

    ////A list of pure names.  The entities list can have a size of 2 with two entities, 
    ////and the names list can have the same two entities, or two entities of the same type
    ////Alternatively, it can be a subset of the entity list.  The corresponding entity for a name 
    ////is of the same index in the vectors.
    protected List<string> entityNameList;

    ////A list of events that get passed to the main controller.  Entities can add events
    ////by passing in the events list to update.
    protected List<string> eventsList;


    protected List<Entity> m_meltableEntities;
    protected List<Entity> m_triggerableEntities;

    protected List<Entity> m_toRemove;

    protected AudioSystem m_audioSystem;

    
    protected int m_blockSize;

    ////Default Constructor
    public EntityManager()
    {
      Init();
    }

    public void Init()
    {
      entitiesList = new List<Entity>();
      entityNameList = new List<string>();
      eventsList = new List<string>();
      m_meltableEntities = new List<Entity>();
      m_triggerableEntities = new List<Entity>();

      m_toRemove = new List<Entity>();

      m_audioSystem = null;

      m_blockSize = 0;
    }


    public EntityManager(AudioSystem a)
    {
      Init();
      m_audioSystem = a;
    }
    
    public void updateEntityBehavior(Entity e)
    {
      if (e.GetBehaviorMeltable() == null && m_meltableEntities.Contains(e))
      {
        m_meltableEntities.Remove(e);
      }
      if (e.GetBehaviorMeltable() != null && !m_meltableEntities.Contains(e))
      {
        m_meltableEntities.Add(e);
      }
    }


    ////Adds an entity to the entity list. 
    public void addEntity(Entity newEntity)
    {
      entitiesList.Add(newEntity);
      entityNameList.Add(newEntity.name);
      if (newEntity.IsMeltable() && !m_meltableEntities.Contains(newEntity))
      {
        m_meltableEntities.Add(newEntity);
      }

      if (newEntity.IsTriggerable())
      {
        m_triggerableEntities.Add(newEntity);
      }

      newEntity.setEntityManager(this);
    }

    ////Returns a reference to the entities list
    public List<Entity> getEntities()
    {
      return entitiesList;
    }

    public List<Entity> getMeltableEntities()
    {
      return m_meltableEntities;
    }

    ////Returns an Entity based on the name passed in to the function.
    ////
    public Entity getEntity(string name)
    {
      // This throws if the name is absent, because IndexOf returns -1; check hasEntity first. With
      // duplicate names, the first match is returned.
      return entitiesList[entityNameList.IndexOf(name)];
    }

    ////Checks if an entity exists in the board
    public bool hasEntity(string name)
    {
      if (entityNameList.IndexOf(name) == -1)
      {
        return false;
      }

      return true;
    }


    /// <summary>
    /// This also removes the entity's own name entry, at its index, and its meltable and
    /// triggerable entries.
    /// </summary>
    public bool removeEntity(Entity toRemove)
    {
      bool worked = false;
      int index = entitiesList.IndexOf(toRemove);
      if (worked = entitiesList.Remove(toRemove))
      {
        entityNameList.RemoveAt(index);
        m_meltableEntities.Remove(toRemove);
        m_triggerableEntities.Remove(toRemove);
      }

      return worked;
    }

    /// <summary>
    /// Removing by index takes the name at that index too, so names keep lining up with entities.
    /// </summary>
    public bool removeEntity(int toRemove)
    {
      if (toRemove < entitiesList.Count && toRemove >= 0)
      {
        m_meltableEntities.Remove(entitiesList[toRemove]);
        m_triggerableEntities.Remove(entitiesList[toRemove]);
        entityNameList.RemoveAt(toRemove);
        entitiesList.RemoveAt(toRemove);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Removal is deferred until after the update loop, because removing from entitiesList while
    /// iterating it would throw.
    /// </summary>
    public void setToRemove(Entity e)
    {
      m_toRemove.Add(e);
    }

    ////Returns the first entity at the position specified by a Vector 2 type, pos.
    public Entity getEntityAtPosition(Vector2 pos)
    {
      foreach (Entity candidate in entitiesList)
      {
        Vector2 position = candidate.getPosition();
        //We need int casting, or we may be missing an entity that is like 0.000001f off.
        //This is bad.
        if ((Int32)position.X == (Int32)pos.X && (Int32)position.Y == (Int32)pos.Y)
        {
          return candidate;
        }
      }
      return null;
    }

    public List<Entity> getEntitiesThatCollideWithRect(Rectangle rect)
    {
      List<Entity> ret = new List<Entity>();
      foreach (Entity ent in entitiesList)
      {
        if (ent.collidesWithRect(rect))
        {
          ret.Add(ent);
        }
      }
      return ret;
    }
  
    ////Returns a list of entities that collide in one way or another.
    public List<Entity> getEntitiesThatCollideWith(Entity e)
    {
      List<Entity> collisions = new List<Entity>();
      foreach (Entity ent in entitiesList)
      {
        if (e != ent)
        {
          if (e.collidesWith(ent))
          {
            collisions.Add(ent);
          }
        }
      }
      return collisions;
    }

    ////Returns a list of entities that collide in one way or another, but inflated for smarter collisions
    public List<Entity> getEntitiesThatCollideWithInflated(Entity e, int radius)
    {
      List<Entity> collisions = new List<Entity>();
      foreach (Entity ent in entitiesList)
      {
        if (e != ent)
        {
          if (e.collidesWithInflated(ent, radius))
          {
            collisions.Add(ent);
          }
        }
      }
      return collisions;
    }

    public List<Entity> getEntitiesOfType(Type toGet)
    {
      List<Entity> ret = new List<Entity>();
      foreach (Entity ent in entitiesList)
      {
        if (ent.GetType() == toGet)
        {
          ret.Add(ent);
        }
      }
      return ret;
    }

    ////Removes all entities from the entity list and the entity name list.
    public void clearAll()
    {
      foreach (Entity toClear in entitiesList)
      {
        toClear.CleanUpBeforeRemoving();
      }
      entitiesList.Clear();
      entityNameList.Clear();
      m_meltableEntities.Clear();
      m_triggerableEntities.Clear();
    }

    ////Runs the update procedures of every entity in the manager
    public void update(GameTime time)
    {
      // Events are rebuilt every frame, so callers must read them before the next update.
      eventsList.Clear(); 
      // Entities added to entitiesList during this loop would throw, so additions must happen
      // outside update.
      foreach (Entity ent in entitiesList)
      {
        ent.update(time, eventsList);
      }

      foreach (Entity old in m_toRemove)
      {
        removeEntity(old);
      }
      m_toRemove.Clear();

      UpdateMeltableObjects(time);
    }

    /// <summary>
    /// Finished meltables are collected first and removed afterwards, so the list being iterated is
    /// never modified.
    /// </summary>
    public void UpdateMeltableObjects(GameTime time)
    {
      List<Entity> toRemove = new List<Entity>();

      MeltableBehavior m;

      foreach (Entity ent in m_meltableEntities)
      {
        m = ent.GetBehaviorMeltable();
        m.UpdateMelting(time, eventsList);
        if (m.IsDoneMelting())
        {
          toRemove.Add(ent);
        }
      }

      foreach (Entity ent in toRemove)
      {
        m_meltableEntities.Remove(ent);
      }
    }

    public void UpdateTriggerableObjects(GameTime time)
    {
      TriggerableBehavior t;
      foreach (Entity ent in m_triggerableEntities)
      {
        t = ent.GetBehaviorTriggerable();
        t.UpdateTrigger(time, eventsList);
      }
    }

    ////Sends a not-so-probable message to all the entities
    public void sendMessage(string Message)
    {
      if (Message.Equals("pause"))
      {
        foreach (Entity ent in entitiesList)
        {
          ent.setPaused(true);
        }
      }
      if (Message.Equals("unpause"))
      {
        foreach (Entity ent in entitiesList)
        {
          ent.setPaused(false);
        }
      }
    }

    public List<string> getEventsList()
    {
      return eventsList;
    }

    public void queueCueToBePlayed(string cue, int t)
    {
      if (null == m_audioSystem)
      {
        return;
      }
      m_audioSystem.QueueSoundToBePlayed(cue, t);
    }

    public void setAudioManager(AudioSystem a)
    {
      m_audioSystem = a;
    }

    public void setBlockSize(int size)
    {
      m_blockSize = size;
    }

    public int getBlockSize()
    {
      return m_blockSize;
    }

    public void killAllEntityCues()
    {
      foreach (Entity e in entitiesList)
      {
        e.killAllCues();
      }
    }

  }
}
