namespace Intel.WiDi.WindowManager.Management
{
    /// <summary>
    /// NotScanning is zero, so a scan may start before any state has been reported.
    /// </summary>
    internal enum AdapterScanState
    {
        NotScanning,
        Scanning,
        Disabled
    }
}
