/*
 * Holds a user's body details; date_of_birth, height and weight are nullable, so an absent value
 * stays null instead of a default.
 */
using System;

namespace Dorribex.Services.Core.Model
{
    public class Profile
    {
        public DateTime? date_of_birth { get; set; }
        public string gender { get; set; }
        public decimal? height { get; set; }
        public int id { get; set; }
        public string resource_uri { get; set; }
        public decimal? weight { get; set; }
    }
}
