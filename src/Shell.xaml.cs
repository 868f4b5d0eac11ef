/*
 * Code-behind for the widget's main window. The constructor binds the window to the shared
 * App.ViewModel, offers Duplicate and Extend as display topologies, restores the saved position
 * and installs a tray icon. OnLoaded then builds the WiDi communication manager from the native
 * window handle, hooks it into the message loop and starts a 100 ms timer. Each timer tick reloads
 * the window list and marks the entries whose handles are in the sent list. View-model events keep
 * the selected topology and widget height in step. Exit releases the manager, tray icon and timer,
 * and closing saves the window position.
 */
namespace Intel.WiDi.WindowManager
{
    #region Namespaces

    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Threading;

    using Intel.WiDi.WindowManager.Management;
    using Intel.WiDi.WindowManager.Management.WinApi;
    using Intel.WiDi.WindowManager.Properties;
    using Intel.WiDi.WindowManager.Utility;
    using Intel.WiDi.WindowManager.ViewModel;

    using Application = System.Windows.Application;
    using Brushes = System.Windows.Media.Brushes;
    using Button = System.Windows.Controls.Button;
    using Cursors = System.Windows.Input.Cursors;
    using DataFormats = System.Windows.Forms.DataFormats;
    using DataObject = System.Windows.Forms.DataObject;
    using DragDropEffects = System.Windows.Forms.DragDropEffects;
    using DragEventArgs = System.Windows.Forms.DragEventArgs;
    using HorizontalAlignment = System.Windows.HorizontalAlignment;
    using ListBox = System.Windows.Controls.ListBox;
    using Panel = System.Windows.Controls.Panel;
    using Size = System.Windows.Size;
    using SystemEvents = Microsoft.Win32.SystemEvents;
    #endregion

    public partial class Shell
    {
        /// <summary>
        /// Null until OnLoaded creates it, which is why CurrentOnExit checks it before stopping it.
        /// </summary>
        private DispatcherTimer _windowListRefresh;
        /// <summary>
        /// Assigned at the start of SetSystemTrayIcon even when the icon resource is missing, and
        /// disposed in CurrentOnExit.
        /// </summary>
        private NotifyIcon _trayIcon;
        /// <summary>
        /// Null until OnLoaded builds it from the window handle, because the handle only exists
        /// once the window is loaded; it is disposed on application exit.
        /// </summary>
        internal WiDiCommunicationManager CommunicationManager;
        /// <summary>
        /// Defaults to Extend. The callback passes each new value to
        /// SelectedDisplayTopology_OnChanged, which applies it to the system, so assigning the
        /// value the property already holds does nothing.
        /// </summary>
        internal static readonly DependencyProperty SelectedDisplayTopologyProperty =
            DependencyProperty.Register(
                "SelectedDisplayTopology",
                typeof(DisplayHelper.DisplayConfigTopology),
                typeof(Shell),
                new UIPropertyMetadata(
                    DisplayHelper.DisplayConfigTopology.Extend,
                    (o, args) => ((Shell)o).SelectedDisplayTopology_OnChanged(
                    (DisplayHelper.DisplayConfigTopology)args.NewValue)));

        internal DisplayHelper.DisplayConfigTopology SelectedDisplayTopology
        {
            get { return (DisplayHelper.DisplayConfigTopology)GetValue(SelectedDisplayTopologyProperty); }
            set { SetValue(SelectedDisplayTopologyProperty, value); }
        }

        /// <summary>
        /// Filled with Duplicate and Extend by InitAvailableTopologies.
        /// </summary>
        internal static readonly DependencyProperty DisplayTopologiesProperty =
            DependencyProperty.Register(
                "DisplayTopologies",
                typeof(ObservableCollection<DisplayHelper.DisplayConfigTopology>),
                typeof(Shell),
                new UIPropertyMetadata(default(PropertyChangedCallback)));

