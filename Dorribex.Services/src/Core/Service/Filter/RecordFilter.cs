namespace Dorribex.Services.Core.Service.Filter
{
    /// <summary>
    /// Record query; each field that is set becomes a query parameter (device, start, user,
    /// start__gte, start__lte, limit, offset), unset ones are left out.
    /// </summary>
    public class RecordFilter
    {
        /// <summary>
        /// Device serial, not its URI.
        /// </summary>
        public string exact_device;
        public long? exact_startTimestamp;
        /// <summary>
        /// Holds the bare user id, not a URI.
        /// </summary>
        public string exact_userUri;
        public long? greatherThanOrEqual_startTimestamp;
        public long? lessThanOrEqual_startTimestamp;
        public int? limit;
        public int? offset;
    }
}
