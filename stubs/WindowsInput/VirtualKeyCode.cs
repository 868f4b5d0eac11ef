// Stand-in for the keyboard-input library (WindowsInput) that the widget uses; no registry serves it. Only the members the widget calls.
namespace WindowsInput
{
    /// <summary>
    /// Windows virtual-key codes, limited to the keys the widget sends.
    /// </summary>
    public enum VirtualKeyCode : ushort
    {
        /// <summary>
        /// The SHIFT key (VK_SHIFT).
        /// </summary>
        SHIFT = 0x10,

        /// <summary>
        /// The CTRL key (VK_CONTROL).
        /// </summary>
        CONTROL = 0x11,

        /// <summary>
        /// The left Windows key (VK_LWIN).
        /// </summary>
        LWIN = 0x5B,

        /// <summary>
        /// The F21 key (VK_F21).
        /// </summary>
        F21 = 0x84,
    }
}
