/*
 * Plays the game's sound through the XACT engine, with separate sound banks and wave banks for
 * music and sound effects. Sound effects go into five fixed-size rings of cues, one per category.
 * Each play advances that ring's slot and disposes the cue a fixed distance behind it, so only a
 * few cues per category stay alive. Music is one current cue tracked with its name, and a request
 * for the name already recorded is ignored. The play, queue, pause, stop and getCue methods do
 * nothing when audio was off at construction, and Update must run every frame to drive the engine.
 */
using System;

using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Content;

namespace ProjAlpha
{
    public class AudioSystem
    {
        private AudioEngine m_audioEngine;
        /// <summary>
        /// The effect bank serves categories 0 to 4 and the music bank serves category 5.
        /// </summary>
        private SoundBank m_sfxBank, m_MusicBank;
        private WaveBank m_waveMusicBank, m_waveSFXBank;
        private ContentManager m_contentManager;
        /// <summary>
        /// Holds the name of the last music cue started; PlayMusicCue compares requests against it,
        /// and stopPlayingSong leaves it unchanged.
        /// </summary>
        private string m_currentSongName;
        private Cue m_currentMusicCue;
        /// <summary>
        /// Rings of live effect cues, sized 7, 7, 7, 13 and 4 in Initialize; a slot keeps its
        /// disposed cue until it is overwritten.
        /// </summary>
        private Cue[] m_footsteps, m_powers, m_ui, m_robots, m_other;
        /// <summary>
        /// Slot of the most recent cue in each ring; all start at 0, so the first cue in a ring
        /// lands in slot 1.
        /// </summary>
        int footstepsChannel, powersChannel, uiChannel, robotChannel, otherChannel;

        /// <summary>
        /// Copied once from Globals in Initialize, so later changes to the global flag have no
        /// effect on this instance.
        /// </summary>
        bool m_isOn;

        public AudioSystem(ContentManager content)
        {
            m_contentManager = content;
            // Initialize runs from the constructor, so the engine and bank files under
            // Content\Audio are loaded at construction.
            this.Initialize();
        }

        protected void Initialize()
        {
            // The engine is created first because each sound bank and wave bank is constructed
            // against it.
            m_audioEngine = new AudioEngine("Content\\Audio\\ProjAlpha.xgs");
            m_MusicBank = new SoundBank(m_audioEngine, "Content\\Audio\\Music.xsb");
            m_sfxBank = new SoundBank(m_audioEngine, "Content\\Audio\\SFX.xsb");
            m_waveMusicBank = new WaveBank(m_audioEngine, "Content\\Audio\\Music.xwb");
            m_waveSFXBank = new WaveBank(m_audioEngine, "Content\\Audio\\SFX.xwb");

            // With this starting name, a PlayMusicCue request for exactly this name returns before
            // anything plays.
            m_currentSongName = "Boner Jams 5";

            m_isOn = Singletons.Instance.Globals.Audio_IsAudioOn;

            m_footsteps = new Cue[7];
            m_powers = new Cue[7];
            m_ui = new Cue[7];
            m_robots = new Cue[13];
            m_other = new Cue[4];

            footstepsChannel = powersChannel = uiChannel = robotChannel = otherChannel = 0;
            }

