namespace WMPLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Coclass interface of the Windows Media Player object (CLSID 6BF52A52-394A-11D3-B153-00C04F79FAA6);
    /// the GUID is that of its default interface, IWMPPlayer4, so casting the control to this type
    /// queries for IWMPPlayer4.
    /// </summary>
    [ComImport, Guid("6C497D62-8919-413C-82DB-E935FB3EC584"), CoClass(typeof(object)), TypeIdentifier]
    public interface WindowsMediaPlayer : IWMPPlayer4
    {
    }
}
