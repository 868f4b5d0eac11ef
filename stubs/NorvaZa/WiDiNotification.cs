// Stand-in for the WiDi adapter's library (the adapter's own software, which no registry serves
// and which needs a WiDi adapter in range). Only what the widget calls.
namespace NorvaZa
{
    /// <summary>
    /// The window messages the library posts to the window it was initialized for (WM_APP range).
    /// </summary>
    public enum WiDiNotification
    {
        Initialized = 0x8401,
        InitializeFailed,
        AdapterFound,
        ScanComplete,
        Connected,
        ConnectFailed,
        Disconnected,
        DisconnectFailed
    }
}
