/*
 * Copies the session list of one connected device into the local repository and, on request, its
 * page data, all on a background task. StoreSessionInternal reads the device's sessions and saves
 * or updates them against the repository and the device's in-memory list. It then re-encrypts
 * legacy data files, refreshes sync statuses and drops sessions older than any the device still
 * holds, and it stores pages last when StorePages is set. StoreSessionPage runs only the page
 * step, for one session. The public flags are read by the background task as it reaches each step,
 * and CancelStoring reaches whichever page storer is current.
 */
using Dorribex.Services.Core.Connection;
using Dorribex.Services.Core.EF;
using Dorribex.Services.Core.Exceptions;
using Dorribex.Services.Core.Manager;
using Dorribex.Services.Core.Model;
using Dorribex.Services.Core.Service;
using Dorribex.Services.Properties;
using Dorribex.Services.Views;
using DorribexUsb;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
namespace Dorribex.Services.Core
{
    public class SessionsStorer
    {
        protected static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private DorribexDevice _device;
        private ISessionRepository _repository;
        private IService _service;
        private IDeviceManager _deviceManager;
        private Dictionary<long, bool> _storageInfoDic = new Dictionary<long, bool>();
        /// <summary>
        /// Set to each new page storer in StoreSessionPages and never cleared, so CancelStoring
        /// targets the storer of the session being stored, or of the last one stored.
        /// </summary>
        private SessionPageStorer _currentPageStorer = null;

        /// <summary>
        /// When true, StoreSessionPages hands each session it doesn't skip to the device manager
        /// for sync after the pages step, even if nothing was stored for it.
        /// </summary>
        public bool SyncAfterStoring = false;
        /// <summary>
        /// When true, StoreSessionInternal ends by storing pages for the device's sessions.
        /// </summary>
        public bool StorePages = false;
        /// <summary>
        /// When true, sessions in a final sync state are not skipped, pages are stored again even
        /// when a data file exists, and sync goes through ForceSyncSession instead of SyncSession.
        /// </summary>
        public bool Force = false;

        public SessionsStorer(IDeviceManager deviceManager, ISessionRepository repository, IService service, DorribexDevice device)
        {
            _repository = repository;
            _device = device;
            _service = service;
            _deviceManager = deviceManager;
        }