        internal ObservableCollection<DisplayHelper.DisplayConfigTopology> DisplayTopologies
        {
            get { return (ObservableCollection<DisplayHelper.DisplayConfigTopology>)GetValue(DisplayTopologiesProperty); }
            set { SetValue(DisplayTopologiesProperty, value); }
        }

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Shell"/> class.
        /// </summary>
        public Shell()
        {
            // Must run first, because InitAvailableTopologies ends in
            // ResetDisplayTopologySelection, which reads and changes TopologyList.
            this.InitializeComponent();
            this.InitAvailableTopologies();

            // The window and the shared view model reference each other, so the view model can
            // reach this window through MainWindow.
            this.DataContext = App.ViewModel;
            App.ViewModel.MainWindow = this;
            // Cleanup of the manager, tray icon and timer hangs on application exit rather than on
            // window closing.
            Application.Current.Exit += this.CurrentOnExit;
            this.RestoreWindowLocationFromUserConfig();
            this.SetSystemTrayIcon();

            // Overrides any height set by ResetDisplayTopologySelection above. The widget starts
            // collapsed until OnLoaded runs the reset again through
            // ViewModelOnDisplayConfigurationChanged.
            App.ViewModel.WidgetHeight = App.ViewModel.WidgetMinHeight;
            App.ViewModel.IsBottomBorderVisible = false;
            this.btnConnect.Visibility = Visibility.Visible;

        }

        /// <summary>
        /// Offers exactly two topologies and selects Extend, then sizes the widget for the current
        /// display count.
        /// </summary>
        private void InitAvailableTopologies()
        {
            this.DisplayTopologies = new ObservableCollection<DisplayHelper.DisplayConfigTopology>();
            this.DisplayTopologies.Add(DisplayHelper.DisplayConfigTopology.Duplicate);
            this.DisplayTopologies.Add(DisplayHelper.DisplayConfigTopology.Extend);
            // Extend equals the property default, so on a fresh window this assignment raises no
            // change callback and leaves the system topology alone.
            this.SelectedDisplayTopology = DisplayHelper.DisplayConfigTopology.Extend;
            this.ResetDisplayTopologySelection();
        }

        /// <summary>
        /// Creates the notification-area icon from the embedded Application.ico and gives it a menu
        /// with Scan and Exit entries.
        /// </summary>
        private void SetSystemTrayIcon()
        {
            this._trayIcon = new NotifyIcon();

            var uri = new Uri("pack://application:,,,/Application.ico", UriKind.Absolute);

            var streamResourceInfo = Application.GetResourceStream(uri);

            // If the resource cannot be found, the NotifyIcon exists but gets no icon, text or
            // menu and is never made visible.
            if (streamResourceInfo == null)
            {
                return;
            }

            var iconStream = streamResourceInfo.Stream;
            this._trayIcon.Icon = new System.Drawing.Icon(iconStream);
            this._trayIcon.BalloonTipTitle = Properties.Resources.MainWindow_MainWindow_Intel_WiDi_Widget;
            this._trayIcon.Text = Properties.Resources.MainWindow_MainWindow_Intel_WiDi_Widget;
            this._trayIcon.ContextMenuStrip = new ContextMenuStrip();
            this._trayIcon.ContextMenuStrip.Items.Add(Properties.Resources.SystemTrayIconScan, null, OnAdapterScan);
            this._trayIcon.ContextMenuStrip.Items.Add(Properties.Resources.MainWindowSystemTrayContextualExit, null, SystemTaskbarContextualMenuExit);
            // Double-clicking toggles between minimized and normal; a maximized window is left as
            // it is.
            this._trayIcon.DoubleClick += 
                        (sender, args) =>
                            {
                                switch (this.WindowState)
                                {
                                    case WindowState.Minimized:
                                        this.WindowState = WindowState.Normal;
                                        break;
                                    case WindowState.Normal:
                                        this.WindowState = WindowState.Minimized; break;
                                }
                            };
            this._trayIcon.Visible = true;
        }

        /// <summary>
        /// With more than one display, enables the topology list and raises the widget to at least
        /// WIDGET_INIT_HEIGHT, marked as expanded. With one display, collapses everything to
        /// WIDGET_MIN_HEIGHT and clears the list selection.
        /// </summary>
        private void ResetDisplayTopologySelection()
        {
            if (WiDiWindowManager.NumberOfDisplays > 1)
            {
                this.TopologyList.IsEnabled = true;
                if (App.ViewModel.WidgetHeight < MainViewModel.WIDGET_INIT_HEIGHT)
                {
                    App.ViewModel.WidgetHeight = MainViewModel.WIDGET_INIT_HEIGHT;
                    App.ViewModel.IsExpanded = true;
                }
            }
            else
            {   App.ViewModel.IsExpanded = false;
                App.ViewModel.IsControllerExpanded = false;
                TopologyList.IsEnabled = false;
                App.ViewModel.WidgetHeight = MainViewModel.WIDGET_MIN_HEIGHT;
                TopologyList.SelectedIndex = -1;
                if (App.ViewModel.IsControllerExpanded)
                {
                    App.ViewModel.ExpandCollapseControllerCommand.Execute(false);
                }
            }

            // Both the bottom border and the shrink/expand button are shown only while the height
            // is at least WIDGET_INIT_HEIGHT.
            App.ViewModel.IsBottomBorderVisible = 
                App.ViewModel.IsShrinkExpandButtonVisible = 
                    App.ViewModel.WidgetHeight >= MainViewModel.WIDGET_INIT_HEIGHT;
        }

