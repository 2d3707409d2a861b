/*
 * Wraps a team member's User for display; FullName is the first name, a space, then the last name.
 */
using System;
using Dorribex.Services.Core.Model;

namespace Dorribex.Services.Views.Assign
{
    public class AthleteViewModel : BaseViewModel
    {
        public string FullName
        {
            get 
            { 
                return String.Format("{0} {1}", User.first_name, User.last_name);
            }
        }
        public User User { get; set; }
    }
}
