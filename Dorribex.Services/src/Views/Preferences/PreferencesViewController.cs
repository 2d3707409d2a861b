/*
 * Loads every stored preference into a PreferenceViewModel when the view initializes, then keeps
 * the store and that model in step as each setter runs. Init must run before any setter, because
 * each setter casts View.Model to PreferenceViewModel. String setters trim their input before both
 * storing and showing it. Setters change the model in place and do not call
 * NotifyViewModelUpdated.
 */
using Dorribex.Services.Core.Manager;

namespace Dorribex.Services.Views.Preferences
{
    public class PreferencesViewController : BaseViewController
    {
        /// <summary>
        /// Holds the lasting value of each setting; the view model is only a copy, filled in Init.
        /// </summary>
        private IPreferencesManager _prefMgr;

        public PreferencesViewController(IPreferencesManager prefMgr)
        {
            _prefMgr = prefMgr;
        }

        public override void Init()
        {
            base.Init();

            // Each value is read once here, so changes made to the store outside this controller
            // show only after Init runs again.
            var viewModel = new PreferenceViewModel
            {
                AutoStart = _prefMgr.GetAutoStart(),
                AutoSync = _prefMgr.GetAutoSync(),
                AutoUpdate = _prefMgr.GetAutoUpdate(),
                ServerUrl = _prefMgr.GetServerUrl(),
                ApiVersion = _prefMgr.GetApiVersion(),
                DecodedDataPath = _prefMgr.GetDecodedDataPath(),
                AutoStore = _prefMgr.GetAutoStore(),
                ProxyAddr = _prefMgr.GetProxyAddr(),
                ProxyPort = _prefMgr.GetProxyPort(),
                ProxyUsr = _prefMgr.GetProxyUsername(),
                ProxyPass = _prefMgr.GetProxyPass(),
            };

            View.Model = viewModel;
            // Only Init raises this notification; the setters below update the model without it.
            NotifyViewModelUpdated();
        }

        public void SetAutoStart(bool autoStart)
        {
            // Stores first, then mirrors the value into the model, so if the manager throws, the
            // model keeps its old value.
            _prefMgr.SetAutoStart(autoStart);
            ((PreferenceViewModel)View.Model).AutoStart = autoStart;
        }

        public void SetAutoSync(bool autoSync)
        {
            _prefMgr.SetAutoSync(autoSync);
            ((PreferenceViewModel)View.Model).AutoSync = autoSync;
        }

        public void SetAutoUpdate(bool autoUpdate)
        {
            _prefMgr.SetAutoUpdate(autoUpdate);
            ((PreferenceViewModel)View.Model).AutoUpdate = autoUpdate;
        }

        public void SetServerUrl(string serverUrl)
        {
            // The input is trimmed for both copies so they hold the same text, e.g. "  abc  "
            // becomes "abc". A null argument throws before anything is stored.
            _prefMgr.SetServerUrl(serverUrl.Trim());
            ((PreferenceViewModel)View.Model).ServerUrl = serverUrl.Trim();
        }

        public void SetApiVersion(string apiVersion)
        {
            _prefMgr.SetApiVersion(apiVersion.Trim());
            ((PreferenceViewModel)View.Model).ApiVersion = apiVersion.Trim();
        }

        public void SetDecodedDataPath(string path)
        {
            _prefMgr.SetDecodedDataPath(path.Trim());
            ((PreferenceViewModel)View.Model).DecodedDataPath = path.Trim();
        }

        public void SetAutoStore(bool autoStore)
        {
            _prefMgr.SetAutoStore(autoStore);
            ((PreferenceViewModel)View.Model).AutoStore = autoStore;
        }

        public void SetProxyAddr(string addr)
        {
            _prefMgr.SetProxyAddr(addr.Trim());
            ((PreferenceViewModel)View.Model).ProxyAddr = addr.Trim();
        }

        public void SetProxyPort(int port)
        {
            // The port is passed on unchecked, so any int, including zero or a negative one,
            // reaches both the store and the model.
            _prefMgr.SetProxyPort(port);
            ((PreferenceViewModel)View.Model).ProxyPort = port;
        }

        public void SetProxyUsr(string usr)
        {
            // The manager call is named SetProxyUsername while the model field is ProxyUsr. Both
            // receive the same trimmed value.
            _prefMgr.SetProxyUsername(usr.Trim());
            ((PreferenceViewModel)View.Model).ProxyUsr = usr.Trim();
        }
        
        public void SetProxyPass(string pass)
        {
            // Trimming applies to the password as well, so any leading or trailing spaces in it
            // are dropped.
            _prefMgr.SetProxyPass(pass.Trim());
            ((PreferenceViewModel)View.Model).ProxyPass = pass.Trim();
        }

    }

    /// <summary>
    /// Plain holder for the values the preferences view shows, one property per setting the
    /// controller reads, with no logic of its own.
    /// </summary>
    public class PreferenceViewModel
    {
        public bool AutoStart { get; set; }
        public bool AutoSync { get; set; }
        public bool AutoUpdate { get; set; }
        public string ServerUrl { get; set; }
        public string ApiVersion { get; set; }
        public string DecodedDataPath { get; set; }
        public bool AutoStore { get; set; }
        public string ProxyAddr { get; set; }
        public int ProxyPort { get; set; }
        public string ProxyUsr { get; set; }
        public string ProxyPass { get; set; }
    }
}
