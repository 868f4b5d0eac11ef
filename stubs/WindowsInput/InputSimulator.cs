// Stand-in for the keyboard-input library (WindowsInput) that the widget uses; no registry serves it. Only the members the widget calls.
using System;
using System.Runtime.InteropServices;

namespace WindowsInput
{
    /// <summary>
    /// Sends keys to the system as real keyboard input through user32 SendInput.
    /// </summary>
    public static class InputSimulator
    {
        /// <summary>
        /// Sends a key-down for <paramref name="keyCode"/>. The key stays logically held until
        /// <see cref="SimulateKeyUp"/> is called for it.
        /// </summary>
        public static void SimulateKeyDown(VirtualKeyCode keyCode)
        {
            SendKey(keyCode, false);
        }

        /// <summary>
        /// Sends a key-up for <paramref name="keyCode"/>.
        /// </summary>
        public static void SimulateKeyUp(VirtualKeyCode keyCode)
        {
            SendKey(keyCode, true);
        }

        /// <summary>
        /// Sends a key-down and then a key-up for <paramref name="keyCode"/>.
        /// </summary>
        public static void SimulateKeyPress(VirtualKeyCode keyCode)
        {
            SimulateKeyDown(keyCode);
            SimulateKeyUp(keyCode);
        }

        /// <summary>
        /// Sends one keyboard event. LWIN is flagged as an extended key. A failure of SendInput
        /// (for example when the input is blocked) is not reported, so that a failed key-down
        /// never keeps the caller from sending the matching key-up.
        /// </summary>
        private static void SendKey(VirtualKeyCode keyCode, bool isKeyUp)
        {
            uint flags = 0;
            if (keyCode == VirtualKeyCode.LWIN)
            {
                flags |= NativeMethods.KEYEVENTF_EXTENDEDKEY;
            }

            if (isKeyUp)
            {
                flags |= NativeMethods.KEYEVENTF_KEYUP;
            }

            var input = new NativeMethods.INPUT
            {
                type = NativeMethods.INPUT_KEYBOARD,
                u = new NativeMethods.InputUnion
                {
                    ki = new NativeMethods.KEYBDINPUT
                    {
                        wVk = (ushort)keyCode,
                        wScan = 0,
                        dwFlags = flags,
                        time = 0,
                        dwExtraInfo = IntPtr.Zero,
                    },
                },
            };

            NativeMethods.SendInput(1, new[] { input }, Marshal.SizeOf(typeof(NativeMethods.INPUT)));
        }

        /// <summary>
        /// The user32 declarations, with the documented INPUT layout (28 bytes on 32-bit,
        /// 40 bytes on 64-bit).
        /// </summary>
        private static class NativeMethods
        {
            public const uint INPUT_KEYBOARD = 1;
            public const uint KEYEVENTF_EXTENDEDKEY = 0x0001;
            public const uint KEYEVENTF_KEYUP = 0x0002;

            [StructLayout(LayoutKind.Sequential)]
            public struct INPUT
            {
                public uint type;
                public InputUnion u;
            }

            [StructLayout(LayoutKind.Explicit)]
            public struct InputUnion
            {
                [FieldOffset(0)]
                public MOUSEINPUT mi;

                [FieldOffset(0)]
                public KEYBDINPUT ki;

                [FieldOffset(0)]
                public HARDWAREINPUT hi;
            }

            [StructLayout(LayoutKind.Sequential)]
            public struct MOUSEINPUT
            {
                public int dx;
                public int dy;
                public uint mouseData;
                public uint dwFlags;
                public uint time;
                public IntPtr dwExtraInfo;
            }

            [StructLayout(LayoutKind.Sequential)]
            public struct KEYBDINPUT
            {
                public ushort wVk;
                public ushort wScan;
                public uint dwFlags;
                public uint time;
                public IntPtr dwExtraInfo;
            }

            [StructLayout(LayoutKind.Sequential)]
            public struct HARDWAREINPUT
            {
                public uint uMsg;
                public ushort wParamL;
                public ushort wParamH;
            }

            // UINT SendInput(UINT cInputs, LPINPUT pInputs, int cbSize);
            [DllImport("user32.dll", SetLastError = true)]
            public static extern uint SendInput(uint nInputs, [In] INPUT[] pInputs, int cbSize);
        }
    }
}
