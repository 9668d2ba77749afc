/*
 * Acts as a short-lived heat hitbox: for half a second of game time after each reset, every update
 * tests its 20x20 box against the entity manager's meltable entities and starts melting each one
 * it touches. resetProjectile restores the timer, the box and the sound flag, so one instance can
 * be fired again.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha
{
    public class HeatProjectile : Entity
    {
        /// <summary>
        /// Remaining life in seconds, counted down by elapsed game time.
        /// </summary>
        double m_life;
        private bool m_playedSound;


        public HeatProjectile(Point pos)
            : base("SomeProjectile")
        {
            resetProjectile(pos);
        }

        public void resetProjectile(Point pos)
        {
            position.X = pos.X;
            position.Y = pos.Y;
            m_life = 0.5;//set this to reset its death timer and such
            int width = 20;
            int height = 20;
            
            // Added an offset
            collisionBox = new Rectangle(pos.X - 10, pos.Y - 10, width, height);
            // The melting cue plays at most once per reset, however many entities are hit during
            // the projectile's life.
            m_playedSound = false;
        }

        public override void update(GameTime time, List<string> eventsList)
        {
            // An expired projectile melts nothing more; melting still runs on the frame it expires.
            if (m_life <= 0.0)
            {
                return;
            }
            m_life -= time.ElapsedGameTime.TotalSeconds;
            if (m_life <= 0.0)
            {
                setActive(false);
            }

            List<Entity> meltableEnts = eManager.getMeltableEntities();
            foreach (Entity e in meltableEnts)
            {
                if (e.collidesWithRect(collisionBox))
                {
                    MeltableBehavior mb = e.GetBehaviorMeltable();
                    // Only entities that return a MeltableBehavior are melted; the rest are
                    // skipped.
                    if (mb != null)
                    {
                        mb.OnStartMelting();
                        if (!m_playedSound)
                        {
                            eManager.queueCueToBePlayed("ice_melting", 1);
                            m_playedSound = true;
                        }
                    }
                }
            }
        }
    }
}
