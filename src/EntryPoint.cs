using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Windows;

namespace IxdeRex
{
    /// <summary>
    /// Starts one instance of the app; a later launch hands its file path to the running one over
    /// the named pipe that MainWindow.ListenForMessages serves.
    /// </summary>
    public static class EntryPoint
    {
        public const string InstanceName = "Prirenia";

        /// <summary>
        /// Owned by the running instance; log out releases it so the restarted process gets it.
        /// </summary>
        public static Mutex Mutex = new Mutex(false, InstanceName);

        [STAThread]
        public static void Main(string[] args)
        {
            string filePath = args.Length > 0 ? args[0] : string.Empty;
            if (!TakeMutex())
            {
                SendToRunningInstance(filePath);
                return;
            }

            var app = new Application();
            var splash = new SplashScreen();
            // The splash is topmost, so it closes as the first window opens, before any dialog.
            splash.ContentRendered += (sender, e) =>
            {
                new InitWindow(Mutex, filePath).Show();
                splash.Close();
            };
            app.Run(splash);
        }

        private static bool TakeMutex()
        {
            try
            {
                return Mutex.WaitOne(TimeSpan.FromSeconds(2));
            }
            catch (AbandonedMutexException)
            {
                // A process that ended without releasing it still hands it on.
                return true;
            }
        }

        private static void SendToRunningInstance(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }
            using var pipeClient = new NamedPipeClientStream(".", InstanceName, PipeDirection.Out);
            try
            {
                pipeClient.Connect(5000);
            }
            catch (TimeoutException)
            {
                // The running instance serves the pipe only once its main window is open.
                return;
            }
            using var writer = new StreamWriter(pipeClient);
            writer.WriteLine(filePath);
        }
    }
}
