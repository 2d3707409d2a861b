/*
 * Controller for the support view whose Delete wipes every locally stored session after the user
 * confirms. It uses the device manager and session repository given to its constructor. Deletion
 * is refused while any device is connected or a sync is running. Otherwise each device's sessions
 * are removed from the repository, the in-memory lists are cleared, and StorageCleaner runs.
 */
using Dorribex.Services.Core.EF;
using Dorribex.Services.Properties;
using System.Windows.Forms;
using Dorribex.Services.Core.Manager;
using Dorribex.Services.Core.Model;

namespace Dorribex.Services.Views.Support
{
    public class SupportViewController : BaseViewController
    {
        private IDeviceManager _deviceManager;
        private ISessionRepository _repo;

        public SupportViewController(IDeviceManager mgr, ISessionRepository repo)
        {
            _deviceManager = mgr;
            _repo = repo;
        }

        public override void Init()
        {
            NotifyViewModelUpdated();
        }

        public void Delete()
        {
            // Stays true unless the loop finds a connected device; the first one found ends the
            // scan.
            var noneConnected = true;
            foreach (var d in _deviceManager.GetDevices()) {
                if (d.IsConnected) {
                    noneConnected = false;
                    break;
                }
            }

            // Checks run in order: connected devices, then an active sync, then the confirmation
            // prompt; each refusal shows an error box and deletes nothing.
            if (!noneConnected) {
                MessageBox.Show(Resources.ToDeleteSessionAllDeviceMustDisconnect, Resources.DorribexsConnected, MessageBoxButtons.OK, MessageBoxIcon.Error);
            } else if (_deviceManager.IsSynching()) {
                MessageBox.Show(Resources.ToDeleteSessionMustAbortSync, Resources.Syncing, MessageBoxButtons.OK, MessageBoxIcon.Error);
            } else {
                if (MessageBox.Show(Resources.DeleteLocalSessions, Resources.DeleteLocalSessionsTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
                    foreach (var d in _deviceManager.GetDevices()) {
                        foreach (var s in d.Sessions) {
                            // Each session is removed from the repository before the device's list
                            // is emptied, so the loop still sees every session.
                            _repo.RemoveSession(s);
                        }
                        d.Sessions.Clear();
                    }
                    // Runs once, after all devices have been processed.
                    StorageCleaner.Instance.Clean();
                }
            }
        }
    }
}
