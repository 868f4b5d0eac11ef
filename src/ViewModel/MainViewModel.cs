/*
 * Tracks the desktop's top-level windows as WindowListItemViewModel items, moves a chosen window
 * to the WiDi screen or back through WiDiWindowManager, and keeps the list ordered with
 * WiDi-screen windows first. Each refresh goes from Manager.RefreshWindowList into
 * UpdateWindowListMenu, which rebuilds the ranked WiDi and non-WiDi dictionaries, syncs
 * WindowItems, reorders them and updates the start/stop arrows. Init must run once MainWindow is
 * set, because it casts MainWindow to Shell and creates Manager, which later calls use. The view
 * model also drives the widget's height, its shrink/expand state and the controller pad for the
 * selected window. On shutdown it returns sent windows and restores the display topology captured
 * at construction.
 */
namespace Intel.WiDi.WindowManager.ViewModel
{
    #region Using Directives
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;
    using Configuration;
    using Management;
    using Management.WinApi;
    using Microsoft.Win32;
    using Utility;
    using View;
    using Button = System.Windows.Controls.Button;
    #endregion

    /// <summary>
    /// Every bindable property below raises its change notification through ViewModelBase's
    /// NotifyPropertyChanged or SetProperty, so any new property must do the same to reach the
    /// view.
    /// </summary>
    internal class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Captured once when the object is built, before Init may force Extend mode; Init uses it
        /// as the first CurrentDisplayTopology, and RestoreOriginalTopology puts it back on
        /// shutdown.
        /// </summary>
        private readonly DisplayHelper.DisplayConfigTopology _originalDisplayTopology =
            DisplayHelper.GetCurrentTopology();

        private bool _isExpanded = true;
        private double _widgetHeight = WIDGET_INIT_HEIGHT;
        /// <summary>
        /// NaN means the widget has never been shrunk; ShrinkExpandCommandExecuted saves the
        /// expanded height here and falls back to WIDGET_INIT_HEIGHT while it is still NaN.
        /// </summary>
        private double _widgetHeightWhenExpandedStore = Double.NaN;
        private double _widgetWidth = 280.0;
        private bool _menuIsHitTestVisible;
        /// <summary>
        /// Tells ShowHideMenu which storyboard to play next; it flips on every ShowHideMenu call,
        /// so it must only change there.
        /// </summary>
        private bool _menuIsVisible;
        private BitmapSource _programIcon;
        // as we start a WiDi window which has been selected, we should maintain an ordered dictionary
        // of the started WiDi windows. the order is very important and should reflect the z-Order

        // to add a window, use method AddWiDiWindowToList(int)
        // this will add it to the from we (should have) removed it
        // before or just adding it

        // use the RemoveWiDiWindowFromList when we are no longer in WiDi mode
        // this is necessary because the user can swap windows or restore windows while the remote is
        // in WiDi mode.
        private Dictionary<int, int> _widiWindowsList;
        /// <summary>
        /// Key and value are the same handle; AddWiDiWindowToList clears it before adding, so that
        /// path leaves exactly one entry, and ReturnAppsOnShutdown uses it to pick the windows to
        /// send back.
        /// </summary>
        private Dictionary<int, int> _widiWindowsSentList;
        /// <summary>
        /// Maps a handle to its 1-based rank among windows whose OtherScreenIndex is 1, in the
        /// order the manager listed them; rebuilt from scratch on every refresh.
        /// </summary>
        private Dictionary<int, int> _nonWidiWindowsList;

        private bool _ringIsHitTestVisible;
        private bool _startArrowIsVisible;
        private double _startArrowOpacity;
        private bool _stopArrowIsVisible;
        private double _stopArrowOpacity;
        private string _windowTitle;
        private DisplayHelper.DisplayConfigTopology _currentDisplayTopology;
        private ICommand _changeWidgetHeightCommand;
        /// <summary>
        /// Used as the expanded minimum height, the fallback expanded height and the threshold that
        /// ChangeWidgetHeight will not drag below when more than one display exists.
        /// </summary>
        public const double WIDGET_INIT_HEIGHT = 331.2;
        /// <summary>
        /// Evaluates to 103.0; it is both the shrunk height and the starting value of
        /// _widgetMinHeight.
        /// </summary>
        public const double WIDGET_MIN_HEIGHT = 96.0f + 7.0f;
        /// <summary>
        /// Passed as the duration argument to Shell.ShowMessage for transition messages.
        /// </summary>
        private const int DefaultMessageTime = 10;

        private ControllerManagerViewModel _controllerManager;
        private ICommand _shrinkExpandCommand;
        private bool _isControllerExpanded ;
        private bool _isControllerUserExpanded;
        private ICommand _expandCollapseControllerCommand;
        /// <summary>
        /// Holds whether the pad was open when the widget was shrunk, so expanding can reopen it.
        /// </summary>
        private bool _isControllerExpandedStore;
        /// <summary>
        /// Process id of the last window sent to the WiDi screen; 0 means none has been recorded,
        /// which disables the media player re-adding check in UpdateWindowListMenu.
        /// </summary>
        private uint _lastMediaPlayerID;
        private double _widgetMinHeight = WIDGET_MIN_HEIGHT;
        private bool _isBottomBorderVisible = true;
        private bool _isShrinkExpandButtonVisible = true;

        public event EventHandler<AdapterScanEventArgs> AdapterScan;
        public event PropertyChangedEventHandler CurrentDisplayTopology_OnChanged;
        /// <summary>
        /// Raised by SendToWiDiScreen after every send.
        /// </summary>
        public event PropertyChangedEventHandler WiDiWindow_OnChanged;

        /// <summary>
        /// Created lazily, so reads through this property never see null; RemoveWiDiWindowFromList
        /// reads the field directly so that removing does not create an empty dictionary.
        /// </summary>
        private Dictionary<int, int> WiDiWindowsList
        {
            get
            {
                return (_widiWindowsList ?? (_widiWindowsList = new Dictionary<int, int>()));
            }
        }

        private Dictionary<int, int> NonWiDiWindowsList
        {
            get
            {
                return (_nonWidiWindowsList ?? (_nonWidiWindowsList = new Dictionary<int, int>()));
            }
        }

