namespace Intel.WiDi.WindowManager.Management
{
    internal enum SendAction
    {
        /// <summary>
        /// Zero, the default, so an unset action maximizes.
        /// </summary>
        MaximizeAndRememberState,
        RestorePreviousState
    }
}
