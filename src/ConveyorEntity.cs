/*
 * Pushes entities resting on a conveyor by a fixed step each update, in one of four directions.
 * update runs the base update first and stops if paused. It then asks the entity manager for
 * entities colliding with this one and pushes only those whose centre lies inside this conveyor's
 * collision box, so an entity that merely overlaps an edge is left alone. Directions can be set
 * from the enum or from text. The string form of GetDirection gives lowercase names that parse
 * back to the same value. MakeCopy builds a new conveyor with the same name and copies the base
 * attributes, then speed and direction.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using System.Collections.Generic;

namespace ProjAlpha
{
    /// <summary>
    /// conveyor object that will push the entities on it in the given direction
    /// </summary>
    class ConveyorEntity : Entity
    {
        public enum ConveyorDirection { Up, Down, Left, Right, None }
        protected ConveyorDirection m_Direction;

        protected float m_Speed;

        public override Entity MakeCopy()
        {
            ConveyorEntity eCopy = new ConveyorEntity(name);
            CopyAttributesFromAtoB(this, eCopy);
            return eCopy;
        }

        /// <summary>
        /// Both arguments are cast to ConveyorEntity; the base copy runs first, then the two
        /// conveyor fields.
        /// </summary>
        protected override void CopyAttributesFromAtoB(Entity a, Entity b)
        {
            ConveyorEntity ce = a as ConveyorEntity;
            ConveyorEntity ceTarget = b as ConveyorEntity;

            base.CopyAttributesFromAtoB(ce, ceTarget);

            ceTarget.m_Speed = ce.m_Speed;
            ceTarget.m_Direction = ce.m_Direction;
        }
        /// <summary>
        /// Matching ignores case and accepts compass names as synonyms, so "NORTH" gives Up. Any
        /// other text gives None, and a null string throws when ToLower is called.
        /// </summary>
        public static ConveyorDirection GetDirection(string input)
        {
            if (input.ToLower().Equals("up") || input.ToLower().Equals("north"))
            {
                return ConveyorDirection.Up;
            }
            if (input.ToLower().Equals("down") || input.ToLower().Equals("south"))
            {
                return ConveyorDirection.Down;
            }
            if (input.ToLower().Equals("left") || input.ToLower().Equals("west"))
            {
                return ConveyorDirection.Left;
            }
            if (input.ToLower().Equals("right") || input.ToLower().Equals("east"))
            {
                return ConveyorDirection.Right;
            }

            return ConveyorDirection.None;
        }
        /// <summary>
        /// Gives the canonical name, so a direction parsed from "west" comes back as "left".
        /// </summary>
        public string GetDirection()
        {
            switch (m_Direction)
            {
                case ConveyorDirection.Up:
                    return "up";

                case ConveyorDirection.Down:
                    return "down";

                case ConveyorDirection.Left:
                    return "left";

                case ConveyorDirection.Right:
                    return "right";

                case ConveyorDirection.None:
                    return "none";

                default:
                    return "none";
            }
        }

        /// <summary>
        /// Defaults to Up at speed 1.
        /// </summary>
        public ConveyorEntity(string name)
            : base(name)
        {
            m_Direction = ConveyorDirection.Up;
            m_Speed = 1;
        }

        public void SetDirection(string dir)
        {
            m_Direction = GetDirection(dir);
        }

        public void SetDirection(ConveyorDirection dir)
        {
            m_Direction = dir;
        }

        public void SetSpeed(float speed)
        {
            m_Speed = speed;
        }

        public float GetSpeed()
        {
            return m_Speed;
        }

        /// <summary>
        /// The whole-number speed is stored in the float field.
        /// </summary>
        public ConveyorEntity(string name, ConveyorDirection direction, int speed)
            : base(name)
        {
            m_Direction = direction;
            m_Speed = speed;
        }

        public override void update(GameTime time, List<string> eventsList)
        {
            base.update(time, eventsList);
            if (this.paused) return;
            List<Entity> EntitiesOnTop = eManager.getEntitiesThatCollideWith(this);

            foreach(Entity e in EntitiesOnTop)
            {
                // The centre is rounded to whole numbers for Rectangle.Contains.
                if (this.getCollisionBox().Contains(Convert.ToInt32(e.getCenter().X),Convert.ToInt32(e.getCenter().Y)))
                {
                    // Each case hands movePosition the entity's position shifted by m_Speed: Up
                    // lowers Y and Left lowers X. With speed 2 and Right, an entity at (10,5) is
                    // passed (12,5). None matches no case and moves nothing.
                    switch (m_Direction)
                    {
                        case ConveyorDirection.Up:
                            e.movePosition(Vector2.Subtract(e.getPosition(),
                                new Vector2(0, m_Speed)));
                            break;

                        case ConveyorDirection.Down:
                            e.movePosition(Vector2.Add(e.getPosition(),
                                new Vector2(0, m_Speed)));
                            break;

                        case ConveyorDirection.Left:
                            e.movePosition(Vector2.Subtract(e.getPosition(),
                                new Vector2(m_Speed, 0)));
                            break;

                        case ConveyorDirection.Right:
                            e.movePosition(Vector2.Add(e.getPosition(),
                                new Vector2(m_Speed, 0)));
                            break;
                    }
                }
            }
        }
    }
}