        /// <summary>
        /// Public and lazily created like the other two lists; its only writers are
        /// AddWiDiWindowToList and RemoveWiDiWindowFromList.
        /// </summary>
        public Dictionary<int, int> WiDiWindowsSentList
        {
            get
            {
                return (_widiWindowsSentList ?? (_widiWindowsSentList = new Dictionary<int, int>()));
            }
        }

        /// <summary>
        /// Gives the handle a rank one above the current highest, so it sorts last in
        /// WiDiWindowsListOrdered until the next RefreshWiDiWindowList replaces ranks with list
        /// positions. Example: ranks {-2, 1, 3} give the new window 4; an empty list gives 1.
        /// </summary>
        private void AddWiDiWindowToList(int wdw)
        {
            var list = WiDiWindowsList;
            // Removing first lets the Add below run without a duplicate-key exception when the
            // handle is already ranked; it also drops the handle from the sent list, which is then
            // reset anyway.
            RemoveWiDiWindowFromList(wdw);
        

            WiDiWindowsSentList.Clear();
            WiDiWindowsSentList.Add(wdw, wdw);

            var maxVal = list.Select(window => window.Value);
            // Concatenating 0 stops Max from throwing on an empty sequence and floors the result
            // at 0: with only negative ranks such as {-3}, max is 0 and the new rank is 1.
            var max = maxVal.Concat(new int[] { 0 }).Max();
            max++;
            list.Add(wdw, max);
        }

        /// <summary>
        /// Gives the handle a rank one below the lowest, with 0 as a ceiling, so it sorts first.
        /// Examples: empty list gives -1, ranks {2, 5} give min(2, 5, 0) - 1 = -1, ranks {-4} give
        /// -5. Unlike AddWiDiWindowToList it leaves the sent list alone apart from the removal.
        /// </summary>
        private void AddToBottomOfWiDiWindowToList(int wdw)
        {
            var list = WiDiWindowsList;
            RemoveWiDiWindowFromList(wdw);

            var minVal = list.Select(window => window.Value);
            
            var min = minVal.Concat(new int[] { 0 }).Min();
            min--;
            list.Add(wdw, min);
        }

        /// <summary>
        /// A handle that is in neither dictionary is a no-op; both dictionaries are cleaned, so a
        /// window dropped from the ranking is also no longer returned on shutdown.
        /// </summary>
        private void RemoveWiDiWindowFromList(int wdw)
        {
            // the window could still be here as it could be behind
            if (_widiWindowsList != null && _widiWindowsList.Keys.Contains(wdw))
            {
                _widiWindowsList.Remove(wdw);
            }
            if (_widiWindowsSentList != null && _widiWindowsSentList.Keys.Contains(wdw))
            {
                _widiWindowsSentList.Remove(wdw);
            }
        }

        /// <summary>
        /// A null list throws; otherwise only windows with OtherScreenIndex 1 are ranked, counting
        /// up from 1 in list order. Example: [A(1), B(0), C(1)] gives A=1 and C=2. Keys use ToInt32
        /// of the handle, and a repeated handle would make Add throw.
        /// </summary>
        private void RefreshNonWiDiWindowList(IEnumerable<WinInfo> currWindowList)
        {
            if (currWindowList == null)
            {
                throw new ArgumentNullException("currWindowList");
            }
            NonWiDiWindowsList.Clear();
            var cnt = 0;
            foreach (var info in currWindowList)
            {
                if (info.OtherScreenIndex == 1)
                {
                    cnt++;
                    NonWiDiWindowsList.Add(info.Window.ToInt32(), cnt);
                }
            }
        }

        /// <summary>
        /// Works in two passes over the manager's window list. The first drops ranked handles that
        /// vanished, left screen 0 or were minimized; the second gives each still-ranked window its
        /// 1-based position in the full list and adds new unminimized screen-0 windows at the
        /// bottom. Example: list [X, Y, Z] with Y ranked and Z new on screen 0 gives Y=2, then
        /// Z=min(2, 0)-1=-1, so Z sorts before Y until the next refresh gives it 3.
        /// </summary>
        private void RefreshWiDiWindowList(IEnumerable<WinInfo> currWindowList)
        {
            if (currWindowList == null)
            {
                throw new ArgumentNullException("currWindowList");
            }

            var curWiDiList = WiDiWindowsList;
            var toRemove = new List<int>();
            // Materialized once because the list is searched for every dictionary entry and walked
            // again below.
            var lst = currWindowList as IList<WinInfo> ?? currWindowList.ToList();

            foreach(var wdw in curWiDiList)
            {
                // The int key is compared with the 64-bit handle value, so a handle matches when
                // its value fits the int it was stored as.
                var resultWindows = lst.Where(w => (w.Window.ToInt64() == wdw.Key)).ToArray();

                // if the window is not here anymore, remove it from the wdw list
                if (resultWindows.Length == 0)
                {
                    toRemove.Add(wdw.Key);
                }
                else
                {
                    // if window is restored or we are in the process of closing
                    // the window, remove it from the list.
                    if (resultWindows[0].OtherScreenIndex != 0 || 
                        resultWindows[0].WindowState == WinState.Minimized)
                    {
                        toRemove.Add(wdw.Key);
                    }
                }
            }

            // Removal waits until enumeration of the dictionary is over, because changing a
            // Dictionary during foreach makes the enumerator throw InvalidOperationException.
            foreach (var wdw in toRemove)
            {
                RemoveWiDiWindowFromList(wdw);
            }

            // any new WiDi windows we may have or the old ones might have changed
            int cnt = 0;
            foreach (var v in lst)
            {
                cnt++;

                if (WiDiWindowsList.ContainsKey(v.Window.ToInt32()))
                {
                    WiDiWindowsList[v.Window.ToInt32()] = cnt;
                }

                if (v.OtherScreenIndex == 0 && v.WindowState != WinState.Minimized)
                {
                    // curWiDiList is the same dictionary as WiDiWindowsList, so a window added on
                    // an earlier iteration is seen here and not added twice.
                    if (!curWiDiList.ContainsKey(v.Window.ToInt32()))
                    {
                        AddToBottomOfWiDiWindowToList(v.Window.ToInt32());
                    }
                }
            }

        }

