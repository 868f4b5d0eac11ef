using System;
using System.Drawing;
using System.Windows.Forms;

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
        /// The screen the window is on now, read from the window itself rather than this snapshot:
        /// the one whose centre is nearest the window's centre, as Win7.IsMovableWin decides it; a
        /// minimized window is on screen 0.
        /// </summary>
        public int ScreenIndex
        {
            get
            {
                if (NativeMethods.IsIconic(Window))
                {
                    return 0;
                }

                var rectangle = Win7.GetWinRect(Window, false);
                var winCenter = new Point(rectangle.Left + rectangle.Width / 2, rectangle.Top + rectangle.Height / 2);
                var minDist = int.MaxValue;
                var screenIndex = 0;
                var screens = Screen.AllScreens;
                for (var i = 0; i < screens.Length; i++)
                {
                    var bounds = screens[i].Bounds;
                    var dx = bounds.Left + bounds.Width / 2 - winCenter.X;
                    var dy = bounds.Top + bounds.Height / 2 - winCenter.Y;
                    var dist = (int)Math.Sqrt(Math.Pow(dx, 2) + Math.Pow(dy, 2));
                    if (dist < minDist)
                    {
                        minDist = dist;
                        screenIndex = i;
                    }
                }

                return screenIndex;
            }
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
