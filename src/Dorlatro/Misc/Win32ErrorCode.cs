namespace Dorlatro.Misc
{
    internal enum Win32ErrorCode : uint
    {
        /// <summary>
        /// The value GetLastError reports when the access asked for is refused.
        /// </summary>
        AccessDenied = 5
    }
}
