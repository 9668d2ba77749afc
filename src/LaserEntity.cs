/*
 * A turret's beam. resetLaser grows a collision rectangle from a start point one block at a time
 * in the facing direction, until it overlaps a block entity or reaches 2000 units. The rectangle
 * is then narrowed to 3 units and passed to the representation for drawing. On each update, any
 * active entity that overlaps the beam, other than the source turret, adds effect events to the
 * shared list. Players get a death sequence and a sound. Follow entities get a poof if dangerous
 * or a death sequence otherwise, plus an explosion sound.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;

namespace ProjAlpha
{
    public class LaserEntity : Entity
    {
        private int m_blockSize;
        private Rectangle m_rectangle;
        private Rectangle m_collisionRect;
        /// <summary>
        /// The turret that fired the beam; it is skipped in hit checks so the beam does not hit its
        /// own source.
        /// </summary>
        TurretEntity m_source;

        public LaserEntity(string myName, Game1 game, TurretEntity source) : base(myName)
        {
            m_blockSize = game.getBlockSize();
            m_source = source;
        }

        public override void setRepresentation(EntityRepresentation newRepresentation)
        {
            // The representation must be a LaserEntityRepresentation; with any other type, the
            // as-cast yields null and the call throws.
            base.setRepresentation(newRepresentation);
            (representation as LaserEntityRepresentation).setBlockSize(m_blockSize);
        }
        public override void update(GameTime time, List<string> eventsList)
        {
            // Until resetLaser runs, the rectangle is the default empty one at the origin.
            foreach (Entity t in eManager.getEntitiesThatCollideWithRect(m_collisionRect))
            {
                if(!t.Equals(m_source) && t.isActive()){
                    if (t is PlayerEntity)
                    {
                        eManager.queueCueToBePlayed("player_death", 4);
                        // The event is a pipe-separated record: effect name, a false flag, center
                        // X and Y, entity name, a reason tag, and a trailing pipe.
                        eventsList.Add("addEffect|deathSequence|false|" + t.getCenter().X + "|" + t.getCenter().Y + "|" + t.name+"|player_hit_badblock|");
                    }
                    if (t is FollowEntity)
                    {
                        if (((FollowEntity)t).isDangerous())
                        {
                            eventsList.Add("addEffect|poof|false|" + t.getCenter().X + "|" + t.getCenter().Y + "|" + t.name + "|enemy_hit_badblock|"); 
                        }
                        else
                        {
                            eventsList.Add("addEffect|deathSequence|false|" + t.getCenter().X + "|" + t.getCenter().Y + "|" + t.name + "|ally_hit_badblock|");
                        }
                        eManager.queueCueToBePlayed("robot_explosion", 3);
                    }
                    
                }
            }
        }

        public void resetLaser(Vector2 position, Facing facing)
        {
            bool unblocked = true;
            // The beam starts as a 1 by 1 rectangle; Convert.ToInt32 rounds each coordinate to the
            // nearest integer.
            m_collisionRect = new Rectangle(Convert.ToInt32(position.X), Convert.ToInt32(position.Y), 1, 1);
            // Each pass grows the rectangle one block and then checks it for blocks, so the final
            // rectangle covers the first block it touches. With a block size of 32 facing right,
            // and no block in the way, the width runs 1, 33, 65 and so on, and the loop stops at
            // 2017 after 63 passes.
            while (unblocked && m_collisionRect.Width < 2000 && m_collisionRect.Height < 2000)
            {
                if (facing == Facing.Down)
                {
                    m_collisionRect.Height += m_blockSize;
                }
                
                if (facing == Facing.Up)
                {
                    // Up and Left move the origin back as the size grows, so the edge at the start
                    // point stays fixed.
                    m_collisionRect.Y -= m_blockSize;
                    m_collisionRect.Height += m_blockSize;
                }
                    
                if (facing == Facing.Right)
                {
                    m_collisionRect.Width += m_blockSize;
                }
                    
                if (facing == Facing.Left)
                {
                    
                    m_collisionRect.X -= m_blockSize;
                    m_collisionRect.Width += m_blockSize;
                }

                foreach (Entity t in eManager.getEntitiesThatCollideWithRect(m_collisionRect))
                {
                    if (t is BlockEntity)
                    {
                        unblocked = false;
                    }
                }
                
            }
            // Growth checks used a strip 1 unit wide; the final strip is 3 wide, extending from
            // the start coordinate rather than centered on it.
            if (facing == Facing.Down || facing == Facing.Up)
            {
                m_collisionRect.Width = 3;
            }
            else
            {
                m_collisionRect.Height = 3;
            }
            (representation as LaserEntityRepresentation).setDirection(facing);
            (representation as LaserEntityRepresentation).setRenderBox(m_collisionRect);
        }

        /// <summary>
        /// The beam goes with its turret: it is taken out of the game and the draw list after
        /// the frame.
        /// </summary>
        public override void killMe()
        {
            base.killMe();
            Singletons.Instance.Game.RegisterPostFrameEvent(new RemoveEntityEvent(this, representation));
        }
    }
}
