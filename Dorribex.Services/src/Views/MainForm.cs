/*
 * The main window: a left navigation strip of button-styled check boxes switches the right-hand
 * panel among view controllers, each created on its first selection and reused afterward. Sign-in
 * state also drives the view. On load, on the AppContext validation events and on SignIn/SignOut
 * notifications, the form shows the account view when no user is signed in and the list view
 * otherwise. ShowViewController uninitializes the outgoing controller, hands the panel and
 * AppContext to the incoming one, then initializes it. Closing detaches every subscription made at
 * load and uninitializes the created controllers.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

using Dorribex.Services.Core.Manager;
using Dorribex.Services.Core.NotificationCenter;
using Dorribex.Services.Views.About;
using Dorribex.Services.Views.Account;
using Dorribex.Services.Views.Controls;
using Dorribex.Services.Views.DorribexList;
using Dorribex.Services.Views.Preferences;
using Dorribex.Services.Core.Service;
using Dorribex.Services.Views.Registeration;
using Dorribex.Services.Views.Support;
using System.Drawing;
using Dorribex.Services.Core.EF;

#endregion

namespace Dorribex.Services.Views
{
    public class MainForm : Form
    {
        #region Private Data Members
        /// <summary>
        /// The injected managers are only stored and passed on as controllers are built: _mgr to
        /// the list and support controllers, _service and _credMgr to the account controller,
        /// _credMgr to the list controller, and _prefMgr to the preferences controller.
        /// </summary>
        private IDeviceManager _mgr=null;
        private IService _service=null;
        private ICredentialManager _credMgr = null;
        private IPreferencesManager _prefMgr = null;
        /// <summary>
        /// Each controller field stays null until its view is first shown; the matching Show method
        /// creates it once and reuses it, so a controller and its view survive switching away and
        /// back.
        /// </summary>
        private DorribexListViewController _hxListViewController;
        private AboutViewController _aboutViewController;
        private AccountViewController _accountViewController;
        private PreferencesViewController _prefViewController;
        private SupportViewController _supportViewController;
        private RegisterationViewController _registerController;
        /// <summary>
        /// The controller whose view currently sits in _panelContainerForView; ShowViewController
        /// uninitializes it before replacing it.
        /// </summary>
        private BaseViewController _currentController;
        #endregion

        #region Controls
        private BufferedPanel _panelNavigation;
        private BufferedPanel _panelBackgroundMenuDorribex;
        private BufferedPanel _panelBackgroundMenuAccount;
        private BufferedPanel _panelBackgroundMenuPreferences;
        private BufferedPanel _panelBackgroundMenuSupport;
        private BufferedPanel _panelBackgroundMenuAbout;
        private BufferedPanel _panelMainContainer;
        private BufferedPanel _panelLogo;
        private BufferedPanel _panelContainerForView;
        private CheckBox _checkBoxDorribexs;
        private CheckBox _checkBoxAbout;
        private CheckBox _checkBoxSupport;
        private CheckBox _checkBoxPreferences;
        private CheckBox _checkBoxAccount;
        private Label _labelHxServices;
        private Label _labelVersion;
        private PictureBox pictureBox1;
        private Label _labelStudy;
        private IContainer components = null;
        #endregion

        #region Public Properties
        /// <summary>
        /// Must be assigned before the form loads, because MainFormLoad subscribes to its events
        /// and ShowViewController hands it to controllers that have none.
        /// </summary>
        public HxApplicatoinContext AppContext { get; set; }
        #endregion

        #region Constructor and Destructor
        /// <summary>
        /// Only stores the dependencies and builds the designer controls; no controller or view
        /// exists until Load runs Init.
        /// </summary>
        public MainForm(IDeviceManager mgr, IService service, ICredentialManager credentialManager, IPreferencesManager prefManager)
        {
            _mgr = mgr;
            _service = service;
            _credMgr = credentialManager;
            _prefMgr = prefManager;
            InitializeComponent();
        }

        /// <summary>
        /// Releases the designer component container; the view controllers are uninitialized
        /// separately in OnClosing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Load subscribes to notifications before calling Init, so a sign-in or sign-out posted
        /// after the first view is chosen still switches the view.
        /// </summary>
        void MainFormLoad(object sender, EventArgs e)
        {
            //Background Image assignment
            _panelNavigation.BackgroundImage = null;
            // Replaces the designer's navigation background image with a flat colour.
            _panelNavigation.BackColor = Color.FromArgb(52, 144, 192);

            //Form Icon Assignment
            this.Icon = Properties.Resources.hxservices_icon;
            this.Text = Properties.Resources.HxServices;

            //Subscibe for notifications
            SubscribetoNotifications();

            //Get assembly version
            var asmb = System.Reflection.Assembly.GetExecutingAssembly();
            var vinfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(asmb.Location);
            var version = vinfo.FileVersion;
            _labelVersion.Text = string.Format("v{0}", version);

            // Both validation events re-run Init, so the shown view follows whatever sign-in state
            // exists when validation begins and ends.
            AppContext.onValidationStarted += AppContext_onValidationStarted;
            AppContext.onValidationCompleted += AppContext_onValidationCompleted;

            Init();
        }

        void AppContext_onValidationStarted(object sender, EventArgs e)
        {
            Init();
        }

        void AppContext_onValidationCompleted(object sender, EventArgs e)
        {
            Init();
        }

        /// <summary>
        /// Chooses the account or list view from _credMgr.IsUserSignedIn(). Validation events may
        /// be raised off the UI thread, so the choice is marshaled with Invoke. Invoke waits until
        /// the UI thread has run it, and controls are only touched there.
        /// </summary>
        void Init()
        {
            //Show the account view until the user is signed in
            Action act = () =>
                {
                    if (false == _credMgr.IsUserSignedIn())
                    {
                        ShowAccountView();
                    }
                    else
                    {
                        ShowDorribexListView();
                    }
                };

            if (InvokeRequired)
                Invoke(act);
            else
                act();
        }

        /// <summary>
        /// Shared CheckedChanged handler for the five menu boxes; it ignores unchecking. Each Show
        /// method unchecks every box through ClearMenuBackground, which raises this handler again
        /// with Checked false, so the early test stops any recursion. The selection therefore shows
        /// as a panel background image, not as a box that stays checked.
        /// </summary>
        void UltraCheckEditorCheckedChanged(object sender, EventArgs e)
        {
            var selected = (CheckBox)sender;
            if (selected.Checked)
            {
                if (sender.Equals(_checkBoxAbout))
                {
                    ShowAboutView();
                }
                else if (sender.Equals(_checkBoxAccount))
                {
                    ShowAccountView();
                }
                else if (sender.Equals(_checkBoxDorribexs))
                {
                    ShowDorribexListView();
                }
                else if (sender.Equals(_checkBoxPreferences))
                {
                    ShowPreferencesView();
                }
                else if (sender.Equals(_checkBoxSupport))
                {
                    ShowSupportView();
                }
            }
        }

        /// <summary>
        /// Detaches from AppContext and the notification center so neither calls into the closing
        /// form, then uninitializes every controller created so far.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            AppContext.onValidationStarted -= AppContext_onValidationStarted;
            AppContext.onValidationCompleted -= AppContext_onValidationCompleted;

            UnsubscribeToNotification();
            UninitControllers();
        }

        /// <summary>
        /// Null checks skip controllers whose views were never opened.
        /// </summary>
        private void UninitControllers()
        {
            if (_hxListViewController != null) _hxListViewController.Uninit();
            if (_aboutViewController != null) _aboutViewController.Uninit();
            if (_accountViewController != null) _accountViewController.Uninit();
            if (_prefViewController != null) _prefViewController.Uninit();
            if (_supportViewController != null) _supportViewController.Uninit();
        }

        #endregion

        #region Notification Subscription

        /// <summary>
        /// Subscribes for Notifications
        /// </summary>
        private void SubscribetoNotifications()
        {
            // Handlers go to the NotificationCenter singleton. UnsubscribeToNotification must pass
            // the same method and name for removal to match.
            NotificationCenter.Instance.AddObserver(OnSignIn, NotificationNameConstants.SignIn);
            NotificationCenter.Instance.AddObserver(OnSignOut, NotificationNameConstants.SignOut);
        }

        /// <summary>
        /// Unsubscribes for Notifications
        /// </summary>
        private void UnsubscribeToNotification()
        {
            NotificationCenter.Instance.RemoveObserver(OnSignIn, NotificationNameConstants.SignIn);
            NotificationCenter.Instance.RemoveObserver(OnSignOut, NotificationNameConstants.SignOut);
        }

        /// <summary>
        /// Called when Logging in
        /// </summary>
        private void OnSignIn(Notification notification)
        {
            // Notifications may be posted from another thread; the view switch is marshaled to the
            // UI thread before touching controls.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => { ShowDorribexListView(); })); 
            }
            else
            {
                ShowDorribexListView();
            }
            
        }

        /// <summary>
        /// Called when logging out
        /// </summary>
        private void OnSignOut(Notification notification)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => { ShowAccountView(); }));
            }
            else
            {
                ShowAccountView();
            }
        }

        #endregion

        #region Show Different Views

        /// <summary>
        /// Builds the list controller on first use. The SynchronizationContext captured here is the
        /// UI thread's, because every caller reaches this method on the UI thread.
        /// </summary>
        private void ShowDorribexListView()
        {
            if (_hxListViewController == null)
            {
                _hxListViewController = new DorribexListViewController(_mgr,_credMgr);
                _hxListViewController.SynchronizationContext = SynchronizationContext.Current;
                _hxListViewController.View = new DorribexListView(_hxListViewController);
            }

            // Clears every menu highlight before marking this item, so only one panel carries the
            // background image.
            ClearMenuBackground();
            _panelBackgroundMenuDorribex.BackgroundImage = Properties.Resources.menu_background;
            ShowViewController(_hxListViewController);
        }

        private void ShowAboutView()
        {
            if (_aboutViewController == null)
            {
                _aboutViewController = new AboutViewController();
                _aboutViewController.SynchronizationContext = SynchronizationContext.Current;
                _aboutViewController.View = new AboutView();
            }
            ClearMenuBackground();
            _panelBackgroundMenuAbout.BackgroundImage = Properties.Resources.menu_background;
            ShowViewController(_aboutViewController);
        }

        private void ShowAccountView()
        {
            if (_accountViewController == null)
            {
                _accountViewController = new AccountViewController(_service, _credMgr);
                _accountViewController.SynchronizationContext = SynchronizationContext.Current;
                _accountViewController.View = new AccountView(_accountViewController);
            }
            ClearMenuBackground();
            _panelBackgroundMenuAccount.BackgroundImage = Properties.Resources.menu_background;
            ShowViewController(_accountViewController);
        }

        private void ShowPreferencesView()
        {
            if (_prefViewController == null)
            {
                _prefViewController = new PreferencesViewController(_prefMgr);
                _prefViewController.SynchronizationContext = SynchronizationContext.Current;
                _prefViewController.View = new PreferencesView(_prefViewController);
            }
            ClearMenuBackground();
            _panelBackgroundMenuPreferences.BackgroundImage = Properties.Resources.menu_background;
            ShowViewController(_prefViewController);
        }

        private void ShowSupportView()
        {
            if (_supportViewController == null)
            {
                // The support controller receives its own SessionFileRepository, created once
                // along with the controller.
                _supportViewController = new SupportViewController(_mgr,new SessionFileRepository());
                _supportViewController.SynchronizationContext = SynchronizationContext.Current;
                _supportViewController.View = new SupportView(_supportViewController);
            }
            ClearMenuBackground();
            _panelBackgroundMenuSupport.BackgroundImage = Properties.Resources.menu_background;
            ShowViewController(_supportViewController);
        }

        /// <summary>
        /// Follows the same create-once pattern, but after clearing no menu panel is highlighted,
        /// since no menu entry matches this view.
        /// </summary>
        private void ShowRegisterationView()
        {
            if (_registerController == null)
            {
                _registerController = new RegisterationViewController();
                _registerController.SynchronizationContext = SynchronizationContext.Current;
                _registerController.View = new RegisterationView(_registerController);
            }
            ClearMenuBackground();

            ShowViewController(_registerController);
        }

        /// <summary>
        /// Suspends layout, removes the old view, uninitializes the previous controller, attaches
        /// the new view and initializes it, then resumes layout. Init runs after
        /// DisplayViewInContainer, so the controller's view is already in the panel when it
        /// initializes. Passing the same controller that is current uninitializes and then
        /// reinitializes it.
        /// </summary>
        private void ShowViewController(BaseViewController vc)
        {
            _panelContainerForView.SuspendLayout();

            // Controls.Clear detaches the previous view without disposing it, which lets its
            // controller show it again later.
            _panelContainerForView.Controls.Clear();

            //Uninitialize the current controller
            if (_currentController != null)
                _currentController.Uninit();

            //Assign
            _currentController = vc;
            // AppContext is given only once; a controller that already holds one keeps it.
            if (_currentController.AppContext == null)
                _currentController.AppContext = AppContext;
            _currentController.DisplayViewInContainer(_panelContainerForView);

            //Initialize
            _currentController.Init();

            _panelContainerForView.ResumeLayout();
        }

        /// <summary>
        /// Resets all five highlight panels and unchecks all five boxes; each uncheck raises
        /// CheckedChanged with Checked false, which the handler ignores.
        /// </summary>
        private void ClearMenuBackground()
        {
            _panelBackgroundMenuAbout.BackgroundImage = null;
            _panelBackgroundMenuAccount.BackgroundImage = null;
            _panelBackgroundMenuDorribex.BackgroundImage = null;
            _panelBackgroundMenuPreferences.BackgroundImage = null;
            _panelBackgroundMenuSupport.BackgroundImage = null;

            _checkBoxAbout.Checked = false;
            _checkBoxAccount.Checked = false;
            _checkBoxDorribexs.Checked = false;
            _checkBoxPreferences.Checked = false;
            _checkBoxSupport.Checked = false;
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout: the navigation panel is docked left at 200 pixels wide, and the main
        /// container fills the rest with a 34-pixel logo strip on top of the view panel. The window
        /// is fixed at 846 by 661 pixels. Every menu check box is wired to
        /// UltraCheckEditorCheckedChanged, and Load to MainFormLoad.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
            this._panelMainContainer = new BufferedPanel(this.components);
            this._panelContainerForView = new BufferedPanel(this.components);
            this._panelLogo = new BufferedPanel(this.components);
            this.pictureBox1 = new PictureBox();
            this._panelNavigation = new BufferedPanel(this.components);
            this._labelStudy = new Label();
            this._labelVersion = new Label();
            this._labelHxServices = new Label();
            this._panelBackgroundMenuAbout = new BufferedPanel(this.components);
            this._checkBoxAbout = new CheckBox();
            this._panelBackgroundMenuSupport = new BufferedPanel(this.components);
            this._checkBoxSupport = new CheckBox();
            this._panelBackgroundMenuPreferences = new BufferedPanel(this.components);
            this._checkBoxPreferences = new CheckBox();
            this._panelBackgroundMenuAccount = new BufferedPanel(this.components);
            this._checkBoxAccount = new CheckBox();
            this._panelBackgroundMenuDorribex = new BufferedPanel(this.components);
            this._checkBoxDorribexs = new CheckBox();
            this._panelMainContainer.SuspendLayout();
            this._panelLogo.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this._panelNavigation.SuspendLayout();
            this._panelBackgroundMenuAbout.SuspendLayout();
            this._panelBackgroundMenuSupport.SuspendLayout();
            this._panelBackgroundMenuPreferences.SuspendLayout();
            this._panelBackgroundMenuAccount.SuspendLayout();
            this._panelBackgroundMenuDorribex.SuspendLayout();
            this.SuspendLayout();
            // 
            // _panelMainContainer
            // 
            this._panelMainContainer.BackgroundImage = Properties.Resources.main_background;
            this._panelMainContainer.BackgroundImageLayout = ImageLayout.Stretch;
            this._panelMainContainer.Controls.Add(this._panelContainerForView);
            this._panelMainContainer.Controls.Add(this._panelLogo);
            this._panelMainContainer.Dock = DockStyle.Fill;
            this._panelMainContainer.Location = new Point(200, 0);
            this._panelMainContainer.Name = "_panelMainContainer";
            this._panelMainContainer.Size = new Size(630, 622);
            this._panelMainContainer.TabIndex = 4;
            // 
            // _panelContainerForView
            // 
            this._panelContainerForView.BackColor = Color.Transparent;
            this._panelContainerForView.Dock = DockStyle.Fill;
            this._panelContainerForView.Location = new Point(0, 34);
            this._panelContainerForView.Name = "_panelContainerForView";
            this._panelContainerForView.Size = new Size(630, 588);
            this._panelContainerForView.TabIndex = 1;
            // 
            // _panelLogo
            // 
            this._panelLogo.BackColor = Color.Transparent;
            this._panelLogo.Controls.Add(this.pictureBox1);
            this._panelLogo.Dock = DockStyle.Top;
            this._panelLogo.Location = new Point(0, 0);
            this._panelLogo.Name = "_panelLogo";
            this._panelLogo.Size = new Size(630, 34);
            this._panelLogo.TabIndex = 0;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Properties.Resources.dorribex_logo;
            this.pictureBox1.Location = new Point(519, 11);
            this.pictureBox1.Margin = new Padding(2);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(99, 15);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // _panelNavigation
            // 
            this._panelNavigation.BackgroundImage = Properties.Resources.main_menu_background;
            this._panelNavigation.Controls.Add(this._labelStudy);
            this._panelNavigation.Controls.Add(this._labelVersion);
            this._panelNavigation.Controls.Add(this._labelHxServices);
            this._panelNavigation.Controls.Add(this._panelBackgroundMenuAbout);
            this._panelNavigation.Controls.Add(this._panelBackgroundMenuSupport);
            this._panelNavigation.Controls.Add(this._panelBackgroundMenuPreferences);
            this._panelNavigation.Controls.Add(this._panelBackgroundMenuAccount);
            this._panelNavigation.Controls.Add(this._panelBackgroundMenuDorribex);
            this._panelNavigation.Dock = DockStyle.Left;
            this._panelNavigation.Location = new Point(0, 0);
            this._panelNavigation.Margin = new Padding(0);
            this._panelNavigation.Name = "_panelNavigation";
            this._panelNavigation.Size = new Size(200, 622);
            this._panelNavigation.TabIndex = 3;
            // 
            // _labelStudy
            // 
            this._labelStudy.AutoSize = true;
            this._labelStudy.BackColor = Color.Transparent;
            this._labelStudy.Font = new Font("Segoe UI", 9F);
            this._labelStudy.ForeColor = Color.White;
            this._labelStudy.Location = new Point(15, 45);
            this._labelStudy.Name = "_labelStudy";
            this._labelStudy.Size = new Size(73, 15);
            this._labelStudy.TabIndex = 9;
            this._labelStudy.Text = "";
            this._labelStudy.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // _labelVersion
            // 
            this._labelVersion.AutoSize = true;
            this._labelVersion.BackColor = Color.Transparent;
            this._labelVersion.Font = new Font("Segoe UI", 8F, FontStyle.Italic);
            this._labelVersion.ForeColor = Color.White;
            this._labelVersion.Location = new Point(115, 46);
            this._labelVersion.Name = "_labelVersion";
            this._labelVersion.Size = new Size(26, 13);
            this._labelVersion.TabIndex = 8;
            this._labelVersion.Text = "v2.0";
            this._labelVersion.TextAlign = ContentAlignment.MiddleRight;
            // 
            // _labelHxServices
            // 
            this._labelHxServices.AutoSize = true;
            this._labelHxServices.BackColor = Color.Transparent;
            this._labelHxServices.Font = new Font("Segoe UI", 18F, FontStyle.Bold);
            this._labelHxServices.ForeColor = Color.White;
            this._labelHxServices.Location = new Point(12, 17);
            this._labelHxServices.Name = "_labelHxServices";
            this._labelHxServices.Size = new Size(139, 32);
            this._labelHxServices.TabIndex = 7;
            this._labelHxServices.Text = "HxServices";
            // 
            // _panelBackgroundMenuAbout
            // 
            this._panelBackgroundMenuAbout.BackColor = Color.Transparent;
            this._panelBackgroundMenuAbout.Controls.Add(this._checkBoxAbout);
            this._panelBackgroundMenuAbout.Location = new Point(0, 381);
            this._panelBackgroundMenuAbout.Name = "_panelBackgroundMenuAbout";
            this._panelBackgroundMenuAbout.Size = new Size(200, 51);
            this._panelBackgroundMenuAbout.TabIndex = 6;
            // 
            // _checkBoxAbout
            // 
            this._checkBoxAbout.Appearance = Appearance.Button;
            this._checkBoxAbout.BackColor = Color.Transparent;
            this._checkBoxAbout.FlatAppearance.BorderSize = 0;
            this._checkBoxAbout.FlatAppearance.CheckedBackColor = Color.Transparent;
            this._checkBoxAbout.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this._checkBoxAbout.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this._checkBoxAbout.FlatStyle = FlatStyle.Flat;
            this._checkBoxAbout.Font = new Font("Segoe UI", 15.75F);
            this._checkBoxAbout.ForeColor = Color.White;
            this._checkBoxAbout.Image = Properties.Resources.about;
            this._checkBoxAbout.ImageAlign = ContentAlignment.MiddleLeft;
            this._checkBoxAbout.Location = new Point(16, 5);
            this._checkBoxAbout.Name = "_checkBoxAbout";
            this._checkBoxAbout.Size = new Size(178, 41);
            this._checkBoxAbout.TabIndex = 8;
            this._checkBoxAbout.Text = "About";
            this._checkBoxAbout.TextAlign = ContentAlignment.MiddleRight;
            this._checkBoxAbout.UseVisualStyleBackColor = false;
            this._checkBoxAbout.CheckedChanged += new EventHandler(this.UltraCheckEditorCheckedChanged);
            // 
            // _panelBackgroundMenuSupport
            // 
            this._panelBackgroundMenuSupport.BackColor = Color.Transparent;
            this._panelBackgroundMenuSupport.Controls.Add(this._checkBoxSupport);
            this._panelBackgroundMenuSupport.Location = new Point(0, 330);
            this._panelBackgroundMenuSupport.Name = "_panelBackgroundMenuSupport";
            this._panelBackgroundMenuSupport.Size = new Size(200, 51);
            this._panelBackgroundMenuSupport.TabIndex = 5;
            // 
            // _checkBoxSupport
            // 
            this._checkBoxSupport.Appearance = Appearance.Button;
            this._checkBoxSupport.BackColor = Color.Transparent;
            this._checkBoxSupport.FlatAppearance.BorderSize = 0;
            this._checkBoxSupport.FlatAppearance.CheckedBackColor = Color.Transparent;
            this._checkBoxSupport.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this._checkBoxSupport.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this._checkBoxSupport.FlatStyle = FlatStyle.Flat;
            this._checkBoxSupport.Font = new Font("Segoe UI", 15.75F);
            this._checkBoxSupport.ForeColor = Color.White;
            this._checkBoxSupport.Image = Properties.Resources.support;
            this._checkBoxSupport.ImageAlign = ContentAlignment.MiddleLeft;
            this._checkBoxSupport.Location = new Point(16, 5);
            this._checkBoxSupport.Name = "_checkBoxSupport";
            this._checkBoxSupport.Size = new Size(178, 41);
            this._checkBoxSupport.TabIndex = 8;
            this._checkBoxSupport.Text = "Support";
            this._checkBoxSupport.TextAlign = ContentAlignment.MiddleRight;
            this._checkBoxSupport.UseVisualStyleBackColor = false;
            this._checkBoxSupport.CheckedChanged += new EventHandler(this.UltraCheckEditorCheckedChanged);
            // 
            // _panelBackgroundMenuPreferences
            // 
            this._panelBackgroundMenuPreferences.BackColor = Color.Transparent;
            this._panelBackgroundMenuPreferences.Controls.Add(this._checkBoxPreferences);
            this._panelBackgroundMenuPreferences.Location = new Point(0, 279);
            this._panelBackgroundMenuPreferences.Name = "_panelBackgroundMenuPreferences";
            this._panelBackgroundMenuPreferences.Size = new Size(200, 51);
            this._panelBackgroundMenuPreferences.TabIndex = 4;
            // 
            // _checkBoxPreferences
            // 
            this._checkBoxPreferences.Appearance = Appearance.Button;
            this._checkBoxPreferences.BackColor = Color.Transparent;
            this._checkBoxPreferences.FlatAppearance.BorderSize = 0;
            this._checkBoxPreferences.FlatAppearance.CheckedBackColor = Color.Transparent;
            this._checkBoxPreferences.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this._checkBoxPreferences.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this._checkBoxPreferences.FlatStyle = FlatStyle.Flat;
            this._checkBoxPreferences.Font = new Font("Segoe UI", 15.75F);
            this._checkBoxPreferences.ForeColor = Color.White;
            this._checkBoxPreferences.Image = Properties.Resources.pref;
            this._checkBoxPreferences.ImageAlign = ContentAlignment.MiddleLeft;
            this._checkBoxPreferences.Location = new Point(14, 5);
            this._checkBoxPreferences.Name = "_checkBoxPreferences";
            this._checkBoxPreferences.Size = new Size(181, 41);
            this._checkBoxPreferences.TabIndex = 8;
            this._checkBoxPreferences.Text = "Preferences";
            this._checkBoxPreferences.TextAlign = ContentAlignment.MiddleRight;
            this._checkBoxPreferences.UseVisualStyleBackColor = false;
            this._checkBoxPreferences.CheckedChanged += new EventHandler(this.UltraCheckEditorCheckedChanged);
            // 
            // _panelBackgroundMenuAccount
            // 
            this._panelBackgroundMenuAccount.BackColor = Color.Transparent;
            this._panelBackgroundMenuAccount.Controls.Add(this._checkBoxAccount);
            this._panelBackgroundMenuAccount.Location = new Point(0, 228);
            this._panelBackgroundMenuAccount.Name = "_panelBackgroundMenuAccount";
            this._panelBackgroundMenuAccount.Size = new Size(200, 51);
            this._panelBackgroundMenuAccount.TabIndex = 3;
            // 
            // _checkBoxAccount
            // 
            this._checkBoxAccount.Appearance = Appearance.Button;
            this._checkBoxAccount.BackColor = Color.Transparent;
            this._checkBoxAccount.FlatAppearance.BorderSize = 0;
            this._checkBoxAccount.FlatAppearance.CheckedBackColor = Color.Transparent;
            this._checkBoxAccount.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this._checkBoxAccount.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this._checkBoxAccount.FlatStyle = FlatStyle.Flat;
            this._checkBoxAccount.Font = new Font("Segoe UI", 15.75F);
            this._checkBoxAccount.ForeColor = Color.White;
            this._checkBoxAccount.Image = Properties.Resources.account;
            this._checkBoxAccount.ImageAlign = ContentAlignment.MiddleLeft;
            this._checkBoxAccount.Location = new Point(16, 5);
            this._checkBoxAccount.Name = "_checkBoxAccount";
            this._checkBoxAccount.Size = new Size(178, 41);
            this._checkBoxAccount.TabIndex = 8;
            this._checkBoxAccount.Text = "Account";
            this._checkBoxAccount.TextAlign = ContentAlignment.MiddleRight;
            this._checkBoxAccount.UseVisualStyleBackColor = false;
            this._checkBoxAccount.CheckedChanged += new EventHandler(this.UltraCheckEditorCheckedChanged);
            // 
            // _panelBackgroundMenuDorribex
            // 
            this._panelBackgroundMenuDorribex.BackColor = Color.Transparent;
            this._panelBackgroundMenuDorribex.Controls.Add(this._checkBoxDorribexs);
            this._panelBackgroundMenuDorribex.Location = new Point(0, 177);
            this._panelBackgroundMenuDorribex.Name = "_panelBackgroundMenuDorribex";
            this._panelBackgroundMenuDorribex.Size = new Size(200, 51);
            this._panelBackgroundMenuDorribex.TabIndex = 2;
            // 
            // _checkBoxDorribexs
            // 
            this._checkBoxDorribexs.Appearance = Appearance.Button;
            this._checkBoxDorribexs.BackColor = Color.Transparent;
            this._checkBoxDorribexs.FlatAppearance.BorderSize = 0;
            this._checkBoxDorribexs.FlatAppearance.CheckedBackColor = Color.Transparent;
            this._checkBoxDorribexs.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this._checkBoxDorribexs.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this._checkBoxDorribexs.FlatStyle = FlatStyle.Flat;
            this._checkBoxDorribexs.Font = new Font("Segoe UI", 15.75F);
            this._checkBoxDorribexs.ForeColor = Color.White;
            this._checkBoxDorribexs.Image = Properties.Resources.device;
            this._checkBoxDorribexs.ImageAlign = ContentAlignment.MiddleLeft;
            this._checkBoxDorribexs.Location = new Point(16, 5);
            this._checkBoxDorribexs.Name = "_checkBoxDorribexs";
            this._checkBoxDorribexs.Size = new Size(178, 41);
            this._checkBoxDorribexs.TabIndex = 7;
            this._checkBoxDorribexs.Text = "Dorribexs";
            this._checkBoxDorribexs.TextAlign = ContentAlignment.MiddleRight;
            this._checkBoxDorribexs.UseVisualStyleBackColor = false;
            this._checkBoxDorribexs.CheckedChanged += new EventHandler(this.UltraCheckEditorCheckedChanged);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.ClientSize = new Size(830, 622);
            this.Controls.Add(this._panelMainContainer);
            this.Controls.Add(this._panelNavigation);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new Size(846, 661);
            this.MinimumSize = new Size(846, 661);
            this.Name = "MainForm";
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.Text = "HxServices";
            this.Load += new EventHandler(this.MainFormLoad);
            this._panelMainContainer.ResumeLayout(false);
            this._panelLogo.ResumeLayout(false);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this._panelNavigation.ResumeLayout(false);
            this._panelNavigation.PerformLayout();
            this._panelBackgroundMenuAbout.ResumeLayout(false);
            this._panelBackgroundMenuSupport.ResumeLayout(false);
            this._panelBackgroundMenuPreferences.ResumeLayout(false);
            this._panelBackgroundMenuAccount.ResumeLayout(false);
            this._panelBackgroundMenuDorribex.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
