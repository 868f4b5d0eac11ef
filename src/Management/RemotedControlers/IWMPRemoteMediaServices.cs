namespace Intel.WiDi.WindowManager.Management.RemotedControlers
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Windows Media Player control asks its client site's IServiceProvider for this interface;
    /// when it gets one whose service type is "Remote", it attaches to the running player in remote
    /// mode. Methods in the documented vtable order.
    /// </summary>
    [ComImport, ComVisible(true), Guid("CBB92747-741F-44FE-AB5B-F1A48F3B2A59"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IWMPRemoteMediaServices
    {
        /// <summary>
        /// HRESULT GetServiceType([out] BSTR*): the string is the out value, S_OK is returned
        /// unless the implementation throws.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetServiceType();

        /// <summary>
        /// HRESULT GetApplicationName([out] BSTR*): the string is the out value, S_OK is returned
        /// unless the implementation throws.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetApplicationName();

        /// <summary>
        /// HRESULT GetScriptableObject([out] BSTR*, [out] IDispatch**), the HRESULT returned as is.
        /// </summary>
        [PreserveSig]
        HResults GetScriptableObject([MarshalAs(UnmanagedType.BStr)] out string name, [MarshalAs(UnmanagedType.IDispatch)] out object dispatch);

        /// <summary>
        /// HRESULT GetCustomUIMode([out] BSTR*), the HRESULT returned as is.
        /// </summary>
        [PreserveSig]
        HResults GetCustomUIMode([MarshalAs(UnmanagedType.BStr)] out string file);
    }
}
