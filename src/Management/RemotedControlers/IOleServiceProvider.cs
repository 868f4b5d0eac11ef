namespace Intel.WiDi.WindowManager.Management.RemotedControlers
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The COM IServiceProvider (servprov.h), named so as not to be confused with
    /// System.IServiceProvider.
    /// </summary>
    [ComImport, Guid("6D5140C1-7436-11CE-8034-00AA006009FA"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IOleServiceProvider
    {
        /// <summary>
        /// On success ppvObject holds an AddRef'd pointer of the riid interface, released by the
        /// caller.
        /// </summary>
        [PreserveSig]
        int QueryService([In] ref Guid guidService, [In] ref Guid riid, out IntPtr ppvObject);
    }
}
