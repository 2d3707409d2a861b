/*
 * Runs the application as a tray icon. The constructor starts a named-pipe listener, builds the
 * tray menu, creates the preference, credential, service and device managers, subscribes to
 * sign-in and unauthorized notifications, shows the main window and starts update checks. The Open
 * menu item, a tray double-click and a SHOW_MAIN_WINDOW pipe message all lead to ShowMainForm,
 * which keeps at most one MainForm alive and forgets it when that form closes. SignOut is reached
 * from the unauthorized notification, from a 401 answer seen by the device manager, and from
 * outside callers. ExitThreadCore stops the parts started here before the message loop ends.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using AppLimit.NetSparkle;
using Dorribex.Services.Core;
using Dorribex.Services.Core.EF;
using Dorribex.Services.Core.Manager;
using Dorribex.Services.Core.NotificationCenter;
using Dorribex.Services.Core.Service;
using Dorribex.Services.Properties;
using Dorribex.Services.Views;
using log4net;

namespace Dorribex.Services
{
    public class HxApplicatoinContext : ApplicationContext
    {
        /// <summary>
        /// Owns the tray icon, so disposing this container in Dispose also disposes the icon.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private NotifyIcon _notifyIcon;
        private IPreferencesManager _prefManager;
        private ICredentialManager _credManager;
        private IService _service;
        private IDeviceManager _deviceManager;
        private StorageCleaner _storageCleaner;
       
        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private MessageServer _msgServer;
        /// <summary>
        /// Hidden control created on the UI thread; its handle lets pipe messages, which arrive on
        /// a worker thread, be marshalled back with Invoke.
        /// </summary>
        private Control _control;
        private Sparkle _sparkle;
        /// <summary>
        /// Set only by the Check for Update menu item, so the up-to-date message box appears for a
        /// manual check and not for the hourly loop.
        /// </summary>
        private bool _checkForUpdateManually;
        /// <summary>
        /// The one open main window, or null when none is open; MainFormClosed clears it so the
        /// next request builds a new form.
        /// </summary>
        private MainForm _mainForm = null;

        public event EventHandler onValidationStarted;
        public event EventHandler onValidationCompleted;

        public HxApplicatoinContext()
        {
            // CreateControl makes the handle exist now, because Invoke on a control without a
            // handle throws, and the pipe listener started next may deliver messages at any time.
            _control = new Control();
            _control.CreateControl();
            StartListeningForMessages();
            InitializeComponents();
            // Managers must exist before ShowMainForm, since MainForm receives them in its
            // constructor, and before CheckForUpdate, which reads proxy settings from the
            // preferences manager.
            InitializeManagers();
            NotificationCenter.Instance.AddObserver(OnSignIn, NotificationNameConstants.SignIn);
            NotificationCenter.Instance.AddObserver(Onunauthorized, NotificationNameConstants.UnauthorizedError);
            ShowMainForm(this, EventArgs.Empty);
            CheckForUpdate();
        }

        /// <summary>
        /// Shuts down in turn the window, the tray icon, the device manager, the update loop, the
        /// storage cleaner and the pipe listener, then ends the message loop; the icon is hidden so
        /// it does not linger in the tray after exit.
        /// </summary>
        protected override void ExitThreadCore()
        {
            if (_mainForm != null)
                _mainForm.Close();

            _notifyIcon.Visible = false;
            _deviceManager.Uninit();

            if (_sparkle != null)
            {
                _sparkle.StopLoop();
                _sparkle.Dispose();
                _sparkle = null;
            }

            StorageCleaner.Instance.StopCleaning();

            _msgServer.Stop();

            base.ExitThreadCore();
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
        }

        private void MainFormClosed(object sender, EventArgs e)
        {
            _mainForm = null;
        }

        /// <summary>
        /// Builds the main window on first use or after it has been closed, otherwise shows and
        /// activates the existing one, so repeated requests never open a second window.
        /// </summary>
        private void ShowMainForm(object sender, EventArgs e)
        {
            if (_mainForm == null)
            {
                _mainForm = new MainForm(_deviceManager, _service, _credManager, _prefManager);
                _mainForm.AppContext = this;
                // Without this handler _mainForm would keep pointing at the closed form and later
                // requests would reuse it instead of building a new one.
                _mainForm.Closed += MainFormClosed;
                _mainForm.Show();
                _mainForm.Activate();
            }
            else
            {
                _mainForm.Show();
                _mainForm.Activate();
                
            }

            CheckCompatibality();
        }

        private void OnSignIn(Notification notification)
        {
            CheckCompatibality();
        }

        private void Onunauthorized(Notification notification)
        {
            SignOut();
        }

        private void CheckCompatibality()
        {
        }

        /// <summary>
        /// Exit menu item; ExitThread runs ExitThreadCore, which does the ordered shutdown.
        /// </summary>
        private void ExitHxServices(object sender, EventArgs e)
        {
            ExitThread();
        }

        private void NotifyIconMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                
                // NotifyIcon opens its menu only on a right click. This calls the non-public
                // ShowContextMenu so a left click does the same; where that member is missing
                // (Mono), the same menu is shown at the mouse.
                MethodInfo mi = typeof(NotifyIcon).GetMethod("ShowContextMenu",
                                                             BindingFlags.NonPublic | BindingFlags.Instance);
                if (mi == null)
                    _notifyIcon.ContextMenuStrip.Show(Cursor.Position);
                else
                    mi.Invoke(_notifyIcon, null);

            }
        }

        private void NotifyIconDoubleClick(object sender, EventArgs e)
        {
            ShowMainForm(this, EventArgs.Empty);
        }

        private void OpenDashboard(object sender, EventArgs e)
        {
            HxEnvironment.OpenUrl(HxEnvironment.GetDashboardUrl());
        }

        /// <summary>
        /// Handler for the Check for Update menu item; marks the check as manual before running the
        /// same routine used at startup.
        /// </summary>
        private void CheckForUpdate(object sender, EventArgs e)
        {
            _checkForUpdateManually = true;
            CheckForUpdate();
        }

        /// <summary>
        /// Starts a background firmware download and makes sure the update loop is running.
        /// </summary>
        private void CheckForUpdate()
        {
            using (BackgroundWorker worker = new BackgroundWorker())
            {
                worker.DoWork += (o, e) =>
                {
                    FirmwareDownloader fDownloader = new FirmwareDownloader();
                    fDownloader.Download();
                };

                worker.RunWorkerCompleted += (o, e) =>
                {
                    // Download failures are only logged; they do not stop the update check below.
                    if (e.Error != null)
                    {
                        _logger.ErrorFormat("Error while downloading firmware. Error: {0}", e.Error);
                        return;
                    }
                };

                worker.RunWorkerAsync();
            }
            

            // The updater is built once, with proxy settings read from the preferences; later
            // calls reuse it and do not reread them.
            if (_sparkle == null)
            {
                _sparkle = new Sparkle(HxEnvironment.GetAppCastUrl());
                _sparkle.ProxyAddr = _prefManager.GetProxyAddr();
                _sparkle.ProxyPort = _prefManager.GetProxyPort();
                _sparkle.ProxyUser = _prefManager.GetProxyUsername();
                _sparkle.ProxyPass = _prefManager.GetProxyPass();
                _sparkle.checkLoopFinished += SparklecheckLoopFinished;
            }

            // The loop is started only when it is not already running, checking again every hour.
            if (_sparkle.IsUpdateLoopRunning == false)
            {
                _sparkle.StopLoop();
                _sparkle.StartLoop(true, true, TimeSpan.FromHours(1));
            }
        }

        void SparklecheckLoopFinished(object sender, bool UpdateRequired)
        {
            // Tells the user only when a manual check found nothing new, then clears the flag so
            // later loop results stay silent.
            if (UpdateRequired == false && _checkForUpdateManually)
            {
                MessageBox.Show("Latest version already installed.", "Check for Update",
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                _checkForUpdateManually = false;
            }
        }

        private void InitializeComponents()
        {
            components = new System.ComponentModel.Container();

            // Passing components to NotifyIcon ties the icon's lifetime to that container.
            _notifyIcon = new NotifyIcon(components)
            {
                ContextMenuStrip =  new ContextMenuStrip(),
                Icon = Resources.hxservices_icon,
                Text = Resources.HxServices,
                Visible = true,
            };

            _notifyIcon.DoubleClick += NotifyIconDoubleClick;
            _notifyIcon.MouseUp += NotifyIconMouseUp;


            // Each menu entry calls the handler passed with it; Open and a tray double-click share
            // ShowMainForm.
            _notifyIcon.ContextMenuStrip.Items.Clear();
            _notifyIcon.ContextMenuStrip.Items.Add(new ToolStripMenuItem("Open", null, ShowMainForm));
            _notifyIcon.ContextMenuStrip.Items.Add(new ToolStripMenuItem("Open Dashboard", null, OpenDashboard));
            _notifyIcon.ContextMenuStrip.Items.Add(new ToolStripMenuItem("Check for Update", null, CheckForUpdate));
            _notifyIcon.ContextMenuStrip.Items.Add(new ToolStripMenuItem("Exit", null, ExitHxServices));
            
        }

        /// <summary>
        /// Creates the managers in dependency order: preferences first, then credentials, the
        /// service that needs both, the shared lookup and cleaner singletons, and last the device
        /// manager, which needs all three.
        /// </summary>
        private void InitializeManagers()
        {
            _prefManager = new PreferencesManager();
            //Ensure AutoUpdate and Autostart is set for the first time
            try
            {
                // Each default is written only when the setting has never been stored, so a value
                // the user chose later is kept.
                if (!_prefManager.IsAutoStartSet())
                    _prefManager.SetAutoStart(true);
                if (!_prefManager.IsAutoUpdateSet())
                    _prefManager.SetAutoUpdate(true);
                if (!_prefManager.IsAutoSyncSet())
                    _prefManager.SetAutoSync(true);
                if (!_prefManager.IsAutoStoreSet())
                    _prefManager.SetAutoStore(true);
            }
            catch (ConfigurationErrorsException extException)
            {
                // An inner ConfigurationErrorsException carries the name of the unreadable config
                // file; that file is deleted and the application restarts so the next run begins
                // without it. Any other configuration error is swallowed and startup carries on.
                if (extException.InnerException != null && extException.InnerException is ConfigurationErrorsException)
                {
                    string filename = ((ConfigurationErrorsException) extException.InnerException).Filename;
                    if (System.IO.File.Exists(filename))
                        System.IO.File.Delete(filename);
                    Application.Restart();
                    Environment.Exit(0);
                }
            }
            
            _credManager = new CredentialManager();
            _service = new Service(_prefManager, _credManager);

            // DataLookup is a shared singleton; it loads users and teams through this service and
            // matches the signed-in user through this credential manager.
            DataLookup.Instance.Service = _service;
            DataLookup.Instance.CredMgr = _credManager;

            StorageCleaner.Instance.Repository = new SessionFileRepository();
            StorageCleaner.Instance.StartCleaning();
            
            _deviceManager = new DeviceManager(_service, _credManager, _prefManager);

            // Errors reported by the device manager cause a sign-out only when the inner exception
            // is a WebException whose HTTP response is 401 Unauthorized; all other errors are
            // ignored here.
            _deviceManager.Init(ex => {                    
                    if (ex.InnerException is WebException)
                    {
                        HttpWebResponse response = (HttpWebResponse)((WebException)ex.InnerException).Response;
                        if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            SignOut();
                        }
                    }                  
                });
        }

        /// <summary>
        /// Deletes stored credentials, drops cached users and teams, then posts SignOut so
        /// observers react after that state is already cleared.
        /// </summary>
        public void SignOut()
        {
            if (_credManager != null)
                _credManager.DeleteCredential();
            DataLookup.Instance.Reset();
            NotificationCenter.Instance.PostNotification(NotificationNameConstants.SignOut);
        }

        #region PipeServer

        /// <summary>
        /// Creates the listener and subscribes to it once; a later call only calls Start again.
        /// </summary>
        private void StartListeningForMessages()
        {
            if (_msgServer == null)
            {
                _msgServer = new MessageServer();
                _msgServer.ReceivedMessageEvent += MsgServerReceivedMessageEvent;
            }
            _msgServer.Start();
        }

        /// <summary>
        /// Runs on the pipe listener thread; Invoke moves ShowMainForm onto the UI thread and
        /// blocks until it returns. Messages other than SHOW_MAIN_WINDOW are ignored, and
        /// exceptions are only logged at debug level.
        /// </summary>
        private void MsgServerReceivedMessageEvent(object sender, MessageServer.ReceivedMessageEventArgs e)
        {
            try
            {
                if (e.Msg == "SHOW_MAIN_WINDOW")
                    _control.Invoke(new Action(() => ShowMainForm(sender, EventArgs.Empty)));
            }
            catch (Exception ex)
            {
                _logger.Debug(ex);
            }

        }


        #endregion
    }
}
