/*
 * Builds a hazard block that flashes its signal when anything touches it and, while the global
 * kill setting is on, kills an active player on contact. Each update runs the base update and asks
 * the entity manager for the colliding entities. For each player among them it queues a death cue
 * and appends a deathSequence effect event to the shared events list.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using ProjAlpha;

namespace ProjAlpha
{
    public class BadBlockEntity : Entity
    {
        public BadBlockEntityRepresentation m_myRepresentation;

        public BadBlockEntity(String name) : base(name)
        {

        }

        public override Entity MakeCopy()
        {
            BadBlockEntity ret = new BadBlockEntity(this.name);
            CopyAttributesFromAtoB(this, ret);
            return ret;
        }

        public override void setRepresentation(EntityRepresentation newRepresentation)
        {
            base.setRepresentation(newRepresentation);
            // Wraps this.representation after the base call and writes the wrapper back, so both
            // fields point at one object. update uses m_myRepresentation for every collider, so
            // this must run before any collision is handled.
            m_myRepresentation = new BadBlockEntityRepresentation(this.representation);
            this.representation = m_myRepresentation;

            m_myRepresentation.findSignalTexture();
        }

        public override void update(GameTime time, List<string> eventsList)
        {
            base.update(time, eventsList);
            List<Entity> collidesWith = eManager.getEntitiesThatCollideWith(this);
            foreach (Entity e in collidesWith)
            {
                // Runs once per collider of any kind, so two colliders in one update signal twice.
                m_myRepresentation.triggerSignal();

                if (Singletons.Instance.Globals.IsPlayer_KilledByBadBlock && e is PlayerEntity && e.isActive())
                {
                    eManager.queueCueToBePlayed("player_death", 4);
                    // Example: a player p1 centred at (120, 48) gives
                    // addEffect|deathSequence|false|120|48|p1|player_hit_badblock| with a trailing
                    // separator.
                    eventsList.Add("addEffect|deathSequence|false|"
                        + e.getCenter().X
                        + "|" + e.getCenter().Y
                        + "|" + e.name
                        + "|player_hit_badblock|");
                }
            }
        }
    }
}
