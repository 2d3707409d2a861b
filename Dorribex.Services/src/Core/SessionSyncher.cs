/*
 * Uploads one stored session to the server as a record. Sync looks up an existing record by
 * device, start time and user. A Complete record only marks the session synced, and any other
 * non-Deleted record gets the data uploaded into it. A missing or Deleted record is first created
 * from the session's metadata. StartSyncing cuts the session's data file into 5 MB part files,
 * uploads them in order and reports progress over the whole file, then marks the session synced
 * and persists it. CancelSync sets a flag that is checked between steps and inside the upload
 * progress callback, where it aborts the HTTP request. Sync catches every exception and turns it
 * into a Cancelled or Failed status instead of rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dorribex.Services.Core.Service;
using Dorribex.Services.Core.Model;
using System.Net;
using Dorribex.Services.Core.Service.Filter;
using System.Threading;
using System.IO;
using Dorribex.Services.Core.EF;
using log4net;
using Dorribex.Services.Core.Exceptions;

namespace Dorribex.Services.Core
{
    public class SessionSyncher
    {
        // Max page size when uploading
        private const int MaxPageSize = 100;

        private const int Version = 1;

        // Session syncher related stuff
        private Session _session;
        private IService _service;
        private ISessionRepository _repo;

        private DateTime _startSyncDate;

        // Has the user cancelled the operation
        private volatile bool _cancel;

        // Record corresponding to the session
        private Record _currentRecord;

        AutoResetEvent _waitSignal = new AutoResetEvent(false);

        // Logger
        protected static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public SessionSyncher(ISessionRepository repository, IService service, Session session)
        {
            _service = service;
            _repo = repository;
            _session = session;
        }

        /// <summary>
        /// Sync ends by setting the session's status to Completed, Cancelled or Failed, and the
        /// caller sees no exception.
        /// </summary>
        public void Sync()
        {
            _startSyncDate = DateTime.Now;
            Logger.InfoFormat("{0}-{1} called for session {2}",_session.deviceSerial, System.Reflection.MethodBase.GetCurrentMethod().Name, _session);
            try
            {
                Logger.InfoFormat("{0}-START SYNC FOR SESSION {1}",_session.deviceSerial, _session);
                // Notify the sync is started
                NotifySyncStarted();
                // Try to get the record corresponding to the session
                Logger.InfoFormat("{0}-Find record begin. session:[{1}]",_session.deviceSerial, _session);
                if (_cancel) throw new SyncCancelledException();
                Record record = FindRecord(_session);
                if (_cancel) throw new SyncCancelledException();
                Logger.InfoFormat("{0}-Find record end. session:[{1}]",_session.deviceSerial, _session);
                // If record is not null means the session has previously been uploaded
                if (record != null && record.SyncStatus != ERecordSyncStatus.Deleted)
                {
                    _currentRecord = record;
                    // If the record is already marked as Complete, nothing to do
                    if (record.SyncStatus == ERecordSyncStatus.Complete)
                    {
                        Logger.InfoFormat("{0}-Session already created and all data have been uploaded. [{1}]",_session.deviceSerial, _session);
                        OnCompleteOperation();
                        return;
                    }
                    else
                    {
                        Logger.InfoFormat("{0}-Session already created and sync is incomplete. [{1}]",_session.deviceSerial, _session);
                        // Otherwise we resume the upload
                        StartSyncing(record);
                    }
                }
                // If record is null means the session has not been uploaded yet
                else
                {
                    Logger.InfoFormat("{0}-Session doesn't exist. Will create one. [{1}]",_session.deviceSerial, _session);
                    // Built from session metadata only. The page data goes up afterwards in
                    // StartSyncing.
                    var recordToCreate = BuildRecordFromSession(_session);
                    Logger.InfoFormat("{0}-CreateRecord begin. [{1}]",_session.deviceSerial, _session);
                    if (_cancel) throw new SyncCancelledException();
                    _service.CreateRecord(recordToCreate);
                    if (_cancel) throw new SyncCancelledException();
                    Logger.InfoFormat("{0}-CreateRecord end. [{1}]",_session.deviceSerial, _session);
                    _currentRecord = recordToCreate;
                    StartSyncing(_currentRecord);
                }
            }
            catch (SyncCancelledException)
            {
                NotifySyncCancelled();
            }
            catch (Exception e)
            {
                Logger.ErrorFormat("{0}-Exception occured during sync of session. [{1}]. Exception : {2}",_session.deviceSerial, _session, e);
                NotifySyncFailed(e);
            }
            Logger.InfoFormat("{0}-SYNC SESSION [{1}] took : {2}",_session.deviceSerial, _session, (DateTime.Now - _startSyncDate).TotalMilliseconds);
        }

        /// <summary>
        /// Only sets the flag. An upload in progress is aborted from its next progress callback.
        /// </summary>
        public void CancelSync()
        {
            _cancel = true;
        }

        /// <summary>
        /// Writes files named part_{index}_{firstByte}_{lastByte}.dat next to the source, each 5 MB
        /// except possibly the last. Example: a 12,582,912-byte file gives 2 full chunks plus a
        /// remainder, so 3 parts: part_0_0_5242879, part_1_5242880_10485759 and
        /// part_2_10485760_12582911. An empty file gives no parts.
        /// </summary>
        private List<string> splitFile(string filePath)
        {
            List<string> files = new List<string>();
            FileInfo fileInfo = new FileInfo(filePath);
            long fileSize = fileInfo.Length;
            int chunkSize = 5 * 1024 * 1024;    // 5 MB
            int chunks = (int)(fileSize / chunkSize);
            if (fileSize % chunkSize != 0)
                chunks++;

            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                for (int i = 0; i < chunks; i++)
                {
                    int startFrame = i * chunkSize;
                    var buffer = new byte[chunkSize];
                    // The last chunk reads fewer bytes, so the copy below trims the buffer to the
                    // count actually read.
                    var bytesRead = fs.Read(buffer, 0, chunkSize);
                    int endFrame = startFrame + bytesRead - 1;
                    var buffer2 = new byte[bytesRead];
                    Array.Copy(buffer, buffer2, bytesRead);
                    string f = Path.Combine(fileInfo.DirectoryName, string.Format("part_{0}_{1}_{2}.dat", i, startFrame, endFrame));
                    File.WriteAllBytes(f, buffer2);
                    files.Add(f);
                }
            }

            return files;
        }

        /// <summary>
        /// Throws InvalidOperationException if the data file is missing, and Sync reports that as a
        /// failure.
        /// </summary>
        private void StartSyncing(Record record)
        {
            Logger.InfoFormat("{0}-StartSyncing begin {1}",_session.deviceSerial, _session);
            // Get the filePath
            string filePath = _repo.GetSessionDataFilePath(_session);
            if (!File.Exists(filePath))
                throw new InvalidOperationException("Not file to sync");

            // This is the size of the whole file, not of a part, so progress is measured across
            // all parts.
            long sessionDataFileSize = new FileInfo(filePath).Length;
            try
            {
                var fileParts = splitFile(filePath);
                // Shared by every part's callback, so the percentage keeps rising from one part to
                // the next instead of restarting.
                long totalBytesWritten = 0;
                foreach (var part in fileParts)
                {
                    Logger.InfoFormat("Start Uploading file {0}. Session = {1}", part, _session);
                    // Each part is uploaded to the same record, one after another, along with the
                    // full file size.
                    _service.UploadRecord(record, part, sessionDataFileSize,
                        delegate(object s, UploadProgressEventArgs e)
                        {
                            // Aborting the request makes the upload throw a WebException with
                            // RequestCanceled. The handler below turns it into
                            // SyncCancelledException.
                            if (_cancel)
                            {
                                ((HttpWebRequest)s).Abort();
                                return;
                            }
                            totalBytesWritten += e.BytesWritten;
                            // Integer arithmetic truncates: after the first 5,242,880 bytes of a
                            // 12,582,912-byte file, this gives 41.
                            int percentage = (int)(totalBytesWritten * 100 / sessionDataFileSize);
                            NotifySyncProgress(percentage);
                            if (_cancel)
                            {
                                ((HttpWebRequest)s).Abort();
                                return;
                            }
                        });
                    // Delete the part file
                    try
                    {
                        File.Delete(part);
                    }
                    catch (Exception ex)
                    {
                        Logger.WarnFormat("Unable to delete part file : {0}. Exception : {1}", part, ex);
                    }
                    Logger.InfoFormat("End Uploading file {0}. Session = {1}", part, _session);
                }
            }
            catch (WebException e)
            {
                if (e.Status == WebExceptionStatus.RequestCanceled)
                    throw new SyncCancelledException();
                // Any other failure reaches Sync's general handler, so the session is marked Failed.
                throw;
            }

            // Reached only after every part has uploaded without an exception.
            OnCompleteOperation();
        }

        private void OnCompleteOperation()
        {
            // Persisted so that SessionStatusInquirer shows the session as Completed even when no
            // server record matches it.
            _session.alreadySynced = true;
            _repo.UpdateSession(_session);
            NotifySyncCompleted();
        }

        private void OnCancelOperation()
        {
            Logger.InfoFormat("{0}-SYNC SESSION CANCELLED. [{1}]",_session.deviceSerial, _session);
            NotifySyncCancelled();
        }

        // Find a record from a session
        // Returns null if record does not exist, otherwise returns a Record
        private Record FindRecord(Session session)
        {
            RecordFilter filter = new RecordFilter();
            filter.exact_device = session.deviceSerial;
            filter.exact_startTimestamp = session.start;
            // Appending an empty string turns userId into its string form for the filter.
            filter.exact_userUri = session.userId + "";

            ResponseList<MetaData,Record> result = _service.GetRecordByFilter(filter);
            if (result != null)
            {
                List<Record> returnedRecord = result.objects;
                if (returnedRecord.Count > 0)
                {
                    // When several records match, the first one returned is used. A null response
                    // and an empty list both mean no record.
                    return returnedRecord[0];
                }
                else
                    return null;
            }

            return null;
        }

        // Transform a session into a record
        private Record BuildRecordFromSession(Session session)
        {
            var rawRecord = new RawRecord();
            // The session's data field is sent Base64-encoded, and dev_id has trailing NUL
            // characters removed.
            rawRecord.data = Convert.ToBase64String(session.data);
            rawRecord.dev_id = session.deviceUid.TrimEnd((char)0x0);
            rawRecord.device = Utility.GetDeviceURIFromSerial(session.deviceSerial);
            rawRecord.end = session.end;
            rawRecord.firmware_rev = session.firmwareRev;
            rawRecord.npages = session.pageCount;
            rawRecord.soft_protocole = session.softwareProtocol;
            rawRecord.soft_uid = session.softwareUid;
            rawRecord.start = session.start;
            Record record = new Record();
            record.RawRecord = rawRecord;
            record.UserUri = Utility.GetUserURIFromId(session.userId + "");
            return record;
        }

        private void NotifySyncStarted()
        {
            _session.SyncStatus = ESessionSyncStatus.Started;
        }

        private void NotifySyncCompleted()
        {
            _session.SyncStatus = ESessionSyncStatus.Completed;
            _session.SyncInfo = "The session is synced properly on the server.";
            _session.ShowSyncInfo = false;
        }

        private void NotifySyncFailed(Exception ex)
        {
            // The message is the SyncFailed resource format with the exception message filled in.
            _session.SyncInfo = String.Format (Properties.Resources.SyncFailed, ex.Message);
            _session.SyncStatus = ESessionSyncStatus.Failed;

            // SyncErrorCode is only set when the inner exception is a WebException that carries an
            // HTTP response. A 401 also posts the UnauthorizedError notification.
            if (ex.InnerException != null &&
                ex.InnerException is WebException)
            {
                HttpWebResponse rawResp = ((WebException)ex.InnerException).Response as HttpWebResponse;
                if (rawResp != null)
                {
                    _session.SyncErrorCode = (int)rawResp.StatusCode;
                    if (rawResp.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        Dorribex.Services.Core.NotificationCenter.NotificationCenter.Instance.PostNotification(Dorribex.Services.Views.NotificationNameConstants.UnauthorizedError);
                    }
                }
            }
        }

        private void NotifySyncCancelled()
        {
            _session.SyncStatus = ESessionSyncStatus.Cancelled;
            _session.SyncInfo = "Session transfer was cancelled. Please sync the session for it appear on the dashboard.";
            _session.ShowSyncInfo = true;
        }

        private void NotifySyncProgress(int percentage)
        {
            // Switches to InProgress on the first progress report. Percentage and the log line
            // change only when the whole-number value changes.
            if (_session.SyncStatus != ESessionSyncStatus.InProgress)
                _session.SyncStatus = ESessionSyncStatus.InProgress;
            if (_session.Percentage != percentage)
            {
                Logger.DebugFormat("{0} [{1}] - Uploading : {2}%",_session.deviceSerial, _session, percentage);
                _session.Percentage = percentage;
            }
        }
    }
}
