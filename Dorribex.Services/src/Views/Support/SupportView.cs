/*
 * Shows the license status and offers three support actions: zip the log directory to the desktop,
 * delete stored sessions through the controller, and load a license file. Init fills the status
 * label from the Utility license calls. It runs on each model update and again after a license
 * file is chosen. Until then the label shows its designer text.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Dorribex.Services.Core;
using Dorribex.Services.Properties;
using Ionic.Zip;
using Dorribex.Services.Views.Controls;

namespace Dorribex.Services.Views.Support
{
	public partial class SupportView : BaseView
	{
		SupportViewController _controller;

		public SupportView(SupportViewController ctrl)
		{
			InitializeComponent();
			_controller = ctrl;
		}

		private void SupportView_Load(object sender, EventArgs e)
		{
		}

		public override void OnModelUpdated()
		{
			base.OnModelUpdated();
			Init();
		}

		public void Init()
		{
			if(Utility.HasLicense())
			{
				var valid = Utility.IsCurrentLicenseValid();
				var license = Utility.GetCurrentLicense();
				// A zero Year means ExpirationDate is used as stored; otherwise Year, Month and
				// Day become the last second of that day in UTC.
				var expirationDate = license.Terms.Year == 0 ? license.Terms.ExpirationDate : new DateTime(license.Terms.Year, license.Terms.Month, license.Terms.Day, 23, 59, 59, DateTimeKind.Utc);
				_labelLicenseStatus.Text = valid ? string.Format(Resources.Valid, expirationDate.ToShortDateString()) : 
					string.Format(Resources.Invalid, expirationDate);
			}
			else
			{
				_labelLicenseStatus.Text = Resources.NoLicense;
			}
		}

		private void ButtonLogsClick(object sender, EventArgs e)
		{
			// Whole seconds since the Unix epoch make the zip name unique per click, unless two
			// clicks fall within the same second.
			TimeSpan t = DateTime.UtcNow - new DateTime(1970, 1, 1);
			int timestamp = (int)t.TotalSeconds;

			var desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			var zipFile = Path.Combine(desktop, string.Format("HxServices_Logs_{0}.zip", timestamp));

			try
			{
				string logDir = HxEnvironment.GetLogDir();

				using (ZipFile zip = new ZipFile())
				{
					zip.AddDirectory(logDir);
					zip.Save(zipFile);
				}

				var message = string.Format(Resources.LogsCompressionComplete, zipFile);
				MessageBox.Show(message, Resources.LogsCompressionCompleteTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			catch (Exception ex)
			{
				Logger.ErrorFormat("Error during compressing logs: {0}", ex);
				MessageBox.Show(Resources.ErrorDuringLogCompression, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void ButtonDeleteClick(object sender, EventArgs e)
		{
			_controller.Delete();
		}

		private void _buttonBrowse_Click(object sender, EventArgs e)
		{
			// A cancelled dialog leaves both the saved license and the status label unchanged.
			if (_openFileDialog.ShowDialog() == DialogResult.OK)
			{
				var valid = Utility.ValidateLicense(_openFileDialog.FileName);
				if (valid)
				{
					Utility.SaveLicense(_openFileDialog.FileName);
				}
				else
				{
					MessageBox.Show(Resources.LicenseInvalid);
				}

				// Refreshes the status label after either outcome, showing the newly saved license
				// when one was accepted.
				Init();
			}
		}
	}
}
