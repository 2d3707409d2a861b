using System;
using System.Diagnostics;
using System.IO;
using Dorribex.Services.Core.Manager;

namespace Dorribex.Services
{
    /// <summary>
    /// Web addresses on the configured server, opening them, and the local folders for the licence and the logs.
    /// </summary>
    public static class HxEnvironment
    {
        public static string GetDashboardUrl()
        {
            return new PreferencesManager().GetServerUrl() + "/dashboard/";
        }

        public static string GetAppCastUrl()
        {
            return new PreferencesManager().GetServerUrl() + "/appcast.xml";
        }

        public static string GetSignUpUrl()
        {
            return new PreferencesManager().GetServerUrl() + "/signup/";
        }

        public static string GetForgotPassUrl()
        {
            return new PreferencesManager().GetServerUrl() + "/password/reset/";
        }

        /// <summary>
        /// Opens the address in the browser. On Linux, Mono no longer hands a URL to the desktop's
        /// opener, so it goes to xdg-open.
        /// </summary>
        public static void OpenUrl(string url)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                Process.Start(new ProcessStartInfo("xdg-open", url) { UseShellExecute = false });
            else
                Process.Start(url);
        }

        public static string GetLicenseDir()
        {
            return GetDataDir("License");
        }

        /// <summary>
        /// The folder log4net writes to, as configured in App.config.
        /// </summary>
        public static string GetLogDir()
        {
            return GetDataDir("Logs");
        }

        /// <summary>
        /// LocalApplicationData\Fabrikam_Labs, which holds all local data; not created here.
        /// </summary>
        internal static string DataRoot
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Fabrikam_Labs"); }
        }

        /// <summary>
        /// A folder under DataRoot, created when missing.
        /// </summary>
        private static string GetDataDir(string name)
        {
            string dir = Path.Combine(DataRoot, name);
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
