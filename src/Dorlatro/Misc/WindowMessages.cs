namespace Dorlatro.Misc
{
    internal enum WindowMessages : uint
    {
        WM_KEYDOWN = 0x0100,
        WM_KEYUP = 0x0101,
        /// <summary>
        /// Sent instead of WM_KEYDOWN for Alt combinations and F10.
        /// </summary>
        WM_SYSKEYDOWN = 0x0104
    }
}
