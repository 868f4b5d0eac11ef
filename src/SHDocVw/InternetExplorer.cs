namespace SHDocVw
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Coclass interface of the InternetExplorer object (CLSID 0002DF01-0000-0000-C000-000000000046);
    /// the GUID is that of its default interface, IWebBrowser2, so casting a shell window to this type
    /// queries for IWebBrowser2.
    /// </summary>
    [ComImport, Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E"), CoClass(typeof(object)), TypeIdentifier]
    public interface InternetExplorer : IWebBrowser2
    {
    }
}