        private void CommunicationManager_Disconnected(object sender, EventArgs e)
        {
            this.btnConnect.Visibility = Visibility.Visible;
        }

        private void CommunicationManager_Connected(object sender, EventArgs e)
        {
            this.btnConnect.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Keys off the display count rather than the connection itself: more than one display
        /// hides the connect button, a single display shows it.
        /// </summary>
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            if (WiDiWindowManager.NumberOfDisplays > 1)
            {
                this.CommunicationManager_Connected(sender, e);
            }
            else
            {
                this.CommunicationManager_Disconnected(sender, e);
            }

        }

        /// <summary>
        /// Values other than Duplicate and Extend clear the list selection but are still applied.
        /// Nothing happens if the view model already reports this topology. When leaving Extend,
        /// the view model restores the display configuration before the new topology is set; for
        /// example, going from Extend to Duplicate restores first and then sets Duplicate.
        /// </summary>
        private void SelectedDisplayTopology_OnChanged(DisplayHelper.DisplayConfigTopology topology)
        {
            switch (topology)
            { 
                case DisplayHelper.DisplayConfigTopology.Duplicate:
                case DisplayHelper.DisplayConfigTopology.Extend:
                    break;
                default:
                    this.TopologyList.SelectedIndex = -1;
                    break;
            }

            if (App.ViewModel.CurrentDisplayTopology == topology)
            {
                return;
            }

            if (App.ViewModel.CurrentDisplayTopology == DisplayHelper.DisplayConfigTopology.Extend)
            {
                App.ViewModel.RestoreDisplayConfiguration();
            }

            DisplayHelper.SetCurrentTopology(topology);
        }

        /// <summary>
        /// Reads the saved Top and Left. Only with a single screen does it pull them back inside
        /// that screen's bounds; with several screens the saved values are used unchanged.
        /// </summary>
        private void RestoreWindowLocationFromUserConfig()
        {
            Top = Settings.Default.Top;
            Left = Settings.Default.Left;

            if (Screen.AllScreens.Length == 1)
            {
                var bounds = Screen.AllScreens[0].Bounds;

                // Checks only the top-left corner, with inclusive edges. For example, bounds with
                // Top 0 and Height 1080 and a saved Top of 1200 move the window to 0, and the
                // corrected value is written back to settings.
                if (Top < bounds.Top || Top > bounds.Top + bounds.Height)
                {
                    Top = bounds.Top;
                    Settings.Default.Top = bounds.Top;
                }

                if (Left < bounds.Left || Left > bounds.Left + bounds.Width)
                {
                    Left = bounds.Left;
                    Settings.Default.Left = bounds.Left;
                }
            }
        }

        /// <summary>
        /// Runs on application exit and disposes whatever was created. Each member is null-checked
        /// because exit can occur before OnLoaded.
        /// </summary>
        private void CurrentOnExit(object sender, ExitEventArgs exitEventArgs)
        {
            if (this.CommunicationManager != null)
            {
                this.CommunicationManager.Dispose();
            }

            if (this._trayIcon != null)
            {
                this._trayIcon.Dispose();
            }

            if (this._windowListRefresh == null)
            {
                return;
            }

            this._windowListRefresh.Stop();
            this._windowListRefresh = null;
        }

        /// <summary>
        /// A maximized window saves its RestoreBounds, and a normal one saves its current position.
        /// A minimized window keeps the last saved values, although settings are still saved.
        /// </summary>
        private void OnClosing(object sender, CancelEventArgs cancelEventArgs)
        {
            if (this.WindowState == WindowState.Maximized)
            {
                Settings.Default.Top = RestoreBounds.Top;
                Settings.Default.Left = RestoreBounds.Left;
            } else if (this.WindowState != WindowState.Minimized) {
                Settings.Default.Top = Top;
                Settings.Default.Left = Left;
            }

            Settings.Default.Save();
        }

