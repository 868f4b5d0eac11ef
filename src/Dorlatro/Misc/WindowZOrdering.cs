namespace Dorlatro.Misc
{
    /// <summary>
    /// Special hWndInsertAfter values of SetWindowPos.
    /// </summary>
    internal enum WindowZOrdering
    {
        HWND_TOPMOST = -1
    }
}
