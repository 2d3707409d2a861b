/*
 * Shows a sign-in panel for a user account: username and password boxes bound through a
 * BindingSource, one button that signs in or out, links to sign-up and forgot-password pages, and
 * a spinner shown while signing in. The constructor keeps the AccountViewController, which
 * receives every sign-in and sign-out request. OnModelUpdated calls InitView, which rebinds the
 * boxes and sets the button text, password box and forgot link from whether Model is set. Sign-in
 * runs on a background task, and its error report and spinner reset are sent back to the form
 * through Invoke.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dorribex.Services.Properties;
using Dorribex.Services.Views.Controls;
using Dorribex.Services.Core.Model;
using System.Threading.Tasks;

namespace Dorribex.Services.Views.Account
{
    /// <summary>
    /// Model, which this class tests and binds, comes from BaseView.
    /// </summary>
    public class AccountView : BaseView
    {
        /// <summary>
        /// Set once in the constructor and used by both SignIn and SignOut.
        /// </summary>
        private AccountViewController _controller = null;

        #region UI

        private BufferedPanel _bufferedPanelLogin;
        private BufferedPanel _bufferedPanelLoginLine;
        private Label _labelDevice;
        private BufferedPanel _bufferedPanelLoginTitles;
        private LinkLabel _linkLabelSignUp;
        private Label _labelNeedAccount;
        private TextBox _textBoxPassword;
        private TextBox _textBoxUsername;
        private Button _buttonSignIn;
        private Label _labelPassword;
        private Label _labelUsername;
        /// <summary>
        /// Feeds the Username and Password bindings; InitView points its DataSource at either a
        /// blank placeholder or the live Model.
        /// </summary>
        private BindingSource _bindingSourceModel;
        /// <summary>
        /// Hidden and inactive by default; SignIn turns it on before the background task and turns
        /// it off in that task's finally block.
        /// </summary>
        private MRG.Controls.UI.LoadingCircle _loadingCircleSignIn;
        private LinkLabel _linkLabelForgot;

        #endregion UI

        #region Property

        private AccountViewModel MyModel
        {
            get { return ((AccountViewModel)Model); }
        }

        /// <summary>
        /// Signed-in state comes only from Model being non-null; there is no separate flag.
        /// </summary>
        private bool IsUserSignIn
        {
            get { return (Model != null); }
        }

        #endregion Property

        #region Constructor

        /// <summary>
        /// The controller is stored before InitializeComponent builds the controls. InitView is not
        /// called here, so the boxes keep their designer state until OnModelUpdated runs.
        /// </summary>
        public AccountView(AccountViewController controller)
        {
            #region Variable

            _controller = controller;

            #endregion Variable

            InitializeComponent();
        }

        #endregion Constructor

        #region Event

        /// <summary>
        /// The form holds no sign-in state of its own, so each update rebuilds it from Model alone.
        /// </summary>
        public override void OnModelUpdated()
        {
            InitView();
        }

        private void LinkLabelSignUpLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            HxEnvironment.OpenUrl(HxEnvironment.GetSignUpUrl());
        }

        private void LinkLabelForgotLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            HxEnvironment.OpenUrl(HxEnvironment.GetForgotPassUrl());
        }

        /// <summary>
        /// One button does both jobs, and InitView changes its text to match the current state.
        /// </summary>
        private void ButtonSignInClick(object sender, EventArgs e)
        {
            if (!IsUserSignIn)
            {
                SignIn();               
            }
            else
            {
                SignOut();
            }
        }

        private void TextBoxPasswordKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Enter only ever signs in. When signed in, InitView disables the password box, so
                // it cannot receive keys.
                if (sender.Equals(_textBoxPassword)) SignIn();
            }
        }

        private void ButtonCancelClick(object sender, EventArgs e)
        {
            InitView();
        }
        #endregion Event

        #region Methods

        /// <summary>
        /// Both branches set the same controls (the DataSource, the panel, the password box, the
        /// button text and the forgot link), so each call fully replaces the previous state
        /// whichever branch ran before.
        /// </summary>
        private void InitView()
        {
            ExecuteInvokeRequire(() =>
            {
                if (!IsUserSignIn)//Is Sign in ?
                {
                    // With no model, a blank placeholder (ids -1, empty strings) gives the
                    // Username and Password bindings a source to read.
                    AccountViewModel accountViewModel = new AccountViewModel();
                    accountViewModel.User = new Core.Model.User();
                    accountViewModel.User.email = string.Empty;
                    accountViewModel.User.first_name = string.Empty;
                    accountViewModel.User.id = -1;
                    accountViewModel.User.last_name = string.Empty;
                    accountViewModel.User.resource_uri = string.Empty;
                    accountViewModel.User.username = string.Empty;
                    accountViewModel.User.profile = new Profile() {date_of_birth = DateTime.Now, gender = "M", height = new decimal(), id = -1 ,resource_uri = string.Empty, weight = new decimal()};

                    // Rebinding to the placeholder replaces any values still shown from an earlier
                    // signed-in Model.
                    _bindingSourceModel.DataSource = accountViewModel;
                    // The false argument refreshes values only; the bound property list stays the
                    // same.
                    _bindingSourceModel.ResetBindings(false);

                    _bufferedPanelLogin.Visible = true;
                    _textBoxPassword.Enabled = true;
                    _buttonSignIn.Text = Resources.SignIn;
                    _linkLabelForgot.Show();
                }
                else
                {
                    // Signed in: the bound boxes now read from the live Model instead of a
                    // placeholder.
                    _bindingSourceModel.DataSource = this.Model;
                    _bindingSourceModel.ResetBindings(false);

                    _bufferedPanelLogin.Visible = true;
                    // While signed in, the password cannot be edited and the forgot-password link
                    // is hidden.
                    _textBoxPassword.Enabled = false;
                    _buttonSignIn.Text = Resources.SignOut;
                    _linkLabelForgot.Hide();
                }
            });
        }

        private void SignIn()
        {
            // The spinner starts before the task is queued, so it is visible even if the
            // controller throws at once.
            _loadingCircleSignIn.Visible = true;
            _loadingCircleSignIn.Active = true;

            // The controller call runs on a thread-pool task so the form stays responsive. The text
            // boxes are read here, on the UI thread, and every control change after the call is
            // marshalled back with Invoke.
            string username = _textBoxUsername.Text;
            string password = _textBoxPassword.Text;
            // StartNew returns at once, so SignIn returns before the controller call has finished.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // If this succeeds, no control is changed here except the spinner reset in
                    // finally.
                    _controller.SignIn(username, password);
                }
                catch (Exception ex)
                {
                    // Logging and the error message run on the UI thread because the catch runs on
                    // the task's thread.
                    this.Invoke(new Action(delegate
                    {
                        // The whole exception goes to the log as a format argument, while the user
                        // sees only its Message.
                        Logger.ErrorFormat("Error while sign in. Exception : {0}", ex);
                        ShowErrorMessage(ex.Message);
                    }));
                }
                finally
                {
                    // This runs after both success and failure, so the spinner is always stopped.
                    this.Invoke(new Action(delegate
                    {
                        _loadingCircleSignIn.Visible = false;
                        _loadingCircleSignIn.Active = false;
                    }));
                }
            });
            
        }

        private void SignOut()
        {
            // Unlike SignIn, this runs on the calling thread with no spinner or error handling.
            _controller.SignOut();
        }

        #endregion Methods

        #region Variables

        /// <summary>
        /// Holds the BufferedPanels and the BindingSource that InitializeComponent creates with it,
        /// so Dispose can release them together.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #endregion Variables

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on the disposing path; when disposing is false, only
            // the base class cleanup runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base call runs in every case, after the container has been released.
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._bufferedPanelLogin = new Dorribex.Services.Views.Controls.BufferedPanel(this.components);
            this._linkLabelForgot = new System.Windows.Forms.LinkLabel();
            this._loadingCircleSignIn = new MRG.Controls.UI.LoadingCircle();
            this._labelPassword = new System.Windows.Forms.Label();
            this._labelUsername = new System.Windows.Forms.Label();
            this._buttonSignIn = new System.Windows.Forms.Button();
            this._textBoxPassword = new System.Windows.Forms.TextBox();
            this._bindingSourceModel = new System.Windows.Forms.BindingSource(this.components);
            this._textBoxUsername = new System.Windows.Forms.TextBox();
            this._bufferedPanelLoginLine = new Dorribex.Services.Views.Controls.BufferedPanel(this.components);
            this._bufferedPanelLoginTitles = new Dorribex.Services.Views.Controls.BufferedPanel(this.components);
            this._linkLabelSignUp = new System.Windows.Forms.LinkLabel();
            this._labelNeedAccount = new System.Windows.Forms.Label();
            this._labelDevice = new System.Windows.Forms.Label();
            this._bufferedPanelLogin.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._bindingSourceModel)).BeginInit();
            this._bufferedPanelLoginTitles.SuspendLayout();
            this.SuspendLayout();
            // 
            // _bufferedPanelLogin
            // 
            this._bufferedPanelLogin.BackColor = System.Drawing.Color.White;
            this._bufferedPanelLogin.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._bufferedPanelLogin.Controls.Add(this._linkLabelForgot);
            this._bufferedPanelLogin.Controls.Add(this._loadingCircleSignIn);
            this._bufferedPanelLogin.Controls.Add(this._labelPassword);
            this._bufferedPanelLogin.Controls.Add(this._labelUsername);
            this._bufferedPanelLogin.Controls.Add(this._buttonSignIn);
            this._bufferedPanelLogin.Controls.Add(this._textBoxPassword);
            this._bufferedPanelLogin.Controls.Add(this._textBoxUsername);
            this._bufferedPanelLogin.Controls.Add(this._bufferedPanelLoginLine);
            this._bufferedPanelLogin.Controls.Add(this._bufferedPanelLoginTitles);
            this._bufferedPanelLogin.ForeColor = System.Drawing.Color.Black;
            this._bufferedPanelLogin.Location = new System.Drawing.Point(48, 0);
            this._bufferedPanelLogin.Margin = new System.Windows.Forms.Padding(0);
            this._bufferedPanelLogin.Name = "_bufferedPanelLogin";
            this._bufferedPanelLogin.Size = new System.Drawing.Size(750, 204);
            this._bufferedPanelLogin.TabIndex = 11;
            // 
            // _linkLabelForgot
            // 
            this._linkLabelForgot.AutoSize = true;
            this._linkLabelForgot.Font = new System.Drawing.Font("Segoe UI", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._linkLabelForgot.Location = new System.Drawing.Point(27, 169);
            this._linkLabelForgot.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._linkLabelForgot.Name = "_linkLabelForgot";
            this._linkLabelForgot.Size = new System.Drawing.Size(112, 19);
            this._linkLabelForgot.TabIndex = 8;
            this._linkLabelForgot.TabStop = true;
            this._linkLabelForgot.Text = "Forgot Password";
            this._linkLabelForgot.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabelForgotLinkClicked);
            // 
            // _loadingCircleSignIn
            // 
            this._loadingCircleSignIn.Active = false;
            this._loadingCircleSignIn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._loadingCircleSignIn.BackColor = System.Drawing.Color.Transparent;
            this._loadingCircleSignIn.Color = System.Drawing.Color.DarkGray;
            this._loadingCircleSignIn.InnerCircleRadius = 8;
            this._loadingCircleSignIn.Location = new System.Drawing.Point(535, 158);
            this._loadingCircleSignIn.Margin = new System.Windows.Forms.Padding(4);
            this._loadingCircleSignIn.Name = "_loadingCircleSignIn";
            this._loadingCircleSignIn.NumberSpoke = 24;
            this._loadingCircleSignIn.OuterCircleRadius = 9;
            this._loadingCircleSignIn.RotationSpeed = 100;
            this._loadingCircleSignIn.Size = new System.Drawing.Size(33, 33);
            this._loadingCircleSignIn.SpokeThickness = 4;
            this._loadingCircleSignIn.StylePreset = MRG.Controls.UI.LoadingCircle.StylePresets.IE7;
            this._loadingCircleSignIn.TabIndex = 6;
            this._loadingCircleSignIn.Visible = false;
            // 
            // _labelPassword
            // 
            this._labelPassword.AutoSize = true;
            this._labelPassword.Font = new System.Drawing.Font("Segoe UI", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._labelPassword.Location = new System.Drawing.Point(50, 117);
            this._labelPassword.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._labelPassword.Name = "_labelPassword";
            this._labelPassword.Size = new System.Drawing.Size(80, 23);
            this._labelPassword.TabIndex = 4;
            this._labelPassword.Text = "Password";
            // 
            // _labelUsername
            // 
            this._labelUsername.AutoSize = true;
            this._labelUsername.Font = new System.Drawing.Font("Segoe UI", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._labelUsername.Location = new System.Drawing.Point(50, 78);
            this._labelUsername.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._labelUsername.Name = "_labelUsername";
            this._labelUsername.Size = new System.Drawing.Size(51, 23);
            this._labelUsername.TabIndex = 2;
            this._labelUsername.Text = "Username";
            // 
            // _buttonSignIn
            // 
            this._buttonSignIn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonSignIn.Font = new System.Drawing.Font("Segoe UI", 8F);
            this._buttonSignIn.ForeColor = System.Drawing.SystemColors.ControlText;
            this._buttonSignIn.Location = new System.Drawing.Point(582, 158);
            this._buttonSignIn.Margin = new System.Windows.Forms.Padding(4);
            this._buttonSignIn.Name = "_buttonSignIn";
            this._buttonSignIn.Size = new System.Drawing.Size(131, 30);
            this._buttonSignIn.TabIndex = 7;
            this._buttonSignIn.Text = "Sign In";
            this._buttonSignIn.UseVisualStyleBackColor = true;
            this._buttonSignIn.Click += new System.EventHandler(this.ButtonSignInClick);
            // 
            // _textBoxPassword
            // 
            this._textBoxPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._textBoxPassword.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._bindingSourceModel, "Password", true));
            this._textBoxPassword.Font = new System.Drawing.Font("Segoe UI", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._textBoxPassword.Location = new System.Drawing.Point(147, 114);
            this._textBoxPassword.Margin = new System.Windows.Forms.Padding(4);
            this._textBoxPassword.Name = "_textBoxPassword";
            this._textBoxPassword.PasswordChar = '*';
            this._textBoxPassword.Size = new System.Drawing.Size(564, 30);
            this._textBoxPassword.TabIndex = 5;
            this._textBoxPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextBoxPasswordKeyDown);
            // 
            // _bindingSourceModel
            // 
            this._bindingSourceModel.DataSource = typeof(Dorribex.Services.Views.Account.AccountViewModel);
            // 
            // _textBoxUsername
            // 
            this._textBoxUsername.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._textBoxUsername.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._bindingSourceModel, "Username", true));
            this._textBoxUsername.Font = new System.Drawing.Font("Segoe UI", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._textBoxUsername.Location = new System.Drawing.Point(147, 74);
            this._textBoxUsername.Margin = new System.Windows.Forms.Padding(4);
            this._textBoxUsername.Name = "_textBoxUsername";
            this._textBoxUsername.Size = new System.Drawing.Size(564, 30);
            this._textBoxUsername.TabIndex = 3;
            // 
            // _bufferedPanelLoginLine
            // 
            this._bufferedPanelLoginLine.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._bufferedPanelLoginLine.Location = new System.Drawing.Point(0, 48);
            this._bufferedPanelLoginLine.Margin = new System.Windows.Forms.Padding(4);
            this._bufferedPanelLoginLine.Name = "_bufferedPanelLoginLine";
            this._bufferedPanelLoginLine.Size = new System.Drawing.Size(750, 1);
            this._bufferedPanelLoginLine.TabIndex = 1;
            // 
            // _bufferedPanelLoginTitles
            // 
            this._bufferedPanelLoginTitles.Controls.Add(this._linkLabelSignUp);
            this._bufferedPanelLoginTitles.Controls.Add(this._labelNeedAccount);
            this._bufferedPanelLoginTitles.Controls.Add(this._labelDevice);
            this._bufferedPanelLoginTitles.Dock = System.Windows.Forms.DockStyle.Top;
            this._bufferedPanelLoginTitles.Location = new System.Drawing.Point(0, 0);
            this._bufferedPanelLoginTitles.Margin = new System.Windows.Forms.Padding(4);
            this._bufferedPanelLoginTitles.Name = "_bufferedPanelLoginTitles";
            this._bufferedPanelLoginTitles.Size = new System.Drawing.Size(748, 48);
            this._bufferedPanelLoginTitles.TabIndex = 0;
            // 
            // _linkLabelSignUp
            // 
            this._linkLabelSignUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._linkLabelSignUp.AutoSize = true;
            this._linkLabelSignUp.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._linkLabelSignUp.Location = new System.Drawing.Point(647, 16);
            this._linkLabelSignUp.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._linkLabelSignUp.Name = "_linkLabelSignUp";
            this._linkLabelSignUp.Size = new System.Drawing.Size(70, 23);
            this._linkLabelSignUp.TabIndex = 2;
            this._linkLabelSignUp.TabStop = true;
            this._linkLabelSignUp.Text = "Sign Up";
            this._linkLabelSignUp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabelSignUpLinkClicked);
            // 
            // _labelNeedAccount
            // 
            this._labelNeedAccount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._labelNeedAccount.AutoSize = true;
            this._labelNeedAccount.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._labelNeedAccount.ForeColor = System.Drawing.Color.DarkGray;
            this._labelNeedAccount.Location = new System.Drawing.Point(512, 20);
            this._labelNeedAccount.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._labelNeedAccount.Name = "_labelNeedAccount";
            this._labelNeedAccount.Size = new System.Drawing.Size(118, 19);
            this._labelNeedAccount.TabIndex = 1;
            this._labelNeedAccount.Text = "Need an account?";
            // 
            // _labelDevice
            // 
            this._labelDevice.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._labelDevice.ForeColor = System.Drawing.Color.Black;
            this._labelDevice.Location = new System.Drawing.Point(19, 9);
            this._labelDevice.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._labelDevice.Name = "_labelDevice";
            this._labelDevice.Size = new System.Drawing.Size(149, 30);
            this._labelDevice.TabIndex = 0;
            this._labelDevice.Text = " User Login";
            this._labelDevice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // AccountView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this._bufferedPanelLogin);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "AccountView";
            this.Size = new System.Drawing.Size(797, 735);
            this._bufferedPanelLogin.ResumeLayout(false);
            this._bufferedPanelLogin.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._bindingSourceModel)).EndInit();
            this._bufferedPanelLoginTitles.ResumeLayout(false);
            this._bufferedPanelLoginTitles.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