        /// <summary>
        /// Switches to Extend only if DisplayHelper reports itself loaded; otherwise it does
        /// nothing.
        /// </summary>
        private void ChangeToExtendMode()
        {
            if (DisplayHelper.IsLoaded())
            {
                DisplayHelper.SetCurrentTopology(DisplayHelper.DisplayConfigTopology.Extend);
            }

        }

        /// <summary>
        /// Performs setup that needs a real window handle, so it runs after the constructor.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            var currentWindow = new WindowInteropHelper(this);

            // The explicit cast keeps only the low 32 bits of the handle in the default unchecked
            // context.
            var nativeHandle = (uint)currentWindow.Handle.ToInt64();
            this.CommunicationManager = new WiDiCommunicationManager(nativeHandle);
            // Lets the communication manager see this window's messages; the hook is skipped if
            // the window has no HwndSource.
            var source = (PresentationSource.FromVisual(this)) as HwndSource;
            if (source != null)
            {
                source.AddHook(this.CommunicationManager.WndProc);
            }

            SystemEvents.DisplaySettingsChanged += this.SystemEvents_DisplaySettingsChanged;
            // Called once with null arguments to set the connect button for the current display
            // count; the handler ignores both arguments.
            this.SystemEvents_DisplaySettingsChanged(null, null);


            App.ViewModel.Init();


            // Forces Extend at startup if the system is in any other topology.
            if (DisplayHelper.GetCurrentTopology() != DisplayHelper.DisplayConfigTopology.Extend)
            {
                ChangeToExtendMode();
            }
            App.ViewModel.AdapterScan += this.ViewModelOnAdapterScan;
            App.ViewModel.CurrentDisplayTopology_OnChanged += this.ViewModelOnDisplayConfigurationChanged;
            App.ViewModel.WiDiWindow_OnChanged += lstWindowItems_SelectionChanged;

            // Syncs the topology selection and widget height with the view model once, since the
            // event may not fire before the first change.
            this.ViewModelOnDisplayConfigurationChanged(this, new PropertyChangedEventArgs("CurrentDisplayTopology"));

            // A DispatcherTimer ticks on the UI thread, so the tick handler can touch the list box
            // directly.
            this._windowListRefresh = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
            this._windowListRefresh.Tick += this.WindowListRefreshOnTick;
            this._windowListRefresh.Start();
        }



        private static void OnAdapterScan(object sender, EventArgs e)
        {
            App.ViewModel.StartAdapterScan();
        }

        private static void SystemTaskbarContextualMenuExit(object sender, EventArgs e)
        {
            Application.Current.Shutdown();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shows text as a balloon tip from the tray icon; duration is in milliseconds.
        /// </summary>
        public void ShowMessage(String message, int duration)  //time in milliseconds
        {
            if (this._trayIcon == null)
            {
                return;
            }

            this._trayIcon.BalloonTipText = message;
            this._trayIcon.ShowBalloonTip(duration);

        }

        #endregion

        /// <summary>
        /// Reloads the window list every tick. If the list is empty, it removes the control pad and
        /// stops.
        /// </summary>
        private void WindowListRefreshOnTick(object sender, EventArgs eventArgs)
        {

            App.ViewModel.LoadWindowCollection();

            if (this.lstWindowItems.Items.Count == 0)
            {
                App.ViewModel.RemoveControlPad();
                return;
            }

            // Clears every mark first, so only windows still in the sent list stay selected after
            // this tick.
            foreach (WindowListItemViewModel listViewItem in this.lstWindowItems.Items)
            {
                listViewItem.IsSelected = false;
            }


            if (App.ViewModel.WiDiWindowsSentList != null && App.ViewModel.WiDiWindowsSentList.Count > 0)
            {
                foreach (WindowListItemViewModel listViewItem in this.lstWindowItems.Items)
                {
                    // The sent list is keyed by the window handle as an int.
                    if (App.ViewModel.WiDiWindowsSentList.ContainsKey(listViewItem.WindowInformation.Window.ToInt32()))
                    {
                        listViewItem.IsSelected = true;
                        // When several windows match, SelectedIndex ends on the last match in list
                        // order.
                        this.lstWindowItems.SelectedIndex = this.lstWindowItems.Items.IndexOf(listViewItem);
                    }
                }
            }
            else
            {
                //none of the windows has been sent to WiDi
                this.lstWindowItems.SelectedIndex = -1;
                // Keeps the control pad when the user opened the board themselves.
                if (IsBoardUserControlled())
                {
                    return;
                }

                App.ViewModel.RemoveControlPad();
            }
        }

        /// <summary>
        /// True only when the user expanded the controller and the controller mode is the enum's
        /// zero value.
        /// </summary>
        private bool IsBoardUserControlled()
        {
            return App.ViewModel.IsControllerUserExpanded &&
                                App.ViewModel.ControllerManager.Mode == default(ControllerMode);
        }

        /// <summary>
        /// Copies the view model's topology into the bound property, which may apply it through the
        /// change callback, then resizes the widget.
        /// </summary>
        private void ViewModelOnDisplayConfigurationChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            this.SelectedDisplayTopology = App.ViewModel.CurrentDisplayTopology;
            ResetDisplayTopologySelection();
        }


