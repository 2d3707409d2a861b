/*
 * Reads and writes the user's preferences through Settings.Default, and every setter saves at
 * once, so a value survives a restart without a separate save call. The four Auto* flags are
 * nullable. Their Get methods read an unstored flag as false, and the matching Is*Set method tells
 * that case apart from a stored false. SetAutoStart is the only setter with a side effect outside
 * the settings: it adds or removes this executable under the per-user Run key. The server URL is
 * stored as given and loses its trailing slashes only when read back.
 */
using System.Windows.Forms;
using Dorribex.Services.Properties;
using Microsoft.Win32;

namespace Dorribex.Services.Core.Manager
{
    /// <summary>
    /// Keeps the preferences in the user-scoped application settings, so every instance shares
    /// them. An Auto* value counts as set once it has been stored explicitly.
    /// </summary>
    public class PreferencesManager : IPreferencesManager
    {
        /// <summary>
        /// This is the per-user Run key. Windows starts each program listed under it when this user
        /// logs on.
        /// </summary>
        private const string RunKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Run";
        /// <summary>
        /// Writing and deleting use the same value name, so SetAutoStart(false) removes exactly the
        /// entry that SetAutoStart(true) wrote.
        /// </summary>
        private const string RunValueName = "HxServices";

        public bool GetAutoStart()
        {
            // A flag that was never stored is null and reads as false here.
            return Settings.Default.AutoStart.GetValueOrDefault();
        }

        /// <summary>
        /// Also registers the executable to start at logon, or removes that registration.
        /// </summary>
        public void SetAutoStart(bool autoStart)
        {
            Settings.Default.AutoStart = autoStart;
            Settings.Default.Save();
            // CreateSubKey opens the key if it exists and creates it otherwise. The using block
            // closes the registry handle.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RunKeyPath))
            {
                // The path is quoted so that a path containing spaces is read as one command
                // instead of being split at the first space. DeleteValue with false does nothing
                // when no entry exists, so disabling auto-start twice does not throw.
                if (autoStart)
                    key.SetValue(RunValueName, "\"" + Application.ExecutablePath + "\"");
                else
                    key.DeleteValue(RunValueName, false);
            }
        }

        public bool IsAutoStartSet()
        {
            // This is true after any explicit SetAutoStart, whether the value was true or false.
            return Settings.Default.AutoStart.HasValue;
        }

        public bool GetAutoSync()
        {
            return Settings.Default.AutoSync.GetValueOrDefault();
        }

        public void SetAutoSync(bool autoSync)
        {
            Settings.Default.AutoSync = autoSync;
            Settings.Default.Save();
        }

        public bool IsAutoSyncSet()
        {
            return Settings.Default.AutoSync.HasValue;
        }

        public bool GetAutoUpdate()
        {
            return Settings.Default.AutoUpdate.GetValueOrDefault();
        }

        public void SetAutoUpdate(bool autoUpdate)
        {
            Settings.Default.AutoUpdate = autoUpdate;
            Settings.Default.Save();
        }

        public bool IsAutoUpdateSet()
        {
            return Settings.Default.AutoUpdate.HasValue;
        }

        public bool GetAutoStore()
        {
            return Settings.Default.AutoStore.GetValueOrDefault();
        }

        public void SetAutoStore(bool autoStore)
        {
            Settings.Default.AutoStore = autoStore;
            Settings.Default.Save();
        }

        public bool IsAutoStoreSet()
        {
            return Settings.Default.AutoStore.HasValue;
        }

        /// <summary>
        /// Without a trailing slash, so every caller can append a path that starts with one.
        /// </summary>
        public string GetServerUrl()
        {
            // TrimEnd removes every trailing slash, not just one: a value ending in two slashes
            // loses both.
            return Settings.Default.ServerUrl.TrimEnd('/');
        }

        public void SetServerUrl(string serverUrl)
        {
            // The value is saved unchanged. GetServerUrl strips any trailing slashes when it reads
            // the value.
            Settings.Default.ServerUrl = serverUrl;
            Settings.Default.Save();
        }

        public string GetApiVersion()
        {
            return Settings.Default.ApiVersion;
        }

        public void SetApiVersion(string apiVersion)
        {
            Settings.Default.ApiVersion = apiVersion;
            Settings.Default.Save();
        }

        public string GetDecodedDataPath()
        {
            return Settings.Default.DecodedDataPath;
        }

        public void SetDecodedDataPath(string path)
        {
            Settings.Default.DecodedDataPath = path;
            Settings.Default.Save();
        }

        public string GetProxyAddr()
        {
            return Settings.Default.ProxyAddr;
        }

        public void SetProxyAddr(string addr)
        {
            Settings.Default.ProxyAddr = addr;
            Settings.Default.Save();
        }

        public int GetProxyPort()
        {
            return Settings.Default.ProxyPort;
        }

        public void SetProxyPort(int port)
        {
            Settings.Default.ProxyPort = port;
            Settings.Default.Save();
        }

        public string GetProxyUsername()
        {
            return Settings.Default.ProxyUsername;
        }

        public void SetProxyUsername(string username)
        {
            Settings.Default.ProxyUsername = username;
            Settings.Default.Save();
        }

        public string GetProxyPass()
        {
            return Settings.Default.ProxyPass;
        }

        public void SetProxyPass(string pass)
        {
            Settings.Default.ProxyPass = pass;
            Settings.Default.Save();
        }
    }
}
