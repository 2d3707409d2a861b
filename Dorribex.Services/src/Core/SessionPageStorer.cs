/*
 * Downloads a session's pages from the device one at a time, encrypts each page, may also decode
 * it, and feeds each page to a CRC checker. Once every page is read, the CRC result decides
 * whether the whole download runs again. StorePages runs one attempt through StartStoringPages and
 * then OnCompleteStoring. A retry calls StorePages again from inside OnCompleteStoring, so
 * attempts nest on the stack and share this instance's retry counter and last CRC code and value.
 * Cancel only raises a flag, which the storing code checks between steps and turns into
 * StoringCancelledException.
 */
using System;
using System.Linq;
using System.Text;
using DorribexUsb;
using Dorribex.Services.Core.Model;
using Dorribex.Services.Core.EF;
using log4net;
using Dorribex.Services.Core.Exceptions;

namespace Dorribex.Services.Core
{
    /// <summary>
    /// One instance serves one session, and its retry and CRC history is never reset, so that state
    /// carries over into any later StorePages call on the same instance.
    /// </summary>
    public class SessionPageStorer
    {
        // The unique session to store pages from
        private Session _session;
        // The device
        private DorribexDevice _device;
        // The sessionRepo used to store the pages
        private ISessionRepository _repo;
        // Max retry
        private const int MaxRetry = 2;
        /// <summary>
        /// Counts the retries started so far. OnCompleteStoring refuses another retry once this
        /// equals MaxRetry, so at most MaxRetry + 1 downloads run, which is three with the value 2.
        /// </summary>
        private int _currentRetry = 0;
        // Total of page downloaded
        private int _totalPagesCount;

        // Has the user cancelled the operation
        private volatile bool _cancel;

        // CRC
        private DorribexSessionVerification _crcCheck;
        /// <summary>
        /// The CRC code and value from the latest failed check. They are copied into the _last pair
        /// afterwards so the next attempt can tell whether it failed the same way. The _last pair
        /// starts at zero.
        /// </summary>
        private int _currentCrcCode;
        private int _currentCrcValue;
        private int _lastCrcCode;
        private int _lastCrcValue;

        /// <summary>
        /// Set once a failure has matched the one before it, and never cleared. A further matching
        /// failure after it is set stops the retries.
        /// </summary>
        private bool _lastCrcFailureWasEqual;

        // Logger
        protected static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The CRC checker is built here only once from the session's HxSession. StartStoringPages
        /// resets it before each attempt rather than building a new one.
        /// </summary>
        public SessionPageStorer(Session session, DorribexDevice device, ISessionRepository repo)
        {
            _session = session;
            _device = device;
            _repo = repo;
            _crcCheck = new DorribexSessionVerification(_session.HxSession);
            _lastCrcFailureWasEqual = false;
        }

        public void StorePages()
        {
            // Local, so a retry's nested call does not cut short the time this call logs.
            DateTime startDate = DateTime.Now;
            try
            {
                Logger.DebugFormat("{0}-Store pages begin. [{1}]",_session.deviceSerial, _session);
                // Notify the sync has started
                NotifySessionSyncStatusStoringStart();

                if (_cancel) throw new StoringCancelledException();

                // Starts from the session's start page every time, so a retry downloads the whole
                // range again.
                StartStoringPages(_session.startPage);

                // Runs the CRC check, which may call StorePages again for a retry. An exception
                // from a nested call passes back through here into this level's catch blocks as
                // well, so data deletion and status setting repeat at each level.
                OnCompleteStoring();
                Logger.DebugFormat("{0}-Store pages end success!. [{1}]",_session.deviceSerial, _session);

                Logger.InfoFormat("{0}-STORE PAGES for session [{1}] took {2}",_session.deviceSerial, _session, (DateTime.Now - startDate).TotalMilliseconds);
            }
            // If the user has cancelled the operation
            catch (StoringCancelledException)
            {
                // Delete the data on disk
                _repo.DeleteDataForSession(_session);
                NotifySessionSyncStatusCancelled();
                throw;
            }
            catch (Exception e)
            {
                // Both failure paths delete the session's stored data and set its status before
                // rethrowing, so the caller still receives the exception.
                Logger.ErrorFormat("{0}-An error occured during saving pages in the DB for session. [{1}]. Exception : {2}",_session.deviceSerial, _session, e);
                _repo.DeleteDataForSession(_session);
                NotifySessionSyncStatusStoringFailed();
                throw;
            }
        }

