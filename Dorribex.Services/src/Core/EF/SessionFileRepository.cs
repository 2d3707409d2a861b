using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Dorribex.Services.Core.Model;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Dorribex.Services.Core.EF
{
    /// <summary>
    /// Keeps each session in its own folder, LocalApplicationData/Fabrikam_Labs/SESSIONS/serial/start/,
    /// holding its metadata as JSON (session.json) and its encrypted data file (data.db). Sessions
    /// match on deviceSerial and start. All instances share one static lock, so they can be used
    /// from any thread at once.
    /// </summary>
    public class SessionFileRepository : ISessionRepository
    {
        protected static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Held around every metadata read and write; StorageCleaner holds it for a whole run.
        /// </summary>
        internal static readonly object SyncRoot = new object();

        private const string MetadataFileName = "session.json";
        private const string DataFileName = "data.db";

        // Runtime state of a Session that is not stored: sync progress and the device's own
        // session object. A loaded session starts from the default status until it is checked.
        private static readonly string[] RuntimeProperties =
        {
            "SyncStatus", "SyncInfo", "ShowSyncInfo", "SyncErrorCode", "Percentage", "CanSync", "IsInSyncFinalState", "HxSession"
        };

        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings { ContractResolver = new PersistedPropertiesResolver() };

        internal static string SessionsDir
        {
            get { return Path.Combine(HxEnvironment.DataRoot, "SESSIONS"); }
        }

        public List<Session> GetAllSessions()
        {
            List<Session> sessions = new List<Session>();
            lock (SyncRoot)
            {
                if (!Directory.Exists(SessionsDir))
                    return sessions;
                foreach (string file in Directory.GetFiles(SessionsDir, MetadataFileName, SearchOption.AllDirectories))
                {
                    sessions.Add(JsonConvert.DeserializeObject<Session>(File.ReadAllText(file), JsonSettings));
                }
            }
            return sessions;
        }

        public bool DoesSessionExist(Session session)
        {
            lock (SyncRoot)
            {
                return File.Exists(GetMetadataFilePath(session));
            }
        }

        public void AddSession(Session session)
        {
            lock (SyncRoot)
            {
                Directory.CreateDirectory(GetSessionDir(session));
                File.WriteAllText(GetMetadataFilePath(session), JsonConvert.SerializeObject(session, JsonSettings));
            }
        }

        /// <summary>
        /// Rewrites the metadata of a stored session; a session that is not stored (for example
        /// one removed meanwhile) is left out.
        /// </summary>
        public void UpdateSession(Session session)
        {
            lock (SyncRoot)
            {
                string path = GetMetadataFilePath(session);
                if (File.Exists(path))
                    File.WriteAllText(path, JsonConvert.SerializeObject(session, JsonSettings));
                else
                    Logger.WarnFormat("UpdateSession: session not stored, nothing updated. [{0}] {1}", session.deviceSerial, session.start);
            }
        }

        /// <summary>
        /// Deletes the metadata only; StorageCleaner deletes the data left behind.
        /// </summary>
        public void RemoveSession(Session session)
        {
            lock (SyncRoot)
            {
                string path = GetMetadataFilePath(session);
                if (File.Exists(path))
                    File.Delete(path);
            }
        }

        public string GetSessionDataFilePath(Session session)
        {
            return Path.Combine(GetSessionDir(session), DataFileName);
        }

        /// <summary>
        /// Plain data file of earlier versions, SESSIONS/serial_start.dat; SessionsStorer encrypts
        /// and deletes it when it exists.
        /// </summary>
        public string GetOLDSessionDataFilePath(Session session)
        {
            return Path.Combine(SessionsDir, string.Format("{0}_{1}.dat", session.deviceSerial, session.start));
        }

        public void DeleteDataForSession(Session session)
        {
            string path = GetSessionDataFilePath(session);
            if (File.Exists(path))
                File.Delete(path);
        }

        private static string GetSessionDir(Session session)
        {
            return Path.Combine(SessionsDir, session.deviceSerial, session.start.ToString());
        }

        private static string GetMetadataFilePath(Session session)
        {
            return Path.Combine(GetSessionDir(session), MetadataFileName);
        }

        /// <summary>
        /// Leaves the runtime properties out of the JSON.
        /// </summary>
        private class PersistedPropertiesResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                return base.CreateProperties(type, memberSerialization).Where(p => !RuntimeProperties.Contains(p.PropertyName)).ToList();
            }
        }
    }
}
