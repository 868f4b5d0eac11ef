using System;
using System.Drawing;

namespace Intel.WiDi.WindowManager.Management.WinApi
{
    /// <summary>
    /// A snapshot of one top-level window: handle, names, state, style and bounds.
    /// </summary>
    internal class WinInfo
    {
        /// <summary>
        /// A public field, so its X, Y, Width and Height can be set one by one.
        /// </summary>
        public Rectangle WindowRectangle;

        public WinInfo()
        {
        }

        public WinInfo(IntPtr window, string className, string titlebarCaption, WinState windowState, WinStyle windowStyle, Rectangle windowRectangle)
        {
            Window = window;
            ClassName = className;
            TitlebarCaption = titlebarCaption;
            WindowState = windowState;
            CanMaximize = (windowStyle & WinStyle.MaximizeBox) != 0;
            CanMinimize = (windowStyle & WinStyle.MinimizeBox) != 0;
            WindowRectangle = windowRectangle;
        }

        public IntPtr Window { get; set; }

        public string ClassName { get; private set; }

        public string TitlebarCaption { get; private set; }

        public WinState WindowState { get; set; }

        public Icon ProgramIcon { get; set; }

        public bool CanMaximize { get; private set; }

        public bool CanMinimize { get; private set; }

        /// <summary>
        /// The screen the window is on now, read from the window itself rather than this snapshot,
        /// as Win7.GetWinScreenIndex decides it.
        /// </summary>
        public int ScreenIndex
        {
            get { return Win7.GetWinScreenIndex(Window); }
        }

        /// <summary>
        /// The other one of screens 0 and 1: where a send or a return takes the window.
        /// </summary>
        public int OtherScreenIndex
        {
            get { return ScreenIndex == 0 ? 1 : 0; }
        }
    }
}
