using System;
using System.ComponentModel;
using Intel.WiDi.WindowManager.Management.WinApi;

namespace Intel.WiDi.WindowManager.ViewModel
{
    /// <summary>
    /// Change notification for every view model, and the window-handle commands of the pads.
    /// </summary>
    internal abstract class ViewModelBase : INotifyPropertyChanged
    {
        private const uint WmAppCommand = 0x0319;

        /// <summary>
        /// The pad's target window; 0 when there is none.
        /// </summary>
        protected int _windowHandle;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Stores the value and notifies, unless it equals the stored one.
        /// </summary>
        protected void SetProperty<T>(ref T field, T value, string propertyName)
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            NotifyPropertyChanged(propertyName);
        }

        /// <summary>
        /// Posts WM_APPCOMMAND with the given APPCOMMAND code (1 back, 14 play/pause, ...) to
        /// _windowHandle; the code travels in the high word of lParam.
        /// </summary>
        protected void SendWinHandleMessage(int command)
        {
            var hWnd = new IntPtr(_windowHandle);
            NativeMethods.PostMessage(hWnd, WmAppCommand, hWnd, new IntPtr(command << 16));
        }

        /// <summary>
        /// Returns the handle of the top-level window with this class and caption, 0 if none.
        /// </summary>
        protected int FindWindow(string className, string caption)
        {
            return NativeMethods.FindWindow(className, caption).ToInt32();
        }
    }
}
