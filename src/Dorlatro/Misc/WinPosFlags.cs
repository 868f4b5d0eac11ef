using System;

namespace Dorlatro.Misc
{
    /// <summary>
    /// SetWindowPos flags: SWP_NOSIZE, SWP_NOMOVE, SWP_NOZORDER, SWP_NOACTIVATE, SWP_DRAWFRAME.
    /// </summary>
    [Flags]
    internal enum WinPosFlags : uint
    {
        IgnoreResize = 0x0001,
        IgnoreMove = 0x0002,
        IgnoreZOrder = 0x0004,
        DoNotActivate = 0x0010,
        DrawFrame = 0x0020
    }
}
