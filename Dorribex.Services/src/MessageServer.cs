/*
 * Listens on a named pipe called "PipeTo" plus this process's ID, serving one client at a time and
 * raising ReceivedMessageEvent for every text line read. Start launches the listening loop on a
 * background task, and it keeps accepting new clients until Stop clears the flag, so handlers run
 * on that task's thread rather than the UI thread.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Threading.Tasks;
using log4net;

namespace Dorribex.Services
{
    class MessageServer
    {

        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public event EventHandler<ReceivedMessageEventArgs> ReceivedMessageEvent;
        private NamedPipeServerStream _pipeStream;
        /// <summary>
        /// Volatile because Stop writes it on one thread while the listening task reads it on
        /// another.
        /// </summary>
        private volatile bool _listening;

        public void Start()
        {
            if (_pipeStream == null)
            {
                _listening = true;
                Task.Factory.StartNew(() => Listen());
            }
        }

        private void Listen()
        {
            // When a client disconnects, the pipe is disposed and a new one is opened for the next
            // launch, until Stop.
            while (_listening)
            {
                // Each pass creates a fresh pipe with the same name and keeps it in _pipeStream so
                // Stop can dispose it.
                using (NamedPipeServerStream pipeStream = _pipeStream = new NamedPipeServerStream("PipeTo" + Process.GetCurrentProcess().Id))
                {
                    _logger.DebugFormat("[Server] Pipe Waiting for connection");
                    pipeStream.WaitForConnection();
                    _logger.DebugFormat("[Server] Pipe connection established");
                    using (StreamReader sr = new StreamReader(pipeStream))
                    {
                        string temp;
                        // ReadLine returns null once the client closes its end, which ends this
                        // client's session.
                        while ((temp = sr.ReadLine()) != null)
                        {
                            _logger.DebugFormat("msg : {0}",temp);
                            if (ReceivedMessageEvent != null)
                                ReceivedMessageEvent.Invoke(this, new ReceivedMessageEventArgs() { Msg = temp });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clearing the flag keeps the loop from opening another pipe; disposing the current one
        /// closes the connection in use.
        /// </summary>
        public void Stop()
        {
            _listening = false;
            if (_pipeStream != null)
                _pipeStream.Dispose();
            _pipeStream = null;
        }

        public class ReceivedMessageEventArgs : EventArgs
        {
            public string Msg { get; set; }
        }

        
    }

}
