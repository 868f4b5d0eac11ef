/*
 * Chooses which remote controller view is shown and how large it is. Setting Mode fills
 * AvailableControllers and picks a valid UserSelectedController. That selection sets
 * ActiveControler, whose setter sets the minimum size and re-clamps ControllerSize, so one
 * assignment to Mode runs through the other properties in that order. Drag deltas from
 * ChangeControllerSizeCommand resize only the browser or player views: width stays between the
 * current minimum and 1100, and height comes from the touch pad's aspect ratio. The player and
 * browser view models are supplied from outside and are read only when a selection is made.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Intel.WiDi.WindowManager.Management.RemotedControlers;
using Intel.WiDi.WindowManager.Utility;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Linq;

namespace Intel.WiDi.WindowManager.ViewModel
{
    internal class ControllerManagerViewModel : ViewModelBase
    {
        #region Members

        /// <summary>
        /// Minimum widths are 325 for all three. The heights are used as-is only when Browser or
        /// Player is selected, or in the mode fallback; the clamp derives height from the ratio
        /// instead.
        /// </summary>
        private static readonly Size TouchPadMinSize = new System.Windows.Size(325, 223);
        private static readonly Size PlayerMinSize = new System.Windows.Size(325, 210);
        private static readonly Size BrowserMinSize = new System.Windows.Size(325, 150);

        /// <summary>
        /// Height-to-width ratio 223/325 ≈ 0.686, applied whatever controller is active. A player
        /// clamped at its minimum width therefore gets 325 × 223, not 325 × 210.
        /// </summary>
        private static readonly Double TouchPadSizeRatio = TouchPadMinSize.Height / TouchPadMinSize.Width;
        /// <summary>
        /// Only the width of this limit enters the clamp. At width 1100 the ratio gives a height of
        /// about 754.8, which is below 800.
        /// </summary>
        private static readonly Size MaxControllerSize = new System.Windows.Size(1100, 800);

        /// <summary>
        /// The same instance is assigned each time Touch is selected. Reference equality in
        /// ActiveControler's setter then skips the re-clamp when it is already active.
        /// </summary>
        private readonly TouchPadControllerViewModel _touchPadController = new TouchPadControllerViewModel();
        private BrowserControllerViewModel _browserController;
        private PlayerControllerViewModel _playerController;        
        /// <summary>
        /// Holds one of the three controller view models, or null when the selected one was never
        /// supplied. SetCurrentMinSize tells them apart by runtime type.
        /// </summary>
        private Object _activeControler;
        /// <summary>
        /// Assigning null through Mode reaches the default branch of PopulateAvailableItems and
        /// throws.
        /// </summary>
        private ControllerMode? _mode;
        private ObservableCollection<Controllers> _availableControllers;
        private bool _isControllersSelectionVisible = true;
        private Controllers? _userSelectedController;
        private ICommand _changeControllerSizeCommand;
        private Size _controllerSize;
        private Boolean _isTouchPadController = true;
        /// <summary>
        /// Lower bound for the width clamp. It is 0 × 0 until ActiveControler is first set, and it
        /// keeps its previous value when ActiveControler becomes null.
        /// </summary>
        private Size _currentMinSize;
        #endregion //Members

        #region Properties
         /// <summary>
         /// Plain setter with no notification and no effect on ActiveControler. Assign it before
         /// Player is selected, because SetActiveController reads the field only at selection time.
         /// </summary>
         internal PlayerControllerViewModel PlayerController
        {
            get { return _playerController; }
            set { _playerController = value; }
        }

        /// <summary>
        /// Same rule as PlayerController: it is read only when Browser is selected.
        /// </summary>
        internal BrowserControllerViewModel BrowserController
        {
            get { return _browserController; }
            set { _browserController = value; }
        }
        /// <summary>
        /// Compared by reference. A real change raises the notification, then recomputes the
        /// minimum size and re-clamps ControllerSize.
        /// </summary>
        public Object ActiveControler
        {
            get { return _activeControler; }
            set
            {
                if (_activeControler == value) return;
                _activeControler = value;
                NotifyPropertyChanged("ActiveControler");
                SetCurrentMinSize();
            }
        }

        /// <summary>
        /// A different mode rebuilds the selectable list and may change the selection. Reassigning
        /// the current mode does nothing.
        /// </summary>
        public ControllerMode? Mode
        {
            get { return _mode; }
            set
            {
                if (_mode == value) return;
                _mode = value;
                NotifyPropertyChanged("Mode");
                PopulateAvailableItems();
            }
        }

        public ObservableCollection<Controllers> AvailableControllers
        {
            get { return _availableControllers; }
            set
            {
                if (_availableControllers == value) return;
                _availableControllers = value;
                NotifyPropertyChanged("AvailableControllers");
            }
        }

        /// <summary>
        /// A new value swaps ActiveControler. Setting the same value again does not re-run
        /// SetActiveController.
        /// </summary>
        public Controllers? UserSelectedController
        {
            get { return _userSelectedController; }
            set
            {
                if (_userSelectedController == value) return;
                _userSelectedController = value;
                NotifyPropertyChanged("UserSelectedController");
                SetActiveController();
            }
        }

        public Boolean IsControllersSelectionVisible
        {
            get { return _isControllersSelectionVisible; }
            set
            {
                if (_isControllersSelectionVisible == value) return;
                _isControllersSelectionVisible = value;
                NotifyPropertyChanged("IsControllersSelectionVisible");
            }
        }

        

        public Size ControllerSize
        {
            get { return _controllerSize; }
            set
            {
                if (_controllerSize == value) return;
                _controllerSize = value;
                NotifyPropertyChanged("ControllerSize");
            }
        }

        public Boolean IsTouchPadController
        {
            get { return _isTouchPadController; }
            set
            {
                if (_isTouchPadController == value) return;
                _isTouchPadController = value;
                NotifyPropertyChanged("IsTouchPadController");
            }
        }
        public ICommand ChangeControllerSizeCommand
        {
            get { return _changeControllerSizeCommand; }
            set
            {
                if (_changeControllerSizeCommand == value) return;
                _changeControllerSizeCommand = value;
                NotifyPropertyChanged("ChangeControllerSizeCommand");
            }
        }
        #endregion //Properties

        #region Constructor
        /// <summary>
        /// Trace for TouchOnly: Touch is selected, the touch pad becomes active, the minimum
        /// becomes 325 × 223, and the default 0 × 0 size is clamped to 325 × 223.
        /// </summary>
        internal ControllerManagerViewModel(ControllerMode mode)
        {
            InitCommands();
            Mode = mode;
        }
        /// <summary>
        /// Re-targets an existing instance to another mode. Calls with the current mode are no-ops
        /// through the Mode setter.
        /// </summary>
        public void NewControllerManagerViewModel(ControllerMode mode)
        {
            Mode = mode;
        }
        internal ControllerManagerViewModel()
            : this(ControllerMode.TouchOnly)
        {
            
        }
        #endregion //Constructor

       

        #region Methods
        private void InitCommands()
        {
            // The cast yields null for any parameter that is not a DragDeltaEventArgs, and the
            // handler then ignores it.
            ChangeControllerSizeCommand = new RelayCommand(o => ChangeControllerSizeCommandExecuted(o as DragDeltaEventArgs));
        }
        private void PopulateAvailableItems()
        {
            // Touch is never placed in AvailableControllers. The list holds only the alternative
            // for the mode and is empty for TouchOnly.
            switch (Mode)	
            {
                case ControllerMode.TouchOnly:
                    UserSelectedController = Controllers.Touch;
                    AvailableControllers = new ObservableCollection<Controllers>();
                    IsControllersSelectionVisible = true;
                    break;

                case ControllerMode.TouchAndBrowser:
                    // A selection already valid for this mode is kept. Otherwise, for example null
                    // at start or Player after leaving TouchAndPlayer, it falls back to Touch. The
                    // size is assigned after the selection, so it overrides the clamp that
                    // selecting Touch triggered.
                    if (UserSelectedController != Controllers.Touch && UserSelectedController != Controllers.Browser)
                    {
                        UserSelectedController = Controllers.Touch;
                        ControllerSize = BrowserMinSize;
                    }
                    AvailableControllers = new ObservableCollection<Controllers> { Controllers.Browser };
                    IsControllersSelectionVisible = true;
                    break;

                case ControllerMode.TouchAndPlayer:
                    if (UserSelectedController != Controllers.Touch && UserSelectedController != Controllers.Player)
                    {
                        UserSelectedController = Controllers.Touch;
                        ControllerSize = PlayerMinSize;
                    }
                    AvailableControllers = new ObservableCollection<Controllers> { Controllers.Player };
                    IsControllersSelectionVisible = true;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        private void ChangeControllerSizeCommandExecuted(DragDeltaEventArgs delta)
        {
            // && binds tighter than ||. The method returns when delta is null or when neither
            // Player nor Browser is selected, so the touch pad is never resized by dragging.
            if (delta == null || UserSelectedController != Controllers.Player && UserSelectedController != Controllers.Browser) return;
            ChangeAndValidateControllerSize(delta.HorizontalChange, delta.VerticalChange);
        }
        
        #region Controller size

        private void ChangeAndValidateControllerSize(Double deltaWidth, Double deltaHeight)
        {
            #region Validate size boundries

            // Example with minimum 325: width 425 dragged by +100 gives 525. Dragged by −300 it
            // gives 125, which is raised to 325. Anything past 1100 stops at 1100.
            var newWidth = Math.Min(Math.Max(ControllerSize.Width + deltaWidth, _currentMinSize.Width), MaxControllerSize.Width);
            // Height follows width: 525 × 223 / 325 ≈ 360.2.
            var newHeight = newWidth * TouchPadSizeRatio;

            #endregion //Validate size boundries

            ControllerSize = new Size(newWidth, newHeight);
        }

        private void SetCurrentMinSize()
        {
            // The chain tests the runtime type. A null or unrecognized ActiveControler matches
            // nothing, yet the re-clamp below still runs with the old minimum.
            if (ActiveControler is TouchPadControllerViewModel) _currentMinSize = TouchPadMinSize;
            else if (ActiveControler is BrowserControllerViewModel) _currentMinSize = BrowserMinSize;
            else if (ActiveControler is PlayerControllerViewModel) _currentMinSize = PlayerMinSize;
            // A zero delta only re-applies the clamp and the ratio to the current size.
            ChangeAndValidateControllerSize(0, 0);
        }
        #endregion //Controller size

        /// <summary>
        /// Touch shows the touch pad; Browser and Player show their controller at a fixed size.
        /// </summary>
        private void SetActiveController()
        {
            switch (UserSelectedController)
            {
                case Controllers.Touch:
                    ActiveControler = _touchPadController;
                    IsTouchPadController = true;
                    break;

                // ActiveControler is assigned first, and its setter re-clamps the size. The fixed
                // minimum then overwrites that, so the fixed size is what remains. If the supplied
                // view model is null, ActiveControler becomes null.
                case Controllers.Browser:
                        ActiveControler = _browserController;
                        IsTouchPadController = false;
                        ControllerSize = BrowserMinSize;
                    break;

                case Controllers.Player:

                    ActiveControler = _playerController;
                    IsTouchPadController = false;
                    ControllerSize = PlayerMinSize;
                    break;

                // A null selection or an unlisted value leaves ActiveControler and the size
                // unchanged and only writes to the console.
                default:
                    Console.WriteLine("Not throwing exception because we disabled TouchPad. jdoe dec12. 2013.");
                    break;
            }
        }
        #endregion //Methods

        /// <summary>
        /// Cleans up the player and drops the reference, so a later Player selection sees null.
        /// ActiveControler is not updated here and keeps whatever it held.
        /// </summary>
        internal void CleanupPlayerController()
        {
            if (PlayerController != null)
            {
                PlayerController.Cleanup();
                PlayerController = null;
            }
        }
    }
}
