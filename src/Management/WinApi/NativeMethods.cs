using System;
using System.Runtime.InteropServices;
using System.Text;
using Dorlatro.Misc;

namespace Intel.WiDi.WindowManager.Management.WinApi
{
    /// <summary>
    /// The Win32 calls of the widget, declared as documented.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Same value as WinState.Normalized; used with the int overload of ShowWindow.
        /// </summary>
        public const int SW_SHOWNORMAL = 1;

        /// <summary>
        /// Returning false stops the enumeration.
        /// </summary>
        public delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        public enum GetWindowLongParam
        {
            GWL_STYLE = -16,
            GWL_EXSTYLE = -20
        }

        [Flags]
        public enum ProcessAccessFlags : uint
        {
            /// <summary>
            /// GetModuleFileNameEx needs both VMRead and QueryInformation on the process handle.
            /// </summary>
            VMRead = 0x0010,
            QueryInformation = 0x0400
        }

        public enum DWMNCRENDERINGPOLICY
        {
            DWMNCRP_DISABLED = 1,
            DWMNCRP_ENABLED = 2
        }

        public enum DWMWINDOWATTRIBUTE
        {
            /// <summary>
            /// A nonzero int keeps the window shown while Aero Peek hides the others.
            /// </summary>
            DWMWA_EXCLUDED_FROM_PEEK = 12
        }

        /// <summary>
        /// Field order matches the Win32 RECT, which sequential layout keeps.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct NativeRect
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        #region user32

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// Overload taking WinState, whose values are the SW_* commands.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ShowWindow(IntPtr hWnd, WinState nCmdShow);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Declared with SetLastError: read the failure through GetLastError below, not through
        /// kernel32.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool IsWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool IsZoomed(IntPtr hWnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool IsIconic(IntPtr hWnd);

        /// <summary>
        /// Style and extended style are 32-bit values, so the int result suffices on 64-bit Windows
        /// too.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        /// <summary>
        /// Returns the characters copied, 0 on failure; nMaxCount is the StringBuilder's capacity
        /// in chars.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        /// <summary>
        /// The callback runs synchronously on the calling thread, before EnumWindows returns.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

        /// <summary>
        /// Either string may be null to match any class or title; returns IntPtr.Zero when nothing
        /// matches.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Bounds in screen coordinates, with Right and Bottom exclusive.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetWindowRect(IntPtr hWnd, out NativeRect lpRect);

        [DllImport("user32.dll")]
        public static extern IntPtr GetTopWindow(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, WinPosFlags uFlags);

        /// <summary>
        /// bRepaint is an int: nonzero repaints the window after the move.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool MoveWindow(IntPtr hWnd, int x, int y, int nWidth, int nHeight, int bRepaint);

        /// <summary>
        /// Returns the thread id; the process id comes back through the out parameter.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        [DllImport("user32.dll")]
        public static extern int GetDisplayConfigBufferSizes(uint flags, out uint numPathArrayElements, out uint numModeInfoArrayElements);

        /// <summary>
        /// The topology id may only be requested with QDC_DATABASE_CURRENT; with other flags the
        /// call fails.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int QueryDisplayConfig(uint flags, ref uint numPathArrayElements, IntPtr pathInfoArray, ref uint numModeInfoArrayElements, IntPtr modeInfoArray, out DisplayHelper.DisplayConfigTopology currentTopologyId);

        [DllImport("user32.dll")]
        public static extern int SetDisplayConfig(uint numPathArrayElements, IntPtr pathArray, uint numModeInfoArrayElements, IntPtr modeInfoArray, uint flags);

        #endregion

        #region kernel32, psapi, dwmapi

        /// <summary>
        /// The error of the last call declared with SetLastError, as the runtime saved it right
        /// after that call; kernel32's own value may already be overwritten by then.
        /// </summary>
        public static uint GetLastError()
        {
            return (uint)Marshal.GetLastWin32Error();
        }

        /// <summary>
        /// Returns IntPtr.Zero on failure; a nonzero handle has to be closed with CloseHandle.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr OpenProcess(ProcessAccessFlags dwDesiredAccess, [MarshalAs(UnmanagedType.Bool)] bool bInheritHandle, uint dwProcessId);

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CloseHandle(IntPtr hObject);

        /// <summary>
        /// lpdwSize goes in as the buffer's capacity in chars and comes back as the length written.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool QueryFullProcessImageName(IntPtr hProcess, uint dwFlags, StringBuilder lpExeName, ref uint lpdwSize);

        /// <summary>
        /// Maps a drive name such as C: to its device path, the form GetProcessImageFileName
        /// returns.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern uint QueryDosDevice(string lpDeviceName, StringBuilder lpTargetPath, uint ucchMax);

        [DllImport("psapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern uint GetModuleFileNameEx(IntPtr hProcess, IntPtr hModule, StringBuilder lpFilename, uint nSize);

        /// <summary>
        /// The result is a device path, not one starting with a drive letter.
        /// </summary>
        [DllImport("psapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern uint GetProcessImageFileName(IntPtr hProcess, StringBuilder lpImageFileName, uint nSize);

        [DllImport("dwmapi.dll")]
        public static extern IntPtr DwmIsCompositionEnabled([MarshalAs(UnmanagedType.Bool)] out bool pfEnabled);

        /// <summary>
        /// cbAttribute is the size of pvAttribute in bytes: 4 for the int passed here.
        /// </summary>
        [DllImport("dwmapi.dll")]
        public static extern int DwmSetWindowAttribute(IntPtr hwnd, DWMWINDOWATTRIBUTE dwAttribute, ref int pvAttribute, int cbAttribute);

        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DeleteObject(IntPtr hObject);

        #endregion
    }
}
