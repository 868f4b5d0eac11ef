namespace Intel.WiDi.WindowManager.Management
{
    using System;

    using NorvaZa;

    /// <summary>
    /// Wraps the WiDi adapter's library for one window: requests go to the library, and the
    /// library's notifications, posted to that window, come back through WndProc as events.
    /// </summary>
    internal class WiDiCommunicationManager : IDisposable
    {
        /// <summary>
        /// The first library version the widget fully supports.
        /// </summary>
        private const decimal SupportedVersion = 2.1M;

        private readonly uint _handle;

        private WiDiLibrary _library;

        /// <summary>
        /// Initializes a new instance for the window that receives the library's notifications.
        /// </summary>
        public WiDiCommunicationManager(uint handle)
        {
            this._handle = handle;
            this._library = new WiDiLibrary();
        }

        public event EventHandler Initialized;

        public event EventHandler InitializeFailed;

        public event EventHandler AdapterFound;

        public event EventHandler ScanComplete;

        public event EventHandler Connected;

        public event EventHandler ConnectFailed;

        public event EventHandler Disconnected;

        public event EventHandler DisconnectFailed;

        /// <summary>
        /// Set when a scan reports the default adapter; cleared by the window manager.
        /// </summary>
        public bool DefaultAdapterFoundOnNetwork { get; set; }

        public bool IsWiDiSupported
        {
            get { return this._library != null; }
        }

        public bool IsWiDi21
        {
            get { return this.GetWiDiVersion() >= SupportedVersion; }
        }

        public bool IsWiDiLessThanSupportedVersion
        {
            get
            {
                var version = this.GetWiDiVersion();
                return version >= 0.0M && version < SupportedVersion;
            }
        }

        /// <summary>
        /// The library's version; -1 when no WiDi library is there.
        /// </summary>
        public decimal GetWiDiVersion()
        {
            return this._library != null ? this._library.Version : -1.0M;
        }

        /// <summary>
        /// Asks the library to initialize for the window; true when it accepted.
        /// </summary>
        public bool Initialize()
        {
            return this._library != null && this._library.Initialize(this._handle);
        }

        public bool IsInitialized()
        {
            return this._library != null && this._library.IsInitialized;
        }

        public bool StartScanForAdapters()
        {
            return this._library != null && this._library.StartScanForAdapters();
        }

        public bool IsConnected()
        {
            return this._library != null && this._library.IsConnected;
        }

        /// <summary>
        /// Connects to the default adapter in the Extend topology; the outcome arrives as
        /// Connected or ConnectFailed.
        /// </summary>
        public void ConnectToDefault()
        {
            if (this._library != null)
            {
                this._library.ConnectToDefault((int)SM.Extended);
            }
        }

        /// <summary>
        /// Hook for the window's messages (HwndSourceHook): raises the event of each library
        /// notification and marks it handled; other messages pass on.
        /// </summary>
        public IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            EventHandler handler;
            switch ((WiDiNotification)msg)
            {
                case WiDiNotification.Initialized:
                    handler = this.Initialized;
                    break;
                case WiDiNotification.InitializeFailed:
                    handler = this.InitializeFailed;
                    break;
                case WiDiNotification.AdapterFound:
                    // A nonzero wParam marks the default adapter.
                    if (wParam != IntPtr.Zero)
                    {
                        this.DefaultAdapterFoundOnNetwork = true;
                    }

                    handler = this.AdapterFound;
                    break;
                case WiDiNotification.ScanComplete:
                    handler = this.ScanComplete;
                    break;
                case WiDiNotification.Connected:
                    handler = this.Connected;
                    break;
                case WiDiNotification.ConnectFailed:
                    handler = this.ConnectFailed;
                    break;
                case WiDiNotification.Disconnected:
                    handler = this.Disconnected;
                    break;
                case WiDiNotification.DisconnectFailed:
                    handler = this.DisconnectFailed;
                    break;
                default:
                    return IntPtr.Zero;
            }

            handled = true;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Releases the library; every later request answers false.
        /// </summary>
        public void Dispose()
        {
            if (this._library != null)
            {
                this._library.Dispose();
                this._library = null;
            }
        }
    }
}
