namespace Intel.WiDi.WindowManager.Management.RemotedControlers
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The COM IOleObject (oleidl.h). Only SetClientSite is called, but every method is declared in
    /// vtable order so that each slot is right. Interface pointers and structures that are not used
    /// are passed as IntPtr; DWORD and BOOL as int.
    /// </summary>
    [ComImport, Guid("00000112-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IOleObject
    {
        [PreserveSig]
        int SetClientSite([In, MarshalAs(UnmanagedType.Interface)] IOleClientSite pClientSite);

        [PreserveSig]
        int GetClientSite([MarshalAs(UnmanagedType.Interface)] out IOleClientSite ppClientSite);

        [PreserveSig]
        int SetHostNames([In, MarshalAs(UnmanagedType.LPWStr)] string szContainerApp, [In, MarshalAs(UnmanagedType.LPWStr)] string szContainerObj);

        [PreserveSig]
        int Close(int dwSaveOption);

        [PreserveSig]
        int SetMoniker(int dwWhichMoniker, IntPtr pmk);

        [PreserveSig]
        int GetMoniker(int dwAssign, int dwWhichMoniker, out IntPtr ppmk);

        [PreserveSig]
        int InitFromData(IntPtr pDataObject, int fCreation, int dwReserved);

        [PreserveSig]
        int GetClipboardData(int dwReserved, out IntPtr ppDataObject);

        [PreserveSig]
        int DoVerb(int iVerb, IntPtr lpmsg, [In, MarshalAs(UnmanagedType.Interface)] IOleClientSite pActiveSite, int lindex, IntPtr hwndParent, IntPtr lprcPosRect);

        [PreserveSig]
        int EnumVerbs(out IntPtr ppEnumOleVerb);

        [PreserveSig]
        int Update();

        [PreserveSig]
        int IsUpToDate();

        [PreserveSig]
        int GetUserClassID(out Guid pClsid);

        [PreserveSig]
        int GetUserType(int dwFormOfType, [MarshalAs(UnmanagedType.LPWStr)] out string pszUserType);

        [PreserveSig]
        int SetExtent(int dwDrawAspect, IntPtr psizel);

        [PreserveSig]
        int GetExtent(int dwDrawAspect, IntPtr psizel);

        [PreserveSig]
        int Advise(IntPtr pAdvSink, out int pdwConnection);

        [PreserveSig]
        int Unadvise(int dwConnection);

        [PreserveSig]
        int EnumAdvise(out IntPtr ppenumAdvise);

        [PreserveSig]
        int GetMiscStatus(int dwAspect, out int pdwStatus);

        [PreserveSig]
        int SetColorScheme(IntPtr pLogpal);
    }
}
