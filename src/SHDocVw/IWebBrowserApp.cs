namespace SHDocVw
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Declared without members: only needed as a base of IWebBrowser2, none of its members is called
    /// through this type.
    /// </summary>
    [ComImport, Guid("0002DF05-0000-0000-C000-000000000046"), TypeIdentifier]
    public interface IWebBrowserApp : IWebBrowser
    {
    }
}
