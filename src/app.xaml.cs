/*
 * Application entry logic. A named mutex enforces a single instance, and a losing instance brings
 * the running one's window forward and exits. If the platform is supported, it creates the shared
 * MainViewModel. Unhandled dispatcher exceptions are marked handled and written to Trace with
 * message and stack trace, so they do not end the process.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Security;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Intel.WiDi.WindowManager.Configuration;
using Intel.WiDi.WindowManager.Internal;
using Intel.WiDi.WindowManager.Management.WinApi;
using Intel.WiDi.WindowManager.ViewModel;

namespace Intel.WiDi.WindowManager
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        private const string ApplicationIdentifier = "{861766CF-7641-46F6-80B6-4CC935FB2F24}";

        private const int UnsupportedOperatingSystemErrorCode = 100;
        private const int UnhandledCriticalException = 200;
        private const int MultipleInstanceRunningError = 300;

        /// <summary>
        /// Built when App's static fields initialize. Initial ownership is granted only if this
        /// call creates the named mutex. If another process already holds it, WaitOne below has to
        /// wait.
        /// </summary>
        private static readonly Mutex SingleInstanceMutex = new Mutex(true, ApplicationIdentifier);
        private static MainViewModel _viewModel;

        internal static MainViewModel ViewModel
        {
            get
            {
                return _viewModel;
            }
        }

        [STAThread]
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // A failed check shuts down with the default exit code. The check itself may already
            // have requested exit code 300.
            if (!MultipleInstanceCheck())
            {
                Current.Shutdown();
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
        }

        private static bool MultipleInstanceCheck()
        {
            try
            {
                // If we can get the mutex objects, we are the only instance
                if (SingleInstanceMutex.WaitOne(TimeSpan.FromSeconds(2), true)) return true;

                // Look for another running instance of the application
                var currentProcess = Process.GetCurrentProcess();
                // The list includes this process too, filtered below to those with a main window.
                var processesByName = Process.GetProcessesByName(currentProcess.ProcessName);
                // Only processes with a main window are shown. ShowWindow with SW_SHOWNORMAL
                // restores and shows the window.
                foreach (var process in processesByName.Where(p => p.MainWindowHandle != IntPtr.Zero))
                {
                    // Attempt to bring the process main window to the top
                    NativeMethods.ShowWindow(process.MainWindowHandle, NativeMethods.SW_SHOWNORMAL);
                    // Shutdown is requested once per matching process. The exit code is
                    // MultipleInstanceRunningError each time.
                    Current.Shutdown(MultipleInstanceRunningError);
                }
            }

            // If any security exception was generated, it means we couldn't even
            // query the application name, so don't try anything
            catch (SecurityException)
            {
            }

            // Reached whenever the mutex was not acquired, whether or not another window was
            // found.
            return false;
        }

        private void ApplicationStartup(object sender, StartupEventArgs e)
        {
            // Runs before the view model is created. Shutdown only queues the exit, so
            // construction still follows.
            PlatformCheck();
            _viewModel = new MainViewModel();
        }

        private static void PlatformCheck()
        {
            // On unsupported platforms it shows a message box, then exits with code 100.
            if (Internal.DependencyChecker.IsPlatformSupported) return;
            MessageBox.Show(WindowManager.Properties.Resources.AppPlatformCheckIntelWiDiWidgetOnlySupports);
            Current.Shutdown(UnsupportedOperatingSystemErrorCode);
        }

        private void UnhandledExceptionHandler(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Set before the null check, so the dispatcher continues even when there is no
            // exception object to report.
            e.Handled = true;
            if (e.Exception == null)
            {
                return;
            }

            var exceptionMessage = new StringBuilder();
            exceptionMessage.AppendFormat("Message {0}\n", e.Exception.Message);
            exceptionMessage.AppendFormat("Stack Trace {0}\n", e.Exception.StackTrace);

            Trace.WriteLine(exceptionMessage.ToString());
            IfNecessaryShowExceptionWindow(exceptionMessage.ToString());
        }

        private static void IfNecessaryShowExceptionWindow(string message)
        {
            var configurationSection = WiDiWidigetSection.Configuration;
            var debugModeEnabled = configurationSection.DebugModeEnabled;
        }
    }
}
