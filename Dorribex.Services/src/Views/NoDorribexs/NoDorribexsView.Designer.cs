namespace Dorribex.Services.Views.NoDorribexs
{
    partial class NoDorribexsView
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
            this._labelMessage = new System.Windows.Forms.Label();
            this._labelTitle = new System.Windows.Forms.Label();
            this._separatorLine = new Dorribex.Services.Views.Controls.BufferedPanel(this.components);
            this._dorribexImage = new System.Windows.Forms.PictureBox();
            this._contourPanel = new Dorribex.Services.Views.Controls.BufferedPanel(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._dorribexImage)).BeginInit();
            this._contourPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _labelMessage
            // 
            this._labelMessage.AutoSize = true;
            this._labelMessage.BackColor = System.Drawing.Color.White;
            this._labelMessage.Font = new System.Drawing.Font("Segoe UI", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._labelMessage.Location = new System.Drawing.Point(58, 82);
            this._labelMessage.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._labelMessage.Name = "_labelMessage";
            this._labelMessage.Size = new System.Drawing.Size(374, 46);
            this._labelMessage.TabIndex = 0;
            this._labelMessage.Text = "There is no user currently logged in HxServices. \r\nPlease login within the Accoun" +
    "t tab";
            // 
            // _labelTitle
            // 
            this._labelTitle.AutoSize = true;
            this._labelTitle.BackColor = System.Drawing.Color.White;
            this._labelTitle.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._labelTitle.Location = new System.Drawing.Point(24, 11);
            this._labelTitle.Name = "_labelTitle";
            this._labelTitle.Size = new System.Drawing.Size(126, 28);
            this._labelTitle.TabIndex = 1;
            this._labelTitle.Text = "Please login";
            // 
            // _separatorLine
            // 
            this._separatorLine.BackColor = System.Drawing.Color.White;
            this._separatorLine.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._separatorLine.Location = new System.Drawing.Point(48, 49);
            this._separatorLine.Name = "_separatorLine";
            this._separatorLine.Size = new System.Drawing.Size(750, 1);
            this._separatorLine.TabIndex = 2;
            // 
            // _dorribexImage
            // 
            this._dorribexImage.BackColor = System.Drawing.Color.White;
            this._dorribexImage.Image = global::Dorribex.Services.Properties.Resources.device_front;
            this._dorribexImage.Location = new System.Drawing.Point(538, 82);
            this._dorribexImage.Name = "_dorribexImage";
            this._dorribexImage.Size = new System.Drawing.Size(141, 175);
            this._dorribexImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._dorribexImage.TabIndex = 3;
            this._dorribexImage.TabStop = false;
            // 
            // _contourPanel
            // 
            this._contourPanel.BackColor = System.Drawing.Color.White;
            this._contourPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._contourPanel.Controls.Add(this._dorribexImage);
            this._contourPanel.Controls.Add(this._labelTitle);
            this._contourPanel.Controls.Add(this._labelMessage);
            this._contourPanel.ForeColor = System.Drawing.Color.Black;
            this._contourPanel.Location = new System.Drawing.Point(48, 0);
            this._contourPanel.Margin = new System.Windows.Forms.Padding(0);
            this._contourPanel.Name = "_contourPanel";
            this._contourPanel.Size = new System.Drawing.Size(750, 287);
            this._contourPanel.TabIndex = 4;
            // 
            // NoDorribexsView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this._separatorLine);
            this.Controls.Add(this._contourPanel);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "NoDorribexsView";
            this.Size = new System.Drawing.Size(797, 735);
            ((System.ComponentModel.ISupportInitialize)(this._dorribexImage)).EndInit();
            this._contourPanel.ResumeLayout(false);
            this._contourPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label _labelMessage;
        private System.Windows.Forms.Label _labelTitle;
        private Dorribex.Services.Views.Controls.BufferedPanel _separatorLine;
        private System.Windows.Forms.PictureBox _dorribexImage;
        private Dorribex.Services.Views.Controls.BufferedPanel _contourPanel;
    }
}
