namespace Intel.WiDi.WindowManager.Management.RemotedControlers
{
    /// <summary>
    /// COM result codes returned by the methods of IWMPRemoteMediaServices that preserve their
    /// signature. Public so that, in this namespace, it is chosen over the runtime's internal
    /// System.HResults.
    /// </summary>
    public enum HResults
    {
        S_OK = 0,
        E_NOTIMPL = unchecked((int)0x80004001)
    }
}
