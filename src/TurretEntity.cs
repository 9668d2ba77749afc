/*
 * A following entity that owns a laser pointing in one of four directions. setRepresentation
 * creates the laser and registers it and its representation with the game's managers, then picks
 * an animation from the current facing and aims the laser from the turret's centre. setFacing maps
 * direction words to a Facing and, once a laser exists, redoes the animation and aim. While the
 * controller reports movement, each update re-aims the laser. Killing the turret kills the laser
 * first. m_laser is created only in setRepresentation, so resetLaser, update and killMe need that
 * call to have happened.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace ProjAlpha
{
    public class TurretEntity : FollowEntity
    {
        private Facing m_facing;
        private int m_blockSize;

        protected LaserEntity m_laser;
        private Vector2 m_laserPos;

        public TurretEntity(String myName, Game1 game)
            : base(myName, game)
        {
            m_blockSize = game.getBlockSize();
        }

        /// <summary>
        /// Both entities must be turrets; otherwise as yields null and the field copies throw. The
        /// laser is not copied, so a copy gets its own when its representation is set.
        /// </summary>
        protected override void CopyAttributesFromAtoB(Entity a, Entity b)
        {
            TurretEntity castA = a as TurretEntity;
            TurretEntity castB = b as TurretEntity;
            base.CopyAttributesFromAtoB(castA, castB);

            castB.m_facing = castA.m_facing;
            castB.m_blockSize = castA.m_blockSize;
        }

        public override void setRepresentation(EntityRepresentation newRepresentation)
        {
            base.setRepresentation(newRepresentation);

            // The laser is named by appending s laser to the turret's name, so a turret t1 owns
            // t1s laser.
            this.m_laser = new LaserEntity(name + "s laser", this.m_game, this);
            LaserEntityRepresentation laserRep = new LaserEntityRepresentation(this.m_game.GetEntityLibrary().getRepresentation("laser"));
            // The laser is added to the entity manager before its representation is set, and its
            // representation is registered separately after that.
            m_game.GetEntityManager().addEntity(m_laser);
            m_laser.setRepresentation(laserRep);
            m_game.GetRepresentationManager().addRepresentation(laserRep);

            // Each facing selects exactly one animation. X animations go with horizontal beams and
            // Y animations with vertical ones.
            if (this.m_facing == Facing.Left) {
                m_laser.getRepresentation().changeAnimation("laserLeftX");
            }
            if (this.m_facing == Facing.Right) {
                m_laser.getRepresentation().changeAnimation("laserRightX");
            }
            if (this.m_facing == Facing.Up) {
                m_laser.getRepresentation().changeAnimation("laserUpY");
            }
            if (this.m_facing == Facing.Down) {
                m_laser.getRepresentation().changeAnimation("laserDownY");
            }
            // The beam starts from the turret's centre, as resetLaser realigns it later.
            m_laser.moveToPosition(m_laserPos);
            m_laser.resetLaser(this.getCenter(), this.m_facing);

        }

        public Facing getFacing()
        {
            return m_facing;
        }

        /**
        * Input should either be "up", "down", "left", "right",
        * "north", "south", "east" or "west".
        */
        public void setFacing(string facing)
        {
            // Matching ignores case, so North and UP both give Facing.Up. A null string throws on
            // ToLower. Any unknown word, for example diagonal, falls back to Right.
            switch (facing.ToLower())
            {
                case "up":
                case "north":
                    this.m_facing = Facing.Up;
                    break;
                case "west":
                case "left":
                    this.m_facing = Facing.Left;
                    break;
                case "east":
                case "right":
                    this.m_facing = Facing.Right;
                    break;
                case "south":
                case "down":
                    this.m_facing = Facing.Down;
                    break;
                default:
                    this.m_facing = Facing.Right;
                    break;
            }

            // Before setRepresentation there is no laser, so the facing is only stored.
            // setRepresentation applies it later, which makes calling setFacing first a safe
            // order.
            if (m_laser != null)
            {
                if (this.m_facing == Facing.Left) {
                    m_laser.getRepresentation().changeAnimation("laserLeftX");
                }
                if (this.m_facing == Facing.Right) {
                    m_laser.getRepresentation().changeAnimation("laserRightX");
                }
                if (this.m_facing == Facing.Up) {
                    m_laser.getRepresentation().changeAnimation("laserUpY");
                }
                if (this.m_facing == Facing.Down) {
                    m_laser.getRepresentation().changeAnimation("laserDownY");
                }
                resetLaser();
            }
        }

        public void resetLaser()
        {
            m_laser.resetLaser(this.getCenter(), this.m_facing);
        }

        public override void update(GameTime time, List<string> eventsList)
        {
            base.update(time, eventsList);
            // The laser is re-aimed only while moving. A stationary turret keeps the aim set by
            // setRepresentation or setFacing.
            if (this.controller.moving)
                m_laser.resetLaser(getCenter(), this.m_facing);
        }

        public override void killMe()
        {
            // The laser dies before the turret's own base kill runs.
            m_laser.killMe();
            base.killMe();
        }
    }
}
