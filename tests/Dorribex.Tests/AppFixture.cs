using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Dorribex.Services.Core.Manager;
using Dorribex.Services.Core.Service;
using Dorribex.Services.Views;
using DorribexUsb;
using Xunit;

namespace Dorribex.Tests
{
    /// <summary>
    /// Shared by the tests that run the program's classes: a private data folder (Mono's
    /// LocalApplicationData and user settings), a private device folder, and the web service
    /// stand-in started on a free loopback port, with ServerUrl pointed at it.
    /// </summary>
    public class AppFixture : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "dorribex-tests-" + Guid.NewGuid().ToString("N"));
        public string UsbDir { get; private set; }
        public readonly string ServerUrl;
        public readonly PreferencesManager Prefs;
        public readonly CredentialManager Cred;
        public readonly Service Service;
        private readonly Process _server;

        public AppFixture()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "data"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
            NewUsbDir();

            int port;
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            ServerUrl = "http://127.0.0.1:" + port;
            string serverDir = Path.Combine(RepoDir, "stubs", "ApiServer", "bin", "Debug", "net10.0");
            _server = Process.Start(new ProcessStartInfo("dotnet", "ApiServer.dll --urls " + ServerUrl)
            {
                WorkingDirectory = serverDir,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            _server.BeginOutputReadLine();
            WaitFor(() =>
            {
                try { using (WebRequest.Create(ServerUrl + "/").GetResponse()) return true; }
                catch (WebException) { return false; }
            }, "the web service stand-in to start");

            Prefs = new PreferencesManager();
            Prefs.SetServerUrl(ServerUrl);
            Cred = new CredentialManager();
            Service = new Service(Prefs, Cred);
            DataLookup.Instance.Service = Service;
            DataLookup.Instance.CredMgr = Cred;
        }

        public static string RepoDir
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "Dorribex.sln")))
                    dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
                return dir;
            }
        }

        /// <summary>
        /// Points the device stand-in at an empty folder, so a test sees only the devices it plugs
        /// in and no DeviceManager of an earlier test hears of them.
        /// </summary>
        public void NewUsbDir()
        {
            UsbDir = Path.Combine(Root, "usb-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(UsbDir);
            Environment.SetEnvironmentVariable("DORRIBEX_USB", UsbDir);
        }

        public void SignIn(string username, string password)
        {
            Cred.SaveCredential(Service.Authenticate(username, password), password);
            DataLookup.Instance.Reset();
        }

        /// <summary>
        /// A copy of the sample device under another serial and USB location, changed as given,
        /// plugged in the way the device stand-in expects (written aside, then renamed).
        /// </summary>
        public string PlugDevice(string serial, Action<DeviceFile> change = null)
        {
            DeviceFile file = DeviceFile.Load(Path.Combine(RepoDir, "stubs", "usb", "HX000001.json"));
            file.serial = serial;
            file.location = "loc-" + serial;
            if (change != null)
                change(file);
            string path = Path.Combine(UsbDir, serial + ".json");
            file.Save(path + ".tmp");
            File.Move(path + ".tmp", path);
            return path;
        }

        public static void WaitFor(Func<bool> condition, string what, int seconds = 30)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("Timed out waiting for " + what);
                Thread.Sleep(100);
            }
        }

        public void Dispose()
        {
            if (!_server.HasExited)
                _server.Kill();
        }
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }
}
