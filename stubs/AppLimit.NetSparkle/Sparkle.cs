// Stand-in for AppLimit.NetSparkle (the update checker, not served by any registry): only the
// update check loop the program starts.
// Expected appcast (RSS): <rss xmlns:sparkle="http://www.andymatuschak.org/xml-namespaces/sparkle"><channel><item><enclosure url="..." sparkle:version="1.3.0"/></item>...</channel></rss>
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;

namespace AppLimit.NetSparkle
{
    /// <summary>
    /// Checks the appcast in a background loop: each check compares the highest sparkle:version of
    /// its items with the running program's version and raises checkLoopFinished with whether an
    /// update is needed (nothing is raised when the appcast cannot be read). Between checks it
    /// waits the interval, which StopLoop cuts short.
    /// </summary>
    public class Sparkle : IDisposable
    {
        private static readonly XNamespace SparkleNs = "http://www.andymatuschak.org/xml-namespaces/sparkle";
        private readonly string _appcastUrl;
        private readonly ManualResetEvent _stop = new ManualResetEvent(false);
        private volatile bool _isUpdateLoopRunning;

        public Sparkle(string appcastUrl)
        {
            _appcastUrl = appcastUrl;
            ProxyPort = -1;
        }

        public string ProxyAddr { get; set; }
        /// <summary>
        /// -1 means no proxy.
        /// </summary>
        public int ProxyPort { get; set; }
        public string ProxyUser { get; set; }
        public string ProxyPass { get; set; }

        public event EventHandler<bool> checkLoopFinished;

        public bool IsUpdateLoopRunning
        {
            get { return _isUpdateLoopRunning; }
        }

        /// <summary>
        /// forceInitialCheck is accepted for compatibility: nothing here ever skips a check.
        /// </summary>
        public void StartLoop(bool doInitialCheck, bool forceInitialCheck, TimeSpan checkFrequency)
        {
            _stop.Reset();
            _isUpdateLoopRunning = true;
            var loop = new Thread(() => Loop(doInitialCheck, checkFrequency));
            loop.IsBackground = true;
            loop.Start();
        }

        public void StopLoop()
        {
            _stop.Set();
        }

        public void Dispose()
        {
            StopLoop();
        }

        private void Loop(bool check, TimeSpan checkFrequency)
        {
            try
            {
                do
                {
                    if (check)
                        Check();
                    check = true;
                }
                while (!_stop.WaitOne(checkFrequency));
            }
            finally
            {
                _isUpdateLoopRunning = false;
            }
        }

        private void Check()
        {
            bool updateRequired;
            try
            {
                using (var client = new WebClient())
                {
                    if (!string.IsNullOrEmpty(ProxyAddr) && ProxyPort != -1)
                        client.Proxy = new WebProxy(ProxyAddr, ProxyPort) { Credentials = new NetworkCredential(ProxyUser, ProxyPass) };
                    XDocument appcast = XDocument.Parse(client.DownloadString(_appcastUrl));
                    Version newest = appcast.Descendants("item").Elements("enclosure")
                        .Select(e => new Version((string)e.Attribute(SparkleNs + "version"))).Max();
                    Version running = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version;
                    updateRequired = newest != null && newest > running;
                }
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Update check of {0} failed: {1}", _appcastUrl, ex.Message);
                return;
            }
            var handler = checkLoopFinished;
            if (handler != null)
                handler(this, updateRequired);
        }
    }
}
