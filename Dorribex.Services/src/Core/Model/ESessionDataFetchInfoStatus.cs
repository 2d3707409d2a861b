namespace Dorribex.Services.Core.Model
{
    /// <summary>
    /// State of reading the sessions from a device. FetchingCompleted comes first, so a device
    /// that has not been read shows neither progress nor an error.
    /// </summary>
    public enum ESessionDataFetchInfoStatus
    {
        FetchingCompleted,
        Fetching,
        FetchError
    }
}
