namespace Dorribex.Services.Core.NotificationCenter
{
    /// <summary>
    /// A posted notification, passed to each observer.
    /// </summary>
    public class Notification
    {
        public Notification(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
