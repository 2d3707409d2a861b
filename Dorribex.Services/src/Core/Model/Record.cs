/*
 * Wraps a RawRecord and maps its status string to an ERecordSyncStatus value on each read.
 */
namespace Dorribex.Services.Core.Model
{
    public class Record
    {
        public RawRecord RawRecord { get; set; }

        public ERecordSyncStatus SyncStatus
        {
            get
            {
                // Matching is exact and case-sensitive, so "Complete" or "complete " falls through
                // to Unknown. RawRecord and its status must be non-null, or this first Equals call
                // throws NullReferenceException.
                if (RawRecord.status.Equals("complete"))
                {
                    return ERecordSyncStatus.Complete;
                }
                else if (RawRecord.status.Equals("incomplete"))
                {
                    return ERecordSyncStatus.Incomplete;
                }
                else if (RawRecord.status.Equals("deleted"))
                {
                    return ERecordSyncStatus.Deleted;
                }
                else if (RawRecord.status.Equals("syncing"))
                {
                    return ERecordSyncStatus.Syncing;
                }
                else if (RawRecord.status.Equals("queued"))
                {
                    return ERecordSyncStatus.Queued;
                }
                else if (RawRecord.status.Equals("processing"))
                {
                    return ERecordSyncStatus.Processing;
                }
                else if (RawRecord.status.Equals("error"))
                {
                    return ERecordSyncStatus.Error;
                }
                else if (RawRecord.status.Equals("overlap"))
                {
                    return ERecordSyncStatus.Overlap;
                }
                else if (RawRecord.status.Equals("realtime"))
                {
                    return ERecordSyncStatus.RealTime;
                }
                else if (RawRecord.status.Equals("realtimecomplete"))
                {
                    return ERecordSyncStatus.RealTimeComplete;
                }
                else
                {
                    // Any string other than the ten listed yields Unknown rather than an
                    // exception.
                    return ERecordSyncStatus.Unknown;
                }
            }
        }

        /// <summary>
        /// Held apart from RawRecord.user and not derived from it in this class.
        /// </summary>
        public string UserUri { get; set; }
    }
}
