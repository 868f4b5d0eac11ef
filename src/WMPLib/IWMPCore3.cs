namespace WMPLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Declared without members: only needed as a base of IWMPPlayer4, none of its members is called
    /// through this type.
    /// </summary>
    [ComImport, Guid("7587C667-628F-499F-88E7-6A6F4E888464"), TypeIdentifier]
    public interface IWMPCore3 : IWMPCore2, IWMPCore
    {
    }
}
