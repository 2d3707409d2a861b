/*
 * Builds a fixed About panel: a white, bordered box that holds the program title and a version
 * line. The constructor must call InitializeComponent first, because that call creates
 * _labelVersion. Only then is the executing assembly's file version formatted into the
 * AboutVersion resource and written to the label.
 */
using System.Drawing;
using System.Windows.Forms;
using Dorribex.Services.Properties;
using Dorribex.Services.Views.Controls;

namespace Dorribex.Services.Views.About
{
    /// <summary>
    /// Shows the program's name and version
    /// </summary>
    public class AboutView : BaseView
    {
        private System.ComponentModel.IContainer components = null;
        private BufferedPanel _contourPanel;
        private Label _labelTitle;
        private Label _labelVersion;

        public AboutView()
        {
            InitializeComponent();

            // The version is read as MainForm reads it, from the executing assembly's file version.
            var asmb = System.Reflection.Assembly.GetExecutingAssembly();
            // FileVersion comes from the file's version resource and is null if the file has none.
            // String.Format then inserts an empty string in its place.
            var vinfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(asmb.Location);
            _labelVersion.Text = string.Format(Resources.AboutVersion, vinfo.FileVersion);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._contourPanel = new BufferedPanel(this.components);
            this._labelTitle = new Label();
            this._labelVersion = new Label();
            this._contourPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _labelTitle
            // 
            this._labelTitle.AutoSize = true;
            this._labelTitle.Font = new Font("Segoe UI", 12F, FontStyle.Bold);
            this._labelTitle.Location = new Point(24, 11);
            this._labelTitle.Name = "_labelTitle";
            this._labelTitle.Text = Resources.HxServices;
            // 
            // _labelVersion
            // 
            this._labelVersion.AutoSize = true;
            this._labelVersion.Font = new Font("Segoe UI", 10.2F);
            this._labelVersion.Location = new Point(24, 50);
            this._labelVersion.Name = "_labelVersion";
            // 
            // _contourPanel
            // 
            this._contourPanel.BackColor = Color.White;
            this._contourPanel.BorderStyle = BorderStyle.FixedSingle;
            this._contourPanel.Controls.Add(this._labelTitle);
            this._contourPanel.Controls.Add(this._labelVersion);
            this._contourPanel.ForeColor = Color.Black;
            this._contourPanel.Location = new Point(48, 0);
            this._contourPanel.Name = "_contourPanel";
            this._contourPanel.Size = new Size(500, 90);
            // 
            // AboutView
            // 
            this.BackColor = Color.Transparent;
            this.Controls.Add(this._contourPanel);
            this.Name = "AboutView";
            this._contourPanel.ResumeLayout(false);
            this._contourPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
