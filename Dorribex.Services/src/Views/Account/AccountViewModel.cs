/*
 * Exposes a User and its profile as flat, bindable fields for the account view. Every getter falls
 * back to an empty string or null when User, or for profile fields its profile, is null. Every
 * setter writes through to that object and drops the value when the object is missing. Password is
 * kept on the model itself, not on User.
 */
#region Using Directives

using System;

using Dorribex.Services.Core.Model;

#endregion

namespace Dorribex.Services.Views.Account
{
    public class AccountViewModel : BaseViewModel
    {
        #region Properties

        public string Email
        {
            get
            {
                return User != null ? User.email : string.Empty;
            }
        }

        public string Username
        {
            get
            {
                return User != null ? User.username : string.Empty;
            }
        }

        public string Password
        {
            get;
            set;
        }

        public string FirstName
        {
            get
            {
                return User != null ? User.first_name : string.Empty;
            }
            set
            {
                if (User != null)
                {
                    User.first_name = value;
                }
            }
        }

        public string LastName
        {
            get
            {
                return User != null ? User.last_name : string.Empty;
            }
            set
            {
                if (User != null)
                {
                    User.last_name = value;
                }
            }
        }

        /// <summary>
        /// Profile-backed fields need both User and User.profile; a user without a profile reads
        /// null here and ignores writes.
        /// </summary>
        public DateTime? DateOfBirth
        {
            get
            {
                return User != null && User.profile != null ? User.profile.date_of_birth : null;
            }
            set
            {
                if (User != null && User.profile != null)
                {
                    User.profile.date_of_birth = value;                    
                }
            }
        }

        public decimal? Weight
        {
            get
            {
                return User != null && User.profile != null ? User.profile.weight : null;
            }
            set
            {
                if (User != null && User.profile != null)
                {
                    User.profile.weight = value;
                }
            }
        }

        public decimal? Height
        {
            get
            {
                return User != null && User.profile != null ? User.profile.height : null;
            }
            set
            {
                if (User != null && User.profile != null)
                {
                    User.profile.height = value;
                }
            }
        }

        public EGender? Gender
        {
            get
            {
                if (User != null && User.profile != null)
                {
                    if (!String.IsNullOrEmpty(User.profile.gender))
                    {
                        // Gender is stored as a letter that is trimmed and upper-cased before the
                        // check, so "m " reads as Male, and any other non-empty text, such as "X",
                        // reads as Female.
                        if (User.profile.gender.ToUpper().Trim() == "M")
                            return EGender.Male;
                        else
                            return EGender.Female;
                    }
                    // An empty or null gender string reads as no gender.
                    return null;
                }
                return null; 
            }
            set
            {
                // Assigning null leaves the stored gender untouched instead of clearing it.
                if (!value.HasValue) return;
                if (User != null && User.profile != null)
                {
                    // Male is stored as "M" and Female as "F", which the getter maps back to the
                    // same values.
                    if (value == EGender.Male)
                    {
                        User.profile.gender = "M";
                    }
                    else
                    {
                        User.profile.gender = "F";
                    }
                }
            }
        }

        /// <summary>
        /// Setting User swaps the object every other property reads and writes; this setter raises
        /// no change notification.
        /// </summary>
        public User User
        {
            get;
            set;
        }
        #endregion
    }
}
