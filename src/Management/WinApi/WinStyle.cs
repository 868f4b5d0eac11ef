using System;

namespace Intel.WiDi.WindowManager.Management.WinApi
{
    /// <summary>
    /// Window style bits read with GWL_STYLE.
    /// </summary>
    [Flags]
    internal enum WinStyle : uint
    {
        MaximizeBox = 0x00010000,
        MinimizeBox = 0x00020000
    }
}
