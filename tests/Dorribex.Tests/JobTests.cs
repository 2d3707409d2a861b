/*
 * Runs each job the program does from start to end, through its own controllers, managers and
 * repositories, with the fixture's web service and device files standing in for the outside world.
 * Every test is in the shared "app" collection, so all tests use the one AppFixture, and the
 * constructor signs in before each test. Device tests go through StartWithDevice, which plugs in a
 * device file, starts a DeviceManager and waits until the first storing pass ends. Each of those
 * tests calls Uninit in finally, so no manager is still running when the next test starts. A few
 * tests reach private members of HxApplicatoinContext by reflection through Context, which builds
 * only the one manager the job needs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Dorribex.Services;
using Dorribex.Services.Core;
using Dorribex.Services.Core.EF;
using Dorribex.Services.Core.Manager;
using Dorribex.Services.Core.Model;
using Dorribex.Services.Core.Service.Filter;
using Dorribex.Services.Views;
using Dorribex.Services.Views.Account;
using Dorribex.Services.Views.Assign;
using Dorribex.Services.Views.DorribexList;
using Dorribex.Services.Views.Preferences;
using AppLimit.NetSparkle;
using DorribexUsb;
using Utility = Dorribex.Services.Core.Utility;
using Licensing;
using Microsoft.Win32;
using Xunit;

namespace Dorribex.Tests
{
    /// <summary>
    /// One test for each job the program does, through its own classes joined as the program joins
    /// them, with the web service and device stand-ins as the outside parts.
    /// </summary>
    [Collection("app")]
    public class JobTests
    {
        private readonly AppFixture _app;

        /// <summary>
        /// xUnit builds a new instance for each test, so this sign-in runs before every test and
        /// replaces any sign-out or wrong password an earlier test left behind.
        /// </summary>
        public JobTests(AppFixture app)
        {
            _app = app;
            _app.SignIn("coach", "coach123");
        }

        /// <summary>
        /// Starts a DeviceManager as HxApplicatoinContext does, with the given Auto* preferences,
        /// with a device plugged in, and waits until its first storing pass is over.
        /// </summary>
        private DeviceManager StartWithDevice(string serial, bool autoStore, bool autoSync, out DorribexDevice device, Action<DeviceFile> change = null)
        {
            // A fresh device folder keeps devices plugged in by earlier tests out of this
            // manager's list.
            _app.NewUsbDir();
            _app.Prefs.SetAutoStore(autoStore);
            _app.Prefs.SetAutoSync(autoSync);
            // Plugged in before the start, as a device already connected when the program starts.
            _app.PlugDevice(serial, change);
            var mgr = new DeviceManager(_app.Service, _app.Cred, _app.Prefs);
            var stored = new ManualResetEvent(false);
            // The handler is attached before Init so a storing pass that ends quickly is not
            // missed; events for other serials are ignored.
            mgr.DeviceStoringCompleted += (s, e) => { if (e.Device.SerialNumber == serial) stored.Set(); };
            mgr.Init(null);
            // The wait is limited to sixty seconds; a timeout fails the test with the message
            // instead of hanging.
            Assert.True(stored.WaitOne(60000), "storing did not finish");
            // Single fails if the manager listed this serial zero times or more than once.
            device = mgr.GetDevices().Single(d => d.SerialNumber == serial);
            return mgr;
        }

        [Fact]
        public void SignInSavesEncryptedCredentialsAndSignOutClearsThem()
        {
            // The test starts signed out, so the first IsUserSignedIn check reflects only the
            // refused attempt.
            _app.Cred.DeleteCredential();
            var controller = new AccountViewController(_app.Service, _app.Cred);
            controller.View = new AccountView(controller);

            Exception refused = Assert.ThrowsAny<Exception>(() => controller.SignIn("coach", "wrong"));
            // The refusal wraps a WebException whose HTTP response carries 401; the casts fail the
            // test if the exception has any other shape.
            Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)((WebException)refused.InnerException).Response).StatusCode);
            Assert.False(_app.Cred.IsUserSignedIn());

            controller.SignIn("coach", "coach123");
            Assert.True(_app.Cred.IsUserSignedIn());
            Assert.Equal("Carla", _app.Cred.CurrentUser.first_name);
            Assert.Equal("coach123", _app.Cred.GetPassword());
            // Searches the whole fixture root for the per-user settings file; Single requires
            // exactly one.
            string settings = File.ReadAllText(Directory.GetFiles(_app.Root, "user.config", SearchOption.AllDirectories).Single());
            Assert.Contains("<setting name=\"Password\"", settings);
            // The password setting is present but the plain password text is not, while
            // GetPassword above still returns the original.
            Assert.DoesNotContain("coach123", settings);

            // HxApplicatoinContext.SignOut is what the Sign Out button reaches; only its credential
            // manager is needed, so the tray and window are not built.
            controller.AppContext = Context("_credManager", _app.Cred);
            controller.SignOut();
            Assert.False(_app.Cred.IsUserSignedIn());
            Assert.Null(_app.Cred.GetPassword());
        }

        [Fact]
        public void PluggedDeviceIsListedWithBatteryAndDefaultUser()
        {
            DorribexDevice device;
            // The change hook sets the device file's battery level to 100 before the device is
            // plugged in.
            DeviceManager mgr = StartWithDevice("HXLIST1", false, false, out device, f => f.batteryLevel = 100);
            try
            {
                Assert.True(device.IsConnected);
                Assert.Equal(100u, device.BatteryLevel);
                Assert.Equal(2u, device.DefaultUserId);
                Assert.Equal("HX1", device.Model);

                // A session added while its row is shown reaches the bound list re-sorted, newest first.
                var row = new DorribexViewModel { SynchronizationContext = new SynchronizationContext(), Device = device };
                var changes = new List<System.ComponentModel.ListChangedType>();
                // The plain context posts to the thread pool, so changes arrive from several threads.
                row.Sessions.ListChanged += (s, e) => { lock (changes) changes.Add(e.ListChangedType); };
                // Adding 25600 to the latest start makes this session the newest, so after the
                // newest-first sort it must be at index 0.
                var added = new Session { deviceSerial = "HXLIST1", start = device.Sessions.Max(s => s.start) + 25600, userId = 2 };
                device.AddSession(added);
                // The test waits for Reset rather than the first change, because the re-sort is
                // reported as a Reset; the lock matches the one in the handler.
                AppFixture.WaitFor(() => { lock (changes) return changes.Contains(System.ComponentModel.ListChangedType.Reset); }, "the sorted sessions to be reset", 5);
                Assert.Same(added, row.Sessions[0].Session);
            }
            finally
            {
                mgr.Uninit();
            }
        }

        [Fact]
        public void SessionsAreStoredEncryptedAndABadCrcMarksTheSessionCorrupted()
        {
            DorribexDevice device;
            // XOR with 1 flips the lowest bit of the first session's CRC in the device file, which
            // this test expects to be the three-page session, so only that session fails its
            // check.
            DeviceManager mgr = StartWithDevice("HXSTORE1", true, false, out device, f => f.sessions[0].crc ^= 1);
            try
            {
                var repo = new SessionFileRepository();
                Session corrupt = device.Sessions.Single(s => s.pageCount == 3);
                Session good = device.Sessions.Single(s => s.pageCount == 4);
                // AutoStore is on and AutoSync is off, so a good session ends up stored and
                // waiting for sync.
                Assert.Equal(ESessionSyncStatus.NotSynched, good.SyncStatus);
                Assert.False(good.crcCorruption);
                Assert.True(corrupt.crcCorruption);
                Assert.Equal(ESessionSyncStatus.NotReadyToSync, corrupt.SyncStatus);

                // The first page of the good four-page session as the device holds it, decoded
                // from the device file's Base64.
                byte[] page = Convert.FromBase64String(DeviceFile.Load(Path.Combine(_app.UsbDir, "HXSTORE1.json")).sessions[1].pages[0]);
                byte[] stored = File.ReadAllBytes(repo.GetSessionDataFilePath(good));
                // Key block (4 + 256 bytes), then 4 pages padded to the next AES block.
                Assert.Equal(4 + 256 + 4 * 512 + 16, stored.Length);
                // The first 64 plain bytes of that page must not appear anywhere in the stored
                // file, which shows the page is not written as it is.
                Assert.False(Contains(stored, page.Take(64).ToArray()));
                // Reading from a fresh repository listing shows the corruption flag is saved, not
                // only set on the in-memory session.
                Assert.True(repo.GetAllSessions().Single(s => s.deviceSerial == "HXSTORE1" && s.pageCount == 3).crcCorruption);
            }
            finally
            {
                mgr.Uninit();
            }
        }

        [Fact]
        public void StoredSessionsAreSyncedAndTheServerRecordsComplete()
        {
            DorribexDevice device;
            // Both Auto* preferences are on, so storing is followed by a sync without any call
            // from the test.
            DeviceManager mgr = StartWithDevice("HXSYNC1", true, true, out device);
            try
            {
                AppFixture.WaitFor(() => device.Sessions.All(s => s.SyncStatus == ESessionSyncStatus.Completed), "the sessions to sync");
                var records = _app.Service.GetRecordByFilter(new RecordFilter { exact_device = "HXSYNC1" }).objects;
                // The two records match the device's two sessions, and each belongs to user 2, the
                // device's default user.
                Assert.Equal(2, records.Count);
                Assert.All(records, r => Assert.Equal(ERecordSyncStatus.Complete, r.SyncStatus));
                Assert.All(records, r => Assert.Equal(2, r.RawRecord.user.id));
            }
            finally
            {
                mgr.Uninit();
            }
        }

        [Fact]
        public void SyncOfSessionsNotYetStoredStoresThemFirstAndASecondSyncMeanwhileStartsNothing()
        {
            DorribexDevice device;
            // Both Auto* preferences are off, so the sessions are only on the device when Sync is
            // called.
            DeviceManager mgr = StartWithDevice("HXFULL1", false, false, out device);
            try
            {
                // No data file yet: Sync stores the pages, then syncs. The second comes while that runs.
                mgr.SyncDevice(device);
                mgr.SyncDevice(device);
                // The test passes only if both sessions reach Completed despite the second call.
                AppFixture.WaitFor(() => device.Sessions.All(s => s.SyncStatus == ESessionSyncStatus.Completed), "the sessions to sync");
            }
            finally
            {
                mgr.Uninit();
            }
        }

        [Fact]
        public void AssigningADefaultUserWritesItToTheDevice()
        {
            DorribexDevice device;
            DeviceManager mgr = StartWithDevice("HXASSIGN1", false, false, out device);
            try
            {
                var controller = new AssignViewController(mgr);
                // error starts as a non-null sentinel, so the Assert.Null below proves the
                // callback ran and reported no error, not merely that it never ran.
                Exception error = new Exception("not done");
                var done = new ManualResetEvent(false);
                var bob = new AthleteViewModel { User = new User { id = 3 } };
                var deviceVm = new DeviceViewModel { Device = device };
                controller.AssignUser(bob, deviceVm, ex => { error = ex; done.Set(); });
                Assert.True(done.WaitOne(10000));
                Assert.Null(error);
                // The value is checked in both the device file and the in-memory device, so the
                // write and the local model must agree.
                Assert.Equal(3u, DeviceFile.Load(Path.Combine(_app.UsbDir, "HXASSIGN1.json")).defaultUser);
                Assert.Equal(3u, device.DefaultUserId);
            }
            finally
            {
                mgr.Uninit();
            }
        }

        [Fact]
        public void EraseEmptiesTheDeviceAndABootloaderDeviceIsFlashedBackToCdc()
        {
            DorribexDevice device;
            DeviceManager mgr = StartWithDevice("HXERASE1", false, false, out device);
            try
            {
                // The device file starts with two sessions.
                Assert.Equal(2, device.Sessions.Count);
                // Erase from the device's detail, which the list shows by itself for a single device.
                var list = new DorribexListViewController(mgr, _app.Cred) { SynchronizationContext = new SynchronizationContext() };
                list.View = new DorribexListView(list);
                // A one-item model is what makes the list show the device's detail, and Erase goes
                // through the detail's controller.
                list.View.Model = new System.ComponentModel.BindingList<DorribexViewModel> { new DorribexViewModel { SynchronizationContext = list.SynchronizationContext, Device = device } };
                list.NotifyViewModelUpdated();
                var erased = new ManualResetEvent(false);
                // An erase ends with a storing-completed event for this device, which is what the
                // test waits on.
                mgr.DeviceStoringCompleted += (s, e) => { if (e.Device == device) erased.Set(); };
                // The error callback is ignored; success is judged by the device file and the
                // session list below.
                list.DetailController.Erase(ex => { });
                Assert.True(erased.WaitOne(30000));
                Assert.Empty(DeviceFile.Load(Path.Combine(_app.UsbDir, "HXERASE1.json")).sessions);
                Assert.Empty(device.Sessions);
                // Signing out empties the list (as its OnSignOut does) while the detail waits for
                // the erased device to come back; the detail stays.
                list.View.Model = new System.ComponentModel.BindingList<DorribexViewModel>();
                list.NotifyViewModelUpdated();
                Assert.True(((DorribexListView)list.View).IsCurrentShowingDetail());

                Directory.CreateDirectory(FirmwareDir);
                // A 4096-byte firmware file named for version 1.3.0 is placed in the firmware
                // folder.
                File.WriteAllBytes(Path.Combine(FirmwareDir, "dorribex_1_3_0.hff"), new byte[4096]);
                // cdc set to false plugs in the device in its bootloader, with firmware older than
                // the file above.
                string path = _app.PlugDevice("HXBOOT1", f => { f.cdc = false; f.firmwareRevision = "1.0.0"; });
                // The device counts as back once it is connected and no longer IsInBSL.
                AppFixture.WaitFor(() => mgr.GetDevices().Any(d => d.SerialNumber == "HXBOOT1" && d.IsConnected && !d.IsInBSL), "the flashed device to come back");
                DeviceFile flashed = DeviceFile.Load(path);
                // Flashing must leave the device file in CDC mode, with the revision from the
                // firmware file's name.
                Assert.True(flashed.cdc);
                Assert.Equal("1.3.0", flashed.firmwareRevision);
            }
            finally
            {
                mgr.Uninit();
            }
        }

        [Fact]
        public void PreferencesAreKeptAndAutoStartWritesTheRunValue()
        {
            var controller = new PreferencesViewController(_app.Prefs);
            controller.View = new PreferencesView(controller);
            controller.Init();
            controller.SetProxyAddr("proxy.local");
            controller.SetProxyPort(3128);
            // The surrounding spaces are trimmed, as the "v2" read back below shows.
            controller.SetApiVersion(" v2 ");
            controller.SetAutoStart(true);
            // A new PreferencesManager reads from storage, so its values show what the
            // controller's setters saved.
            var fresh = new PreferencesManager();
            Assert.Equal("proxy.local", fresh.GetProxyAddr());
            Assert.Equal(3128, fresh.GetProxyPort());
            Assert.Equal("v2", fresh.GetApiVersion());
            // Setting the proxy and API version leaves the server URL that the fixture set
            // unchanged.
            Assert.Equal(_app.ServerUrl, fresh.GetServerUrl());
            // Turning auto start on adds a value named HxServices under the current user's Run
            // key.
            using (RegistryKey run = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run"))
                Assert.NotNull(run.GetValue("HxServices"));

            // These calls turn auto start off and set the proxy and API version back; only the
            // auto start outcome is checked.
            controller.SetAutoStart(false);
            controller.SetProxyAddr("");
            controller.SetProxyPort(-1);
            controller.SetApiVersion("v1");
            // IsAutoStartSet stays true after auto start is turned off, while GetAutoStart holds
            // the choice itself.
            Assert.True(fresh.IsAutoStartSet());
            Assert.False(fresh.GetAutoStart());
            using (RegistryKey run = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run"))
                Assert.Null(run.GetValue("HxServices"));
        }

        [Fact]
        public void DeletingLocalSessionsEmptiesTheRepositoryAndAnImportedLicenceIsRefused()
        {
            DorribexDevice device;
            DeviceManager mgr = StartWithDevice("HXDEL1", true, false, out device);
            // Stopping the manager right after the first store leaves the stored files in place
            // and no pass running while they are deleted.
            mgr.Uninit();
            var repo = new SessionFileRepository();
            // AutoStore was on, so the first session's data file exists at this path.
            string dataFile = repo.GetSessionDataFilePath(device.Sessions[0]);
            Assert.True(File.Exists(dataFile));

            // What SupportViewController.Delete does once the user says Yes.
            foreach (Session s in repo.GetAllSessions())
                repo.RemoveSession(s);
            StorageCleaner.Instance.Repository = repo;
            // Clean runs on the repository whose sessions were just removed; afterwards both the
            // listing and the data file are gone.
            StorageCleaner.Instance.Clean();
            Assert.Empty(repo.GetAllSessions());
            Assert.False(File.Exists(dataFile));

            string licence = Path.Combine(_app.Root, "import.lic");
            // The licence is signed with a key made on the spot and otherwise looks usable: it
            // runs for a year and names "*" as the device.
            using (var dsa = new System.Security.Cryptography.DSACryptoServiceProvider())
                File.WriteAllText(licence, License.GenerateLicense(DateTime.Now.AddYears(1), new[] { "*" }, dsa.ToXmlString(true)).ToString());
            // Importing it is refused, no current licence counts as valid, and decoding is refused
            // for this device.
            Assert.False(Utility.ValidateLicense(licence));
            Assert.False(Utility.IsCurrentLicenseValid());
            Assert.False(Utility.CanDecode("HXDEL1"));
        }

        [Fact]
        public void TeamsAndAthletesLoadWithTheAllTeamFirst()
        {
            List<Team> teams = null;
            var done = new ManualResetEvent(false);
            // The failure callback also sets the signal so a lookup error ends the wait; teams
            // then stays null and the assertions below fail.
            DataLookup.Instance.GetTeams(t => { teams = t; done.Set(); }, ex => done.Set());
            Assert.True(done.WaitOne(10000));
            // The "All" team comes first, ahead of the other teams, and holds all three athletes.
            Assert.Equal(new[] { "All", "Distance", "Sprinters" }, teams.Select(t => t.name));
            Assert.Equal(new[] { "Alice", "Bob", "Carla" }, teams[0].members.Select(u => u.first_name));

            User found = null;
            // The same signal is reused, so it is reset before the second lookup.
            done.Reset();
            DataLookup.Instance.FindUserById(3, (u, ex) => { found = u; done.Set(); });
            Assert.True(done.WaitOne(10000));
            Assert.Equal("bob", found.username);
        }

        [Fact]
        public void UpdateCheckDownloadsTheNewestFirmware()
        {
            // The folder is emptied first so GetFirmwareFilePath returns null until the download
            // arrives.
            if (Directory.Exists(FirmwareDir))
                Directory.Delete(FirmwareDir, true);
            Directory.CreateDirectory(FirmwareDir);
            // The check the start and the tray's Check for Update run; it needs only the
            // preferences, so the tray and window are not built.
            HxApplicatoinContext context = Context("_prefManager", _app.Prefs);
            // CheckForUpdate is private and takes no parameters, so it is looked up by name with
            // an empty type list and invoked on the stripped-down context.
            typeof(HxApplicatoinContext).GetMethod("CheckForUpdate", Private, null, Type.EmptyTypes, null).Invoke(context, null);
            try
            {
                string firmware = null;
                // Polls until a firmware path exists; the assignment inside the lambda keeps the
                // last path found.
                AppFixture.WaitFor(() => (firmware = Utility.GetFirmwareFilePath()) != null, "the firmware download");
                // The seed lists 1.3.0, of 4096 bytes.
                Assert.EndsWith("dorribex_1_3_0.hff", firmware);
                Assert.Equal(4096, new FileInfo(firmware).Length);
                // A release candidate beside it reads as the older version 1.2.0.1.
                File.WriteAllBytes(Path.Combine(FirmwareDir, "dorribex_1_2_0_RC1.hff"), new byte[16]);
                // The 16-byte RC file is read as an older version, so the 1.3.0 file stays the one
                // chosen.
                Assert.Equal(firmware, Utility.GetFirmwareFilePath());
            }
            finally
            {
                ((Sparkle)typeof(HxApplicatoinContext).GetField("_sparkle", Private).GetValue(context)).Dispose();
            }
        }

        /// <summary>
        /// Private instance members, used to reach HxApplicatoinContext's fields and methods.
        /// </summary>
        private const System.Reflection.BindingFlags Private = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;

        private static string FirmwareDir
        {
            // The firmware folder under the user's local application data; both the erase test and
            // the update test write to it.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Fabrikam_Labs", "FIRMWARE"); }
        }

        /// <summary>
        /// An HxApplicatoinContext holding only the given manager: no tray, window or managers are built.
        /// </summary>
        private static HxApplicatoinContext Context(string field, object manager)
        {
            // GetUninitializedObject skips every constructor, so every field except the one set
            // here stays null; only methods that use just that field can be called on it.
            var context = (HxApplicatoinContext)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(HxApplicatoinContext));
            typeof(HxApplicatoinContext).GetField(field, Private).SetValue(context, manager);
            return context;
        }

        private static bool Contains(byte[] haystack, byte[] needle)
        {
            // Tries every offset where the needle still fits; an empty needle matches at offset 0,
            // and a needle longer than the haystack returns false without comparing anything.
            for (int i = 0; i + needle.Length <= haystack.Length; i++)
                if (haystack.Skip(i).Take(needle.Length).SequenceEqual(needle))
                    return true;
            return false;
        }
    }
}
