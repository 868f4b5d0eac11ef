namespace WMPLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Declared without members: only needed as a base of IWMPPlayer4, none of its members is called
    /// through this type.
    /// </summary>
    [ComImport, Guid("BC17E5B7-7561-4C18-BB90-17D485775659"), TypeIdentifier]
    public interface IWMPCore2 : IWMPCore
    {
    }
}
