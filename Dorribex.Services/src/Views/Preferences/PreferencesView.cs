/*
 * Shows a PreferenceViewModel in a WinForms panel through a BindingSource and passes each user
 * edit to a matching PreferencesViewController setter. OnModelUpdated binds the current Model,
 * reloads every bound control, sets the proxy port by hand and shows the decoded-path controls
 * only when the license check passes. All four checkboxes share one click handler, which keeps
 * AutoStore checked while AutoSync is checked. The text boxes and the port spinner each forward
 * their value on change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dorribex.Services.Views.Controls;
using Dorribex.Services.Core;

namespace Dorribex.Services.Views.Preferences
{
	/// <summary>
	/// Preferences
	/// </summary>
	public class PreferencesView : BaseView
	{
        /// <summary>
        /// Main view controller
        /// </summary>
        private PreferencesViewController _controller;

		/// <summary>
		/// Preferences constructor
		/// </summary>
		public PreferencesView(PreferencesViewController controller)
		{
            // The controller is stored before InitializeComponent wires the handlers that call it.
            _controller = controller;

			InitializeComponent();

            //Hide the server settings
            _panel_server.Visible = false;
		}

		#region Base View Methods
		public override void OnModelUpdated()
		{
            ExecuteInvokeRequire(delegate
            {
                //If the right license is present, show (or keep showing) the Decoded Data Path and Browse
                bool showDecodedDataPath = Utility.IsCurrentLicenseValid();
                _labelDecodedPath.Visible = showDecodedDataPath;
                _textBoxDecodedPath.Visible = showDecodedDataPath;
                _button.Visible = showDecodedDataPath;

                // The binding source starts out typed to PreferenceViewModel and is given the live
                // instance here. ResetBindings(false) makes the bound controls reread their values
                // without rereading the property list.
                _bindingSourcePreferences.DataSource = this.Model;
                // Text set by a binding raises TextChanged, so this reload also sends the model's
                // values back through the controller setters.
                _bindingSourcePreferences.ResetBindings(false);

                // The spinner has no data binding, so the port is copied by hand. The spinner
                // accepts -1 to 65535, and a value outside that range throws. A changed value
                // raises ValueChanged, which calls SetProxyPort.
                _numericUpDownProxyPort.Value = ((PreferenceViewModel)Model).ProxyPort;
            });
		}
		#endregion

        #region Events Handlers
        /// <summary>
        /// A CheckBox updates Checked before raising Click, so each branch reads the new state.
        /// Setting Checked in code does not raise Click, so every forced change below also calls
        /// the controller.
        /// </summary>
        private void CheckBoxClick(object sender, EventArgs e)
        {
            if (sender.Equals(_checkBoxAutoStart))
            {
                _controller.SetAutoStart(_checkBoxAutoStart.Checked);
            }
            else if (sender.Equals(_checkBoxAutoSync))
            {
                _controller.SetAutoSync(_checkBoxAutoSync.Checked);

                //Make sure AutoStore is always checked in AutoSync mode
                if (_checkBoxAutoSync.Checked)
                {
                    // Turning AutoSync on also forces AutoStore on, in both the UI and the
                    // controller.
                    _checkBoxAutoStore.Checked = true;
                    _controller.SetAutoStore(true);
                }
            }
            else if (sender.Equals(_checkBoxAutoUpdate))
            {
                _controller.SetAutoUpdate(_checkBoxAutoUpdate.Checked);
            }
            else if (sender.Equals(_checkBoxAutoStore))
            {
                if (_checkBoxAutoStore.Checked)
                    _controller.SetAutoStore(true);
                else
                {
                    //Synching requires to always keep this option checked
                    if (!_checkBoxAutoSync.Checked)
                        _controller.SetAutoStore(false);
                    else
                    {
                        // If AutoSync is checked and the user unchecks AutoStore, the box is
                        // checked again and the controller gets true.
                        _checkBoxAutoStore.Checked = true;
                        _controller.SetAutoStore(true);
                    } 
                }
            }
        }

        private void _textBox_server_TextChanged(object sender, EventArgs e)
        {
            // Runs on every keystroke and on each binding reload.
            _controller.SetServerUrl(_textBox_server.Text);
        }

        private void _textBox_api_TextChanged(object sender, EventArgs e)
        {
            _controller.SetApiVersion(_textBox_api.Text);
        }

        private void _button_Click(object sender, EventArgs e)
        {
            // Only OK changes the path. Writing the text box raises its TextChanged, which
            // forwards the folder to SetDecodedDataPath.
            DialogResult result = _folderBrowserDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                _textBoxDecodedPath.Text = _folderBrowserDialog.SelectedPath;
            }
        }

        private void _textBoxDecodedPath_TextChanged(object sender, EventArgs e)
        {
            _controller.SetDecodedDataPath(_textBoxDecodedPath.Text);
        }

        private void _textBoxProxyAddr_TextChanged(object sender, EventArgs e)
        {
            _controller.SetProxyAddr(_textBoxProxyAddr.Text);
        }

        private void _textBoxProxyUsr_TextChanged(object sender, EventArgs e)
        {
            _controller.SetProxyUsr(_textBoxProxyUsr.Text);
        }

        private void _textBoxProxyPass_TextChanged(object sender, EventArgs e)
        {
            _controller.SetProxyPass(_textBoxProxyPass.Text);
        }

        private void _numericUpDownProxyPort_ValueChanged(object sender, EventArgs e)
        {
            // The spinner has no decimal places, so the cast to int loses nothing.
            _controller.SetProxyPort((int)_numericUpDownProxyPort.Value);
        }
        #endregion


		#region Windows Form Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// components holds the binding source and the buffered panels, so they are disposed
			// with the view.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._bufferedPanelLogin = new Dorribex.Services.Views.Controls.BufferedPanel(this.components);
			this._separatorLine = new Dorribex.Services.Views.Controls.BufferedPanel(this.components);
			this._labelTitle = new System.Windows.Forms.Label();
			this._groupBoxProxy = new System.Windows.Forms.GroupBox();
			this._numericUpDownProxyPort = new System.Windows.Forms.NumericUpDown();
			this._textBoxProxyPass = new System.Windows.Forms.TextBox();
			this._bindingSourcePreferences = new System.Windows.Forms.BindingSource(this.components);
			this._textBoxProxyUsr = new System.Windows.Forms.TextBox();
			this._textBoxProxyAddr = new System.Windows.Forms.TextBox();
			this._labelProxyPass = new System.Windows.Forms.Label();
			this._labelProxyUsr = new System.Windows.Forms.Label();
			this._labelProxyPort = new System.Windows.Forms.Label();
			this._labelProxyAddr = new System.Windows.Forms.Label();
			this._button = new System.Windows.Forms.Button();
			this._textBoxDecodedPath = new System.Windows.Forms.TextBox();
			this._labelDecodedPath = new System.Windows.Forms.Label();
			this._panel_server = new System.Windows.Forms.Panel();
			this._textBox_server = new System.Windows.Forms.TextBox();
			this._label_api = new System.Windows.Forms.Label();
			this._textBox_api = new System.Windows.Forms.TextBox();
			this._label_server = new System.Windows.Forms.Label();
			this._checkBoxAutoStore = new System.Windows.Forms.CheckBox();
			this._checkBoxAutoSync = new System.Windows.Forms.CheckBox();
			this._checkBoxAutoUpdate = new System.Windows.Forms.CheckBox();
			this._checkBoxAutoStart = new System.Windows.Forms.CheckBox();
			this._folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this._bufferedPanelLogin.SuspendLayout();
			this._groupBoxProxy.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._numericUpDownProxyPort)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._bindingSourcePreferences)).BeginInit();
			this._panel_server.SuspendLayout();
			this.SuspendLayout();
			// 
			// _bufferedPanelLogin
			// 
			this._bufferedPanelLogin.BackColor = System.Drawing.Color.White;
			this._bufferedPanelLogin.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._bufferedPanelLogin.Controls.Add(this._separatorLine);
			this._bufferedPanelLogin.Controls.Add(this._labelTitle);
			this._bufferedPanelLogin.Controls.Add(this._groupBoxProxy);
			this._bufferedPanelLogin.Controls.Add(this._button);
			this._bufferedPanelLogin.Controls.Add(this._textBoxDecodedPath);
			this._bufferedPanelLogin.Controls.Add(this._labelDecodedPath);
			this._bufferedPanelLogin.Controls.Add(this._panel_server);
			this._bufferedPanelLogin.Controls.Add(this._checkBoxAutoStore);
			this._bufferedPanelLogin.Controls.Add(this._checkBoxAutoSync);
			this._bufferedPanelLogin.Controls.Add(this._checkBoxAutoUpdate);
			this._bufferedPanelLogin.Controls.Add(this._checkBoxAutoStart);
			this._bufferedPanelLogin.ForeColor = System.Drawing.Color.Black;
			this._bufferedPanelLogin.Location = new System.Drawing.Point(48, 0);
			this._bufferedPanelLogin.Margin = new System.Windows.Forms.Padding(0);
			this._bufferedPanelLogin.Name = "_bufferedPanelLogin";
			this._bufferedPanelLogin.Size = new System.Drawing.Size(750, 582);
			this._bufferedPanelLogin.TabIndex = 12;
			// 
			// _separatorLine
			// 
			this._separatorLine.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._separatorLine.Location = new System.Drawing.Point(0, 48);
			this._separatorLine.Name = "_separatorLine";
			this._separatorLine.Size = new System.Drawing.Size(750, 1);
			this._separatorLine.TabIndex = 14;
			// 
			// _labelTitle
			// 
			this._labelTitle.AutoSize = true;
			this._labelTitle.BackColor = System.Drawing.Color.White;
			this._labelTitle.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._labelTitle.Location = new System.Drawing.Point(24, 11);
			this._labelTitle.Name = "_labelTitle";
			this._labelTitle.Size = new System.Drawing.Size(123, 28);
			this._labelTitle.TabIndex = 13;
			this._labelTitle.Text = "Preferences";
			// 
			// _groupBoxProxy
			// 
			this._groupBoxProxy.Controls.Add(this._numericUpDownProxyPort);
			this._groupBoxProxy.Controls.Add(this._textBoxProxyPass);
			this._groupBoxProxy.Controls.Add(this._textBoxProxyUsr);
			this._groupBoxProxy.Controls.Add(this._textBoxProxyAddr);
			this._groupBoxProxy.Controls.Add(this._labelProxyPass);
			this._groupBoxProxy.Controls.Add(this._labelProxyUsr);
			this._groupBoxProxy.Controls.Add(this._labelProxyPort);
			this._groupBoxProxy.Controls.Add(this._labelProxyAddr);
			this._groupBoxProxy.Font = new System.Drawing.Font("Segoe UI", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._groupBoxProxy.Location = new System.Drawing.Point(106, 292);
			this._groupBoxProxy.Margin = new System.Windows.Forms.Padding(4);
			this._groupBoxProxy.Name = "_groupBoxProxy";
			this._groupBoxProxy.Padding = new System.Windows.Forms.Padding(4);
			this._groupBoxProxy.Size = new System.Drawing.Size(541, 175);
			this._groupBoxProxy.TabIndex = 7;
			this._groupBoxProxy.TabStop = false;
			this._groupBoxProxy.Text = "Proxy";
			// 
			// _numericUpDownProxyPort
			// 
			this._numericUpDownProxyPort.Location = new System.Drawing.Point(121, 66);
			this._numericUpDownProxyPort.Margin = new System.Windows.Forms.Padding(4);
			this._numericUpDownProxyPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
			this._numericUpDownProxyPort.Minimum = new decimal(new int[] { 1, 0, 0, -2147483648 });
			this._numericUpDownProxyPort.Name = "_numericUpDownProxyPort";
			this._numericUpDownProxyPort.Size = new System.Drawing.Size(160, 30);
			this._numericUpDownProxyPort.TabIndex = 2;
			this._numericUpDownProxyPort.Value = new decimal(new int[] { 1, 0, 0, -2147483648 });
			this._numericUpDownProxyPort.ValueChanged += new System.EventHandler(this._numericUpDownProxyPort_ValueChanged);
			// 
			// _textBoxProxyPass
			// 
			this._textBoxProxyPass.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._bindingSourcePreferences, "ProxyPass", true));
			this._textBoxProxyPass.Location = new System.Drawing.Point(121, 135);
			this._textBoxProxyPass.Margin = new System.Windows.Forms.Padding(4);
			this._textBoxProxyPass.Name = "_textBoxProxyPass";
			this._textBoxProxyPass.PasswordChar = '*';
			this._textBoxProxyPass.Size = new System.Drawing.Size(396, 30);
			this._textBoxProxyPass.TabIndex = 1;
			this._textBoxProxyPass.TextChanged += new System.EventHandler(this._textBoxProxyPass_TextChanged);
			// 
			// _bindingSourcePreferences
			// 
			this._bindingSourcePreferences.DataSource = typeof(PreferenceViewModel);
			// 
			// _textBoxProxyUsr
			// 
			this._textBoxProxyUsr.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._bindingSourcePreferences, "ProxyUsr", true));
			this._textBoxProxyUsr.Location = new System.Drawing.Point(121, 100);
			this._textBoxProxyUsr.Margin = new System.Windows.Forms.Padding(4);
			this._textBoxProxyUsr.Name = "_textBoxProxyUsr";
			this._textBoxProxyUsr.Size = new System.Drawing.Size(396, 30);
			this._textBoxProxyUsr.TabIndex = 1;
			this._textBoxProxyUsr.TextChanged += new System.EventHandler(this._textBoxProxyUsr_TextChanged);
			// 
			// _textBoxProxyAddr
			// 
			this._textBoxProxyAddr.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._bindingSourcePreferences, "ProxyAddr", true));
			this._textBoxProxyAddr.Location = new System.Drawing.Point(121, 30);
			this._textBoxProxyAddr.Margin = new System.Windows.Forms.Padding(4);
			this._textBoxProxyAddr.Name = "_textBoxProxyAddr";
			this._textBoxProxyAddr.Size = new System.Drawing.Size(396, 30);
			this._textBoxProxyAddr.TabIndex = 1;
			this._textBoxProxyAddr.TextChanged += new System.EventHandler(this._textBoxProxyAddr_TextChanged);
			// 
			// _labelProxyPass
			// 
			this._labelProxyPass.AutoSize = true;
			this._labelProxyPass.Location = new System.Drawing.Point(8, 139);
			this._labelProxyPass.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this._labelProxyPass.Name = "_labelProxyPass";
			this._labelProxyPass.Size = new System.Drawing.Size(80, 23);
			this._labelProxyPass.TabIndex = 0;
			this._labelProxyPass.Text = "Password";
			// 
			// _labelProxyUsr
			// 
			this._labelProxyUsr.AutoSize = true;
			this._labelProxyUsr.Location = new System.Drawing.Point(8, 104);
			this._labelProxyUsr.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this._labelProxyUsr.Name = "_labelProxyUsr";
			this._labelProxyUsr.Size = new System.Drawing.Size(52, 23);
			this._labelProxyUsr.TabIndex = 0;
			this._labelProxyUsr.Text = "Login";
			// 
			// _labelProxyPort
			// 
			this._labelProxyPort.AutoSize = true;
			this._labelProxyPort.Location = new System.Drawing.Point(8, 69);
			this._labelProxyPort.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this._labelProxyPort.Name = "_labelProxyPort";
			this._labelProxyPort.Size = new System.Drawing.Size(45, 23);
			this._labelProxyPort.TabIndex = 0;
			this._labelProxyPort.Text = "Port:";
			// 
			// _labelProxyAddr
			// 
			this._labelProxyAddr.AutoSize = true;
			this._labelProxyAddr.Location = new System.Drawing.Point(8, 34);
			this._labelProxyAddr.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this._labelProxyAddr.Name = "_labelProxyAddr";
			this._labelProxyAddr.Size = new System.Drawing.Size(74, 23);
			this._labelProxyAddr.TabIndex = 0;
			this._labelProxyAddr.Text = "Address:";
			// 
			// _button
			// 
			this._button.Location = new System.Drawing.Point(564, 266);
			this._button.Margin = new System.Windows.Forms.Padding(4);
			this._button.Name = "_button";
			this._button.Size = new System.Drawing.Size(59, 28);
			this._button.TabIndex = 6;
			this._button.Text = "...";
			this._button.UseVisualStyleBackColor = true;
			this._button.Click += new System.EventHandler(this._button_Click);
			// 
			// _textBoxDecodedPath
			// 
			this._textBoxDecodedPath.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._bindingSourcePreferences, "DecodedDataPath", true));
			this._textBoxDecodedPath.Location = new System.Drawing.Point(280, 268);
			this._textBoxDecodedPath.Margin = new System.Windows.Forms.Padding(4);
			this._textBoxDecodedPath.Name = "_textBoxDecodedPath";
			this._textBoxDecodedPath.Size = new System.Drawing.Size(271, 22);
			this._textBoxDecodedPath.TabIndex = 4;
			this._textBoxDecodedPath.TextChanged += new System.EventHandler(this._textBoxDecodedPath_TextChanged);
			// 
			// _labelDecodedPath
			// 
			this._labelDecodedPath.AutoSize = true;
			this._labelDecodedPath.Font = new System.Drawing.Font("Segoe UI", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._labelDecodedPath.Location = new System.Drawing.Point(114, 266);
			this._labelDecodedPath.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this._labelDecodedPath.Name = "_labelDecodedPath";
			this._labelDecodedPath.Size = new System.Drawing.Size(158, 23);
			this._labelDecodedPath.TabIndex = 5;
			this._labelDecodedPath.Text = "Decoded Data Path";
			// 
			// _panel_server
			// 
			this._panel_server.Controls.Add(this._textBox_server);
			this._panel_server.Controls.Add(this._label_api);
			this._panel_server.Controls.Add(this._textBox_api);
			this._panel_server.Controls.Add(this._label_server);
			this._panel_server.Location = new System.Drawing.Point(106, 478);
			this._panel_server.Margin = new System.Windows.Forms.Padding(4);
			this._panel_server.Name = "_panel_server";
			this._panel_server.Size = new System.Drawing.Size(543, 80);
			this._panel_server.TabIndex = 3;
			// 
			// _textBox_server
			// 
			this._textBox_server.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._bindingSourcePreferences, "ServerUrl", true));
			this._textBox_server.Font = new System.Drawing.Font("Segoe UI", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._textBox_server.Location = new System.Drawing.Point(121, 7);
			this._textBox_server.Margin = new System.Windows.Forms.Padding(4);
			this._textBox_server.Name = "_textBox_server";
			this._textBox_server.Size = new System.Drawing.Size(396, 30);
			this._textBox_server.TabIndex = 1;
			this._textBox_server.TextChanged += new System.EventHandler(this._textBox_server_TextChanged);
			// 
			// _label_api
			// 
			this._label_api.AutoSize = true;
			this._label_api.Font = new System.Drawing.Font("Segoe UI", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._label_api.Location = new System.Drawing.Point(9, 45);
			this._label_api.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this._label_api.Name = "_label_api";
			this._label_api.Size = new System.Drawing.Size(95, 23);
			this._label_api.TabIndex = 2;
			this._label_api.Text = "API version";
			// 
			// _textBox_api
			// 
			this._textBox_api.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._bindingSourcePreferences, "ApiVersion", true));
			this._textBox_api.Font = new System.Drawing.Font("Segoe UI", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._textBox_api.Location = new System.Drawing.Point(121, 42);
			this._textBox_api.Margin = new System.Windows.Forms.Padding(4);
			this._textBox_api.Name = "_textBox_api";
			this._textBox_api.Size = new System.Drawing.Size(396, 30);
			this._textBox_api.TabIndex = 1;
			this._textBox_api.TextChanged += new System.EventHandler(this._textBox_api_TextChanged);
			// 
			// _label_server
			// 
			this._label_server.AutoSize = true;
			this._label_server.Font = new System.Drawing.Font("Segoe UI", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._label_server.Location = new System.Drawing.Point(10, 11);
			this._label_server.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this._label_server.Name = "_label_server";
			this._label_server.Size = new System.Drawing.Size(84, 23);
			this._label_server.TabIndex = 2;
			this._label_server.Text = "Server Url";
			// 
			// _checkBoxAutoStore
			// 
			this._checkBoxAutoStore.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this._checkBoxAutoStore.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this._checkBoxAutoStore.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this._bindingSourcePreferences, "AutoStore", true));
			this._checkBoxAutoStore.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._checkBoxAutoStore.Location = new System.Drawing.Point(128, 170);
			this._checkBoxAutoStore.Margin = new System.Windows.Forms.Padding(0);
			this._checkBoxAutoStore.Name = "_checkBoxAutoStore";
			this._checkBoxAutoStore.Size = new System.Drawing.Size(505, 53);
			this._checkBoxAutoStore.TabIndex = 0;
			this._checkBoxAutoStore.Text = "Start to automatically STORE a Dorribex device when it is connected to your computer";
			this._checkBoxAutoStore.UseVisualStyleBackColor = true;
			this._checkBoxAutoStore.Click += new System.EventHandler(this.CheckBoxClick);
			// 
			// _checkBoxAutoSync
			// 
			this._checkBoxAutoSync.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this._checkBoxAutoSync.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this._checkBoxAutoSync.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this._bindingSourcePreferences, "AutoSync", true));
			this._checkBoxAutoSync.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._checkBoxAutoSync.Location = new System.Drawing.Point(128, 109);
			this._checkBoxAutoSync.Margin = new System.Windows.Forms.Padding(4);
			this._checkBoxAutoSync.Name = "_checkBoxAutoSync";
			this._checkBoxAutoSync.Size = new System.Drawing.Size(505, 53);
			this._checkBoxAutoSync.TabIndex = 0;
			this._checkBoxAutoSync.Text = "Start to automatically SYNC a Dorribex device when it is\r\nconnected to your computer";
			this._checkBoxAutoSync.UseVisualStyleBackColor = true;
			this._checkBoxAutoSync.Click += new System.EventHandler(this.CheckBoxClick);
			// 
			// _checkBoxAutoUpdate
			// 
			this._checkBoxAutoUpdate.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this._checkBoxAutoUpdate.AutoSize = true;
			this._checkBoxAutoUpdate.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this._bindingSourcePreferences, "AutoUpdate", true));
			this._checkBoxAutoUpdate.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._checkBoxAutoUpdate.Location = new System.Drawing.Point(128, 231);
			this._checkBoxAutoUpdate.Margin = new System.Windows.Forms.Padding(4);
			this._checkBoxAutoUpdate.Name = "_checkBoxAutoUpdate";
			this._checkBoxAutoUpdate.Size = new System.Drawing.Size(276, 27);
			this._checkBoxAutoUpdate.TabIndex = 0;
			this._checkBoxAutoUpdate.Text = "Automatically check for updates";
			this._checkBoxAutoUpdate.UseVisualStyleBackColor = true;
			this._checkBoxAutoUpdate.Click += new System.EventHandler(this.CheckBoxClick);
			// 
			// _checkBoxAutoStart
			// 
			this._checkBoxAutoStart.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this._checkBoxAutoStart.AutoSize = true;
			this._checkBoxAutoStart.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this._bindingSourcePreferences, "AutoStart", true));
			this._checkBoxAutoStart.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._checkBoxAutoStart.Location = new System.Drawing.Point(128, 74);
			this._checkBoxAutoStart.Margin = new System.Windows.Forms.Padding(4);
			this._checkBoxAutoStart.Name = "_checkBoxAutoStart";
			this._checkBoxAutoStart.Size = new System.Drawing.Size(495, 27);
			this._checkBoxAutoStart.TabIndex = 0;
			this._checkBoxAutoStart.Text = "Start HxServices automatically when you start your computer";
			this._checkBoxAutoStart.UseVisualStyleBackColor = true;
			this._checkBoxAutoStart.Click += new System.EventHandler(this.CheckBoxClick);
			// 
			// PreferencesView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this._bufferedPanelLogin);
			this.DoubleBuffered = true;
			this.Margin = new System.Windows.Forms.Padding(4);
			this.Name = "PreferencesView";
			this.Size = new System.Drawing.Size(797, 735);
			this._bufferedPanelLogin.ResumeLayout(false);
			this._bufferedPanelLogin.PerformLayout();
			this._groupBoxProxy.ResumeLayout(false);
			this._groupBoxProxy.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._numericUpDownProxyPort)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._bindingSourcePreferences)).EndInit();
			this._panel_server.ResumeLayout(false);
			this._panel_server.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		#region designer codes

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.BindingSource _bindingSourcePreferences;

        private Dorribex.Services.Views.Controls.BufferedPanel _bufferedPanelLogin;
        private CheckBox _checkBoxAutoStart;
        private CheckBox _checkBoxAutoSync;
        private CheckBox _checkBoxAutoUpdate;
        private Label _label_api;
        private Label _label_server;
        private TextBox _textBox_api;
        private TextBox _textBox_server;
        /// <summary>
        /// Hidden in the constructor, yet its text boxes stay bound and still forward ServerUrl and
        /// ApiVersion.
        /// </summary>
        private System.Windows.Forms.Panel _panel_server;       
        #endregion

        private TextBox _textBoxDecodedPath;
        private Label _labelDecodedPath;
        private FolderBrowserDialog _folderBrowserDialog;
        private Button _button;
        private CheckBox _checkBoxAutoStore;
        private GroupBox _groupBoxProxy;
        /// <summary>
        /// Set only in OnModelUpdated and by the user, not through the binding source.
        /// </summary>
        private NumericUpDown _numericUpDownProxyPort;
        private TextBox _textBoxProxyPass;
        private TextBox _textBoxProxyUsr;
        private TextBox _textBoxProxyAddr;
        private Label _labelProxyPass;
        private Label _labelProxyUsr;
        private Label _labelProxyPort;
        private Label _labelProxyAddr;
        private BufferedPanel _separatorLine;
        private Label _labelTitle;
    }
}