        /// <summary>
        /// category selects the pool: 0 footsteps, 1 powers, 2 UI, 3 robots, 4 other, 5 music; other
        /// values do nothing.
        /// </summary>
        public void QueueSoundToBePlayed(string soundName, int category)
        {
            if (!m_isOn)
            {
                return;
            }
            int index = 0;
            if (category == 0) //footsteps
            {
                // Ring slot advances before use; it then disposes an older slot. For footsteps at
                // slot 2, index is 2 - 5 + 7 = 4.
                footstepsChannel = (footstepsChannel + 1) % 7;
                m_footsteps[footstepsChannel] = m_sfxBank.GetCue(soundName);
                m_footsteps[footstepsChannel].Play();
                // Disposing the slot five behind, which is two ahead modulo 7, leaves the five
                // most recent footstep cues untouched; the same distance is used for powers and
                // UI.
                index = footstepsChannel - 5;
                if (index < 0) { index = 7 + index; }
                // A slot is null only until the ring first wraps, so nothing is disposed on the
                // first few plays.
                if (m_footsteps[index] != null)
                {
                    m_footsteps[index].Dispose();
                }
            }
            if (category ==1) //powers
            {
                powersChannel = (powersChannel + 1) % 7;
                m_powers[powersChannel] = m_sfxBank.GetCue(soundName);
                m_powers[powersChannel].Play();
                index = powersChannel - 5;
                if (index < 0) { index = 7 + index; }
                if (m_powers[index] != null)
                {
                    m_powers[index].Dispose();
                }
            }
            if (category == 2) //UI
            {
                uiChannel = (uiChannel + 1) % 7;
                m_ui[uiChannel] = m_sfxBank.GetCue(soundName);
                m_ui[uiChannel].Play();
                index = uiChannel - 5;
                if (index < 0) { index = 7 + index; }
                if (m_ui[index] != null)
                {
                    m_ui[index].Dispose();
                }
            }
            if (category == 3) //robot
            {
                // Robot ring wraps at 13; at slot 4 the disposed slot is 4 - 11 + 13 = 6.
                robotChannel = (robotChannel + 1) % 13;
                m_robots[robotChannel] = m_sfxBank.GetCue(soundName);
                m_robots[robotChannel].Play();
                // Disposing eleven behind keeps the eleven most recent robot cues alive out of
                // thirteen slots.
                index = robotChannel - 11;
                if (index < 0) { index = 13 + index; }
                if (m_robots[index] != null)
                {
                    m_robots[index].Dispose();
                }
            }
            if (category == 4) //other
            {
                // At slot 1 the disposed slot is 1 - 2 + 4 = 3.
                otherChannel = (otherChannel + 1) % 4;
                m_other[otherChannel] = m_sfxBank.GetCue(soundName);
                m_other[otherChannel].Play();
                // Disposing two behind keeps only the two most recent cues in this four-slot ring.
                index = otherChannel - 2;
                if (index < 0) { index = 4 + index; }
                if (m_other[index] != null)
                {
                    m_other[index].Dispose();
                }
            }
            if (category == 5)
            {
                // Music queued this way always overrides, so it replaces a song that is still
                // playing unless the name matches the current one.
                this.PlayMusicCue(soundName, true);
            }
                
        }

        public void PlayMusicCue(string cueName, bool overrideCurrent)
        {
            if (!m_isOn)
            {
                return;
            }
            // This check comes before overrideCurrent, so even a forced request for the recorded
            // name is ignored, including after stopPlayingSong has stopped that song.
            if (cueName.Equals(m_currentSongName))
            {
                return;
            }
            try
            {
                // With overrideCurrent false, a cue that is still playing is left alone and the
                // request is dropped.
                if (m_currentMusicCue == null || !m_currentMusicCue.IsPlaying || overrideCurrent)
                {
                    if (m_currentMusicCue != null)
                    {
                        if (m_currentMusicCue.IsPlaying)
                        {
                            // AsAuthored stops the old cue the way its authored settings say,
                            // unlike the Immediate stop in stopPlayingSong.
                            m_currentMusicCue.Stop(AudioStopOptions.AsAuthored);
                        }
                        m_currentMusicCue.Dispose();
                    }

                    m_currentMusicCue = m_MusicBank.GetCue(cueName);
                    m_currentMusicCue.Play();
                    // The name is recorded only after Play returns; if GetCue or Play throws, the
                    // catch logs the message and the previous name stays.
                    m_currentSongName = cueName;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("PLAY MUSIC ERROR:" + e.Message);
            }
        }

        public void Update()
        {
            // Cues advance only when the engine is updated, so this has to be called every frame.
            m_audioEngine.Update();
        }

        public void togglePause()
        {
            if (!m_isOn)
            {
                return;
            }
            // Only the current music cue is paused or resumed, and exceptions from either call are
            // swallowed.
            if (m_currentMusicCue != null)
            {
                if (m_currentMusicCue.IsPaused)
                {
                    try
                    {
                        m_currentMusicCue.Resume();
                    }
                    catch (Exception) { }

                }
                else
                {
                    try
                    {
                        m_currentMusicCue.Pause();
                    }
                    catch (Exception) { }
                }
            }
        }

        public void stopPlayingSong()
        {
            if (!m_isOn)
            {
                return;
            }
            // A stopped cue is disposed and let go, while the song name stays set.
            if (m_currentMusicCue != null && m_currentMusicCue.IsPlaying)
            {
                // Immediate ends the song at once, with no authored release.
                m_currentMusicCue.Stop(AudioStopOptions.Immediate);
                m_currentMusicCue.Dispose();
                m_currentMusicCue = null;
            }

        }

        public MediaState getPlayState()
        {
            // This reports MediaPlayer's state, which is separate from the XACT cues this class
            // plays.
            return MediaPlayer.State;
        }

        public Cue getCue(string cueName, int category)
        {
            if (!m_isOn)
            {
                return null;
            }
            // Any category below 5, including negative values, reads from the effects bank; 5 and
            // above read from the music bank. The cue is returned without being played, and it is
            // null when audio is off.
            if (category <5)
            {
                return m_sfxBank.GetCue(cueName);
            }
            else
            {
                return m_MusicBank.GetCue(cueName);
            }
        }
    }
}
