using System;

namespace Dorribex.Services.Core.Model
{
    /// <summary>
    /// The session added to or removed from a device.
    /// </summary>
    public class SessionEventArgs : EventArgs
    {
        public SessionEventArgs(Session session)
        {
            Session = session;
        }

        public Session Session { get; private set; }
    }
}
