namespace WMPLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Declared without members: only needed as a base of IWMPPlayer4, none of its members is called
    /// through this type.
    /// </summary>
    [ComImport, Guid("D84CCA99-CCE2-11D2-9ECC-0000F8085981"), TypeIdentifier]
    public interface IWMPCore
    {
    }
}
