using System;
using System.IO;

namespace Dorribex.Services
{
    /// <summary>
    /// Process-wide guards.
    /// </summary>
    public static class MutexManager
    {
        /// <summary>
        /// Lets only one instance per user run. It holds a lock file instead of a named mutex,
        /// because Mono does not share named mutexes between processes. The file is opened without
        /// sharing and its first byte is locked, since Mono enforces only the lock across processes.
        /// The operating system releases both when the process ends.
        /// </summary>
        public static class SingleInstance
        {
            private static FileStream _lockFile;

            public static bool Start()
            {
                string dir = HxEnvironment.DataRoot;
                Directory.CreateDirectory(dir);
                FileStream lockFile = null;
                try
                {
                    lockFile = new FileStream(Path.Combine(dir, "HxServices.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                    lockFile.Lock(0, 1);
                    _lockFile = lockFile;
                    return true;
                }
                catch (IOException)
                {
                    if (lockFile != null)
                        lockFile.Dispose();
                    return false;
                }
            }

            public static void Stop()
            {
                if (_lockFile != null)
                {
                    _lockFile.Dispose();
                    _lockFile = null;
                }
            }
        }
    }
}
