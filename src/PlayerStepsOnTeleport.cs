/*
 * Builds one prompt text at construction from the pad's destination, display name, lock state and
 * the destination's save data, and never rebuilds it afterwards. show hands that text to the
 * game's dialog area with this object as button listener, while hide and OnDestroy remove it only
 * while it is still the shown text. A press sets an activated flag that LevelChangerEntity.update
 * reads to change level.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ProjAlpha
{
    /// <summary>
    /// Dialog shown while the player stands on one teleporter pad; built with no player on each
    /// setRepresentation call and each change of destination or title, and update supplies the
    /// player through setPlayer.
    /// </summary>
    public class PlayerStepsOnTeleport : ButtonListener
    {
        private PlayerEntity m_player;
        private LevelChangerEntity m_teleport;
        private Game1 m_game;
        private string m_text;
        private bool m_isActivated;
        /// <summary>
        /// Taken from canTeleport, so trial limits apply; pads with no world requirement and no
        /// save data force it to true.
        /// </summary>
        private bool m_canGo; 
        private bool m_playEffect;
        private bool m_visible;

        public PlayerStepsOnTeleport(Game1 game, LevelChangerEntity level, PlayerEntity player) : base()
        {
            m_player = player;
            m_teleport = level;
            m_game = game;
            m_canGo = m_teleport.canTeleport();
            m_playEffect = level.canPlayEffect();

            // Finds the save data
            CompletionData save = m_game.getSaveDataForALevel(m_teleport.GetLevelDestination(), false);
            if (save != null)
            {
                if (level.GetLevelDesinationDisplayName().Equals(""))
                {
                    // Time is TotalLevelTime divided by 1000 and rounded to two places with
                    // Decimal.Round's round-half-to-even: 45678 gives 45.68 and 12345 gives 12.34.
                    // The display name is used when set, the destination otherwise.
                    m_text = level.GetLevelDestination() + " *L* &UIt& " +
                        Decimal.Round(((decimal)save.TotalLevelTime / 1000), 2) + " Seconds *L* &UIr&" +
                        save.NumCalls + " *L* &UIb&" + save.NumEnemiesKilled;
                }
                else
                {
                    m_text = level.GetLevelDesinationDisplayName() + " *L* &UIt& " +
                        Decimal.Round(((decimal)save.TotalLevelTime / 1000), 2) + " Seconds *L* &UIr&" +
                        save.NumCalls + " *L* &UIb&" +
                        save.NumEnemiesKilled;
                }
            }
            else
            {
                if (m_teleport.RequiredWorld != 0)
                {
                    // Only used for the remaining-levels message below.
                    int numCompletedForWorld = m_game.getNumLevelsCompletedForWorld(m_teleport.RequiredWorld);
                    if (m_teleport.canTeleport())
                    {
                        if (level.GetLevelDesinationDisplayName().Equals(""))
                        {
                            m_text = "Press _X_ to change to " + level.GetLevelDestination() + ".";
                        }
                        else
                        {
                            m_text = "Press _X_ to change to " + level.GetLevelDesinationDisplayName() + ".";
                        }
                    }
                    else
                    {
                        // World numbers 1 to 8 map to names; any other value keeps "blank".
                        string name = "blank";
                        if (m_teleport.RequiredWorld == 1) { name = "Training Center"; }
                        if (m_teleport.RequiredWorld == 2) { name = "Robotics Lab"; }
                        if (m_teleport.RequiredWorld == 3) { name = "Biogenetics Lab"; }
                        if (m_teleport.RequiredWorld == 4) { name = "Cryogenics Lab"; }
                        if (m_teleport.RequiredWorld == 5) { name = "Final Lab"; }
                        if (m_teleport.RequiredWorld == 6) { name = "Weapons Research Lab"; }
                        if (m_teleport.RequiredWorld == 7) { name = "Sub-Zero Lab"; }
                        if (m_teleport.RequiredWorld == 8) { name = "Ultimate Lab"; }
                        // Example: RequiredCompleted 5 with 3 completed in world 2 gives "You
                        // still need to beat 2 levels from the Robotics Lab to access this
                        // teleporter."
                        m_text = "You still need to beat " + (m_teleport.RequiredCompleted - numCompletedForWorld)
                             + " levels from the " + name + " to access this teleporter.";
                        // Trial mode replaces the message for world 3 and up, matching
                        // canTeleport's refusal.
                        if (Guide.IsTrialMode)
                        {
                            if (m_teleport.RequiredWorld >= 3)
                            {
                                m_text = "You can't go any further in the trial. Sorry!";
                            }
                        }
                    }
                }
                else
                {
                    // Falls back from the display name to the destination, then to a fixed
                    // placeholder when both are null or empty.
                    string levelName = level.GetLevelDesinationDisplayName();
                    if ((levelName == null) || (levelName.Equals(""))) { levelName = level.GetLevelDestination(); }
                    if ((levelName == null) || (levelName.Equals(""))) { levelName = "I DUNNO"; }
                    m_text = "Press _X_ to change to " + levelName + ".";
                    m_canGo = true;
                }
            }

            m_visible = false;
        }

        /// <summary>
        /// Re-registers the text on each call and clears activation, so a press counts only after
        /// the latest show.
        /// </summary>
        public void show()
        {
            m_game.SetDialogText(m_text, this);
            m_isActivated = false;
            m_visible = true;
        }

        /// <summary>
        /// Clears the game's dialog only if it still shows this text, through the timeout variant
        /// called with 3; visibility drops at once.
        /// </summary>
        public void hide()
        {
            m_game.ClearDialogTextIfMatchesTimeout(m_text, 3);
            m_visible = false;
        }

        public bool isVisible()
        {
            return m_visible;
        }

        public void OnDestroy()
        {
            m_game.ClearDialogTextIfMatches(m_text);
        }

        /// <summary>
        /// The button type is ignored. Presses while the player is dying, or on a locked pad, do
        /// nothing; otherwise the flag is set, and the sound is queued only for pads with the
        /// effect enabled.
        /// </summary>
        public void OnPressed(ButtonListenerTypes type)
        {
            if (m_game.GetIsPlayerDying()) { return; }
            if (m_canGo)
            {
                if (m_playEffect)
                {
                    m_game.QueueSoundToBePlayed("teleporter_activate", 4);
                }
                m_isActivated = true;
            }
        }

        public bool IsActivated()
        {
            return m_isActivated;
        }

        public void setPlayer(PlayerEntity p)
        {
            m_player = p;
        }

        public bool IsPlayerStillInside()
        {
            // No player yet counts as outside; otherwise the pad's collision box is tested against
            // the player's.
            if (m_player == null) { return false; }
            return m_teleport.collidesWith(m_player);
        }
    }
}
