namespace Dorribex.Services.Views.Registeration
{
    partial class RegisterationView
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
            this._bufferedPanelRegister = new Dorribex.Services.Views.Controls.BufferedPanel(this.components);
            this._maskedTextBoxSerial = new System.Windows.Forms.MaskedTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this._groupBoxLine = new System.Windows.Forms.GroupBox();
            this._deleteLabel = new System.Windows.Forms.Label();
            this._buttonRegister = new System.Windows.Forms.Button();
            this._labelSerial = new System.Windows.Forms.Label();
            this._bufferedPanelValidating = new Dorribex.Services.Views.Controls.BufferedPanel(this.components);
            this.label2 = new System.Windows.Forms.Label();
            this._progressBarValidating = new System.Windows.Forms.ProgressBar();
            this._bufferedPanelRegister.SuspendLayout();
            this._bufferedPanelValidating.SuspendLayout();
            this.SuspendLayout();
            // 
            // _bufferedPanelRegister
            // 
            this._bufferedPanelRegister.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._bufferedPanelRegister.BackColor = System.Drawing.Color.White;
            this._bufferedPanelRegister.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._bufferedPanelRegister.Controls.Add(this._maskedTextBoxSerial);
            this._bufferedPanelRegister.Controls.Add(this.label1);
            this._bufferedPanelRegister.Controls.Add(this._groupBoxLine);
            this._bufferedPanelRegister.Controls.Add(this._deleteLabel);
            this._bufferedPanelRegister.Controls.Add(this._buttonRegister);
            this._bufferedPanelRegister.Controls.Add(this._labelSerial);
            this._bufferedPanelRegister.ForeColor = System.Drawing.Color.Black;
            this._bufferedPanelRegister.Location = new System.Drawing.Point(48, 0);
            this._bufferedPanelRegister.Margin = new System.Windows.Forms.Padding(0);
            this._bufferedPanelRegister.Name = "_bufferedPanelRegister";
            this._bufferedPanelRegister.Size = new System.Drawing.Size(702, 292);
            this._bufferedPanelRegister.TabIndex = 13;
            // 
            // _maskedTextBoxSerial
            // 
            this._maskedTextBoxSerial.Location = new System.Drawing.Point(95, 103);
            this._maskedTextBoxSerial.Margin = new System.Windows.Forms.Padding(4);
            this._maskedTextBoxSerial.Mask = "AAAA-AAAA-AAAA-AAAA-AAAA-AAAA-AAAA";
            this._maskedTextBoxSerial.Name = "_maskedTextBoxSerial";
            this._maskedTextBoxSerial.Size = new System.Drawing.Size(459, 22);
            this._maskedTextBoxSerial.TabIndex = 9;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.Firebrick;
            this.label1.Location = new System.Drawing.Point(36, 22);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(578, 25);
            this.label1.TabIndex = 8;
            this.label1.Text = "Your License is invalid. Please enter your registeration information";
            // 
            // _groupBoxLine
            // 
            this._groupBoxLine.Location = new System.Drawing.Point(33, 91);
            this._groupBoxLine.Margin = new System.Windows.Forms.Padding(4);
            this._groupBoxLine.Name = "_groupBoxLine";
            this._groupBoxLine.Padding = new System.Windows.Forms.Padding(4);
            this._groupBoxLine.Size = new System.Drawing.Size(629, 2);
            this._groupBoxLine.TabIndex = 7;
            this._groupBoxLine.TabStop = false;
            // 
            // _deleteLabel
            // 
            this._deleteLabel.AutoSize = true;
            this._deleteLabel.Location = new System.Drawing.Point(29, 71);
            this._deleteLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._deleteLabel.Name = "_deleteLabel";
            this._deleteLabel.Size = new System.Drawing.Size(92, 17);
            this._deleteLabel.TabIndex = 6;
            this._deleteLabel.Text = "Registeration";
            // 
            // _buttonRegister
            // 
            this._buttonRegister.Location = new System.Drawing.Point(563, 101);
            this._buttonRegister.Margin = new System.Windows.Forms.Padding(4);
            this._buttonRegister.Name = "_buttonRegister";
            this._buttonRegister.Size = new System.Drawing.Size(100, 28);
            this._buttonRegister.TabIndex = 2;
            this._buttonRegister.Text = "Register";
            this._buttonRegister.UseVisualStyleBackColor = true;
            this._buttonRegister.Click += new System.EventHandler(this.ButtonRegisterClick);
            // 
            // _labelSerial
            // 
            this._labelSerial.AutoSize = true;
            this._labelSerial.Location = new System.Drawing.Point(43, 106);
            this._labelSerial.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._labelSerial.Name = "_labelSerial";
            this._labelSerial.Size = new System.Drawing.Size(44, 17);
            this._labelSerial.TabIndex = 0;
            this._labelSerial.Text = "Serial";
            // 
            // _bufferedPanelValidating
            // 
            this._bufferedPanelValidating.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._bufferedPanelValidating.BackColor = System.Drawing.Color.White;
            this._bufferedPanelValidating.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._bufferedPanelValidating.Controls.Add(this.label2);
            this._bufferedPanelValidating.Controls.Add(this._progressBarValidating);
            this._bufferedPanelValidating.ForeColor = System.Drawing.Color.Black;
            this._bufferedPanelValidating.Location = new System.Drawing.Point(48, 0);
            this._bufferedPanelValidating.Margin = new System.Windows.Forms.Padding(0);
            this._bufferedPanelValidating.Name = "_bufferedPanelValidating";
            this._bufferedPanelValidating.Size = new System.Drawing.Size(702, 292);
            this._bufferedPanelValidating.TabIndex = 14;
            this._bufferedPanelValidating.Visible = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(139, 102);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(424, 28);
            this.label2.TabIndex = 9;
            this.label2.Text = "Please wait while your license is being validated";
            // 
            // _progressBarValidating
            // 
            this._progressBarValidating.Location = new System.Drawing.Point(33, 130);
            this._progressBarValidating.Margin = new System.Windows.Forms.Padding(4);
            this._progressBarValidating.Name = "_progressBarValidating";
            this._progressBarValidating.Size = new System.Drawing.Size(629, 28);
            this._progressBarValidating.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this._progressBarValidating.TabIndex = 0;
            // 
            // RegisterationView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this._bufferedPanelValidating);
            this.Controls.Add(this._bufferedPanelRegister);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "RegisterationView";
            this.Size = new System.Drawing.Size(797, 735);
            this._bufferedPanelRegister.ResumeLayout(false);
            this._bufferedPanelRegister.PerformLayout();
            this._bufferedPanelValidating.ResumeLayout(false);
            this._bufferedPanelValidating.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private Dorribex.Services.Views.Controls.BufferedPanel _bufferedPanelRegister;
        private System.Windows.Forms.Button _buttonRegister;
        private System.Windows.Forms.Label _labelSerial;
        private System.Windows.Forms.GroupBox _groupBoxLine;
        private System.Windows.Forms.Label _deleteLabel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.MaskedTextBox _maskedTextBoxSerial;
        private Dorribex.Services.Views.Controls.BufferedPanel _bufferedPanelValidating;
        private System.Windows.Forms.ProgressBar _progressBarValidating;
        private System.Windows.Forms.Label label2;

    }
}
