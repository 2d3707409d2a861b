/*
 * Stores a signed-in user's profile and password in application settings, each encrypted through
 * PasswordUtility, and reads them back on demand. The profile is kept as encrypted User JSON. The
 * CurrentUser getter decrypts and deserializes it on first access and then caches it in
 * _currentUser; SaveUserProfile updates both the setting and the cache. The password is never
 * cached: GetPassword decrypts the setting on each call, and only when a profile is present.
 * SaveCredential and DeleteCredential write both settings, and each write calls Settings.Save at
 * once.
 */
using Dorribex.Services.Core.Model;
using log4net;
using Newtonsoft.Json;
using System.Reflection;
using System.Security;

namespace Dorribex.Services.Core.Manager
{
    public class CredentialManager : ICredentialManager
    {     
        protected static readonly ILog Logger =
         LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Null means either not loaded yet or no stored profile, so while nothing is stored every
        /// CurrentUser read goes back to the settings.
        /// </summary>
        private User _currentUser;

        public User CurrentUser
        {
            get
            {
                if (_currentUser == null)
                {
                    string encrypted = Properties.Settings.Default.UserJSON;

                    if (!string.IsNullOrEmpty(encrypted))
                    {
                        // Decrypts to a SecureString, then converts to a plain string for
                        // Json.NET; if deserialization yields null, the cache stays null and is
                        // retried next time.
                        SecureString ss = PasswordUtility.DecryptString(encrypted);
                        string decrypted = PasswordUtility.ToInsecureString(ss);
                        _currentUser = JsonConvert.DeserializeObject<User>(decrypted);
                    }
                    else
                    {
                        // An empty or null UserJSON setting means signed out, and the cache is
                        // left untouched.
                        return null;
                    }                  
                }

                return _currentUser;
            }
        }
       

        public string GetUsername()
        {
            if (CurrentUser != null)
            {
                return CurrentUser.username;
            }
            else
            {
                return null;
            }

        }

        public string GetEmail()
        {
            if (CurrentUser != null)
            {
                return CurrentUser.email;
            }            
            else
            {
                return null;
            }
        }

        public string GetPassword()
        {
            if (CurrentUser != null)
            {
                // The password lives in its own setting, apart from the profile JSON; a stored
                // password with no stored profile still returns null.
                string encrypted = Properties.Settings.Default.Password;

                if (!string.IsNullOrEmpty(encrypted))
                {
                    SecureString ss = PasswordUtility.DecryptString(encrypted);
                    return PasswordUtility.ToInsecureString(ss);
                }
                else
                {
                    return null;
                }
            }            
            else
                return null;
        }

        public bool IsUserSignedIn()
        {
            string username = GetUsername();
            string password = GetPassword();

            // All three must hold, so a stored profile whose username is empty counts as signed
            // out even when a password is stored.
            return !string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(username) && CurrentUser != null;
        }

        public void SaveCredential(User user, string password)
        {
            // The password is saved first and each helper saves the settings itself, so if the
            // profile step throws, the new password is already persisted.
            SavePassword(password);
            SaveUserProfile(user);
        }

        public void DeleteCredential()
        {
            // Clears both settings and the cache; afterwards CurrentUser, GetPassword and
            // IsUserSignedIn report signed out.
            SavePassword(null);
            SaveUserProfile(null);
        }

        private void SavePassword(string password)
        {
            // Null and empty are both stored as null rather than encrypting an empty string.
            if (string.IsNullOrEmpty(password))
            {
                Properties.Settings.Default.Password = null;
            }                
            else
            {
                string encrypted = PasswordUtility.EncryptString(PasswordUtility.ToSecureString(password));
                Properties.Settings.Default.Password = encrypted;
            }
                       
            Properties.Settings.Default.Save();
        }


        public void SaveUserProfile(User user)
        {
            if (user != null)
            {
                string serializeUser = JsonConvert.SerializeObject(user);

                SecureString ss = PasswordUtility.ToSecureString(serializeUser);

                string encrypted = PasswordUtility.EncryptString(ss);

                Properties.Settings.Default.UserJSON = encrypted;
                Properties.Settings.Default.Save();
                // Caches the caller's own instance, so later changes to that object show through
                // CurrentUser without being written to settings.
                _currentUser = user;
            }
            else
            {
                Properties.Settings.Default.UserJSON = null;
                Properties.Settings.Default.Save();
                _currentUser = null;
            }
        }
    }
}
