namespace Intel.WiDi.WindowManager.Management.RemotedControlers
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The COM IOleClientSite (oleidl.h), methods in vtable order. Interface pointers that are not
    /// used are passed as IntPtr.
    /// </summary>
    [ComImport, Guid("00000118-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IOleClientSite
    {
        [PreserveSig]
        int SaveObject();

        [PreserveSig]
        int GetMoniker(int dwAssign, int dwWhichMoniker, out IntPtr ppmk);

        [PreserveSig]
        int GetContainer(out IntPtr ppContainer);

        [PreserveSig]
        int ShowObject();

        [PreserveSig]
        int OnShowWindow(int fShow);

        [PreserveSig]
        int RequestNewObjectLayout();
    }
}
