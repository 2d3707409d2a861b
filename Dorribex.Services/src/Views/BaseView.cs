/*
 * Base user control for views: turns on double-buffered custom painting, offers a Model slot and
 * overridable hooks, and has helpers for running code on the UI thread and showing error boxes.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Dorribex.Services.Core.NotificationCenter;
using Dorribex.Services.Properties;
using log4net;

namespace Dorribex.Services.Views
{
    public class BaseView : UserControl
    {

        protected static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected BaseView()
        {
            // Together these flags make the control paint itself only in WM_PAINT, into an
            // off-screen buffer, which avoids flicker.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer,
                     true);
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = "BaseView";
            this.Size = new System.Drawing.Size(723, 627);
            this.ResumeLayout(false);
        }

        public virtual object Model { get; set; }

        /// <summary>
        /// Runs the action on the control's thread: from another thread Invoke blocks until it
        /// finishes there, and on the UI thread it runs at once.
        /// </summary>
        protected void ExecuteInvokeRequire(Action action)
        {
            if (InvokeRequired) Invoke(new Action(()=>{action.Invoke();}));
            else action.Invoke();
        }

        protected void ShowErrorMessage(string error)
        {
            MessageBox.Show(error, Resources.Error, MessageBoxButtons.OK,
                MessageBoxIcon.Hand);
        }

        public virtual void OnModelUpdated()
        {}

        public virtual void Uninit()
        {

        }
    }
}
