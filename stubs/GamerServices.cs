// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (the Xbox LIVE Guide, a sign-in
// service), which MonoGame does not have. It is not rebuilt: the Guide is never visible, its
// Begin calls complete at once and run their callback, and the storage selector hands back a
// device of the Storage stand-in (asked for again from its own callback, it throws). The game
// is unpaid (trial) unless a test sets IsTrialMode.
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        None,
        Error,
        Warning,
        Alert
    }

    public class GamerServicesNotAvailableException : Exception
    {
    }

    public class GuideAlreadyVisibleException : Exception
    {
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public static class Guide
    {
        public static bool IsVisible
        {
            get { return false; }
        }

        public static bool IsTrialMode { get; set; } = true;

        private static bool m_isSelecting;

        /// <summary>
        /// A real selector calls back later, from its own dialog; this one calls back at once, so a
        /// callback that asks again (GetDevice, when the folder can't be made) would call itself
        /// without end. As a Guide with a dialog open does, it refuses that second call.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            if (m_isSelecting)
            {
                throw new GuideAlreadyVisibleException();
            }
            m_isSelecting = true;
            try
            {
                return Complete(callback, new StorageDevice(), state);
            }
            finally
            {
                m_isSelecting = false;
            }
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return (StorageDevice)((CompletedResult)result).Value;
        }

        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons,
            int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.WriteLine(title + ": " + text);
            return Complete(callback, (int?)focusButton, state);
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return (int?)((CompletedResult)result).Value;
        }

        private static IAsyncResult Complete(AsyncCallback callback, object value, object state)
        {
            CompletedResult result = new CompletedResult(value, state);
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        private class CompletedResult : IAsyncResult
        {
            public object Value;
            private object m_state;

            public CompletedResult(object value, object state)
            {
                Value = value;
                m_state = state;
            }

            public object AsyncState { get { return m_state; } }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }
}
