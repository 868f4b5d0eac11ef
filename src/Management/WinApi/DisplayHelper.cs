using System;
using System.Runtime.InteropServices;

namespace Intel.WiDi.WindowManager.Management.WinApi
{
    /// <summary>
    /// Reads and sets the display topology through the display configuration API of Windows 7
    /// and later.
    /// </summary>
    internal static class DisplayHelper
    {
        private const uint QdcOnlyActivePaths = 0x00000002;
        private const uint QdcDatabaseCurrent = 0x00000004;
        private const uint SdcApply = 0x00000080;
        private const int ErrorSuccess = 0;

        /// <summary>
        /// Sizes of DISPLAYCONFIG_PATH_INFO and DISPLAYCONFIG_MODE_INFO; QueryDisplayConfig fills
        /// buffers of these records, which only the topology read here needs.
        /// </summary>
        private const int PathInfoSize = 72;
        private const int ModeInfoSize = 64;

        /// <summary>
        /// DISPLAYCONFIG_TOPOLOGY_ID values, which are also the SDC_TOPOLOGY_* flags of
        /// SetDisplayConfig. 0 is no topology.
        /// </summary>
        public enum DisplayConfigTopology : uint
        {
            Internal = 0x1,
            Duplicate = 0x2,
            Extend = 0x4,
            External = 0x8
        }

        /// <summary>
        /// The number of active display paths; 0 when it can't be read.
        /// </summary>
        public static int GetNumberofDisplays()
        {
            uint numPaths, numModes;
            if (NativeMethods.GetDisplayConfigBufferSizes(QdcOnlyActivePaths, out numPaths, out numModes) != ErrorSuccess)
            {
                return 0;
            }

            return (int)numPaths;
        }

        /// <summary>
        /// The topology in the current database; 0 when it can't be read.
        /// </summary>
        public static DisplayConfigTopology GetCurrentTopology()
        {
            uint numPaths, numModes;
            if (NativeMethods.GetDisplayConfigBufferSizes(QdcDatabaseCurrent, out numPaths, out numModes) != ErrorSuccess)
            {
                return 0;
            }

            var paths = Marshal.AllocHGlobal((int)Math.Max(numPaths, 1) * PathInfoSize);
            var modes = Marshal.AllocHGlobal((int)Math.Max(numModes, 1) * ModeInfoSize);
            try
            {
                DisplayConfigTopology topology;
                if (NativeMethods.QueryDisplayConfig(QdcDatabaseCurrent, ref numPaths, paths, ref numModes, modes, out topology) != ErrorSuccess)
                {
                    return 0;
                }

                return topology;
            }
            finally
            {
                Marshal.FreeHGlobal(paths);
                Marshal.FreeHGlobal(modes);
            }
        }

        /// <summary>
        /// Applies the topology from the database; true when Windows applied it.
        /// </summary>
        public static bool SetCurrentTopology(DisplayConfigTopology topology)
        {
            return NativeMethods.SetDisplayConfig(0, IntPtr.Zero, 0, IntPtr.Zero, SdcApply | (uint)topology) == ErrorSuccess;
        }

        /// <summary>
        /// Whether user32 has the display configuration API (Windows 7 and later).
        /// </summary>
        public static bool IsLoaded()
        {
            try
            {
                uint numPaths, numModes;
                NativeMethods.GetDisplayConfigBufferSizes(QdcOnlyActivePaths, out numPaths, out numModes);
                return true;
            }
            catch (EntryPointNotFoundException)
            {
                return false;
            }
            catch (DllNotFoundException)
            {
                return false;
            }
        }
    }
}
