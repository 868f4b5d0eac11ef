namespace Intel.WiDi.WindowManager.Management.RemotedControlers
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The COM IOleObject (oleidl.h). Only SetClientSite, its first method, is called, so the later
    /// methods are not declared.
    /// </summary>
    [ComImport, Guid("00000112-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IOleObject
    {
        [PreserveSig]
        int SetClientSite([In, MarshalAs(UnmanagedType.Interface)] IOleClientSite pClientSite);
    }
}
