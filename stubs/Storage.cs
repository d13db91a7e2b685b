// Stand-in for XNA's Microsoft.Xna.Framework.Storage (the Xbox 360 storage devices), which
// MonoGame does not have. There is one device, always connected, and a container is a real folder
// under the user's data folder, so what the game saves there is a real file.
using System;
using System.IO;
using System.Reflection;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        internal StorageDevice()
        {
        }

        public bool IsConnected
        {
            get { return true; }
        }

        /// <summary>
        /// Opens, and makes if needed, the folder SavedGames/(game)/(title) in the user's data
        /// folder.
        /// </summary>
        public StorageContainer OpenContainer(string titleName)
        {
            string game = (Assembly.GetEntryAssembly() ?? typeof(StorageDevice).Assembly).GetName().Name;
            string path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "SavedGames", game, titleName);
            Directory.CreateDirectory(path);
            return new StorageContainer(path);
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        private string path;

        internal StorageContainer(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// The folder the container's files are in.
        /// </summary>
        public string Path
        {
            get { return path; }
        }

        /// <summary>
        /// Files are written straight to the folder, so there is nothing left to commit.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
