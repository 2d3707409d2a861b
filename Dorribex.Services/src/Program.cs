/*
 * Entry point that keeps one running copy. When MutexManager.SingleInstance.Start returns false,
 * it asks each other process named Dorribex.Services to show its window through that process's
 * pipe and exits. Otherwise it sets up logging and animation, runs HxApplicatoinContext until the
 * message loop ends, and then calls MutexManager.SingleInstance.Stop.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Windows.Forms;
using Dorribex.Services.Core.Service;
using Dorribex.Services.Views;
using log4net;
using log4net.Config;
using OBDALIA.Animation;

namespace Dorribex.Services
{
    static class Program
    {
        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            if (!MutexManager.SingleInstance.Start())
            {

                System.Diagnostics.Process me = System.Diagnostics.Process.GetCurrentProcess();

                foreach (System.Diagnostics.Process process in System.Diagnostics.Process.GetProcessesByName("Dorribex.Services"))
                {
                    // Skips this process; the pipe name "PipeTo" plus the target's ID matches the
                    // name MessageServer opens in that process.
                    if (process.Id != me.Id)
                    {
                        using (NamedPipeClientStream pipeStream = new NamedPipeClientStream("PipeTo" + process.Id))
                        {
                            try
                            {
                                // Waits up to 10 seconds for the server; any failure is ignored
                                // and the next process is tried.
                                pipeStream.Connect(10000);
                                using (StreamWriter sw = new StreamWriter(pipeStream))
                                {
                                    sw.AutoFlush = true;
                                    sw.WriteLine("SHOW_MAIN_WINDOW");
                                }
                            }
                            catch {}
                        }
                    }
                }
                return;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            try
            {
                // Sets the working directory to the executable's folder so relative paths resolve
                // there wherever the program was started from.
                String dir = AppDomain.CurrentDomain.BaseDirectory;
                Directory.SetCurrentDirectory(dir);

                XmlConfigurator.Configure();
                Animator.Initialize();
                HxApplicatoinContext ctx = new HxApplicatoinContext();
                Application.Run(ctx);
            }
            catch (Exception ex)
            {
                // Exceptions from startup or the message loop are logged, and the mutex is still
                // released below.
                _logger.ErrorFormat("An unexpected exception occurred. Exception : {0}",ex);
            }
            MutexManager.SingleInstance.Stop();
        }
    }
}
