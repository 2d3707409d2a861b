namespace Dorribex.Services.Core.Model
{
    /// <summary>
    /// Server-side state of a record, read from its status string. Unknown comes first, as the
    /// default.
    /// </summary>
    public enum ERecordSyncStatus
    {
        Unknown,
        Complete,
        Incomplete,
        Deleted,
        Syncing,
        Queued,
        Processing,
        Error,
        Overlap,
        RealTime,
        RealTimeComplete
    }
}
