/*
 * Holds the paging values of a list response: limit, offset, total_count, and next and previous as
 * strings.
 */
namespace Dorribex.Services.Core.Model
{
    public class MetaData
    {
        public int limit { get; set; }
        public string next { get; set; }
        public int offset { get; set; }
        public string previous { get; set; }
        public int total_count { get; set; }
    }
}
