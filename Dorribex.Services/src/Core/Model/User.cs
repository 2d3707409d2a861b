namespace Dorribex.Services.Core.Model
{
    /// <summary>
    /// profile is the nested Profile object the server sends.
    /// </summary>
    public class User
    {
        public Profile profile { get; set; }
        public string email { get; set; }
        public string first_name { get; set; }
        public int id { get; set; }
        public string last_name { get; set; }
        public string resource_uri { get; set; }
        public string username { get; set; }
    }
}
