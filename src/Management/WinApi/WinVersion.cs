using System;

namespace Intel.WiDi.WindowManager.Management.WinApi
{
    internal static class WinVersion
    {
        /// <summary>
        /// Maps NT 6.1, 6.2 and 6.3 to Windows 7, 8 and 8.1; any other version is Other. Windows
        /// reports 6.3 only to programs whose manifest declares 8.1 support (app.manifest).
        /// </summary>
        public static WindowsVersion GetWindowsVersion()
        {
            var version = Environment.OSVersion.Version;
            if (Environment.OSVersion.Platform != PlatformID.Win32NT || version.Major != 6)
            {
                return WindowsVersion.Other;
            }

            switch (version.Minor)
            {
                case 1:
                    return WindowsVersion.Win7;
                case 2:
                    return WindowsVersion.Win8;
                case 3:
                    return WindowsVersion.Win81;
                default:
                    return WindowsVersion.Other;
            }
        }
    }
}
