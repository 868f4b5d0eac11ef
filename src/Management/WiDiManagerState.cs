namespace Intel.WiDi.WindowManager.Management
{
    /// <summary>
    /// IdleUnusable is zero, so a manager that has not seen a transition yet reads as unusable.
    /// </summary>
    internal enum WiDiManagerState
    {
        IdleUnusable,
        IdleWiDiBrandedUnusable,
        IdleWiDiNotConnected,
        IdleWiredConnected,
        ActiveWiredConnected,
        ActiveWiDiBrandedConnected
    }
}
