/*
 * Backs one entry in the window list. It keeps a WinInfo snapshot of a desktop window and whether
 * that window is on the computer screen or the WiDi screen. The location drives a pair of start
 * and stop arrows: one is shown fully opaque and the other is hidden at zero opacity. Clicks do
 * not move windows here; they call back through the NotifyWants… delegates the owner assigns, then
 * ask MainView to update selection. The program icon is converted lazily into a WPF bitmap and
 * cached.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Intel.WiDi.WindowManager.Management.WinApi;

namespace Intel.WiDi.WindowManager.ViewModel
{
    class WindowListItemViewModel : ViewModelBase
    {
        private bool _startArrowIsVisible;
        private double _startArrowOpacity;
        private bool _stopArrowIsVisible;
        private double _stopArrowOpacity;
        private WindowListItemLocation _windowLocation;
        private WindowState _windowState;
        /// <summary>
        /// Cache for the converted icon. Once set, it is never rebuilt, even if WindowInformation
        /// is later replaced.
        /// </summary>
        private BitmapSource programIcon;
        private bool _isSelected;
        private MainViewModel _mainView;

        /// <summary>
        /// Starts on the computer screen, with the start arrow shown at opacity 1 and the stop
        /// arrow hidden at opacity 0.
        /// </summary>
        public WindowListItemViewModel(WinInfo windowInformation)
        {
            WindowInformation = windowInformation;
            WindowLocation = WindowListItemLocation.ComputerScreen;
            StartArrowOpacity = 1;
            StartArrowIsVisible = true;
            StopArrowOpacity = 0;
            StopArrowIsVisible = false;
        }

        public WinInfo WindowInformation
        {
            get; private set;
        }

        /// <summary>
        /// Called by GoToWiDiScreenCommand with this item. While it is null, the command does
        /// nothing. NotifyWantsReturnFromWiDiScreen works the same way for the return command.
        /// </summary>
        public Action<WindowListItemViewModel> NotifyWantsGoToWiDiScreen { get; set; }

        public Action<WindowListItemViewModel> NotifyWantsReturnFromWiDiScreen { get; set; }

        public UserControl View { get; set; }

        public WindowListItemLocation WindowLocation
        {
            get
            {
                return _windowLocation;
            }
            // Each arrow is hidden before the other is shown. Values other than the two handled
            // cases leave all arrow properties unchanged.
            set
            {
                _windowLocation = value;

                switch (_windowLocation)
                {
                    case WindowListItemLocation.ComputerScreen:
                        StopArrowOpacity = 0;
                        StopArrowIsVisible = false;
                        StartArrowIsVisible = true;
                        StartArrowOpacity = 1;
                        break;
                    case WindowListItemLocation.WiDiScreen:
                        StartArrowOpacity = 0;
                        StartArrowIsVisible = false;
                        StopArrowIsVisible = true;
                        StopArrowOpacity = 1;
                        break;
                } 
            }
        }

        /// <summary>
        /// The state comparison is taken before either branch runs, because the title branch may
        /// already replace WindowInformation. If the caption changes from "A" to "B" with the same
        /// state, only WindowTitle is notified. If neither caption nor state differs, the new
        /// snapshot is dropped and any other changed fields in it are not picked up.
        /// </summary>
        public void UpdateWindowInformation(WinInfo windowInformation)
        {
            var windowStateChanged = WindowInformation.WindowState != windowInformation.WindowState;
            if (WindowInformation.TitlebarCaption != windowInformation.TitlebarCaption)
            {
                WindowInformation = windowInformation;
                NotifyPropertyChanged("WindowTitle");
            }

            if (windowStateChanged)
            {
                WindowInformation = windowInformation;
                NotifyPropertyChanged("WindowState");
            }
        }

        /// <summary>
        /// Reads the current snapshot, so it changes only when UpdateWindowInformation swaps it in.
        /// </summary>
        public string WindowTitle
        {
            get
            {
                return WindowInformation.TitlebarCaption;
            }
        }

        /// <summary>
        /// Backed by its own field. It is set independently of WindowInformation.WindowState.
        /// </summary>
        public WindowState WindowState
        {
            get
            {
                return _windowState;
            }
            set
            {
                _windowState = value;
                NotifyPropertyChanged("WindowState");
            }
        }

        /// <summary>
        /// On first successful read, the native icon handle is wrapped with Icon.FromHandle, drawn
        /// to a GDI+ bitmap, and converted. It stays null while there is no window information or
        /// icon, and it is retried on every read until it succeeds.
        /// </summary>
        public BitmapSource ProgramIcon
        {
            get
            {
                if (programIcon != null)
                {
                    return programIcon;
                }

                if (WindowInformation != null && WindowInformation.ProgramIcon != null)
                {
                    var icon = System.Drawing.Icon.FromHandle(WindowInformation.ProgramIcon.Handle);
                    using (var bitmap = icon.ToBitmap())
                    {
                        programIcon = LoadBitmap(bitmap);
                    }
                }
             
                return programIcon;
            }
        }

        /// <summary>
        /// Converts a GDI+ bitmap to a WPF BitmapSource through the HBITMAP of a clone, then frees
        /// the clone and its HBITMAP. A null source throws.
        /// </summary>
        private static BitmapSource LoadBitmap(Bitmap source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            // The conversion works on a clone so the caller's bitmap can be disposed
            // independently. A clone that is not a Bitmap yields null.
            var clone = source.Clone() as Bitmap;
            if (clone == null)
            {
                return null;
            }
            else
            {
                // GetHbitmap allocates a GDI object that the finally block releases with
                // DeleteObject. That release runs even if CreateBitmapSourceFromHBitmap throws.
                var hBitmap = clone.GetHbitmap();
                try
                {
                    return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                }
                finally
                {
                    NativeMethods.DeleteObject(hBitmap);
                    clone.Dispose();
                }
            }
        }

        /// <summary>
        /// This and the other three arrow setters raise change notification on every assignment,
        /// even when the value is the same.
        /// </summary>
        public bool StartArrowIsVisible
        {
            get
            {
                return _startArrowIsVisible;
            }
            set
            {
                _startArrowIsVisible = value;
                NotifyPropertyChanged("StartArrowIsVisible");
            }
        }

        public double StartArrowOpacity
        {
            get
            {
                return _startArrowOpacity;
            }
            set
            {
                _startArrowOpacity = value;
                NotifyPropertyChanged("StartArrowOpacity");
            }
        }

        public bool StopArrowIsVisible
        {
            get
            {
                return _stopArrowIsVisible;
            }
            set
            {   _stopArrowIsVisible = value;
                NotifyPropertyChanged("StopArrowIsVisible");
            }
        }

        public double StopArrowOpacity
        {
            get
            {
                return _stopArrowOpacity;
            }
            set
            {
                _stopArrowOpacity = value;
                NotifyPropertyChanged("StopArrowOpacity");
            }
        }

        /// <summary>
        /// Each read builds a new RelayCommand that can always execute. It passes this item, not
        /// the command parameter, to the callback.
        /// </summary>
        public ICommand GoToWiDiScreenCommand
        {
            get
            {
                return new RelayCommand(
                    param =>
                    {
                        if (NotifyWantsGoToWiDiScreen != null)
                        {
                            NotifyWantsGoToWiDiScreen(this);  
                        }
                    },
                    param => true);
            }
        }

        public ICommand ReturnFromWiDiScreenCommand
        {
            get
            {
                return new RelayCommand(
                    param =>
                    {
                        if (NotifyWantsReturnFromWiDiScreen != null)
                        {
                            NotifyWantsReturnFromWiDiScreen(this);  
                        }
                    },
                    param => true);
            }
        }

        public MainViewModel MainView
        {
            get
            {
                return _mainView;
            }
            set
            {
                // Assigning the same view model again is ignored. No change notification is raised
                // either way.
                if (MainView == value)
                {
                    return;
                }

                _mainView = value;
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // Notifies only on an actual change, so re-selecting an item raises nothing.
                if (IsSelected == value)
                {
                    return;
                }

                _isSelected = value;

                NotifyPropertyChanged("IsSelected");
            }
        }

        void ReturnFromSecondScreenMouseLeftButtonDown()
        {
            ReturnFromWiDiScreenCommand.Execute(null);
        }

        void SendToSecondScreenMouseLeftButtonDown()
        {
            GoToWiDiScreenCommand.Execute(null);
        }

        /// <summary>
        /// Picks the direction from the stop arrow, which the WindowLocation setter shows only on
        /// the WiDi screen. A window there is sent back, and any other is sent out.
        /// </summary>
        public void AmbiguousDirectionMouseLeftButtonDown()
        {
            if (StopArrowIsVisible)
            {
                ReturnFromSecondScreenMouseLeftButtonDown();
            }
            else
            {
                SendToSecondScreenMouseLeftButtonDown();
            }

            // MainView must be set by then, or this throws NullReferenceException. This call runs
            // after the move callback.
            MainView.ChangeListItemsSelection(this);
        }
    }
}
