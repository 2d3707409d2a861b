/*
 * Holds the fields of a user registration: names, email, username and password, plus id and
 * resource_uri.
 */
namespace Dorribex.Services.Core.Model
{
    public class Registration
    {
        public string email { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public int id { get; set; }
        public string password { get; set; }
        public string username { get; set; }
        public string resource_uri { get; set; }
    }
}
