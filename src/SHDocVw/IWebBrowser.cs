namespace SHDocVw
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Declared without members: only needed as a base of IWebBrowser2, none of its members is called
    /// through this type.
    /// </summary>
    [ComImport, Guid("EAB22AC1-30C1-11CF-A7EB-0000C05BAE0B"), TypeIdentifier]
    public interface IWebBrowser
    {
    }
}
