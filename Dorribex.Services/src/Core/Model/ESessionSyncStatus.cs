namespace Dorribex.Services.Core.Model
{
    /// <summary>
    /// Local state of a session. NotAvailable comes first: every new session starts there until
    /// its status has been checked, so it cannot pass Session.CanSync before that.
    /// </summary>
    public enum ESessionSyncStatus
    {
        NotAvailable,
        NotReadyToSync,
        NotSynched,
        Started,
        InProgress,
        Completed,
        Failed,
        Cancelled,
        ServerOverlap,
        ServerDeleted,
        ServerError,
        Storing,
        StoringCompleted,
        StoringCancelled,
        Encrypting,
        Decoding
    }
}
