using System;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework.Audio;
using ProjAlpha;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ProjAlpha.Tests
{
    /// <summary>
    /// Runs the real Game1 one frame at a time, with saves in a folder of the test's own.
    /// </summary>
    public sealed class GameDriver : IDisposable
    {
        public Game1 Game;
        public string SaveRoot;

        public GameDriver(string saveRoot = null, bool isLevelEditorOn = false)
        {
            SaveRoot = saveRoot ?? Path.Combine(Path.GetTempPath(), "projalpha-test-" + Guid.NewGuid());
            Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", SaveRoot);
            Game = new Game1();
            if (isLevelEditorOn)
            {
                Game.Components.Add(new LevelEditorSwitch(Game));
            }
            Game.RunOneFrame();
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Game.RunOneFrame();
            }
        }

        /// <summary>
        /// Steps frames until the condition holds; fails the test after max frames.
        /// </summary>
        public void RunUntil(Func<bool> condition, int max = 600)
        {
            for (int i = 0; i < max && !condition(); i++)
            {
                Game.RunOneFrame();
            }
            Assert.True(condition(), "condition not reached in " + max + " frames");
        }

        /// <summary>
        /// What a key press reaches: the active button listener.
        /// </summary>
        public void Press(ButtonListenerTypes type)
        {
            Game.GetActiveButtonListener().OnPressed(type);
            Frames(1);
        }

        /// <summary>
        /// Game.Exit only asks the platform to end its run loop, which RunOneFrame never enters;
        /// MonoGame 3.8.3 keeps that request in SdlGamePlatform._isExiting.
        /// </summary>
        public bool IsExitRequested()
        {
            object platform = typeof(Microsoft.Xna.Framework.Game).GetField("Platform", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Game);
            return (int)platform.GetType().GetField("_isExiting", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(platform) > 0;
        }

        /// <summary>
        /// MonoGame shuts OpenAL down with the game but leaves its sound system marked as
        /// initialised, so the next game in this process would get no sound; the mark is reset.
        /// </summary>
        public void Dispose()
        {
            Game.Dispose();
            typeof(SoundEffect).GetField("_systemState", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
        }
    }
}
