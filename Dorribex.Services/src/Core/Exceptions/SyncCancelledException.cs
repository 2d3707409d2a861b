using System;

namespace Dorribex.Services.Core.Exceptions
{
    /// <summary>
    /// Thrown when syncing a session has been cancelled.
    /// </summary>
    public class SyncCancelledException : Exception
    {
    }
}
