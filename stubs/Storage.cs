// Stand-in for XNA's Microsoft.Xna.Framework.Storage, which MonoGame does not have: a small
// working replacement in which a storage device is a folder on disk and a container is a real
// folder inside it. The folder is $XNA_STORAGE_ROOT when that is set, else SavedGames under the
// user's local application data folder (~/.local/share/SavedGames on Linux).
using System;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        public bool IsConnected
        {
            get { return true; }
        }

        public StorageContainer OpenContainer(string titleName)
        {
            string root = Environment.GetEnvironmentVariable("XNA_STORAGE_ROOT");
            if (string.IsNullOrEmpty(root))
            {
                root = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "SavedGames");
            }
            return new StorageContainer(System.IO.Path.Combine(root, titleName));
        }
    }

    public class StorageContainer : IDisposable
    {
        private string m_path;

        public StorageContainer(string path)
        {
            m_path = path;
        }

        public string Path
        {
            get { return m_path; }
        }

        public void Dispose()
        {
        }
    }
}
