namespace Dorribex.Services.Views.Support
{
    partial class SupportView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._labelDescription = new System.Windows.Forms.Label();
            this._buttonLogs = new System.Windows.Forms.Button();
            this._deleteLabel = new System.Windows.Forms.Label();
            this._buttonDelete = new System.Windows.Forms.Button();
            this._bufferedPanelLogin = new Dorribex.Services.Views.Controls.BufferedPanel(this.components);
            this._separatorLine = new Dorribex.Services.Views.Controls.BufferedPanel(this.components);
            this._labelTitle = new System.Windows.Forms.Label();
            this._labelLicenseStatus = new System.Windows.Forms.Label();
            this._labelLicenseStatusTitle = new System.Windows.Forms.Label();
            this._buttonBrowse = new System.Windows.Forms.Button();
            this._labelLicenseTitle = new System.Windows.Forms.Label();
            this._openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this._bufferedPanelLogin.SuspendLayout();
            this.SuspendLayout();
            // 
            // _labelDescription
            // 
            this._labelDescription.AutoSize = true;
            this._labelDescription.Font = new System.Drawing.Font("Segoe UI", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._labelDescription.Location = new System.Drawing.Point(58, 83);
            this._labelDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._labelDescription.Name = "_labelDescription";
            this._labelDescription.Size = new System.Drawing.Size(252, 23);
            this._labelDescription.TabIndex = 0;
            this._labelDescription.Text = "Prepare logs to send to support";
            // 
            // _buttonLogs
            // 
            this._buttonLogs.Font = new System.Drawing.Font("Segoe UI", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._buttonLogs.Location = new System.Drawing.Point(521, 83);
            this._buttonLogs.Margin = new System.Windows.Forms.Padding(4);
            this._buttonLogs.Name = "_buttonLogs";
            this._buttonLogs.Size = new System.Drawing.Size(156, 28);
            this._buttonLogs.TabIndex = 2;
            this._buttonLogs.Text = "Prepare Logs";
            this._buttonLogs.UseVisualStyleBackColor = true;
            this._buttonLogs.Click += new System.EventHandler(this.ButtonLogsClick);
            // 
            // _deleteLabel
            // 
            this._deleteLabel.AutoSize = true;
            this._deleteLabel.Font = new System.Drawing.Font("Segoe UI", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._deleteLabel.Location = new System.Drawing.Point(57, 151);
            this._deleteLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._deleteLabel.Name = "_deleteLabel";
            this._deleteLabel.Size = new System.Drawing.Size(268, 46);
            this._deleteLabel.TabIndex = 3;
            this._deleteLabel.Text = "Delete all sessions stored locally \r\n(Dorribexs must be disconnected)";
            // 
            // _buttonDelete
            // 
            this._buttonDelete.Font = new System.Drawing.Font("Segoe UI", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._buttonDelete.Location = new System.Drawing.Point(520, 160);
            this._buttonDelete.Margin = new System.Windows.Forms.Padding(4);
            this._buttonDelete.Name = "_buttonDelete";
            this._buttonDelete.Size = new System.Drawing.Size(156, 28);
            this._buttonDelete.TabIndex = 4;
            this._buttonDelete.Text = "Delete";
            this._buttonDelete.UseVisualStyleBackColor = true;
            this._buttonDelete.Click += new System.EventHandler(this.ButtonDeleteClick);
            // 
            // _bufferedPanelLogin
            // 
            this._bufferedPanelLogin.BackColor = System.Drawing.Color.White;
            this._bufferedPanelLogin.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._bufferedPanelLogin.Controls.Add(this._separatorLine);
            this._bufferedPanelLogin.Controls.Add(this._labelTitle);
            this._bufferedPanelLogin.Controls.Add(this._labelLicenseStatus);
            this._bufferedPanelLogin.Controls.Add(this._labelLicenseStatusTitle);
            this._bufferedPanelLogin.Controls.Add(this._buttonBrowse);
            this._bufferedPanelLogin.Controls.Add(this._labelLicenseTitle);
            this._bufferedPanelLogin.Controls.Add(this._labelDescription);
            this._bufferedPanelLogin.Controls.Add(this._buttonDelete);
            this._bufferedPanelLogin.Controls.Add(this._deleteLabel);
            this._bufferedPanelLogin.Controls.Add(this._buttonLogs);
            this._bufferedPanelLogin.ForeColor = System.Drawing.Color.Black;
            this._bufferedPanelLogin.Location = new System.Drawing.Point(48, 0);
            this._bufferedPanelLogin.Margin = new System.Windows.Forms.Padding(0);
            this._bufferedPanelLogin.Name = "_bufferedPanelLogin";
            this._bufferedPanelLogin.Size = new System.Drawing.Size(750, 311);
            this._bufferedPanelLogin.TabIndex = 13;
            // 
            // _separatorLine
            // 
            this._separatorLine.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._separatorLine.Location = new System.Drawing.Point(0, 48);
            this._separatorLine.Margin = new System.Windows.Forms.Padding(0);
            this._separatorLine.Name = "_separatorLine";
            this._separatorLine.Size = new System.Drawing.Size(750, 1);
            this._separatorLine.TabIndex = 15;
            // 
            // _labelTitle
            // 
            this._labelTitle.AutoSize = true;
            this._labelTitle.BackColor = System.Drawing.Color.White;
            this._labelTitle.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._labelTitle.Location = new System.Drawing.Point(24, 11);
            this._labelTitle.Name = "_labelTitle";
            this._labelTitle.Size = new System.Drawing.Size(88, 28);
            this._labelTitle.TabIndex = 14;
            this._labelTitle.Text = "Support";
            // 
            // _labelLicenseStatus
            // 
            this._labelLicenseStatus.AutoSize = true;
            this._labelLicenseStatus.Font = new System.Drawing.Font("Segoe UI", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._labelLicenseStatus.Location = new System.Drawing.Point(160, 255);
            this._labelLicenseStatus.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._labelLicenseStatus.Name = "_labelLicenseStatus";
            this._labelLicenseStatus.Size = new System.Drawing.Size(75, 19);
            this._labelLicenseStatus.TabIndex = 10;
            this._labelLicenseStatus.Text = "No License";
            // 
            // _labelLicenseStatusTitle
            // 
            this._labelLicenseStatusTitle.AutoSize = true;
            this._labelLicenseStatusTitle.Font = new System.Drawing.Font("Segoe UI", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._labelLicenseStatusTitle.Location = new System.Drawing.Point(59, 255);
            this._labelLicenseStatusTitle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._labelLicenseStatusTitle.Name = "_labelLicenseStatusTitle";
            this._labelLicenseStatusTitle.Size = new System.Drawing.Size(98, 19);
            this._labelLicenseStatusTitle.TabIndex = 9;
            this._labelLicenseStatusTitle.Text = "License Status:";
            // 
            // _buttonBrowse
            // 
            this._buttonBrowse.Font = new System.Drawing.Font("Segoe UI", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._buttonBrowse.Location = new System.Drawing.Point(521, 238);
            this._buttonBrowse.Margin = new System.Windows.Forms.Padding(4);
            this._buttonBrowse.Name = "_buttonBrowse";
            this._buttonBrowse.Size = new System.Drawing.Size(156, 28);
            this._buttonBrowse.TabIndex = 7;
            this._buttonBrowse.Text = "Browse";
            this._buttonBrowse.UseVisualStyleBackColor = true;
            this._buttonBrowse.Click += new System.EventHandler(this._buttonBrowse_Click);
            // 
            // _labelLicenseTitle
            // 
            this._labelLicenseTitle.AutoSize = true;
            this._labelLicenseTitle.Font = new System.Drawing.Font("Segoe UI", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._labelLicenseTitle.Location = new System.Drawing.Point(58, 232);
            this._labelLicenseTitle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._labelLicenseTitle.Name = "_labelLicenseTitle";
            this._labelLicenseTitle.Size = new System.Drawing.Size(153, 23);
            this._labelLicenseTitle.TabIndex = 6;
            this._labelLicenseTitle.Text = "Research Licensing";
            // 
            // _openFileDialog
            // 
            this._openFileDialog.DefaultExt = "lic";
            this._openFileDialog.FileName = "License";
            // 
            // SupportView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this._bufferedPanelLogin);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "SupportView";
            this.Size = new System.Drawing.Size(797, 735);
            this.Load += new System.EventHandler(this.SupportView_Load);
            this._bufferedPanelLogin.ResumeLayout(false);
            this._bufferedPanelLogin.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Label _labelDescription;
        private System.Windows.Forms.Button _buttonLogs;
        private System.Windows.Forms.Label _deleteLabel;
        private System.Windows.Forms.Button _buttonDelete;
        private Dorribex.Services.Views.Controls.BufferedPanel _bufferedPanelLogin;
        private System.Windows.Forms.Button _buttonBrowse;
        private System.Windows.Forms.Label _labelLicenseTitle;
        private System.Windows.Forms.Label _labelLicenseStatusTitle;
        private System.Windows.Forms.Label _labelLicenseStatus;
        private System.Windows.Forms.OpenFileDialog _openFileDialog;
        private System.Windows.Forms.Label _labelTitle;
        private Dorribex.Services.Views.Controls.BufferedPanel _separatorLine;
    }
}