        /// <summary>
        /// Only sets the flag. A device read already under way still finishes, and the storing
        /// thread acts on the flag at its next check.
        /// </summary>
        public void Cancel()
        {
            _cancel = true;
        }

        /// <summary>
        /// Reads pages startPage through endPage inclusive. If startPage is greater than endPage,
        /// no page is read but the encryptor is still finalised. Existing data is deleted and the
        /// CRC state and page count are reset first, so a retry never appends to, counts or checks
        /// against an earlier attempt.
        /// </summary>
        private void StartStoringPages(int startFromPage)
        {
            _repo.DeleteDataForSession(_session);
            _crcCheck.Reset();
            _totalPagesCount = 0;

            var commandExecutor = new DorribexDeviceCommandExecutor(_device.UsbDevice);
            int currentPage = startFromPage;
            // Disposed in the finally block even when the loop throws. Final is only called after
            // the last page has been read.
            Encryptor encryptor = new Encryptor(_session, "public.pem");
            try
            {
                string decodedDir = new Manager.PreferencesManager().GetDecodedDataPath();
                // Decided once per attempt from the device serial. When it is false, pages are
                // only encrypted and not decoded.
                bool canDecode = Utility.CanDecode(_session.deviceSerial);
                using (Decoder decoder = new Decoder(_session, decodedDir))
                {
                    // While current page is not greater than end page
                    while (!(currentPage > _session.endPage))
                    {
                        Logger.DebugFormat("{0}-Get page from device ({2}) begin. [{1}]",_session.deviceSerial, _session, currentPage);

                        // Checked on both sides of the device read, so a cancel that arrives
                        // during a slow read is acted on before the page is counted or written.
                        if (_cancel) throw new StoringCancelledException();

                        // Get one page from the device
                        byte[] data = commandExecutor.GetPage((uint)currentPage);

                        if (_cancel) throw new StoringCancelledException();

                        Logger.DebugFormat("{0}-Get page from device ({2}) end. [{1}]",_session.deviceSerial, _session, currentPage);

                        _totalPagesCount++;

                        var page = new Page();
                        page.PageNumber = currentPage;
                        page.Data = data;

                        // Check the CRC
                        _crcCheck.FeedPage(data);

                        Logger.DebugFormat("{0}-Add page to repo ({2}) begin. [{1}]",_session.deviceSerial, _session, page.PageNumber);

                        if (_cancel) throw new StoringCancelledException();
                        // Each page goes to the encryptor and, if allowed, to the decoder in page
                        // order. The CRC is only judged later, in OnCompleteStoring.
                        encryptor.Encrypt(data);
                        if (canDecode)
                        {
                            decoder.Decode(data);
                        }

                        if (_cancel) throw new StoringCancelledException();

                        Logger.DebugFormat("{0}-Add page to repo ({2}) end. [{1}]",_session.deviceSerial, _session, page.PageNumber);

                        // Calculate the size written to disk
                        int sizePage = data.Length;
                        // Multiplies the pages read so far by the current page's length. For
                        // example, 512 pages of 4096 bytes give 2,097,152 bytes, which is 2.0 MB.
                        int sizeWritten = _totalPagesCount * sizePage;
                        double totalMBWritten = ((double)sizeWritten / (1024.0 * 1024.0));

                        // Notify the sync status
                        NotifySessionSyncStatusStoringProgress(totalMBWritten);

                        currentPage++;
                    }
                    // Only reached when every page in the range was read. An exception skips it,
                    // but the finally block still disposes the encryptor.
                    encryptor.Final();
                }
            }
            finally
            {
                encryptor.Dispose();
            }
        }