        public void StoreSessions(Action onCompleted, Action onCancelled, Action<System.Exception> onError)
        {            
            // Returns at once; the work runs on a task, and its outcome reaches the caller only
            // through FetchStatus and the callbacks. onCompleted and onCancelled are called
            // without a null check, so both must be given; an exception thrown by onCompleted
            // falls into the general catch and is reported as a fetch error.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    _device.FetchStatus = ESessionDataFetchInfoStatus.Fetching;
                    StoreSessionInternal();
                    _device.FetchStatus = ESessionDataFetchInfoStatus.FetchingCompleted;
                    onCompleted();
                }
                catch (StoringCancelledException)
                {
                    // Cancellation ends in the same FetchingCompleted status as success, and only
                    // the callback tells the two apart.
                    _device.FetchStatus = ESessionDataFetchInfoStatus.FetchingCompleted;
                    onCancelled();
                }
                catch (System.Exception exception)
                {
                    Logger.ErrorFormat("({0})-An error occurred during storing sessions. Exception : {1}", _device.SerialNumber, exception);
                    _device.FetchStatus = ESessionDataFetchInfoStatus.FetchError;
                    _device.FetchErrorInformation = Resources.FetchError;
                    if (onError != null)
                        onError(exception);
                }
            });            
        }

        public void CancelStoring()
        {            
            // Does nothing until StoreSessionPages has created its first page storer for this
            // instance.
            if (_currentPageStorer != null)
            {
                _currentPageStorer.Cancel();
            }
        }

        #region Execute store

        /// <summary>
        /// Any exception stops the remaining steps and reaches the catch blocks of StoreSessions or
        /// the caller's own handling.
        /// </summary>
        private void StoreSessionInternal()
        {
            Logger.InfoFormat("{0}-Fetch sessions from device begin", _device.SerialNumber);
            // This list holds every usable device session, including ones SaveSessions later
            // declines, and RemoveOldSessions takes its cut-off from it.
            List<Session> sessions = GetSessionsInDevice();
            Logger.InfoFormat("------------Session List-----------------");
            foreach (var sess in sessions)
            {
                Logger.InfoFormat("{0}", sess.ToString());
            }
            Logger.InfoFormat("-----------------------------------------");
            Logger.InfoFormat("{0}-Fetch sessions from device end", _device.SerialNumber);
            Logger.DebugFormat("{0}-Save sessions to DB begin", _device.SerialNumber);
            SaveSessions(sessions);
            Logger.DebugFormat("{0}-Save sessions to DB end", _device.SerialNumber);
            
            // Converts legacy unencrypted data files: each one is read in 512-byte pages, fed
            // through an Encryptor for its session, and then deleted.
            foreach (var session in _device.Sessions)
            {
                string oldFile = _repository.GetOLDSessionDataFilePath(session);
                if (File.Exists(oldFile))
                {
                    int pageSize = 512;
                    // Only a file of exactly pageCount pages is converted; with pageCount 10 the
                    // file must be 5120 bytes. A file of any other size is deleted without being
                    // encrypted.
                    bool goodFileSize = session.pageCount * pageSize == new FileInfo(oldFile).Length;
                    if (goodFileSize)
                    {
                        byte[] buffer = new byte[pageSize];

                        using (Encryptor encryptor = new Encryptor(session, "public.pem"))
                        {
                            using (FileStream fs = new FileStream(oldFile, FileMode.Open))
                            {
                                for (int i = 0; i < session.pageCount; i++)
                                {
                                    int read = fs.Read(buffer, 0, pageSize);
                                    encryptor.Encrypt(buffer.Take(read).ToArray());
                                    // Integer percentage after each page: with pageCount 3, pages
                                    // 1, 2 and 3 give 33, 66 and 100.
                                    session.Percentage = ((i + 1) * 100) / session.pageCount;
                                    session.SyncStatus = ESessionSyncStatus.Encrypting;
                                }
                            }
                            // Called once after every page has been passed in, inside the using
                            // block so it runs before the encryptor is disposed.
                            encryptor.Final();
                        }
                    }
                    File.Delete(oldFile);
                }
            }

            // Runs over _device.Sessions, which SaveSessions has just brought up to date, so newly
            // added sessions get a status too.
            Logger.DebugFormat("{0}-Update sessions statuses begin", _device.SerialNumber);
            UpdateSessionsStatuses();
            Logger.DebugFormat("{0}-Update sessions statuses end", _device.SerialNumber);

            Logger.DebugFormat("{0}-Remove old sessions to DB begin", _device.SerialNumber);
            // RemoveOldSessions sorts the sessions list in place, oldest first.
            RemoveOldSessions(sessions);
            Logger.DebugFormat("{0}-Remove old sessions to DB end", _device.SerialNumber);

            // Leaves the device's list newest first; StoreSessionPages works on its own
            // oldest-first copy, so this is not the order in which pages are stored.
            _device.Sessions.Sort((s1, s2) => s2.start.CompareTo(s1.start));

            if (StorePages)
            {
                Logger.InfoFormat("{0}-Storage PAGES begin", _device.SerialNumber);
                StoreSessionPages(_device.Sessions);
                Logger.InfoFormat("{0}-Storage PAGES end", _device.SerialNumber);
            }
        }

        /// <summary>
        /// Retrieves the current session list
        /// </summary>
        /// <returns>the list of sessions</returns>
        private List<Session> GetSessionsInDevice()
        {
            DorribexDeviceCommandExecutor executor = new DorribexDeviceCommandExecutor(_device.UsbDevice);
            List<SessionInformation> hxSessions = executor.GetSessions();
            List<Session> sessions = new List<Session>();
            
            // Device records are filtered before conversion: corrupted ones are dropped unless the
            // corruption is BadCRC, which is logged and kept, and any record whose start and end
            // pages are equal is dropped as empty.
            foreach (var hxSession in hxSessions)
            {
                if (hxSession.Corrupted)
                {
                    Logger.ErrorFormat("Session is corrupted: {0}", hxSession);
                    if (hxSession.CorruptionType != SessionCorruptionType.BadCRC)
                    {
                        continue;
                    }
                }

                if (hxSession.StartPage == hxSession.EndPage)
                {
                    Logger.ErrorFormat("Session is empty: {0}", hxSession);
                    continue;
                }

                Session session = new Session();
                session.HxSession = hxSession;
                session.applicationId = hxSession.SessionId.SoftwareId;
                session.deviceSerial = _device.SerialNumber;
                session.deviceUid = hxSession.SessionId.DeviceUid;
                session.end = (long)hxSession.EndTimestamp;
                session.endPage = (int)hxSession.EndPage;
                // When the device's firmware revision string has no dot it is used as is;
                // otherwise the revision is rebuilt from the session's Firmware fields, so 2, 5
                // and 1 give "2.5.1".
                if (!_device.FirmwareRevision.Contains("."))
                {
                    session.firmwareRev = _device.FirmwareRevision;
                }
                else
                {
                    session.firmwareRev = string.Format("{0}.{1}.{2}", hxSession.SessionId.Firmware.Major, hxSession.SessionId.Firmware.Minor, hxSession.SessionId.Firmware.SubMinor);
                }
                session.pageCount = (int)hxSession.PageCount;
                session.softwareProtocol = (int)hxSession.SessionId.SoftwareProtocol;
                session.softwareUid = hxSession.SessionId.SoftwareId;
                session.start = (long)hxSession.StartTimestamp;
                session.startPage = (int)hxSession.StartPage;
                session.userId = hxSession.SessionId.UserId;
                session.data = hxSession.SessionId.RawBytes;
                sessions.Add(session);
            }

            return sessions;
        }

        private void SaveSessions(List<Session> sessions)
        {
            // One auto-reset event turns each asynchronous user lookup into a blocking call: Set
            // in the callback releases the single WaitOne, and the event resets itself for the
            // next session. WaitOne has no timeout, so the loop waits for the callback on every
            // session.
            System.Threading.AutoResetEvent signal = new System.Threading.AutoResetEvent(false);

            foreach (var session in sessions)
            {
                User foundUser = null;
                DataLookup.Instance.FindUserById((uint)session.userId,
                    (user, ex) =>
                    {
                        foundUser = user;
                        signal.Set();
                    }
                );
                signal.WaitOne();

                Logger.DebugFormat("{0}-Check session alredy exist begin. [{1}]", _device.SerialNumber, session);
                bool doesSessionExist = _repository.DoesSessionExist(session);
                Logger.DebugFormat("{0}-Check session alredy exist end. [{1}]", _device.SerialNumber, session);
                Logger.InfoFormat("{0}-Session already exist? : {1} [{2}]", _device.SerialNumber, doesSessionExist, session);
                if (!doesSessionExist)
                {
                    // A session is kept when its user was found or when no user list has been
                    // loaded yet, so an unknown user drops a session only once users are loaded.
                    if (foundUser != null || (foundUser == null && !DataLookup.Instance.AreUsersLoaded()))
                    {
                        Logger.DebugFormat("{0}-Session doesn't exist in DB. [{1}]", _device.SerialNumber, session);
                        Logger.DebugFormat("{0}-Add session to DB begin. [{1}]", _device.SerialNumber, session);
                        _repository.AddSession(session);
                        Logger.DebugFormat("{0}-Add session to DB end. [{1}]", _device.SerialNumber, session);
                        session.SyncStatus = ESessionSyncStatus.NotReadyToSync;
                        // A new session goes into both the repository and the device's in-memory
                        // list with NotReadyToSync.
                        _device.AddSession(session);
                    }
                }
                else
                {
                    Logger.DebugFormat("{0}-Session already exist in DB. [{1}]", _device.SerialNumber, session);
                    if (foundUser != null || (foundUser == null && !DataLookup.Instance.AreUsersLoaded()))
                    {
                        // Device sessions are matched to the fresh copy by start timestamp only.
                        // Each match takes the fresh data, while its crcCorruption and
                        // alreadySynced flags are copied back into the fresh copy so UpdateSession
                        // writes them unchanged.
                        foreach (var sess in _device.Sessions)
                        {
                            if (sess.start == session.start)
                            {
                                sess.HxSession = session.HxSession;
                                sess.applicationId = session.applicationId;
                                sess.data = session.data;
                                sess.deviceSerial = session.deviceSerial;
                                sess.deviceUid = session.deviceUid;
                                sess.end = session.end;
                                sess.endPage = session.endPage;
                                sess.firmwareRev = session.firmwareRev;
                                sess.id = session.id;
                                sess.pageCount = session.pageCount;
                                sess.softwareProtocol = session.softwareProtocol;
                                sess.softwareUid = session.softwareUid;
                                sess.start = session.start;
                                sess.startPage = session.startPage;
                                sess.userId = session.userId;
                                session.crcCorruption = sess.crcCorruption;
                                session.alreadySynced = sess.alreadySynced;
                            }
                        }
                        _repository.UpdateSession(session);
                    }
                    else
                    {
                        // When users are loaded and the session's user is unknown, matching
                        // sessions leave only the device's in-memory list, and the repository
                        // record is not touched here. They are collected first because a list
                        // can't be changed while it is being enumerated.
                        List<Session> toRemove = new List<Session>();
                        foreach (var sess in _device.Sessions)
                        {
                            if (sess.start == session.start)
                            {
                                toRemove.Add(sess);
                            }
                        }

                        foreach (var sess in toRemove)
                        {
                            _device.Sessions.Remove(sess);
                        }
                    }
                }
            }
        }

        private void RemoveOldSessions(List<Session> sessionsInDevice)
        {
            if (Utility.CanDecode(_device.SerialNumber))
            {
                // We don't delete old sessions if we can decode
                return;
            }

            // Default value is timestamp 01/01/2100
            long min = (long)DorribexUsb.Utility.GetDorribexTimeFromUtcDateTime(new DateTime(2100, 01, 01));

            // The earliest start the device still reports becomes the cut-off, and this sort
            // reorders the caller's list in place. With no sessions from the device the default
            // stays, so every stored session starting before it is removed.
            if (sessionsInDevice.Count > 0)
            {                
                sessionsInDevice.Sort((s1, s2) => s1.start.CompareTo(s2.start));
                min = sessionsInDevice[0].start;
            }

            // We fetched new sessions. Let's check if we have old sessions that were deleted from the device
            List<Session> toRemoves = new List<Session>();
            foreach (var sessionInDb in _device.Sessions)
            {
                if (sessionInDb.start < min)
                {
                    toRemoves.Add(sessionInDb);
                }
            }

            // Each removed session leaves the repository first and then the device's list;
            // CleanNow runs on the shared StorageCleaner after both.
            foreach (var toRemove in toRemoves)
            {
                _repository.RemoveSession(toRemove);
            }

            foreach (var toRemove in toRemoves)
            {
                _device.RemoveSession(toRemove);
            }

            // Call clean manager
            StorageCleaner.Instance.CleanNow();
        }

        private void UpdateSessionsStatuses()
        {
            // All of the device's sessions are inquired in one call.
            SessionStatusInquirer inquirer = new SessionStatusInquirer(_service, _repository);
            inquirer.UpdateSessionStatus(_device.Sessions);
        }
        #endregion

        #region Page storage

        public void StoreSessionPage(Session session, Action onCompleted, Action onCancelled, Action<System.Exception> onError)
        {             
            // Runs StoreSessionPages for just this session on a task, with the same status and
            // callback handling as StoreSessions; Force and SyncAfterStoring apply here too.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    _device.FetchStatus = ESessionDataFetchInfoStatus.Fetching;
                    List<Session> sessions = new List<Session>();
                    sessions.Add(session);
                    StoreSessionPages(sessions);                    
                    _device.FetchStatus = ESessionDataFetchInfoStatus.FetchingCompleted;
                    onCompleted();
                }
                catch (StoringCancelledException)
                {
                    _device.FetchStatus = ESessionDataFetchInfoStatus.FetchingCompleted;
                    onCancelled();
                }
                catch (System.Exception exception)
                {
                    Logger.ErrorFormat("({0})-An error occurred during storing sessions. Exception : {1}", _device.SerialNumber, exception);
                    _device.FetchStatus = ESessionDataFetchInfoStatus.FetchError;
                    _device.FetchErrorInformation = Resources.FetchError;
                    if (onError != null)
                        onError(exception);
                }
            });
        }

        private void StoreSessionPages(List<Session> sessions)
        {
            // A sorted copy stores pages oldest first without reordering the caller's list, which
            // may be _device.Sessions itself.
            List<Session> sessionSorted = new List<Session>();
            sessionSorted.AddRange(sessions);
            sessionSorted.Sort((s1, s2) => s1.start.CompareTo(s2.start));

            foreach (var session in sessionSorted)
            {
                // Without Force, a session in a final sync state is skipped entirely, including
                // the sync step below.
                if (session.IsInSyncFinalState && !Force)
                {
                    continue;
                }

                bool hasFile = File.Exists(_repository.GetSessionDataFilePath(session));
                // A session flagged crcCorruption never counts as missing files, so without Force
                // its pages are not stored again.
                bool filesMissing = !hasFile && !session.crcCorruption;

                // After the skip above, a non-forced session is never in a final state here, so
                // the test comes down to filesMissing or Force.
                if ((filesMissing && !session.IsInSyncFinalState) || Force)
                {
                    // A CrcException while storing one session ends that session's storing and
                    // status update; the loop goes on, and the sync step still runs for it.
                    try
                    {
                        Logger.InfoFormat("{0}-Session doesn't have all pages. [{1}]", _device.SerialNumber, session);
                        SessionPageStorer storer = new SessionPageStorer(session, _device, _repository);
                        _currentPageStorer = storer;
                        storer.StorePages();
                        // This session's status is refreshed right after its pages are stored.
                        SessionStatusInquirer inquirer = new SessionStatusInquirer(_service, _repository);
                        inquirer.UpdateSessionStatus(new List<Session> { session });
                    }
                    catch (Exceptions.CrcException)
                    {

                    }
                }
                else
                {
                    // Reached when the data file exists, or when there is no file and the session
                    // is flagged crcCorruption.
                    if (hasFile)
                        Logger.InfoFormat("{0}-Already have all pages in the DB. [{1}]", _device.SerialNumber, session);
                    else
                        Logger.InfoFormat("{0}-Not storing because session status is Realtime. [{1}]", _device.SerialNumber, session);
                }

                if (SyncAfterStoring)
                {
                    if (!Force)
                    {
                        _deviceManager.SyncSession(_device, session);
                    }
                    else
                    {
                        _deviceManager.ForceSyncSession(_device, session);
                    }
                }
            }
        }
        #endregion

    }
}
