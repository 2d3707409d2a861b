using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using log4net;

namespace Dorribex.Services.Core.EF
{
    /// <summary>
    /// Deletes local data that no stored session owns: session folders whose metadata is gone,
    /// part files left behind by an interrupted upload, and empty device folders. It runs every
    /// hour once started, and on demand.
    /// </summary>
    public class StorageCleaner
    {
        protected static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static readonly StorageCleaner _instance = new StorageCleaner();

        private static readonly TimeSpan CleaningPeriod = TimeSpan.FromHours(1);

        /// <summary>
        /// SessionSyncher writes all part files before it uploads the first one, so only parts
        /// this old are taken as left behind rather than still waiting for upload.
        /// </summary>
        private static readonly TimeSpan PartFileMaxAge = TimeSpan.FromDays(1);

        private readonly object _timerLock = new object();
        private Timer _timer;

        public static StorageCleaner Instance
        {
            get { return _instance; }
        }

        public ISessionRepository Repository { get; set; }

        public void StartCleaning()
        {
            lock (_timerLock)
            {
                if (_timer == null)
                    _timer = new Timer(o => Clean(), null, TimeSpan.Zero, CleaningPeriod);
            }
        }

        public void StopCleaning()
        {
            lock (_timerLock)
            {
                if (_timer != null)
                {
                    _timer.Dispose();
                    _timer = null;
                }
            }
        }

        /// <summary>
        /// Starts a run on a pool thread and returns at once.
        /// </summary>
        public void CleanNow()
        {
            ThreadPool.QueueUserWorkItem(o => Clean());
        }

        /// <summary>
        /// Runs synchronously. Failures are only logged. The repository lock is held for the whole
        /// run, so no session can be added between the listing and the deletion, and runs never overlap.
        /// </summary>
        public void Clean()
        {
            ISessionRepository repo = Repository;
            if (repo == null)
                return;
            try
            {
                lock (SessionFileRepository.SyncRoot)
                {
                    string sessionsDir = SessionFileRepository.SessionsDir;
                    if (!Directory.Exists(sessionsDir))
                        return;
                    HashSet<string> owned = new HashSet<string>(repo.GetAllSessions().Select(s => Path.GetFullPath(Path.GetDirectoryName(repo.GetSessionDataFilePath(s)))));
                    foreach (string deviceDir in Directory.GetDirectories(sessionsDir))
                    {
                        foreach (string sessionDir in Directory.GetDirectories(deviceDir))
                        {
                            if (!owned.Contains(Path.GetFullPath(sessionDir)))
                            {
                                Logger.InfoFormat("Deleting data of removed session: {0}", sessionDir);
                                Directory.Delete(sessionDir, true);
                                continue;
                            }
                            foreach (string part in Directory.GetFiles(sessionDir, "part_*.dat"))
                            {
                                if (DateTime.UtcNow - File.GetLastWriteTimeUtc(part) > PartFileMaxAge)
                                {
                                    Logger.InfoFormat("Deleting leftover part file: {0}", part);
                                    File.Delete(part);
                                }
                            }
                        }
                        if (!Directory.EnumerateFileSystemEntries(deviceDir).Any())
                            Directory.Delete(deviceDir);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.ErrorFormat("Error while cleaning the storage. Exception : {0}", ex);
            }
        }
    }
}
