/*
 * Tests one at a time the rules the sync jobs depend on: how SessionStatusInquirer maps server
 * record statuses and local state to a session status, how it follows result pages, how stored
 * devices are listed while offline, and how SessionSyncher handles split uploads, progress, cancel
 * and 401. StoredSession puts sessions straight into the repository instead of reading them from a
 * device. FakeService stands in for the web service where a test needs fixed search results or a
 * failing search.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Dorribex.Services.Core;
using Dorribex.Services.Core.EF;
using Dorribex.Services.Core.Manager;
using Dorribex.Services.Core.Model;
using Dorribex.Services.Core.NotificationCenter;
using Dorribex.Services.Core.Service;
using Dorribex.Services.Core.Service.Filter;
using Dorribex.Services.Views;
using Xunit;
using Record = Dorribex.Services.Core.Model.Record;

namespace Dorribex.Tests
{
    /// <summary>
    /// The rules and branches the jobs rest on: status mapping and paging in
    /// SessionStatusInquirer, upload split, progress, cancel and 401 in SessionSyncher.
    /// </summary>
    [Collection("app")]
    public class RuleTests
    {
        private readonly AppFixture _app;
        /// <summary>
        /// Sessions added through the repository persist across tests, so each test uses its own
        /// serials to keep its sessions apart.
        /// </summary>
        private readonly SessionFileRepository _repo = new SessionFileRepository();

        public RuleTests(AppFixture app)
        {
            _app = app;
            _app.SignIn("coach", "coach123");
        }

        private Session StoredSession(string serial, long start, int dataBytes)
        {
            // end is start + 2560, and the data, page count and firmware fields are filled in so
            // the session looks fully stored.
            var session = new Session
            {
                deviceSerial = serial, start = start, end = start + 2560, userId = 2, deviceUid = "UID\0\0",
                data = new byte[] { 1, 2, 3 }, softwareUid = "HxRecorder", firmwareRev = "1.2.0", pageCount = 1,
                SyncStatus = ESessionSyncStatus.NotSynched
            };
            _repo.AddSession(session);
            // A dataBytes of 0 writes no data file; tests use this to make a session with nothing
            // to upload.
            if (dataBytes > 0)
                File.WriteAllBytes(_repo.GetSessionDataFilePath(session), new byte[dataBytes]);
            return session;
        }

        /// <summary>
        /// Answers every search with the given records, or throws as a failed request does.
        /// </summary>
        private class FakeService : IService
        {
            /// <summary>
            /// These records are returned for every search whatever the filter, so each session is
            /// paired with its record by start.
            /// </summary>
            public List<Record> Records = new List<Record>();
            public bool Fail;
            public User Authenticate(string username, string password) { throw new NotSupportedException(); }
            public List<User> GetAthletes() { throw new NotSupportedException(); }
            public List<Team> GetTeams() { throw new NotSupportedException(); }
            public void CreateRecord(Record record) { throw new NotSupportedException(); }
            public void UploadRecord(Record record, string partFilePath, long totalFileSize, EventHandler<UploadProgressEventArgs> progress) { throw new NotSupportedException(); }

            public ResponseList<MetaData, Record> GetRecordByFilter(RecordFilter filter)
            {
                // The thrown exception wraps a WebException, the shape a failed network request
                // has.
                if (Fail)
                    throw new Exception("search failed", new WebException("offline"));
                return new ResponseList<MetaData, Record> { meta = new MetaData(), objects = Records };
            }

            public void Add(long start, string status)
            {
                Records.Add(new Record { RawRecord = new RawRecord { start = start, status = status, user = new User { id = 2 } } });
            }
        }

        [Fact]
        public void InquirerMapsServerRecordStatusesAndLocalState()
        {
            var service = new FakeService();
            string[] statuses = { "complete", "incomplete", "incomplete", "deleted", "processing", "error", "overlap", "bogus" };
            var sessions = new List<Session>();
            for (int i = 0; i < statuses.Length; i++)
            {
                // Server record i and session i share the start 1000 + i, which pairs each status
                // with one session.
                service.Add(1000 + i, statuses[i]);
                // The second "incomplete" session has no data file.
                sessions.Add(StoredSession("HXMAP1", 1000 + i, i == 2 ? 0 : 16));
            }
            // The last four sessions have no server record at all, so their status comes from
            // local state alone.
            Session synced = StoredSession("HXMAP1", 2000, 16);
            synced.alreadySynced = true;
            Session corrupt = StoredSession("HXMAP1", 2001, 16);
            corrupt.crcCorruption = true;
            Session fresh = StoredSession("HXMAP1", 2002, 16);
            Session empty = StoredSession("HXMAP1", 2003, 0);
            sessions.AddRange(new[] { synced, corrupt, fresh, empty });

            new SessionStatusInquirer(service, _repo).UpdateSessionStatus(sessions);

            // Worked through: complete and processing map to Completed; incomplete is NotSynched
            // with a data file and NotReadyToSync without one; deleted, error and overlap get
            // their own statuses; an unknown status gives NotAvailable. With no record,
            // alreadySynced gives Completed, a CRC fault or a missing data file gives
            // NotReadyToSync, and a stored file gives NotSynched.
            Assert.Equal(new[]
            {
                ESessionSyncStatus.Completed, ESessionSyncStatus.NotSynched, ESessionSyncStatus.NotReadyToSync,
                ESessionSyncStatus.ServerDeleted, ESessionSyncStatus.Completed, ESessionSyncStatus.ServerError,
                ESessionSyncStatus.ServerOverlap, ESessionSyncStatus.NotAvailable,
                ESessionSyncStatus.Completed, ESessionSyncStatus.NotReadyToSync, ESessionSyncStatus.NotSynched, ESessionSyncStatus.NotReadyToSync
            }, sessions.Select(s => s.SyncStatus).ToArray());
            // A complete record frees the local data, and the flag survives in the repository.
            Assert.False(File.Exists(_repo.GetSessionDataFilePath(sessions[0])));
            Assert.True(_repo.GetAllSessions().Single(s => s.deviceSerial == "HXMAP1" && s.start == 1000).alreadySynced);
            // A session whose record was deleted shows sync information but cannot be synced
            // again.
            Assert.True(sessions[3].ShowSyncInfo);
            Assert.False(sessions[3].CanSync);

            // With the search failing, the session with data stays NotSynched, the one without
            // turns NotAvailable, and sync information is still shown.
            service.Fail = true;
            new SessionStatusInquirer(service, _repo).UpdateSessionStatus(new List<Session> { fresh, empty });
            Assert.Equal(ESessionSyncStatus.NotSynched, fresh.SyncStatus);
            Assert.Equal(ESessionSyncStatus.NotAvailable, empty.SyncStatus);
            Assert.True(fresh.ShowSyncInfo);
        }

        [Fact]
        public void InquirerFollowsTheServersNextPage()
        {
            // 501 records inside the window the inquirer asks for (5500 to 5756): the one that
            // matches the session is the last, on the second page of 500.
            Record last = null;
            // i from 0 to 500 makes 501 records; the first 500 start at 5501 to 5756 in a cycle of
            // 256, and only the last starts at 5500.
            for (int i = 0; i <= 500; i++)
            {
                last = new Record
                {
                    RawRecord = new RawRecord { data = "AQID", dev_id = "UID", device = "/api/device/HXPAGE1/", start = i < 500 ? 5501 + i % 256 : 5500, end = 6000 + i, npages = 1 },
                    UserUri = "/api/user/2/"
                };
                _app.Service.CreateRecord(last);
            }
            string part = Path.Combine(_app.Root, "part_0_0_3.dat");
            File.WriteAllBytes(part, new byte[4]);
            // Only the last record gets its one part uploaded, and that record is the one the
            // session must pick up as complete.
            _app.Service.UploadRecord(last, part, 4, (s, e) => { });

            // The session's start of 5500 matches only the last record, so reaching Completed
            // proves the second page was read.
            Session session = StoredSession("HXPAGE1", 5500, 16);
            new SessionStatusInquirer(_app.Service, _repo).UpdateSessionStatus(new List<Session> { session });
            Assert.Equal(ESessionSyncStatus.Completed, session.SyncStatus);
            Assert.True(session.alreadySynced);
        }

        [Fact]
        public void StoredDevicesAreListedWhenTheServerCannotBeReached()
        {
            StoredSession("HXOFFLINE1", 9000, 16);
            // An empty device folder means the only device that can be listed is the one known
            // from the stored session.
            _app.NewUsbDir();
            // Nothing listens on port 1, so the user lookup fails with no HTTP answer.
            _app.Prefs.SetServerUrl("http://127.0.0.1:1");
            // The shared lookup is reset here and again in finally, where the server URL is also
            // restored, so later tests in the collection use the fixture's server.
            DataLookup.Instance.Reset();
            var mgr = new DeviceManager(_app.Service, _app.Cred, _app.Prefs);
            try
            {
                mgr.Init(null);
                // The stored device must be listed within the limit of 10 even though the user
                // lookup fails.
                AppFixture.WaitFor(() => mgr.GetDevices().Any(d => d.SerialNumber == "HXOFFLINE1"), "the stored device to be listed", 10);
            }
            finally
            {
                mgr.Uninit();
                _app.Prefs.SetServerUrl(_app.ServerUrl);
                DataLookup.Instance.Reset();
            }
        }

        [Fact]
        public void SyncherUploadsLargeFilesInPartsWithProgress()
        {
            // 6 MB: a 5 MB part and a 1 MB part.
            Session session = StoredSession("HXSPLIT1", 7000, 6 * 1024 * 1024);
            var percentages = new List<int>();
            // Worked through: after the 5 MB part, 5 of 6 MB is 83.3%, recorded as 83; after the 1
            // MB part it reaches 100, and the values must never fall.
            session.PropertyChanged += (s, e) => { if (e.PropertyName == "Percentage") percentages.Add((int)session.Percentage); };

            new SessionSyncher(_repo, _app.Service, session).Sync();

            Assert.Equal(ESessionSyncStatus.Completed, session.SyncStatus);
            Assert.Equal(100, percentages.Last());
            Assert.Contains(83, percentages);
            Assert.Equal(percentages.OrderBy(p => p), percentages);
            // Any part files written beside the data file during the upload are gone once the sync
            // ends.
            Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(_repo.GetSessionDataFilePath(session)), "part_*"));
            // The filter pins device, start and user, so Single proves exactly one record was made
            // for the two parts.
            Record record = _app.Service.GetRecordByFilter(new RecordFilter { exact_device = "HXSPLIT1", exact_startTimestamp = 7000, exact_userUri = "2" }).objects.Single();
            Assert.Equal(ERecordSyncStatus.Complete, record.SyncStatus);
            Assert.True(_repo.GetAllSessions().Single(s => s.deviceSerial == "HXSPLIT1").alreadySynced);
        }

        [Fact]
        public void SyncherReportsCancelAndUnauthorized()
        {
            Session cancelled = StoredSession("HXCANCEL1", 8000, 3 * 1024 * 1024);
            SessionSyncher syncher = null;
            // Cancel is requested at the first progress report, so the 3 MB upload stops partway;
            // syncher is assigned before Sync so the handler can reach it.
            cancelled.PropertyChanged += (s, e) => { if (e.PropertyName == "Percentage") syncher.CancelSync(); };
            syncher = new SessionSyncher(_repo, _app.Service, cancelled);
            syncher.Sync();
            Assert.Equal(ESessionSyncStatus.Cancelled, cancelled.SyncStatus);
            // A cancelled session can be synced again and is not marked as synced in the
            // repository.
            Assert.True(cancelled.CanSync);
            Assert.False(_repo.GetAllSessions().Single(s => s.deviceSerial == "HXCANCEL1").alreadySynced);

            Session refused = StoredSession("HXCANCEL1", 8001, 16);
            bool unauthorized = false;
            Action<Notification> observer = n => unauthorized = true;
            NotificationCenter.Instance.AddObserver(observer, NotificationNameConstants.UnauthorizedError);
            try
            {
                // Saving a wrong password for the current user makes the service refuse the next
                // request with 401.
                _app.Cred.SaveCredential(_app.Cred.CurrentUser, "wrong");
                new SessionSyncher(_repo, _app.Service, refused).Sync();
            }
            finally
            {
                NotificationCenter.Instance.RemoveObserver(observer, NotificationNameConstants.UnauthorizedError);
                // Signing in again in finally restores the credential even if Sync throws, so
                // later tests do not run with the wrong password.
                _app.SignIn("coach", "coach123");
            }
            // The refusal fails the session with error code 401 and also posts UnauthorizedError
            // to observers.
            Assert.Equal(ESessionSyncStatus.Failed, refused.SyncStatus);
            Assert.Equal(401, refused.SyncErrorCode);
            Assert.True(unauthorized);
        }
    }
}
