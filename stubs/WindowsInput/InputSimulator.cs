// Stand-in for the keyboard-input library (WindowsInput) that the widget uses; no registry serves it. Only the members the widget calls.
using System;
using Stubs;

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

            NativeMethods.Send(input);
        }
    }
}
