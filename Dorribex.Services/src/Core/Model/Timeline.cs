/*
 * Holds one timestamped, versioned data entry, with its record reference kept as a string.
 */
namespace Dorribex.Services.Core.Model
{
    public class Timeline
    {
        public string data { get; set; }
        public int id { get; set; }
        public string record { get; set; }
        public string resource_uri { get; set; }
        public long timestamp { get; set; }
        public int version { get; set; }
    }
}