        private void ViewModelOnAdapterScan(object sender, AdapterScanEventArgs adapterScanEventArgs)
        {
        }

        /// <summary>
        /// Windows 8.1 opens the connect UI through a key chord: the modifiers are held down, F21
        /// is pressed, then the modifiers are released. Windows 7 and 8 use the WiDi library. Any
        /// other version does nothing.
        /// </summary>
        private void btnConnect_Click(object sender, RoutedEventArgs e)
        {
            if (WinVersion.GetWindowsVersion() == WindowsVersion.Win81)
            {
                //simulate win + shift + ctrl + F21
                WindowsInput.InputSimulator.SimulateKeyDown(WindowsInput.VirtualKeyCode.LWIN);
                WindowsInput.InputSimulator.SimulateKeyDown(WindowsInput.VirtualKeyCode.SHIFT);
                WindowsInput.InputSimulator.SimulateKeyDown(WindowsInput.VirtualKeyCode.CONTROL);
                WindowsInput.InputSimulator.SimulateKeyPress(WindowsInput.VirtualKeyCode.F21);
                WindowsInput.InputSimulator.SimulateKeyUp(WindowsInput.VirtualKeyCode.LWIN);
                WindowsInput.InputSimulator.SimulateKeyUp(WindowsInput.VirtualKeyCode.SHIFT);
                WindowsInput.InputSimulator.SimulateKeyUp(WindowsInput.VirtualKeyCode.CONTROL);
            }
            else if (WinVersion.GetWindowsVersion() == WindowsVersion.Win7 || WinVersion.GetWindowsVersion() == WindowsVersion.Win8)
            {
                // The library is initialized again if needed, and the scan runs only when
                // initialization succeeded; failures are only traced.
                try
                {
                    //re-initialize library
                    if (!this.CommunicationManager.IsInitialized())
                    {
                        if (!this.CommunicationManager.Initialize())
                        {
                            Trace.WriteLine("Failed to initialize Intel WiDi Library.");
                        }
                    }

                    if (this.CommunicationManager.IsInitialized())
                    {
                        // Restores the main window of the first running process with that name, if
                        // there is one.
                        var process = Process.GetProcessesByName("WiDiApp");
                        if (process.Length > 0)
                        {
                            NativeMethods.ShowWindow(process[0].MainWindowHandle, NativeMethods.SW_SHOWNORMAL);
                        }

                        if (!this.CommunicationManager.StartScanForAdapters())
                        {
                            Trace.WriteLine("Failed to scan for Widi adapters.");
                        }
                    }


                }
                catch (COMException ex)
                {
                    Trace.WriteLine(string.Format("Failed to initialize Intel WiDi Library with exception: {0}", ex.Message));
                }

            }
        }

        private void MenuButton_Click(object sender, RoutedEventArgs e)
        {
            App.ViewModel.ShowHideMenu();
        }

        private void StartStopButton_Click(object sender, RoutedEventArgs e)
        {
            App.ViewModel.SendTopMostWindowToWiDiScreen();
        }

        /// <summary>
        /// Forwards the drag delta to the view model, which owns the widget height.
        /// </summary>
        private void BottomThumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            App.ViewModel.ChangeWidgetHeightCommand.Execute(e);
        }

        /// <summary>
        /// Lets the view model shut down before the application ends.
        /// </summary>
        private void WidgetClosed(object sender, EventArgs e)
        {
            App.ViewModel.OnShutdown();
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Raised by the view model's WiDiWindow_OnChanged; it scrolls the list back to its first
        /// item.
        /// </summary>
        private void lstWindowItems_SelectionChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (this.lstWindowItems.Items.Count > 0)
            {
                this.lstWindowItems.ScrollIntoView(this.lstWindowItems.Items[0]);
            }
        }

    }
}
