namespace SHDocVw
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Coclass interface of the ShellWindows object (CLSID 9BA05972-F6A8-11CF-A442-00A0C90A8F39); the
    /// GUID is that of its default interface, the dual IShellWindows, whose vtable after IDispatch is
    /// get_Count, Item, _NewEnum. Only _NewEnum is declared, behind a placeholder for the two slots
    /// before it, so that foreach enumerates the open shell windows.
    /// </summary>
    [ComImport, Guid("85CB6900-4D95-11CF-960C-0080C7F4EE85"), CoClass(typeof(object)), TypeIdentifier]
    public interface ShellWindows : IEnumerable
    {
        void _VtblGap1_2();

        /// <summary>
        /// IShellWindows::_NewEnum; the IEnumVARIANT it returns is wrapped as an IEnumerator whose
        /// items are the shell windows' IDispatch objects.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }
}
