using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace ProjAlpha
{
  class LaunchedEntity : Entity
  {
    private Vector2 _velocity;
    private Game1 m_game;
    public LaunchedEntity(string myName, Game1 game)
      : base(myName)
    {
      _velocity = Vector2.Zero;
      m_game = game;
    }
    public override void update(GameTime time, List<string> eventsList)
    {
      base.update(time, eventsList);
      if(!active || paused || _velocity.Equals(Vector2.Zero))
      {
        return;
      }
      // The missile moves first and is then tested for collisions. On hitting a block, a bad block
      // or a robot, it snaps to a half-block offset and stops.
      movePosition(Vector2.Add(position,_velocity));
      List<Entity> entities = eManager.getEntitiesThatCollideWith(this);
      foreach (Entity ent in entities)
      {
        if (ent as BlockEntity != null ||
          ent as BadBlockEntity != null || ent as FollowEntity != null)
        {
          // This rounds to a block multiple, then steps half a block back toward the position.
          // With a block size of 32 and an X of 70, the result is 64+16=80.
          int x = Convert.ToInt32(this.position.X / m_game.getBlockSize()) * (m_game.getBlockSize());
          int y = Convert.ToInt32(this.position.Y / m_game.getBlockSize()) * (m_game.getBlockSize());
          if (x > this.position.X)
          {
            x-=(m_game.getBlockSize()/2);
          }
          else
          {
            x+=(m_game.getBlockSize()/2);
          }
          if (y > this.position.Y)
          {
            y-=(m_game.getBlockSize()/2);
          }
          else
          {
            y+=(m_game.getBlockSize()/2);
          }
          this.movePosition(new Vector2(x,y));
          _velocity = Vector2.Zero;
        }
      }

      //if touching another entity that is not a player or another missile,
      //fix velocity
      //(FollowEntities, blocks, bad blocks, or indestructibles)
      //The way it works is it corrects position ignoring floating error
      //Then it stops moving the missile.
    }
    public void setVelocity(Vector2 newVelocity)
    {
      _velocity = newVelocity;
    }
    //by making the velocity zero to begin, the entity will stop moving and be 
    //active in the level
    public Vector2 getVelocity()
    {
      return _velocity;
    }
  }
}
