/*
 * Base for controllers that own a BaseView: it places the view in a container, enables or disables
 * it, forwards model updates to it and runs work off the UI thread. Init and Uninit are empty
 * hooks for subclasses.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using AppLimit.NetSparkle;
using Dorribex.Services.Core.Manager;
using Dorribex.Services.Core.Service;
using log4net;
using System.Threading;
using System.ComponentModel;

namespace Dorribex.Services.Views
{
    public abstract class BaseViewController
    {
        public BaseView View { get; set; }

        public HxApplicatoinContext AppContext { get; set; }

        public SynchronizationContext SynchronizationContext { get; set; }

        protected static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// doWork runs on a thread-pool thread, while the completion handler runs where
        /// BackgroundWorker raises RunWorkerCompleted, which is the UI thread when this is called
        /// from it. On failure, error receives the exception and workCompleted is skipped; with no
        /// error callback the exception is rethrown in the completion handler.
        /// </summary>
        protected void ExecuteInBackground(Action doWork, Action workCompleted, Action<Exception> error)
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (s, e) =>
            {
                if (doWork != null)
                    doWork();
            };
            worker.RunWorkerCompleted += (s, e) =>
            {
                if (e.Error != null)
                {
                    if (error != null)
                        error(e.Error);
                    else
                        throw e.Error;
                    return;
                }
                if (workCompleted != null)
                    workCompleted();
            };

            worker.RunWorkerAsync();
        }

        /// <summary>
        /// View must be set first; it is docked to fill the container.
        /// </summary>
        public void DisplayViewInContainer(Control viewContainer)
        {
            viewContainer.Controls.Add(View);
            View.Dock = DockStyle.Fill;
        }

        public virtual void Init()
        {

        }

        public virtual void Uninit()
        {
            
        }

        public void NotifyViewModelUpdated()
        {
            View.OnModelUpdated();
        }

        public virtual void Enable()
        {
            View.Enabled = true;
        }

        public virtual void Disable()
        {
            View.Enabled = false;
        }
    }
}
