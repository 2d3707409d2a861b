/*
 * Base for view models that report property changes through INotifyPropertyChanged, delivering
 * each change through a SynchronizationContext so bound handlers run on that context's thread.
 */
using System.ComponentModel;
using System.Threading;
using Dorribex.Services.Core.NotificationCenter;

namespace Dorribex.Services.Views
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        private SynchronizationContext _context;

        public SynchronizationContext SynchronizationContext
        {
            get { return _context; }
            set { _context = value; }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is copied so a later unsubscribe cannot null it mid-call. The change is
        /// posted, not sent, and only when SynchronizationContext is set; without one no handler
        /// runs. Exceptions thrown by handlers are swallowed.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                if (SynchronizationContext != null)
                {
                    SynchronizationContext.Post((s) =>
                                                    {
                                                        try
                                                        {
                                                            handler(this,
                                                                    new PropertyChangedEventArgs(propertyName));
                                                        }
                                                        catch
                                                        {}
                                                    }, null);
                }
            }
        }
        
    }
}
