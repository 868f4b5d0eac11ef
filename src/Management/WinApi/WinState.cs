namespace Intel.WiDi.WindowManager.Management.WinApi
{
    /// <summary>
    /// Valued as the ShowWindow commands SW_SHOWNORMAL, SW_SHOWMINIMIZED and SW_SHOWMAXIMIZED,
    /// so a state can be passed to ShowWindow as it is.
    /// </summary>
    internal enum WinState
    {
        Normalized = 1,
        Minimized = 2,
        Maximized = 3
    }
}