        /// <summary>
        /// Lowest rank first, so windows added to the bottom come before windows added by
        /// AddWiDiWindowToList; the result is the target order of the first WindowItems slots.
        /// </summary>
        private int[] WiDiWindowsListOrdered
        {
            // sort the WiDi window by acsending order value
            // convert to an array of pointers with this new order
            get
            {
                return WiDiWindowsList.OrderBy(obj => obj.Value)
                                      .Select(obj => obj.Key)
                                      .ToArray();
            }
        }

        private int[] NonWiDiWindowsListOrdered
        {
            // sort the Non WiDi window by acsending order value
            // convert to an array of pointers with this new order
            get
            {
                return NonWiDiWindowsList.OrderBy(obj => obj.Value)
                                         .Select(obj => obj.Key)
                                         .ToArray();
            }
        }

        /// <summary>
        /// The getter returns the last accepted value; it changes via
        /// SystemEvents.DisplaySettingsChanged and Init.
        /// </summary>
        public DisplayHelper.DisplayConfigTopology CurrentDisplayTopology
        {
            get
            {
                return _currentDisplayTopology;
            }

            set
            {
                // in case NULL is sent, do nothing, as there are some issues on Win8 where it is sent.
                if ((uint)value == 0u)
                {
                    return;
                }
                var oldTopology = _currentDisplayTopology;
                SetProperty(ref _currentDisplayTopology, value, "CurrentDisplayTopology");
                // IsPadControllersEnabled is re-notified on every accepted assignment, while
                // CurrentDisplayTopology_OnChanged below fires only when the value actually
                // differs.
                NotifyPropertyChanged("IsPadControllersEnabled");
                if (oldTopology != _currentDisplayTopology)
                {
                    if (CurrentDisplayTopology_OnChanged != null)
                    {
                        CurrentDisplayTopology_OnChanged(this,
                                                         new PropertyChangedEventArgs("CurrentDisplayTopology"));
                    }
                }
            }
        }

        /// <summary>
        /// True only in Extend topology, with at least one ranked WiDi window and the Browser or
        /// Player controller selected; it reads ControllerManager, which Init creates.
        /// </summary>
        public bool IsPadControllersEnabled
        {
            get { return (CurrentDisplayTopology == DisplayHelper.DisplayConfigTopology.Extend &&
                     WiDiWindowsList != null && WiDiWindowsList.Count > 0) && (ControllerManager.UserSelectedController == Controllers.Browser || ControllerManager.UserSelectedController == Controllers.Player); }
        }

        /// <summary>
        /// This and the three arrow properties below are set together by SetLargeButtonState: the
        /// start arrow shows while no item is on the WiDi screen and the stop arrow shows
        /// otherwise.
        /// </summary>
        public bool StartArrowIsVisible
        {
            get { return _startArrowIsVisible; }
            set { _startArrowIsVisible = value;
                NotifyPropertyChanged("StartArrowIsVisible");}
        }

        public double StartArrowOpacity
        {
            get { return _startArrowOpacity; }
            set { _startArrowOpacity = value;
                NotifyPropertyChanged("StartArrowOpacity");}
        }

        public bool StopArrowIsVisible
        {
            get { return _stopArrowIsVisible; }
            set { _stopArrowIsVisible = value;
                NotifyPropertyChanged("StopArrowIsVisible");}
        }

        public double StopArrowOpacity
        {
            get { return _stopArrowOpacity; }
            set { _stopArrowOpacity = value;
                NotifyPropertyChanged("StopArrowOpacity");}
        }

        /// <summary>
        /// Null until Init creates it; UpdateWindowListMenu keeps its membership in step with the
        /// manager's window list and its order as ranked WiDi items, minimized WiDi items, then
        /// ranked non-WiDi items.
        /// </summary>
        public ObservableCollection<WindowListItemViewModel> WindowItems { get; private set; }

        /// <summary>
        /// Created in Init; LoadWindowCollectionInternal, SendSelection and CreateWindowAction's
        /// actions use it without a null check.
        /// </summary>
        private WiDiWindowManager Manager { get; set; }

        /// <summary>
        /// Init, ShowMessage and ShowHideMenu cast or use this as the Shell, so it has to be set to
        /// the Shell before Init.
        /// </summary>
        internal Window MainWindow { get; set; }

        /// <summary>
        /// ProgramIcon and WindowTitle describe the window currently shown on the WiDi screen;
        /// CreateWindowAction's actions and UpdateWindowListMenu set them.
        /// </summary>
        public BitmapSource ProgramIcon
        {
            get
            {
                return _programIcon;
            }
            set
            {
                _programIcon = value;
                NotifyPropertyChanged("ProgramIcon");
            }
        }

        public bool RingIsHitTestVisible
        {
            get
            {
                return _ringIsHitTestVisible;
            }

            set
            {
                _ringIsHitTestVisible = value;
                NotifyPropertyChanged("RingIsHitTestVisible");
            }
        }

