// Stand-in for the WiDi adapter's library (the adapter's own software, which no registry serves
// and which needs a WiDi adapter in range). Only what the widget calls. No adapter is ever in
// range: initialization succeeds, a scan finds nothing, a connect fails.
namespace NorvaZa
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Answers each request by posting a WiDiNotification to the window given to Initialize.
    /// </summary>
    public class WiDiLibrary : IDisposable
    {
        private IntPtr _window;

        /// <summary>
        /// The library's own version.
        /// </summary>
        public decimal Version
        {
            get { return 2.1M; }
        }

        public bool IsInitialized { get; private set; }

        public bool IsConnected
        {
            get { return false; }
        }

        /// <summary>
        /// Accepts the window and notifies it that the library is initialized; the library then
        /// looks for its default adapter, a scan that completes with none found.
        /// </summary>
        public bool Initialize(uint windowHandle)
        {
            _window = new IntPtr(windowHandle);
            IsInitialized = true;
            return Notify(WiDiNotification.Initialized) && Notify(WiDiNotification.ScanComplete);
        }

        /// <summary>
        /// Starts a scan, which completes with no adapter found.
        /// </summary>
        public bool StartScanForAdapters()
        {
            return IsInitialized && Notify(WiDiNotification.ScanComplete);
        }

        /// <summary>
        /// Connects to the default adapter in the given screen mode; with none in range it fails.
        /// </summary>
        public void ConnectToDefault(int screenMode)
        {
            Notify(WiDiNotification.ConnectFailed);
        }

        public void Dispose()
        {
            IsInitialized = false;
            _window = IntPtr.Zero;
        }

        private bool Notify(WiDiNotification notification)
        {
            return PostMessage(_window, (uint)notification, IntPtr.Zero, IntPtr.Zero);
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
    }
}
