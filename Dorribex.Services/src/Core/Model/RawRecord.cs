/*
 * Flat data holder for one record, with a nested User. Record.SyncStatus reads its status string,
 * and start and end are kept as long values.
 */
namespace Dorribex.Services.Core.Model
{
    public class RawRecord
    {
        public string data { get; set; }
        public string dev_id { get; set; }
        public string device { get; set; }
        public long end { get; set; }
        public string firmware_rev { get; set; }
        public object data_status { get; set; }
        public int id { get; set; }
        public int n_uploaded_timelines { get; set; }
        public int npages { get; set; }
        public string resource_uri { get; set; }
        public int soft_protocole { get; set; }
        public string soft_uid { get; set; }
        public long start { get; set; }
        public string status { get; set; }
        public User user { get; set; }
    }
}
