/*
 * Shows one of two overlapping panels: a serial-entry form or a "validating" marquee. InitView
 * switches to the validating panel. Clicking Register passes the masked serial to the controller's
 * Register on a BackgroundWorker, then restores the UI and reports any failure.
 */
using Dorribex.Services.Properties;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Dorribex.Services.Views.Registeration
{
	public partial class RegisterationView : BaseView
	{
		RegisterationViewController _controller;

		public RegisterationView(RegisterationViewController controller)
		{
			_controller = controller;
			InitializeComponent();
		}

		public void InitView()
		{
			_bufferedPanelValidating.Visible = true;
			_bufferedPanelRegister.Visible = false;
			_progressBarValidating.MarqueeAnimationSpeed = 100;

		}

		private void ButtonRegisterClick(object sender, EventArgs e)
		{
			// Disabled until the worker completes, so a second click cannot start an overlapping
			// registration.
			_buttonRegister.Enabled = false;

			Cursor.Current = Cursors.WaitCursor;

			var backgroundWorker = new BackgroundWorker();
			backgroundWorker.DoWork += (object s, DoWorkEventArgs a) =>
			{
				_controller.Register(_maskedTextBoxSerial.Text);
			};

			backgroundWorker.RunWorkerCompleted += (object s, RunWorkerCompletedEventArgs a) =>
			{
				// An exception thrown by Register inside DoWork arrives here as a.Error instead of
				// crashing the application, and is shown with its message.
				if (a.Error != null)
				{
					Logger.InfoFormat("Error while registering : {0}", a.Error.Message);
					MessageBox.Show(string.Format(Resources.RegisterationFailedMessage, a.Error.Message), Resources.RegisterationFailedTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
				Cursor.Current = Cursors.Default;
				_buttonRegister.Enabled = true;
			};

			backgroundWorker.RunWorkerAsync();

        }
	}
}
