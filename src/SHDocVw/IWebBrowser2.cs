/*
 * Declares an embedded browser interface that is late-bound through IDispatch. Each member is
 * reached by its DispId rather than by its vtable slot, so the ids must match the browser's type
 * library.
 */
namespace SHDocVw
{
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, TypeIdentifier, Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E"), DefaultMember("Name"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWebBrowser2 : IWebBrowserApp, IWebBrowser
    {
        /// <summary>
        /// Each optional argument goes by reference as a VARIANT, and callers may omit them in COM
        /// calls.
        /// </summary>
        [DispId(104)]
        void Navigate([In, MarshalAs(UnmanagedType.BStr)] string URL, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object Flags, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object TargetFrameName, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object PostData, [In, MarshalAs(UnmanagedType.Struct), Optional] ref object Headers);
        /// <summary>
        /// This is read-only, and the handle comes back as an int.
        /// </summary>
        [DispId(-515)]
        int HWND { get; }
    }
}
