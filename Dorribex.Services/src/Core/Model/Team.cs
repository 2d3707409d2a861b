/*
 * Holds a named team with an owner string and a list of member User objects.
 */
using System.Collections.Generic;

namespace Dorribex.Services.Core.Model
{
    public class Team
    {
        public int id { get; set; }
        public List<User> members { get; set; }
        public string name { get; set; }
        public string owner { get; set; }
        public string resource_uri { get; set; }
    }
}
