/*
 * Reconciles the sync status shown for a list of local sessions with the records the server holds
 * for the same device. UpdateSessionStatus sorts the sessions by start time, asks
 * GetRemoteSessions for the records whose start falls in that span, then matches each session to a
 * record by start time and user id. The status, message and visibility flag set on each session
 * depend on whether a match was found, the record's server status, whether the server query
 * failed, and whether the session's data file exists on disk. Only some outcomes are persisted
 * through the repository; the others change the in-memory sessions only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dorribex.Services.Core.Model;
using Dorribex.Services.Core.Service;
using log4net;
using System.Reflection;
using Dorribex.Services.Core.EF;
using Dorribex.Services.Core.Service.Filter;
using System.IO;

namespace Dorribex.Services.Core
{
    public class SessionStatusInquirer
    {
        // Logger
        protected static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private IService _service;
        private ISessionRepository _repo;

        public SessionStatusInquirer(IService service, ISessionRepository repo)
        {
            _service = service;
            _repo = repo;
        }

        /// <summary>
        /// Sorts the caller's own list in place, since localSessions refers to the same list. An
        /// empty list returns without any change and without querying the server.
        /// </summary>
        public void UpdateSessionStatus(List<Session> sessions)
        {
            List<Session> localSessions = sessions;
            Logger.DebugFormat ("{0} start", MethodBase.GetCurrentMethod().Name);
            // return directly if device list is empty
            if (localSessions.Count == 0)
            {
                Logger.DebugFormat("{0} end", MethodBase.GetCurrentMethod().Name);
                return;
            }

            // Get min and max timestamp from local sessions to find the remote session
            localSessions.Sort((Session s1, Session s2) =>
            {
                return s1.start.CompareTo (s2.start);
            });

            Session firstSession = localSessions[0];
            Session lastSession = localSessions[localSessions.Count - 1];

            // Get all the remote sessions that matches our local sessions
            string device = firstSession.deviceSerial;
            bool errorDuringSearch = false;
            long min = firstSession.start;
            // The upper bound is the latest start plus 256. For example, starts of 1000 and 1500
            // give a query range of 1000 to 1756.
            long max = lastSession.start + 256;
            List<Record> remoteSessions = GetRemoteSessions(device, min, max, out errorDuringSearch);

            // Update local sessions status if existing remotely
            foreach (Session session in localSessions)
            {
                // Reset first, so each branch below starts from an empty message and hidden info
                // unless it sets them.
                session.SyncInfo = "";
                session.ShowSyncInfo = false;
                // Filter remote session to get the one corresponding to our local session
                Record recordFound = remoteSessions.FindLast((Record r) =>
                {
                    return (r.RawRecord.start == session.start && r.RawRecord.user.id == session.userId);
                });

                // Checked once here and used by several branches below to choose between
                // NotSynched and NotReadyToSync or NotAvailable.
                bool file = File.Exists(_repo.GetSessionDataFilePath(session));
                if (recordFound == null)
                {
                    // With no record but already synced, the session is shown as Completed, and
                    // nothing is persisted or deleted.
                    if (session.alreadySynced)
                    {
                        session.SyncStatus = ESessionSyncStatus.Completed;
                        session.SyncInfo = "The session is synced properly on the server.";
                        session.ShowSyncInfo = false;
                    }
                    else
                    {
                        // When the search failed, a missing match may come from that failure. The
                        // session is NotSynched if its file exists, otherwise NotAvailable, and
                        // the error message is shown either way.
                        if (errorDuringSearch)
                        {
                            session.SyncInfo = "An error occured fetching status from the server, will try to recover.";
                            session.ShowSyncInfo = true;
                            if (file)
                            {
                                session.SyncStatus = ESessionSyncStatus.NotSynched;
                            }
                            else
                            {
                                session.SyncStatus = ESessionSyncStatus.NotAvailable;
                            }
                        }
                        else
                        {
                            // crcCorruption is set by SessionPageStorer after a failed CRC check,
                            // and it takes precedence over the file test.
                            if (session.crcCorruption)
                            {
                                session.SyncInfo = "The session is corrupted and cannot be synced.";
                                session.ShowSyncInfo = true;
                                session.SyncStatus = ESessionSyncStatus.NotReadyToSync;
                            }
                            else if (!file)
                            {
                                session.SyncStatus = ESessionSyncStatus.NotReadyToSync;
                            }
                            else
                            {
                                session.SyncStatus = ESessionSyncStatus.NotSynched;
                            }
                        }
                    }
                }
                else
                {
                    // The only branch that deletes the local session data. alreadySynced is
                    // persisted through UpdateSession before the delete.
                    if (recordFound.SyncStatus == ERecordSyncStatus.Complete ||
                        recordFound.SyncStatus == ERecordSyncStatus.RealTimeComplete)
                    {
                        session.SyncStatus = ESessionSyncStatus.Completed;
                        session.SyncInfo = "The session is synced properly on the server.";
                        session.alreadySynced = true;
                        _repo.UpdateSession(session);
                        _repo.DeleteDataForSession(session);
                    }
                    else if (recordFound.SyncStatus == ERecordSyncStatus.Incomplete ||
                        recordFound.SyncStatus == ERecordSyncStatus.RealTime)
                    {
                        session.SyncStatus = ESessionSyncStatus.NotSynched;
                        session.SyncInfo = "The session is waiting to be synced.";
                        session.ShowSyncInfo = false;
                        if (!file)
                        {
                            session.SyncStatus = ESessionSyncStatus.NotReadyToSync;
                        }
                    }
                    else if (recordFound.SyncStatus == ERecordSyncStatus.Deleted)
                    {
                        session.SyncStatus = ESessionSyncStatus.ServerDeleted;
                        session.SyncInfo = "The session was deleted on the dashboard. You can right click to sync it again.";
                        session.ShowSyncInfo = true;
                        session.alreadySynced = true;
                        _repo.UpdateSession(session);
                    }
                    else if (recordFound.SyncStatus == ERecordSyncStatus.Syncing)
                    {
                        session.SyncStatus = ESessionSyncStatus.Completed;
                        session.SyncInfo = "The session is syncing on the server.";
                        session.ShowSyncInfo = true;
                        session.alreadySynced = true;
                    }
                    else if (recordFound.SyncStatus == ERecordSyncStatus.Queued)
                    {
                        session.SyncStatus = ESessionSyncStatus.Completed;
                        session.SyncInfo = "The session is queued and waiting to be processed on the server.";
                        session.ShowSyncInfo = true;
                        session.alreadySynced = true;
                    }
                    else if (recordFound.SyncStatus == ERecordSyncStatus.Processing)
                    {
                        session.SyncStatus = ESessionSyncStatus.Completed;
                        session.SyncInfo = "The session is processing on the server. If the session is still processing after 24 hours, please contact support.";
                        session.ShowSyncInfo = true;
                        session.alreadySynced = true;
                    }
                    else if (recordFound.SyncStatus == ERecordSyncStatus.Error)
                    {
                        session.SyncStatus = ESessionSyncStatus.ServerError;
                        session.SyncInfo = "The session encountered an issue while processing on the server. Please contact support.";
                        session.ShowSyncInfo = true;
                        session.alreadySynced = true;
                    }
                    else if (recordFound.SyncStatus == ERecordSyncStatus.Overlap)
                    {
                        session.SyncStatus = ESessionSyncStatus.ServerOverlap;
                        session.SyncInfo = "The session has an overlap with another session previously synced on the server. Please contact support.";
                        session.ShowSyncInfo = true;
                        session.alreadySynced = true;
                    }
                    else
                    {
                        session.SyncStatus = ESessionSyncStatus.NotAvailable;
                        session.SyncInfo = "The session status could not be fetched. Please make sure you have access to internet. If problem still occurs, restart HxServices.";
                        session.ShowSyncInfo = true;
                    }
                }
            }            
            Logger.DebugFormat("{0} end", MethodBase.GetCurrentMethod().Name);
        }

        // Get all the sessions in the server
        // in fromDate and toDate for the device
        private List<Record> GetRemoteSessions(string deviceSerial, long fromDate, long toDate, out bool errorDuringSearch)
        {
            Logger.DebugFormat("{0} start", MethodBase.GetCurrentMethod().Name);
            RecordFilter filter = new RecordFilter();
            filter.greatherThanOrEqual_startTimestamp = fromDate;
            filter.lessThanOrEqual_startTimestamp = toDate;
            filter.exact_device = deviceSerial;
            // Requests up to 500 records at a time. Any further pages are fetched using the offset
            // taken from meta.next.
            filter.limit = 500;
            List<Record> records = new List<Record>();

            // Records gathered before a failure are still returned, with errorDuringSearch set so
            // the caller can tell the list may be partial.
            errorDuringSearch = false;

            bool loop = true;
            while (loop)
            {
                try
                {
                    ResponseList<MetaData, Record> response = _service.GetRecordByFilter(filter);
                    MetaData metaData = response.meta;
                    List<Record> recordsFromServer = response.objects;
                    records.AddRange(recordsFromServer);

                    // While meta contains next page, we iterate
                    if (String.IsNullOrEmpty (metaData.next))
                        loop = false;
                    else
                    {
                        // Example: a next value of ?limit=500&offset=500 splits on & into
                        // ?limit=500 and offset=500. The second part gives offset 500 for the next
                        // request.
                        string[] nexts = metaData.next.Split("&".ToCharArray());
                        string champ = null;
                        foreach (string s in nexts)
                        {
                            if (s.StartsWith("offset="))
                            {
                                champ = s;
                                break;
                            }
                        }

                        // A next value with no offset part leaves champ null. The exception that
                        // follows is caught below and ends the search with the error flag set.
                        string[] offsetParts = champ.Split("=".ToCharArray());
                        filter.offset = Int32.Parse(offsetParts[1]);
                    }
                }
                catch (Exception)
                {
                    errorDuringSearch = true;
                    // Loop = false stops the operation. This is what we want here.
                    loop = false;
                }
            }

            Logger.DebugFormat("{0} end", MethodBase.GetCurrentMethod().Name);
            return records;
        }

        
    }
}
