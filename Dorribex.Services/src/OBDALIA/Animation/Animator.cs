using System.Threading;
using System.Windows.Forms;

namespace OBDALIA.Animation
{
    /// <summary>
    /// Entry point of the animation helpers, which change control properties through a
    /// PropertySetter. Animated properties must be set on the UI thread, so Initialize is called
    /// once on that thread and keeps its synchronization context for posting the changes.
    /// </summary>
    public static class Animator
    {
        internal static SynchronizationContext UIContext { get; private set; }

        public static void Initialize()
        {
            if (UIContext == null)
            {
                UIContext = new WindowsFormsSynchronizationContext();
            }
        }
    }
}