        /// <summary>
        /// Only updated at the end of UpdateWindowListMenu, and only when individual window
        /// selection mode is enabled in configuration.
        /// </summary>
        public bool MenuIsHitTestVisible
        {
            get
            {
                return _menuIsHitTestVisible;
            }

            set
            {
                _menuIsHitTestVisible = value;
                NotifyPropertyChanged("MenuIsHitTestVisible");
            }
        }
        public String WindowTitle
        {
            get
            {
                return _windowTitle;
            }

            set
            {
                _windowTitle = value;
                NotifyPropertyChanged("WindowTitle");
            }
        }
        public AdapterScanState CurrentAdapterScanState
        {
            // Reports Disabled while Manager has not yet been created by Init.
            get { return Manager != null ? Manager.CurrentAdapterScanState : AdapterScanState.Disabled; }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded == value)
                {
                    return;
                }
                _isExpanded = value;
                NotifyPropertyChanged("IsExpanded");
            }
        }

        public bool IsControllerExpanded
        {
            get { return _isControllerExpanded; }
            set
            {
                if (_isControllerExpanded == value)
                {
                    return;
                }
                _isControllerExpanded = value;
                // Closing the pad also clears IsControllerUserExpanded, so a later automatic
                // expand does not count as a user expand.
                if (!_isControllerExpanded)
                {
                    // on closing the pad, we reset the user expand of it
                    IsControllerUserExpanded = false;
                }
                NotifyPropertyChanged("IsControllerExpanded");
            }
        }

        public bool IsControllerUserExpanded
        {
            get
            {
                return _isControllerUserExpanded;
            }
            set
            {
                if (_isControllerUserExpanded == value)
                {
                    return;
                }
                _isControllerUserExpanded = value;
                NotifyPropertyChanged("IsControllerUserExpanded");
            }
        }

        public double WidgetHeight
        {
            get { return _widgetHeight; }
            set
            {
                // Changes smaller than 0.001 are dropped without notification, so tiny drag deltas
                // do not refresh bindings.
                if (Math.Abs(_widgetHeight - value) < 0.001)
                {
                    return;
                }
                _widgetHeight = value;

                NotifyPropertyChanged("WidgetHeight");
            }
        }

        public double WidgetWidth
        {
            get { return _widgetWidth; }
            set
            {
                if (Math.Abs(_widgetWidth - value) < 0.001)
                {
                    return;
                }
                _widgetWidth = value;
                NotifyPropertyChanged("WidgetWidth");
            }
        }

        public ICommand ChangeWidgetHeightCommand
        {
            get { return _changeWidgetHeightCommand; }
            set
            {
                if (_changeWidgetHeightCommand == value)
                {
                    return;
                }
                _changeWidgetHeightCommand = value;
                NotifyPropertyChanged("ChangeWidgetHeightCommand");
            }
        }

        public ICommand ShrinkExpandCommand
        {
            get { return _shrinkExpandCommand; }
            set
            {
                if (_shrinkExpandCommand == value)
                {
                    return;
                }
                _shrinkExpandCommand = value;
                NotifyPropertyChanged("ShrinkExpandCommand");
            }
        }

        public ICommand ExpandCollapseControllerCommand
        {
            get { return _expandCollapseControllerCommand; }
            set
            {
                if (_expandCollapseControllerCommand == value)
                {
                    return;
                }
                _expandCollapseControllerCommand = value;
                NotifyPropertyChanged("ExpandCollapseControllerCommand");
            }
        }

        public double WidgetMinHeight
        {
            get { return _widgetMinHeight; }
            set
            {
                if (Math.Abs(_widgetMinHeight - value) < 0.0001)
                {
                    return;
                }

                _widgetMinHeight = value;
                NotifyPropertyChanged("WidgetMinHeight");
            }
        }

        public bool IsShrinkExpandButtonVisible
        {
            get { return _isShrinkExpandButtonVisible; }
            set
            {
                if (_isShrinkExpandButtonVisible == value)
                {
                    return;
                }
                // The stored value is taken from WidgetHeight, not from the value assigned: any
                // assignment that differs from the current value stores WidgetHeight >=
                // WIDGET_INIT_HEIGHT, so at height 200 it stores false.
                _isShrinkExpandButtonVisible = WidgetHeight >= WIDGET_INIT_HEIGHT;

                NotifyPropertyChanged("IsShrinkExpandButtonVisible");
            }
        }

        public bool IsBottomBorderVisible
        {
            get { return _isBottomBorderVisible; }
            set
            {
                if (_isBottomBorderVisible == value)
                {
                    return;
                }
                _isBottomBorderVisible = value;
                NotifyPropertyChanged("IsBottomBorderVisible");
            }
        }

        /// <summary>
        /// Set once in Init; the controller logic below rebuilds its content through
        /// NewControllerManagerViewModel and never replaces the object.
        /// </summary>
        public ControllerManagerViewModel ControllerManager
        {
            get { return _controllerManager; }
            private set
            {
                if (_controllerManager == value)
                {
                    return;
                }
                _controllerManager = value;
                NotifyPropertyChanged("ControllerManager");
            }
        }
        public void HideMenuIfVisible()
        {
            // Toggling only when shown keeps this from opening a hidden menu.
            if (_menuIsVisible)
            {
                ShowHideMenu();
            }
        }

        /// <summary>
        /// Requires Init to have created Manager.
        /// </summary>
        public void LoadWindowCollection()
        {
            LoadWindowCollectionInternal();
        }

        /// <summary>
        /// Records the widget's own window handle with the manager the first time it is available,
        /// then refreshes the window list. While the WPF window has no source yet the handle is
        /// zero and the capture is retried on the next call.
        /// </summary>
        private void LoadWindowCollectionInternal()
        {
            // if the shell handle is lared to us, we consider it
            // if the widget is already fetched, do not check for it on every 
            // scan
            if (MainWindow != null && Manager.ApplicationWindow == IntPtr.Zero)
            {
                var wih = new WindowInteropHelper(MainWindow);

                var handle = wih.Handle;
                if (handle != IntPtr.Zero)
                {
                    Manager.ApplicationWindow = handle;
                }
            }

            var windowList = Manager.RefreshWindowList();
            UpdateWindowListMenu(windowList);
        }

        /// <summary>
        /// When any item is on the WiDi screen, SendTopMostWindowToWiDiScreen takes its return
        /// branch, so only the first such item is brought back.
        /// </summary>
        public void RestoreDisplayConfiguration()
        {
            // Check on shutdown for windows which have been sent to WiDi screen, and send them back.
            var windows = from wi in WindowItems
                          where wi.WindowLocation == WindowListItemLocation.WiDiScreen
                          select wi;
            if (windows.Any())
            {
                SendTopMostWindowToWiDiScreen();    
            }   
        }

        /// <summary>
        /// Works as a toggle: if an item is on the WiDi screen the first one is returned and
        /// nothing is sent; otherwise the first ComputerScreen item is sent. Empty or null
        /// WindowItems is a no-op, and the send branch expects at least one ComputerScreen item,
        /// since First throws when there is none.
        /// </summary>
        public void SendTopMostWindowToWiDiScreen()
        {
            // send the top window to screen
            if (WindowItems == null || WindowItems.Count <= 0)
            {
                return;
            }

            var windows = from wi in WindowItems
                          where wi.WindowLocation == WindowListItemLocation.WiDiScreen
                          select wi;
            if (windows.Any())
            {
                var wdw = windows.First();
                ReturnFromWiDiScreen(wdw);
                return;
            }

            var wdwToSend = (from wi in WindowItems
                             where wi.WindowLocation == WindowListItemLocation.ComputerScreen
                             select wi).First();
            SendToWiDiScreen(wdwToSend);
        }

        public void OnShutdown()
        {
            // Windows go back first, while the WiDi screen still exists under the current
            // topology, and only then is the start-up topology restored.
            ReturnAppsOnShutdown();
            RestoreOriginalTopology();
        }
        
        private void RestoreOriginalTopology()
        {
            // Get back to the display topology when widget started.
            DisplayHelper.SetCurrentTopology(_originalDisplayTopology);
        }

        /// <summary>
        /// Returns only items whose handle is in WiDiWindowsSentList; the handle is cast to int to
        /// match the dictionary keys.
        /// </summary>
        private void ReturnAppsOnShutdown()
        {
            // Check on shutdown for windows which have been sent to WiDi screen, and send them back.
            if (WindowItems == null || WindowItems.Count <= 0)
            {
                return;
            }

            // we should have wdws to send back?
            if (WiDiWindowsSentList.Count == 0)
            {
                return;
            }

            // this is the list of known windows to us, we can now take off the WiDiWindowSentList
            // windows from the WindowItems collection
            var windows = from wi in WindowItems
                          where WiDiWindowsSentList.ContainsKey((int)wi.WindowInformation.Window)
                          select wi;
            // Materialized so the deferred query is not re-run against the sent list while windows
            // are being returned; the loop then returns and drops the head once per item, so each
            // is returned once.
            var winList = windows.ToList();
            var count = winList.Count;
            for (var i = 0; i < count; i++)
            {
                var wdw = winList.First();

                ReturnFromWiDiScreen(wdw);
                winList.Remove(winList.First());
            }
        }

        /// <summary>
        /// Plays the MenuShow or MenuHide storyboard from MainWindow's resources and flips
        /// _menuIsVisible afterwards; MainWindow must be set and hold both resources.
        /// </summary>
        public void ShowHideMenu()
        {
            if (!_menuIsVisible)
            {
                ((Storyboard)MainWindow.FindResource("MenuShow")).Begin(MainWindow);
            }
            else
            {
                ((Storyboard)MainWindow.FindResource("MenuHide")).Begin(MainWindow);
            }
            _menuIsVisible = !_menuIsVisible;
        }

        public bool StartAdapterScan()
        {
            // Returns false when Manager is missing; otherwise the manager's own result.
            return (Manager != null && Manager.StartAdapterScan());
        }

        protected void OnAdapterScan(AdapterScanEventArgs e)
        {
            // Copying to a local keeps the null check and the call on the same delegate instance.
            EventHandler<AdapterScanEventArgs> handler = AdapterScan;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Order matters: commands and collections first, then the topology watch, the Extend
        /// switch, and the manager with its handlers before InitializeDisplay. MainWindow must
        /// already be the Shell because its CommunicationManager feeds the manager.
        /// </summary>
        internal void Init()
        {
            InitCommands();

            WindowItems = new ObservableCollection<WindowListItemViewModel>();
            
            // In Widget, we always use 'TouchOnly' as initial mode. This only apply for 'Controllers'
            ControllerManager = new ControllerManagerViewModel(ControllerMode.TouchOnly);
            // Every display settings change re-reads the topology through the property setter,
            // which ignores zero and raises CurrentDisplayTopology_OnChanged on a real change.
            SystemEvents.DisplaySettingsChanged += (o, e) => { CurrentDisplayTopology = DisplayHelper.GetCurrentTopology(); };
            // we can not just assume we are in extend mode, we should check the current status:
            CurrentDisplayTopology = _originalDisplayTopology;

            // With two or more displays the widget switches to Extend; the stored
            // CurrentDisplayTopology follows only when a display settings change event arrives.
            if (WiDiWindowManager.NumberOfDisplays >= 2)
            {
                DisplayHelper.SetCurrentTopology(DisplayHelper.DisplayConfigTopology.Extend);
            }

            var wiDiCommunicationManager = ((Shell)MainWindow).CommunicationManager;

            Manager = new WiDiWindowManager(wiDiCommunicationManager);
            // Handlers are attached before InitializeDisplay so events raised during that call
            // already reach ManagerTransition and OnAdapterScan.
            Manager.Transition += ManagerTransition;
            Manager.AdapterScan += (o, args) => OnAdapterScan(args);

            Manager.InitializeDisplay();

            // WindowItems has a plain auto-property setter that raises nothing, so bindings are
            // told here.
            NotifyPropertyChanged("WindowItems");
        }

        private void InitCommands()
        {
            // A parameter that is not DragDeltaEventArgs becomes null and makes ChangeWidgetHeight
            // throw ArgumentException.
            ChangeWidgetHeightCommand = new RelayCommand(o => ChangeWidgetHeight(o as DragDeltaEventArgs));
            ShrinkExpandCommand = new RelayCommand(ShrinkExpandCommandExecuted);
            ExpandCollapseControllerCommand = new RelayCommand(ExpandCollapseControllerCommandExecuted);
        }

        /// <summary>
        /// Opening the pad through this command marks it as user-expanded; closing clears that flag
        /// through the IsControllerExpanded setter.
        /// </summary>
        private void ExpandCollapseControllerCommandExecuted(object o)
        {
            IsControllerExpanded = !IsControllerExpanded;
            if (IsControllerExpanded)
            {
                IsControllerUserExpanded = true;
            }
        }

        /// <summary>
        /// Shrinking saves the pad state and expanded height, closes the pad, and drops both
        /// minimum and height to WIDGET_MIN_HEIGHT, with the minimum lowered first so the height
        /// never sits below it. Expanding restores the pad state, the saved height (or
        /// WIDGET_INIT_HEIGHT if never saved), and raises the minimum to WIDGET_INIT_HEIGHT.
        /// </summary>
        private void ShrinkExpandCommandExecuted(object currentCheck)
        {
            if (IsExpanded)
            {
                _isControllerExpandedStore = IsControllerExpanded;
                IsControllerExpanded = false;
                IsExpanded = false;
                _widgetHeightWhenExpandedStore = WidgetHeight;
                WidgetMinHeight = WIDGET_MIN_HEIGHT;
                WidgetHeight = WIDGET_MIN_HEIGHT;
                IsBottomBorderVisible = false;
            }
            else
            {
                IsExpanded = true;
                IsControllerExpanded = _isControllerExpandedStore;
                WidgetHeight = Double.IsNaN(_widgetHeightWhenExpandedStore) ? WIDGET_INIT_HEIGHT : _widgetHeightWhenExpandedStore;
                WidgetMinHeight = WIDGET_INIT_HEIGHT;
                IsBottomBorderVisible = true;
            }
        }

        /// <summary>
        /// Builds, but does not run, the send or return step for one window; WinInfo is captured
        /// now, so the action uses the screen indexes known at creation even if run later by
        /// SendSelection.
        /// </summary>
        private Action CreateWindowAction(WindowListItemViewModel window, SendAction sendAction)
        {
            if (window == null)
            {
                throw new ArgumentNullException("window");
            }

            WinInfo data = window.WindowInformation;

            Action windowAction;
            if (sendAction == SendAction.MaximizeAndRememberState)
            {
                windowAction = () =>
                    {
                        // Title and icon are cleared before the send and filled in after it, so
                        // the pad shows the new window only once it has been sent.
                        ProgramIcon = null;
                        WindowTitle = String.Empty;

                        Manager.SendSelectedWindow(
                            data.Window,
                            data.ScreenIndex,
                            data.OtherScreenIndex,
                            SendAction.MaximizeAndRememberState);

                        Win7.RemoveFromAeroPeek(data.Window);

                        window.WindowLocation = WindowListItemLocation.WiDiScreen;
                        WindowTitle = window.WindowTitle;
                        ProgramIcon = window.ProgramIcon;
                    };
            }
            else
            {
                windowAction = () =>
                {
                    Manager.SendSelectedWindow(
                        data.Window,
                        data.ScreenIndex,
                        data.OtherScreenIndex,
                        SendAction.RestorePreviousState);
                    Win7.RestoreAeroPeek(data.Window);

                    window.WindowLocation = WindowListItemLocation.ComputerScreen;
                    // After a return, the pad shows the last remaining WiDi item in collection
                    // order; when none remains, the early return leaves title and icon as they
                    // were.
                    var lstWindow = (from wi in WindowItems
                                     where wi.WindowLocation == WindowListItemLocation.WiDiScreen
                                     select wi).LastOrDefault();

                    if (lstWindow == null)
                    {
                        return;
                    }
                    WindowTitle = lstWindow.WindowTitle;
                    ProgramIcon = lstWindow.ProgramIcon;
                };
            }

            return windowAction;
        }

        private void ManagerTransition(object sender, TransitionMessageEventArgs e)
        {
            // Messages are shown only when non-empty and either marked visible or debug mode is
            // enabled in configuration.
            if (MainWindow != null && !string.IsNullOrEmpty(e.Message))
            {
                if (e.IsVisible || WiDiWidigetSection.Configuration.DebugModeEnabled)
                {
                    ShowMessage(e.Message, DefaultMessageTime);
                }
            }
        }

        /// <summary>
        /// Hides the menu, runs the return action through SendSelection, and marks the item
        /// ComputerScreen at once even when the action is deferred. The handle stays ranked until
        /// RefreshWiDiWindowList sees the window leave screen 0.
        /// </summary>
        private void ReturnFromWiDiScreen(WindowListItemViewModel windowListItemViewModel)
        {
            if (windowListItemViewModel == null)
            {
                throw new ArgumentNullException("windowListItemViewModel");
            }

            if (_menuIsVisible)
            {
                ShowHideMenu();
            }

            var sendSelection = CreateWindowAction(windowListItemViewModel, SendAction.RestorePreviousState);
            SendSelection(sendSelection);

            windowListItemViewModel.WindowLocation = WindowListItemLocation.ComputerScreen;

            // Called again after the location change so the arrows reflect this item's new
            // location; the call inside SendSelection ran before it was updated.
            SetLargeButtonState();
        }

        private void SendSelection(Action sendSelection)
        {
            if (sendSelection == null)
            {
                throw new ArgumentNullException("sendSelection");
            }

            // With one screen, WiDi supported and no connection, the action is deferred until
            // the next Connected, which it then stops handling. It runs only if two or more
            // displays exist.
            if (WiDiWindowManager.IsOneScreen && Manager.WiDiConnection.IsWiDiSupported &&
                        !Manager.WiDiConnection.IsConnected())
            {
                Manager.WiDiConnection.ConnectToDefault();
                // Declared null first so the lambda can refer to itself and unsubscribe, which
                // makes it run at most once.
                EventHandler connected = null;
                connected = (sender, args) =>
                    {
                        Manager.WiDiConnection.Connected -= connected;
                        if (WiDiWindowManager.IsTwoDisplays || WiDiWindowManager.IsMoreThanTwoDisplays)
                        {
                            sendSelection();                            
                        }
                    };
                Manager.WiDiConnection.Connected += connected;
            }
            else
            {
                // Without the one-screen deferral the action runs immediately on the caller's
                // thread.
                sendSelection();
            }

            SetLargeButtonState();
        }

        /// <summary>
        /// Hides the menu, runs the send action, marks the item WiDiScreen, records its process id,
        /// ranks it last among WiDi windows, updates the arrows and raises WiDiWindow_OnChanged.
        /// </summary>
        private void SendToWiDiScreen(WindowListItemViewModel windowListItemViewModel)
        {
            if (windowListItemViewModel == null)
            {
                throw new ArgumentNullException("windowListItemViewModel");
            }

            if (_menuIsVisible)
            {
                ShowHideMenu();
            }

            var sendSelection = CreateWindowAction(windowListItemViewModel, SendAction.MaximizeAndRememberState);
            SendSelection(sendSelection);

            windowListItemViewModel.WindowLocation = WindowListItemLocation.WiDiScreen;

            // store window process id
            UInt32 processId;
            // GetWindowThreadProcessId returns the creating thread's id and zero on failure, so
            // the process id is kept only when the lookup succeeded.
            if (NativeMethods.GetWindowThreadProcessId(windowListItemViewModel.WindowInformation.Window, out processId) > 0)
            {
                _lastMediaPlayerID = processId;
            }

            AddWiDiWindowToList(windowListItemViewModel.WindowInformation.Window.ToInt32());
            SetLargeButtonState();
            WiDiWindow_OnChanged(this, new PropertyChangedEventArgs("WiDiWindowChanged"));
        }

        /// <summary>
        /// Re-notifies IsPadControllersEnabled, then shows exactly one arrow; within each branch
        /// the outgoing arrow is hidden before the other is shown.
        /// </summary>
        private void SetLargeButtonState()
        {
            NotifyPropertyChanged("IsPadControllersEnabled");
            var windows = from wi in WindowItems
                          where wi.WindowLocation == WindowListItemLocation.WiDiScreen
                          select wi;

            if (windows.Count() > 0)
            {
                StartArrowOpacity = 0;
                StartArrowIsVisible = false;
                StopArrowIsVisible = true;
                StopArrowOpacity = 1;
            }
            else
            {
                StopArrowOpacity = 0;
                StopArrowIsVisible = false;
                StartArrowIsVisible = true;
                StartArrowOpacity = 1;
            }
        }

        private void ShowMessage(string message, int duration)
        {
            ((Shell)MainWindow).ShowMessage(message, duration);
        }

        /// <summary>
        /// Each refresh first updates both rank dictionaries, then removes items whose window is
        /// gone, adds new ones with their callbacks, and updates existing ones. It then recomputes
        /// every location from OtherScreenIndex, sets the pad title, reorders the collection and
        /// refreshes the arrows.
        /// </summary>
        private void UpdateWindowListMenu(IEnumerable<WinInfo> currentWindowList)
        {
            var currWindowList = currentWindowList as IList<WinInfo> ?? currentWindowList.ToList();
            // We know what WiDi windows we have
            RefreshWiDiWindowList(currWindowList);
            RefreshNonWiDiWindowList(currentWindowList);

            // Cleanup missing windows
            var windowsToRemove = WindowItems.Where(vm => !currWindowList.Select(wi => wi.Window).Contains(vm.WindowInformation.Window)).ToList();

            foreach (var wi in windowsToRemove)
            {
                WindowItems.Remove(wi);
            }

            // Add new and update old
            foreach (var winInfo in currWindowList)
            {
                if (!WindowItems.Select(wi => wi.WindowInformation.Window).Contains(winInfo.Window))
                {
                    WindowItems.Add(
                        new WindowListItemViewModel(winInfo)
                        {
                            NotifyWantsGoToWiDiScreen = SendToWiDiScreen,
                            NotifyWantsReturnFromWiDiScreen = ReturnFromWiDiScreen,
                            MainView = this
                        });
                    // if this is a player and we have been resurrected... unlikely?
                    if (winInfo.TitlebarCaption == "Windows Media Player" && (_lastMediaPlayerID > 0))
                    {
                        UInt32 processId;
                        if (NativeMethods.GetWindowThreadProcessId(winInfo.Window, out processId) > 0)
                        {
                            if (processId == _lastMediaPlayerID)
                            {
                                AddWiDiWindowToList(winInfo.Window.ToInt32());
                            }
                        }
                    }
                }
                else
                {
                    // Single expects exactly one item per handle, which the add branch above
                    // maintains.
                    var item = WindowItems.Where(wi => wi.WindowInformation.Window == winInfo.Window).Single();
                    item.UpdateWindowInformation(winInfo);
                }
            }

            foreach (var wi in WindowItems)
            {
                // Location is decided by OtherScreenIndex alone (0: the window is on the WiDi
                // screen), replacing whatever the send and return paths set.
                wi.WindowLocation = (wi.WindowInformation.OtherScreenIndex == 0) ? WindowListItemLocation.WiDiScreen : WindowListItemLocation.ComputerScreen;
            }

            // we update the media pad title
            if (WindowItems.Any(wi => wi.WindowLocation == WindowListItemLocation.WiDiScreen))
            {
                var wdw = WindowItems.First(wi => wi.WindowLocation == WindowListItemLocation.WiDiScreen);

                WindowTitle = wdw.WindowTitle;
                ProgramIcon = wdw.ProgramIcon;
            }

            // now we can order them in the list. First try to see if we have WiDi win items
            if (WindowItems.Any())
            {
                // The first phase moves ranked WiDi items to slots 0..n-1 in rank order. Example:
                // ranks {A:-1, B:2} give [A, B], so A goes to 0 and B to 1, shifting the rest
                // down.
                var wiDiWindows = WiDiWindowsListOrdered;

                // we can order by the array found above
                for (var i = 0; i < wiDiWindows.Length; i++)
                {
                    var wvm = WindowItems.Single(w => w.WindowInformation.Window.ToInt32() == wiDiWindows[i]);
                    if (wvm != null)
                    {
                        var pos = WindowItems.IndexOf(wvm);
                        // we move it from its position to the one we desire
                        WindowItems.Move(pos, i);
                    }
                }

                // move of the wdws at the end of the wdws list
                var wiDiMinimizedWindows = (from w in WindowItems
                                            where w.WindowLocation == WindowListItemLocation.WiDiScreen && w.WindowState == WindowState.Minimized &&
                                                  !WiDiWindowsListOrdered.Contains(w.WindowInformation.Window.ToInt32())
                                           select w.WindowInformation.Window.ToInt32()).ToArray();
                for (var i = 0; i < wiDiMinimizedWindows.Length; i++)
                {
                    var wvm = WindowItems.Single(w => w.WindowInformation.Window.ToInt32() == wiDiMinimizedWindows[i]);
                    if (wvm != null)
                    {
                        var pos = WindowItems.IndexOf(wvm);
                        WindowItems.Move(pos, i + wiDiWindows.Length);
                    }
                }

                // we have ordered WiDi screen windows first
                // and ordered the computer screen windows afterwards
                var nonWiDiWindows = NonWiDiWindowsListOrdered;

                // The third phase places ranked non-WiDi items after both WiDi groups. Example: 2
                // ranked, 1 minimized and 5 items start at index 3, and at i = 2 the target 5
                // reaches the count so the loop stops.
                for (var i = 0; i < nonWiDiWindows.Length; i++)
                {
                    // Re-sync to allow for missed updates and be more defensive
                    if (i + wiDiWindows.Length + wiDiMinimizedWindows.Length >= WindowItems.Count)
                    {
                        break;
                    }
                    var wvm = WindowItems.Single(w => w.WindowInformation.Window.ToInt32() == nonWiDiWindows[i]);
                    if (wvm != null)
                    {
                        var pos = WindowItems.IndexOf(wvm);
                        // we move it from its position to the one we desire
                        WindowItems.Move(pos, i + wiDiWindows.Length + wiDiMinimizedWindows.Length); 
                    }
                }
            }
            // Arrows are updated after locations were recomputed from OtherScreenIndex.
            SetLargeButtonState();

            if (Manager == null)
            {
                return;
            }
            // Outside individual selection mode the menu's hit-test state is left untouched.
            if (!WiDiWidigetSection.Configuration.IndividualWindowSelectionModeEnabled)
            {
                return;
            }
            MenuIsHitTestVisible = WindowItems.Any();
        }

        /// <summary>
        /// Null throws ArgumentException and a NaN height skips the change; otherwise the new
        /// height is clamped to WidgetMinHeight. With more than one display a drag from at or above
        /// WIDGET_INIT_HEIGHT to below it is dropped: height 331.2 with delta -20 gives 311.2, so
        /// nothing changes. With one display, height 150 with delta -100 gives 50, clamped to the
        /// minimum, 103 at start.
        /// </summary>
        public void ChangeWidgetHeight(DragDeltaEventArgs delta)
        {
            // verify the delta is not null
            if (delta == null)
            {
                throw new ArgumentException("MainViewModel.ChangeWidgetHeight has to get DragDeltaEventArgs as its parameter");
            }

            if (Double.IsNaN(WidgetHeight))
            {
                return;
            }

            var newHeight = WidgetHeight + delta.VerticalChange;

            if (newHeight < WidgetMinHeight)
            {
                newHeight = WidgetMinHeight;
            }

            if (WiDiWindowManager.NumberOfDisplays > 1)
            {
                if (newHeight < WIDGET_INIT_HEIGHT && WidgetHeight >= WIDGET_INIT_HEIGHT)
                {
                    return;
                }
            }
            
            WidgetHeight = newHeight;
        }

        /// <summary>
        /// Cleanup runs only when a player controller exists.
        /// </summary>
        private void TryCleanupPlayerController()
        {
            if (ControllerManager.PlayerController != null)
            {
                ControllerManager.CleanupPlayerController();
            }
        }

        /// <summary>
        /// Clicking the selected item deselects it; clicking another selects it alone. The old
        /// controller state is saved, any player controller is cleaned up, and a selected item gets
        /// a controller from its window class: player classes get TouchAndPlayer with a new player
        /// controller, IEFrame gets TouchAndBrowser bound to the item, and every other class gets
        /// TouchOnly with Touch.
        /// </summary>
        public void ChangeListItemsSelection(WindowListItemViewModel itemViewModel)
        {
            if (itemViewModel == null)
            {
                return;
            }

            if (itemViewModel.IsSelected)
            {
                itemViewModel.IsSelected = false;
            }
            else
            {
                foreach (var windowListItemViewModel in WindowItems)
                {
                    windowListItemViewModel.IsSelected = windowListItemViewModel == itemViewModel;
                }
            }

            var oldUserSelectedController = ControllerManager.UserSelectedController.Value;
            var oldControllerSize = ControllerManager.ControllerSize;
            var oldControllerMode = ControllerManager.Mode;

            TryCleanupPlayerController();
            if (itemViewModel.IsSelected)
            {
                switch (itemViewModel.WindowInformation.ClassName)
                {
                    case "WMPlayerApp":
                    case "WMP Skin Host":
                        ControllerManager.NewControllerManagerViewModel(ControllerMode.TouchAndPlayer);
                        ControllerManager.PlayerController = new PlayerControllerViewModel();
                        ControllerManager.UserSelectedController = Controllers.Player;
                        break;
                    case "QWidget":
                        ControllerManager.NewControllerManagerViewModel(ControllerMode.TouchOnly);
                        ControllerManager.UserSelectedController = Controllers.Touch;
                        break;
                    case "QuickTimePlayerMain":
                        ControllerManager.NewControllerManagerViewModel(ControllerMode.TouchOnly);
                        ControllerManager.UserSelectedController = Controllers.Touch;
                        break;
                    case "IEFrame":
                        ControllerManager.NewControllerManagerViewModel(ControllerMode.TouchAndBrowser);
                        ControllerManager.BrowserController =
                            new BrowserControllerViewModel(itemViewModel);
                        ControllerManager.UserSelectedController = Controllers.Browser;
                        break;
                    default:
                        ControllerManager.NewControllerManagerViewModel(ControllerMode.TouchOnly);
                        ControllerManager.UserSelectedController = Controllers.Touch;
                        break;
                }

                NotifyPropertyChanged("IsPadControllersEnabled");
            }

            // The previous pad size carries over only when both old and new modes are TouchOnly
            // and the old size is positive in both dimensions.
            if (oldControllerMode != null)
            {
                if (oldControllerMode == ControllerMode.TouchOnly && ControllerManager.Mode == ControllerMode.TouchOnly)
                {
                    if (oldControllerSize.Width > 0 && oldControllerSize.Height > 0)
                    {
                        ControllerManager.ControllerSize = oldControllerSize;
                    }
                }
            }

            // auto expand touch pad if is "ExpandMenu" mode when user switch selection, otherwise collapse the Pad
            if (IsControllerExpanded && ControllerManager.UserSelectedController == Controllers.Touch && (oldUserSelectedController == Controllers.Touch))
            {
                // Returning here keeps an open touch pad open when Touch was and still is
                // selected.
                return;
            }

            // Player and Browser selections open the pad; anything else, including deselection,
            // closes it and then resets the controller through RemoveControlPad.
            if (itemViewModel.IsSelected && (ControllerManager.UserSelectedController == Controllers.Player || ControllerManager.UserSelectedController == Controllers.Browser))
            {
                IsControllerExpanded = true;
            }
            else
            {
                IsControllerExpanded = false;
            }

            if (!IsControllerExpanded)
            {
                RemoveControlPad();
            }
        }

        /// <summary>
        /// A non-Touch selection has its player controller cleaned up and the pad closed; every
        /// call then resets the manager to TouchOnly with Touch selected.
        /// </summary>
        public void RemoveControlPad()
        {
            if (ControllerManager.UserSelectedController != Controllers.Touch)
            {
                TryCleanupPlayerController();
                IsControllerExpanded = false;
            }

            ControllerManager.NewControllerManagerViewModel(ControllerMode.TouchOnly);
            ControllerManager.UserSelectedController = Controllers.Touch;
        }
    }
}
