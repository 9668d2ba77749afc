/*
 * Teleporter pad that sends the player to another level. A pad built with a world requirement is
 * locked at construction when fewer of that world's levels are completed than required, unless all
 * levels are unlocked. setRepresentation picks the pad's animation from that lock and the
 * destination's save data and builds a PlayerStepsOnTeleport prompt; it must run before update,
 * which reads that prompt. In update a player found overlapping the pad shows the prompt, and once
 * it is activated the pad posts "changeLevel_" plus the destination to the events list.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ProjAlpha 
{
    public class LevelChangerEntity : Entity
    {
        private string m_destinationLevel;
        private string m_destinationLevelDisplayName;
        private Game1 m_game;
        private PlayerStepsOnTeleport m_playerIsOnMe;
        /// <summary>
        /// Number of levels that must be completed in world m_required_completed_world; world 0
        /// means no requirement.
        /// </summary>
        private int m_required_completed;
        private int m_required_completed_world;
        private bool m_playEffect;
        /// <summary>
        /// Decided once in the four-argument constructor; later changes through RequiredCompleted
        /// or RequiredWorld do not recompute it.
        /// </summary>
        private bool m_canGo;

        /// <summary>
        /// Two-argument form: no requirement, so the pad stays open. MakeCopy builds through here.
        /// </summary>
        public LevelChangerEntity(string name, Game1 game) : base(name)
        {
            m_destinationLevel = "";
            m_game = game;
            m_playerIsOnMe = null;
            m_required_completed = 0;
            m_required_completed_world = 0;
            m_playEffect = false;
            m_canGo = true;

        }

        /// <summary>
        /// Example: reqCompleted 5 and world 2 with 3 of that world's levels completed locks the
        /// pad, while 5 or more keeps it open. m_playEffect keeps its default false.
        /// </summary>
        public LevelChangerEntity(string name, Game1 game, int reqCompleted, int completedWorld) : base(name)
        {
            m_destinationLevel = "";
            m_destinationLevelDisplayName = "";
            m_game = game;
            m_playerIsOnMe = null;
            m_required_completed = reqCompleted;
            m_required_completed_world = completedWorld;
            m_canGo = true;

            // Unlock-all leaves m_canGo true and skips the count.
            if (Singletons.Instance.Globals.UnlockAllLevels) { return; }

            if (m_required_completed_world != 0)
            {
                int numCompleted = m_game.getNumLevelsCompletedForWorld(m_required_completed_world);
                if (m_required_completed > numCompleted) // for all world teleports which specify a # of levels
                {
                    m_canGo = false;
                }
            }
        }

        public int RequiredCompleted { get { return m_required_completed; } set { m_required_completed = value; } }
        public int RequiredWorld { get { return m_required_completed_world; } set { m_required_completed_world = value; } }

        public override Entity MakeCopy()
        {
            // Built through the two-argument constructor; the lock, requirement, display name and
            // effect flag are copied with the destination.
            LevelChangerEntity newEntity = new LevelChangerEntity(this.name, this.m_game);
            CopyAttributesFromAtoB(this, newEntity);
            return newEntity;
        }

        /// <summary>
        /// The base copy runs first for the shared fields. The prompt is not copied, so the copy
        /// has none until setRepresentation or one of the destination setters builds it.
        /// </summary>
        protected override void CopyAttributesFromAtoB(Entity a, Entity b)
        {
            LevelChangerEntity source = a as LevelChangerEntity;
            LevelChangerEntity target = b as LevelChangerEntity;

            base.CopyAttributesFromAtoB(source, target);

            target.m_destinationLevel = source.m_destinationLevel;
            target.m_destinationLevelDisplayName = source.m_destinationLevelDisplayName;
            target.m_required_completed = source.m_required_completed;
            target.m_required_completed_world = source.m_required_completed_world;
            target.m_playEffect = source.m_playEffect;
            target.m_canGo = source.m_canGo;
        }

        /// <summary>
        /// Locked pads show "closed"; open pads show "complete" when save data exists for the
        /// destination and "teleporter" otherwise. This reads m_canGo directly, so the trial limit
        /// in canTeleport does not change the animation.
        /// </summary>
        public override void setRepresentation(EntityRepresentation newRepresentation)
        {
            base.setRepresentation(newRepresentation);

            if (m_canGo)
            {
                CompletionData save = m_game.getSaveDataForALevel(m_destinationLevel, false);
                if (save != null)
                {
                    representation.changeAnimation("complete");
                }
                else
                {
                    representation.changeAnimation("teleporter");
                }
            }
            else
            {
                representation.changeAnimation("closed");
            }

            // Replaces any earlier prompt; the player is filled in later by update.
            m_playerIsOnMe = new PlayerStepsOnTeleport(m_game, this, null);
        }

        public void setLevel(string level)
        {
            // Unlike SetLevelDestination, this leaves the prompt and animation as they were, so
            // their text follows the old destination until setRepresentation runs again.
            m_destinationLevel = level.Clone().ToString();
        }

        public string GetLevelDestination()
        {
            return m_destinationLevel;
        }

        public string GetLevelDesinationDisplayName()
        {
            return m_destinationLevelDisplayName;
        }

        /// <summary>
        /// Clears the display name so a stale name from the previous destination is not shown,
        /// and builds the prompt anew for the new destination.
        /// </summary>
        public void SetLevelDestination(string level)
        {
            m_destinationLevel = level;
            m_destinationLevelDisplayName = "";
            m_playerIsOnMe = new PlayerStepsOnTeleport(m_game, this, null);
        }

        /// <summary>
        /// In trial mode any pad requiring world 3 or higher is refused, whatever m_canGo holds.
        /// </summary>
        public bool canTeleport()
        {
            if (Guide.IsTrialMode)
            {
                if (RequiredWorld >= 3) { return false; }
            }

            return m_canGo;
        }

        public void SetLevelDestinationDisplayName(string display)
        {
            m_destinationLevelDisplayName = display;
            // Rebuilt so the prompt text picks up the new title.
            m_playerIsOnMe = new PlayerStepsOnTeleport(m_game, this, null);
        }

        public void SetPlayEffect(bool play)
        {
            m_playEffect = play;
        }

        public bool canPlayEffect()
        {
            return m_playEffect;
        }

        /// <summary>
        /// Order matters: show clears the prompt's activated flag, and a standing player is
        /// re-shown on each update by the scan below, so the activated check has to come before it.
        /// A press between two updates is therefore seen by the next one.
        /// </summary>
        public override void update(GameTime time, List<string> eventsList) 
        {
            base.update(time, eventsList);

            // Paused pads still accumulate frame time in base.update but skip prompt handling and
            // collision checks.
            if (paused) { return; }

            if (m_playerIsOnMe.isVisible())
            {
                if (!m_playerIsOnMe.IsPlayerStillInside())
                {
                    m_playerIsOnMe.hide();
                }
                else
                {
                    if (m_playerIsOnMe.IsActivated())
                    {
                        m_playerIsOnMe.hide();
                        // Returns here so the pad does not re-show the prompt on the update that
                        // changes level.
                        eventsList.Add("changeLevel_" + m_destinationLevel);
                        return;
                    }
                }
            }

            // Needs eManager set through setEntityManager beforehand.
            List<Entity> entitiesThatCollide = eManager.getEntitiesThatCollideWith(this);

            // Check for player
            foreach (Entity e in entitiesThatCollide)
            {
                // Only the first colliding PlayerEntity is used.
                if (e is PlayerEntity)
                {
                    m_playerIsOnMe.setPlayer(e as PlayerEntity);
                    m_playerIsOnMe.show();
                    return;
                }
            }
        }
    }
}
