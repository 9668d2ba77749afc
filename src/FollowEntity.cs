/*
 * Robot entity that moves up, down, left and right as its FollowController's flags say, turns to
 * face an observed entity while idle, and resolves collisions each frame. update moves the
 * position by a speed scaled down by the game-speed ratio. It pushes the robot out of blocks,
 * launched entities and same-kind robots with a different moving state, and snaps each axis it is
 * not moving along back onto the block grid measured from its starting position. Depending on the
 * dangerous flag, it then adds effect strings to the shared events list and queues cues. A whirr
 * cue is resumed on movement and paused, stopped or disposed on collision, pause and removal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha
{
   //A simple class for things that need to follow one entity
   public class FollowEntity : Entity
   {
     /// <summary>
     /// Source of the movingUp, movingDown, movingLeft and movingRight flags read by update and
     /// getVelocity.
     /// </summary>
     protected FollowController controller;
     /// <summary>
     /// Movement per update at normal game speed, taken from globals and carried over by MakeCopy.
     /// </summary>
     protected int currentSpeed;
     ////Hold flag for dangerous entities
     protected bool dangerous;  
     
     ////Holds what entity needs to be checked
     protected Entity observed; 

     /// <summary>
     /// After setRepresentation this is the same object as representation, kept typed so confusion
     /// can be set and read.
     /// </summary>
     protected FollowEntityRepresentation myRepresentation;

     /// <summary>
     /// Direction of travel at unscaled speed; a dangerous robot compares it with an ally's to
     /// decide whether the ally dies.
     /// </summary>
     protected Vector2 currentVelocity;

     /// <summary>
     /// Supplies game speed, block size and sound cues.
     /// </summary>
     protected Game1 m_game;

     /// <summary>
     /// Whirr cue; null when audio is off or after StopMovingSound, and fetched again by
     /// ResumeMovingSound when audio is on.
     /// </summary>
     protected Cue m_movingSoundCue;

     public FollowEntity(string myName, Game1 game)
       : base(myName)
     {
       m_game = game;

       currentSpeed = Singletons.Instance.Globals.FollowEntitySpeed;
       controller = new FollowController();
       dangerous = false;
       currentVelocity = new Vector2();
     }

     //Copies this object.
     public override Entity MakeCopy()
     {
       FollowEntity copy = new FollowEntity(name, m_game);
       CopyAttributesFromAtoB(this, copy);
       return copy;
     }

     /// <summary>
     /// The controller, observed entity and cue are not copied; the copy gets its own from its
     /// constructor or stays null.
     /// </summary>
     protected override void CopyAttributesFromAtoB(Entity a, Entity b)
     {
       FollowEntity aa = a as FollowEntity;
       FollowEntity bb = b as FollowEntity;
       //Child
       base.CopyAttributesFromAtoB(aa, bb);
       //Members
       bb.dangerous = aa.dangerous;
       bb.currentSpeed = aa.currentSpeed;
     }

     public override void setRepresentation(EntityRepresentation newRepresentation)
     {
       base.setRepresentation(newRepresentation);
       // Whatever the base stored is wrapped in a FollowEntityRepresentation that then replaces
       // representation, so both fields point at the wrapper.
       myRepresentation = new FollowEntityRepresentation(representation);
       representation = myRepresentation;
       myRepresentation.findConfusedTexture();

       if (Singletons.Instance.Globals.Audio_IsAudioOn)
       {
         m_movingSoundCue = m_game.getCue("robot_whirr", 1);
       }
     }

     public override void reset()
     {
       controller.stopMoving();
       base.reset();
     }

     /// <summary>
     /// Function to set an entity's dangerous flag.
     /// </summary>
     public void setDangerous(bool isDangerous)
     {
       dangerous = isDangerous;
     }

     /// <summary>
     /// Returns the flag of dangerousness.
     /// </summary>
     public bool isDangerous()
     {
       return dangerous;
     }


     /// <summary>
     /// An entity was found that is interesting, follow it.
     /// </summary>
     public void setInterestingEntity(Entity interestingEntity)
     {
       //Set stuff.
       observed = interestingEntity;
     }

     /// <summary>
     /// Stops at once, disposes and clears the cue, so a second call does nothing.
     /// </summary>
     protected void StopMovingSound()
     {
       if (null != m_movingSoundCue)
       {
         m_movingSoundCue.Stop(AudioStopOptions.Immediate);
         m_movingSoundCue.Dispose();
         m_movingSoundCue = null;
       }
     }

     public override void CleanUpBeforeRemoving()
     {
       if (m_movingSoundCue == null)
       {
         return;
       }

       StopMovingSound();
     }

     /// <summary>
     /// The paused flag is set even without a cue; the cue is paused only if playing and resumed
     /// only if paused, so a stopped cue stays stopped.
     /// </summary>
     public override void setPaused(bool isPaused)
     {
       paused = isPaused;
       if (null == m_movingSoundCue)
       {
         return;
       }

       if (isPaused)
       {
         if (true == m_movingSoundCue.IsPlaying)
         {
           m_movingSoundCue.Pause();
         }
       }
       else if (true == m_movingSoundCue.IsPaused)
       {
         m_movingSoundCue.Resume();
       }
     }

     /// <summary>
     /// A paused cue is resumed, an idle one replayed, and with no cue and audio on a new one is
     /// fetched and played; a playing cue is left alone.
     /// </summary>
     protected void ResumeMovingSound()
     {
       if (null != m_movingSoundCue)
       {
         if (true == m_movingSoundCue.IsPaused)
         {
           m_movingSoundCue.Resume();
         }
         else if (false == m_movingSoundCue.IsPlaying)
         {
           try // try because the cue might have been disposed of, just being able to handle it is a good step
           {
             // A cue that has stopped cannot be played again in XNA, so it is disposed and
             // replaced before Play.
             if (m_movingSoundCue.IsStopped || m_movingSoundCue.IsStopping)
             {
               m_movingSoundCue.Dispose();
               m_movingSoundCue = m_game.getCue("robot_whirr", 1);
             }
             m_movingSoundCue.Play();
           }
           catch (System.Exception)
           {

           }
         }
       }
       else if (Singletons.Instance.Globals.Audio_IsAudioOn)
       {
         m_movingSoundCue = m_game.getCue("robot_whirr", 1);
         m_movingSoundCue.Play();
       }
     }

     /// <summary>
     /// Inactive robots, and those parked at magnitude 6000 on both axes by killMe or a reached
     /// goal, skip the whole update, base update included.
     /// </summary>
     public override void update(GameTime time, List<string> eventsList)
    {
      //Optomize for off blocks
      if (!active || (Math.Abs(position.X) == 6000) && (Math.Abs(position.Y) == 6000))
      {
        return;
      }
      base.update(time, eventsList);

      bool move = false;

      // Velocity is rebuilt from zero each frame, so a direction that is not pressed reads as 0 in
      // getVelocity comparisons. It holds the unscaled speed, as getVelocity does, while the move
      // itself is scaled.
      currentVelocity = Vector2.Zero;
      float realSpeed = currentSpeed;
      // Example: nominator 1 and denominator 2 give 0.5, so a speed of 4 moves 2 per update; a
      // ratio of 1 or more leaves the speed as it is.
      float speedMultiplier = (float) m_game.GetGameSpeedNominator() / (float) m_game.GetGameSpeedDenominator();
      if (speedMultiplier < 1)
      {
        realSpeed *= speedMultiplier;
      }
      // While paused the position does not change and velocity stays zero, but facing and
      // collisions below still run.
      if (!paused)
      {
        // Opposite flags can both be set: up and down together move by zero net, yet velocity ends
        // as the later direction, down.
        if (controller.movingUp)
        {
          this.currentVelocity.Y = -currentSpeed;
          position.Y -= realSpeed;
          move = true;
        }
        if (controller.movingDown)
        {
          this.currentVelocity.Y = currentSpeed;
          position.Y += realSpeed;
          move = true;
        }
        if (controller.movingLeft)
        {
          this.currentVelocity.X = -currentSpeed;
          position.X -= realSpeed;
          move = true;
        }
        if (controller.movingRight)
        {
          this.currentVelocity.X = currentSpeed;
          position.X += realSpeed;
          move = true;
        }
      }

      // The whirr is resumed only on frames where a flag was set.
      if (move)
      {
        movePosition(position);
        ResumeMovingSound();
      }
      // When idle and watching something, the robot faces it using the offset measured in blocks
      // and rounded.
      if (!this.controller.movingUp && !this.controller.movingDown && !this.controller.movingLeft && !this.controller.movingRight && observed != null)
      {
        // dir points from the observed entity to this one, so a positive X means the target lies
        // to the left and the robot faces left.
        Vector2 dir = Vector2.Subtract(this.getCenter(), observed.getCenter());
        dir = Vector2.Divide(dir, Convert.ToSingle(eManager.getBlockSize()));
        // Example with block size 32: offset (-70, 20) becomes (-2.19, 0.63), rounded (-2, 1); X
        // wins and is negative, so it faces right. Equal rounded sizes, as with (40, 40) giving
        // (1, 1), set it confused.
        if (Math.Abs(Math.Round(dir.X)) > Math.Abs(Math.Round(dir.Y)))
        {

          myRepresentation.setConfused(false);
          if (dir.X > 0)
          {
            representation.changeAnimation("left");
          }
          if (dir.X < 0)
          {
            representation.changeAnimation("right");
          }
        }
        if (Math.Abs(Math.Round(dir.X)) < Math.Abs(Math.Round(dir.Y)))
        {

          myRepresentation.setConfused(false);
          if (dir.Y > 0)
          {
            representation.changeAnimation("up");
          }
          if (dir.Y < 0)
          {
            representation.changeAnimation("down");
          }
        }
        if (Math.Abs(Math.Round(dir.X)) == Math.Abs(Math.Round(dir.Y)))
        {
          myRepresentation.setConfused(true);
        }
      }
      if (eManager != null)
      {
        // Each colliding entity is handled in turn; the bounce and the kill checks below can both
        // apply to the same one.
        List<Entity> entities = eManager.getEntitiesThatCollideWith(this);
        if (entities.Count > 0)
        {
          foreach (Entity other in entities)
          {
            // Bounces off blocks, launched entities, and robots with the same dangerous flag whose
            // getMoving differs from this one's.
            if (other is BlockEntity ||
    (other is LaunchedEntity)
    || (other is FollowEntity && (other as FollowEntity).isDangerous() == isDangerous() &&
     (other as FollowEntity).controller.getMoving() != controller.getMoving()))
            {
              //Play sound effect if robots collide
              if (null!=m_movingSoundCue)
              {
                try
                {
                  m_movingSoundCue.Pause();
                }
                catch (System.Exception)
                {
                }
              }
              //End sound
              eManager.queueCueToBePlayed("robot_bounce", 0);
              // The controller receives both boxes before the overlap is pushed out.
              controller.stopMoving(collisionBox, other.getCollisionBox());
              // A wide, short overlap is undone vertically and a tall, narrow one horizontally.
              Rectangle toBeAvoided = Rectangle.Intersect(getCollisionBox(), other.getCollisionBox());

              if (toBeAvoided.Height < toBeAvoided.Width)
              {
                //have amount of overlap.
                if (toBeAvoided.Height > 0)
                {
                  // Example: overlap 8 high and 20 wide with this robot 10 above the other gives
                  // sign -1, moving it up by 8; equal positions push in the positive direction.
                  float newSign = (position.Y - other.getPosition().Y);
                  if (newSign == 0)
                  {
                    newSign = 1;
                  }
                  newSign /= Math.Abs(newSign);
                  position.Y += (toBeAvoided.Height * newSign);
                }
              }
              else
              {
                if (toBeAvoided.Width > 0)
                {
                  float newSign = (position.X - other.getPosition().X);
                  if (newSign == 0)
                  {
                    newSign = 1;
                  }
                  newSign /= Math.Abs(newSign);
                  position.X += toBeAvoided.Width * newSign;
                }
              }
              // Example with block 32 and initial X 16: X 75 gives remainder 27, base 48,
              // candidates 1*32+16 = 48 and 2*32+16 = 80; 80 is nearer, so X becomes 80.
              if (((position.X - initialPosition.X) % m_game.getBlockSize()) != 0 &&
                            !controller.movingLeft && !controller.movingRight)
              {
                double adjustedValue = position.X -
                                      ((position.X - initialPosition.X)%m_game.getBlockSize());
                int closestInt = Convert.ToInt32(adjustedValue)/m_game.getBlockSize();
                int nextInt = Convert.ToInt32(adjustedValue)/m_game.getBlockSize() + 1;
                float closest = 0;
                if (
                    Math.Abs(closestInt*m_game.getBlockSize() + (initialPosition.X%m_game.getBlockSize()) - position.X) >
                    Math.Abs(nextInt*m_game.getBlockSize() + (initialPosition.X%m_game.getBlockSize()) - position.X))
                {
                  closest = Convert.ToSingle(nextInt*m_game.getBlockSize() + (initialPosition.X%m_game.getBlockSize()));
                }
                else
                {
                  closest = Convert.ToSingle(closestInt*m_game.getBlockSize() + (initialPosition.X%m_game.getBlockSize()));
                }
                position.X = closest;
              }

              // Same snapping on Y, done only when no vertical flag is set.
              if (((position.Y - initialPosition.Y) % m_game.getBlockSize()) != 0 &&
                 !controller.movingUp && !controller.movingDown)
              {
                //Correct something's difference in location
                double adjustedValue = position.Y -
                                      ((position.Y - initialPosition.Y)%m_game.getBlockSize());
                int closestInt = Convert.ToInt32(adjustedValue)/m_game.getBlockSize();
                int nextInt = Convert.ToInt32(adjustedValue)/m_game.getBlockSize() + 1;
                float closest = 0;
                if (
                    Math.Abs(closestInt*m_game.getBlockSize() + (initialPosition.Y%m_game.getBlockSize()) - position.Y) >
                    Math.Abs(nextInt*m_game.getBlockSize() + (initialPosition.Y%m_game.getBlockSize()) - position.Y))
                {
                  closest = Convert.ToSingle(nextInt*m_game.getBlockSize() + (initialPosition.Y%m_game.getBlockSize()));
                }
                else
                {
                  closest = Convert.ToSingle(closestInt*m_game.getBlockSize() + (initialPosition.Y%m_game.getBlockSize()));
                }
                position.Y = closest;
              }
              // The pushed and snapped position is applied before the kill checks read centres.
              movePosition(position);
            }
            // Only active entities can be hurt; each effect is a pipe-separated string of effect
            // name, a flag, coordinates, target name and reason.
            if (dangerous)
            {
              if (other.isActive())
              {
                // Effects for the victim are placed midway between the two centres.
                Vector2 killPos = new Vector2();
                killPos.X = (getCenter().X + other.getCenter().X) / 2;
                killPos.Y = (getCenter().Y + other.getCenter().Y) / 2;
                Vector2 me = new Vector2();
                
                me.X = getCenter().X;
                // For the player the distance is measured from this robot's bottom-edge centre,
                // and both axes must be under the global kill distance.
                me.Y = getCenter().Y + getCollisionBox().Height/2;

                Vector2 dist = Vector2.Subtract(me, other.getCenter());

                if ((other is PlayerEntity) && Math.Abs(dist.X) < Singletons.Instance.Globals.Player_KilledByBadBotDistance && Math.Abs(dist.Y) < Singletons.Instance.Globals.Player_KilledByBadBotDistance)
                {
                  eventsList.Add("addEffect|deathSequence|false|" + killPos.X.ToString() + "|" + killPos.Y.ToString() + "|" + other.name + "|enemy_hit_player|");
                  StopMovingSound();
                  eManager.queueCueToBePlayed("player_death", 0);
                }
                if ((other is LevelChangerEntity))
                {
                  eventsList.Add("addEffect|deathSequence|false|" + killPos.X.ToString() + "|" + killPos.Y.ToString() + "|" + other.name + "|enemy_hit_goal|");
                  StopMovingSound();
                  eManager.queueCueToBePlayed("robot_explosion", 0);
                }
                // A harmless robot dies only if its velocity differs from this one's, so two
                // robots travelling together in the same direction leave each other alone.
                if ((other as FollowEntity) != null && !(other as FollowEntity).isDangerous())
                {
                  if(!(other as FollowEntity).getVelocity().Equals(this.currentVelocity))
                  {
                    eventsList.Add("addEffect|deathSequence|false|" + killPos.X.ToString() + "|" + killPos.Y.ToString() + "|" + other.name + "|enemy_hit_ally|");
                    StopMovingSound();
                    eManager.queueCueToBePlayed("robot_explosion", 0);
                  }
                }
                // A bad block destroys the dangerous robot itself: killMe parks it and deactivates
                // it.
                if (other is BadBlockEntity)
                {
                  eManager.queueCueToBePlayed("robot_explosion", 0);
                  eventsList.Add("addEffect|poof|false|" + this.getCenter().X.ToString() + "|" + this.getCenter().Y.ToString() 
                    + "|" + this.name + "|enemy_hit_badblock|");
                  this.killMe();
                  StopMovingSound();
                }
              }
            }
            // A harmless robot only reports hitting a bad block; entering an active level exit
            // stops, deactivates and parks it at (-6000, -6000), so later updates return early.
            if (!dangerous)
            {
              if (other is BadBlockEntity)
              {
                eManager.queueCueToBePlayed("robot_explosion", 0);
                eventsList.Add("addEffect|deathSequence|false|" + this.getCenter().X.ToString() + "|" + this.getCenter().Y.ToString()
                  + "|" + this.name + "|ally_hit_badblock|");
                StopMovingSound();
              }
              if (other is LevelChangerEntity && other.isActive())
              {
                //Level exit entered
                StopMovingSound();
                this.controller.stopMoving();
                setActive(false);
                movePosition(new Vector2(-6000, -6000));
                eventsList.Add("addEffect|blueBotTele|false|" + other.getCenter().X.ToString() + "|" + other.getCenter().Y.ToString() + "||ally_reached_goal|");
                eManager.queueCueToBePlayed("teleporter_activate", 0);
              }
            }
          }
        }
      }
      // Applied again after the loop, so the position is committed even when nothing collided.
      this.movePosition(position);
      // Vertical animations play only without a horizontal flag; with both left and right set,
      // neither horizontal animation plays.
      if (this.controller.movingUp && !this.controller.movingLeft && !this.controller.movingRight)
      {
        this.representation.changeAnimation("up");
      }
      if (this.controller.movingDown && !this.controller.movingLeft && !this.controller.movingRight)
      {
        this.representation.changeAnimation("down");
      }
      if (this.controller.movingLeft && !this.controller.movingRight)
      {
        this.representation.changeAnimation("left");
      }
      if (this.controller.movingRight && !this.controller.movingLeft)
      {
        this.representation.changeAnimation("right");
      }
    }
   
     public void stopMovement()
     {
       controller.stopMoving();
     }

     /// <summary>
     /// The controller receives the target together with this robot's centre.
     /// </summary>
     public virtual void wantToMove(Vector2 pos)
     {
       //If the robot is confused, do not let it follow player directions.
       if (!myRepresentation.isConfused())
       {
         this.controller.setMove(pos, this.getCenter());
       }
     }

     public override void killAllCues()
     {
       StopMovingSound();
     }

     /// <summary>
     /// Dangerous robots park at (-6000, -6000) and others at (6000, 6000); both have magnitude
     /// 6000 on each axis, which update checks for.
     /// </summary>
     public override void killMe()
     {
       base.killMe();
       //move off screen for now.
       if (dangerous)
       {
         movePosition(new Vector2(-6000, -6000));
       }
       else
       {
         movePosition(new Vector2(6000, 6000));
       }

       setActive(false);
     }

     /// <summary>
     /// Only moving axes are filled in; the others keep what update last wrote, which is zero for
     /// axes not moved this frame, and values are at unscaled speed.
     /// </summary>
     public Vector2 getVelocity()
     {
       if(this.controller.movingUp)
       {
         this.currentVelocity.Y = -currentSpeed;
       }
       if(this.controller.movingDown)
       {
         this.currentVelocity.Y = currentSpeed;
       }
       if(this.controller.movingLeft)
       {
         this.currentVelocity.X = -currentSpeed;
       }
       if(this.controller.movingRight)
       {
         this.currentVelocity.X = currentSpeed;
       }
       return currentVelocity;
     }


   }

}