        private void OnCompleteStoring()
        {
            bool needRetry = false;
            bool crcNoFailure = false;
            if (_cancel) throw new StoringCancelledException();

            // IsValid returns an int, and only the value 1 counts as passing.
            crcNoFailure = (_crcCheck.IsValid() == 1);

            if (!crcNoFailure)
            {
                _currentCrcCode = _crcCheck.CrcCode();
                _currentCrcValue = _crcCheck.CrcValue();

                // Trace with MaxRetry 2. Attempt 1 fails with A, which differs from the initial
                // zeros, so it retries with a visible message. Attempt 2 fails with A again, sets
                // the flag and retries. If attempt 3 fails with A, retries stop and storing
                // completes with crcCorruption still true. If it fails with something else, it
                // reaches the retry limit and throws CrcException.
                if (_currentCrcCode == _lastCrcCode && _currentCrcValue == _lastCrcValue)
                {
                    if (_lastCrcFailureWasEqual)
                    {
                        Logger.InfoFormat("{0}-Not restarting the storing, going to sync with server the session {1}.",_session.deviceSerial, _session);
                        needRetry = false;

                        // Storing completes despite the CRC failure, and the retry message shown
                        // to the user is cleared.
                        _session.ShowSyncInfo = false;
                        _session.SyncInfo = "";
                    }
                    else
                    {
                        Logger.InfoFormat("{0}-Session {1} failed with CRC error, going to retry the download. CRC error was not equal.",_session.deviceSerial, _session);
                        _lastCrcFailureWasEqual = true;
                        needRetry = true;
                    }
                }
                else
                {
                    Logger.InfoFormat("{0}-Session {1} failed with CRC error, going to retry the download. CRC error was not equal.",_session.deviceSerial, _session);
                    needRetry = true;

                    _session.ShowSyncInfo = true;
                    _session.SyncInfo = "The session has a corruption error. Currently downloading the session again to try to fix it.";
                }

                // Kept on the instance, so the next nested attempt compares its failure against
                // this one.
                _lastCrcCode = _currentCrcCode;
                _lastCrcValue = _currentCrcValue;

                // Persisted before any retry or completion. SessionStatusInquirer reports a
                // session that has this flag set and no server record as corrupted.
                _session.crcCorruption = true;
                _repo.UpdateSession(_session);
            }
            else
            {
                _session.crcCorruption = false;
                _repo.UpdateSession(_session);
            }

            if (_cancel) throw new StoringCancelledException();

            if (needRetry)
            {
                if (_cancel) throw new StoringCancelledException();
                // Delete the data on disk.
                _repo.DeleteDataForSession(_session);

                if (_cancel) throw new StoringCancelledException();
                // Checked before incrementing, so the counter reaches MaxRetry and the following
                // retry request throws.
                if (_currentRetry == MaxRetry)
                {
                    if (!crcNoFailure)
                        throw new CrcException();
                    else
                        throw new InvalidOperationException(string.Format ("Maximum of retry reach for session page storer. Session : [{0}]", _session));
                }

                _currentRetry++;

                if (_cancel) throw new StoringCancelledException();
                // Re-enters the full store, including its own CRC check, and the innermost call
                // sets the final status.
                StorePages();

                if (_cancel) throw new StoringCancelledException();
            }
            else
            {
                NotifySessionSyncStatusStoringComplete();
            }
        }

        private void OnCancelStoring()
        {
            NotifySessionSyncStatusCancelled();
        }

        private void NotifySessionSyncStatusStoringStart()
        {
            _session.SyncStatus = ESessionSyncStatus.Storing;
        }

        private void NotifySessionSyncStatusStoringProgress(double totalMBWritten)
        {
            // Holds the megabytes written rather than a percentage, and is assigned only when the
            // value changes.
            if (_session.Percentage != totalMBWritten)
                _session.Percentage = totalMBWritten;
        }

        private void NotifySessionSyncStatusStoringComplete()
        {
            _session.SyncStatus = ESessionSyncStatus.StoringCompleted;
        }

        private void NotifySessionSyncStatusStoringFailed()
        {
            // A failed store leaves the session NotReadyToSync, the same status
            // SessionStatusInquirer gives a session with no data file.
            _session.SyncStatus = ESessionSyncStatus.NotReadyToSync;
        }

        private void NotifySessionSyncStatusCancelled()
        {
            _session.SyncStatus = ESessionSyncStatus.StoringCancelled;
        }
    }
}
