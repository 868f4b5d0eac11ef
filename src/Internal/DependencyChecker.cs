/*
 * Decides whether the running OS version is at least 6.1 by comparing the major and minor numbers
 * of Environment.OSVersion against two constants.
 */
using System;

namespace Intel.WiDi.WindowManager.Internal
{
    internal static class DependencyChecker
    {
        /// <summary>
        /// TouchInjector requires Windows 7 (NT version 6.1) or higher.
        /// </summary>
        public static bool IsPlatformSupported
        {
            get
            {
                // A higher major passes whatever the minor is, while an equal major needs the
                // minor to reach the minimum, so 6.0 fails and 6.1, 6.3 and 10.0 pass.
                return Environment.OSVersion.Version.Major > MinimumOperatingSystemVersionMajorVersion ||
                       (Environment.OSVersion.Version.Major == MinimumOperatingSystemVersionMajorVersion &&
                        Environment.OSVersion.Version.Minor >= MinimumOperatingSystemMinorVersion);
            }
        }

        private const int MinimumOperatingSystemVersionMajorVersion = 6;
        private const int MinimumOperatingSystemMinorVersion = 1;
    }
}
