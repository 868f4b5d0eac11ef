namespace Intel.WiDi.WindowManager.Management.WinApi
{
    internal enum WindowsVersion
    {
        /// <summary>
        /// Zero, so an unset value reads as Other.
        /// </summary>
        Other,
        Win7,
        Win8,
        Win81
    }
}
