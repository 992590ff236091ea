// Stand-in for the XNA 3.1 / Xbox 360 host: storage devices are real folders under SavedGames/ in
// the working directory, one folder for each player's device.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        readonly string root;

        internal StorageDevice(string folder)
        {
            root = Path.Combine("SavedGames", folder);
        }

        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(Directory.CreateDirectory(Path.Combine(root, titleName)).FullName);
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        public void Dispose() { }
    }
}
