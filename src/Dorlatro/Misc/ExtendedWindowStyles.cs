using System;

namespace Dorlatro.Misc
{
    /// <summary>
    /// Extended window style bits read with GWL_EXSTYLE.
    /// </summary>
    [Flags]
    internal enum ExtendedWindowStyles : uint
    {
        WS_EX_TOPMOST = 0x00000008,
        WS_EX_TOOLWINDOW = 0x00000080
    }
}
