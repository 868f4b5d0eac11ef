/*
 * Drives media playback either through an embedded Windows Media Player control or through a
 * window found by class name and caption. The parameterless constructor starts a 100 ms dispatcher
 * timer. Each tick waits until the shared host's control exposes its player object, then copies
 * duration, title, position, volume and play state into bindable properties, or pushes the slider
 * position back while the user drags. The other constructor looks up a window handle instead.
 * Play, fast-forward and fast-reverse check that handle first and otherwise use the player object.
 * Cleanup stops the timer and queues disposal of the hosted player.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;
using System.Windows.Threading;
using Intel.WiDi.WindowManager.Management.RemotedControlers;
using WMPLib;
using System.Windows.Forms.Integration;
using System.Windows;

namespace Intel.WiDi.WindowManager.ViewModel
{
    internal class PlayerControllerViewModel : ViewModelBase
    {
        #region Members
        /// <summary>
        /// Static, so every instance shares one host and one hosted player. The getter creates the
        /// child lazily, and creates it again after DetachMediaPlayer has cleared it.
        /// </summary>
        static WindowsFormsHost _rmHost = new WindowsFormsHost();
        public WindowsFormsHost RMHost
        {
            get
            {
                if(_rmHost.Child==null)
                {
                    _rmHost.Child = new RemotedWindowsMediaPlayer();
                }
                return _rmHost;
            }
        }

        /// <summary>
        /// Disposal is queued with BeginInvoke on the application dispatcher, so it runs later on
        /// the UI thread and the caller returns before the player is gone. Clearing Child lets the
        /// next RMHost read build a new player. A failure in Dispose is logged and swallowed, and
        /// Child is left in place.
        /// </summary>
        static void DetachMediaPlayer()
        {
            if(_rmHost != null && _rmHost.Child != null)
            {
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    Console.WriteLine("Try disposing WMP......");
                    try
                    {
                        _rmHost.Child.Dispose();
                        _rmHost.Child = null;
                        Console.WriteLine("Disposed WMP Successfuly !!");
                    }
                    catch (Exception)
                    {
                        Console.WriteLine("Error disposing WMP");
                    }

                }));
            }
        }

        bool _isPlaying;
        TimeSpan _currentPlayingTime;
        TimeSpan _endPlayingTime;
        /// <summary>
        /// Position in seconds. The tick fills it from the player, except while dragging, when it
        /// is written into the player instead.
        /// </summary>
        double _playingValue;
        int _volumeValue;
        string _mediaName;

        ICommand _playCommand;
        ICommand _fastForwardCommand;
        ICommand _fastBackwardCommand;
        ICommand _playForewardCommand;
        ICommand _playBackwardCommand;
        ICommand _sliderDragStarted;
        ICommand _sliderDragCompleted;

        /// <summary>
        /// True between the slider's drag start and drag completion. It reverses which side the
        /// timer tick copies from.
        /// </summary>
        Boolean _isSliderDragging;

        /// <summary>
        /// Obtained lazily by the timer tick. It stays null in instances built from a window
        /// handle, because they start no timer.
        /// </summary>
        WindowsMediaPlayer _wmp;
        /// <summary>
        /// Created only by the parameterless constructor, so Cleanup has to allow for null.
        /// </summary>
        DispatcherTimer _timer;
        #endregion //Members

        #region Properties

        public ICommand PlayCommand
        {
            get { return _playCommand; }
            set
            {
                if (_playCommand == value) return;
                _playCommand = value;
                NotifyPropertyChanged("PlayCommand");
            }
        }

        public ICommand FastForwardCommand
        {
            get { return _fastForwardCommand; }
            set
            {
                if (_fastForwardCommand == value) return;
                _fastForwardCommand = value;
                NotifyPropertyChanged("FastForwardCommand");
            }
        }

        public ICommand FastBackwardCommand
        {
            get { return _fastBackwardCommand; }
            set
            {
                if (_fastBackwardCommand == value) return;
                _fastBackwardCommand = value;
                NotifyPropertyChanged("FastBackwardCommand");
            }
        }

        public ICommand PlayForewardCommand
        {
            get { return _playForewardCommand; }
            set
            {
                if (_playForewardCommand == value) return;
                _playForewardCommand = value;
                NotifyPropertyChanged("PlayForewardCommand");
            }
        }

        public ICommand PlayBackwardCommand
        {
            get { return _playBackwardCommand; }
            set
            {
                if (_playBackwardCommand == value) return;
                _playBackwardCommand = value;
                NotifyPropertyChanged("PlayBackwardCommand");
            }
        }

        public ICommand SliderDragStarted
        {
            get { return _sliderDragStarted; }
            set
            {
                if (_sliderDragStarted == value) return;
                _sliderDragStarted = value;
                NotifyPropertyChanged("SliderDragStarted");
            }
        }

        public ICommand SliderDragCompleted
        {
            get { return _sliderDragCompleted; }
            set
            {
                if (_sliderDragCompleted == value) return;
                _sliderDragCompleted = value;
                NotifyPropertyChanged("SliderDragCompleted");
            }
        }

        public Boolean IsPlaying
        {
            get { return _isPlaying; }
            set
            {
                if (_isPlaying == value) return;
            	_isPlaying = value;
            	NotifyPropertyChanged("IsPlaying");
            }
        }

        public TimeSpan CurrentPlayingTime
        {
            get { return _currentPlayingTime; }
            set
            {
                if (_currentPlayingTime == value) return;
                _currentPlayingTime = value;
                NotifyPropertyChanged("CurrentPlayingTime");
            }
        }

        public TimeSpan EndPlayingTime
        {
            get { return _endPlayingTime; }
            set
            {
                if (_endPlayingTime == value) return;
                _endPlayingTime = value;
                NotifyPropertyChanged("EndPlayingTime");
                // EndPlayingTimeDouble derives from the same field, so both names are raised. A
                // three-minute duration gives 180.
                NotifyPropertyChanged("EndPlayingTimeDouble");
            }
        }

        public Double EndPlayingTimeDouble
        {
            get { return _endPlayingTime.TotalSeconds; }
        }

        public Double PlayingValue
        {
            get { return _playingValue; }
            set
            {
                if (_playingValue == value) return;
                _playingValue = value;
                NotifyPropertyChanged("PlayingValue");
            }
        }

        /// <summary>
        /// Writes through to the player's volume once a player is attached. A value set before that
        /// is replaced when the tick first reads the player's own volume.
        /// </summary>
        public int VolumeValue
        {
            get { return _volumeValue; }
            set
            {
                if (_volumeValue == value) return;
                _volumeValue = value;
                if (_wmp != null)
                {
                    _wmp.settings.volume = _volumeValue;
                }
                NotifyPropertyChanged("VolumeValue");
            }
        }

        public string MediaName
        {
            get { return _mediaName; }
            set
            {
                if (_mediaName == value) return;
                _mediaName = value;
                NotifyPropertyChanged("MediaName");
            }
        }

        public WindowsMediaPlayer WMP
        {
            get { return _wmp; }
            set
            {
                if (_wmp == value) return;
                _wmp = value;
                NotifyPropertyChanged("WMP");
            }
        }

        #endregion //Properties

        #region Constructor

        /// <summary>
        /// Setting _windowHandle to 0 makes the transport commands use the player object. The
        /// DispatcherTimer ticks on the dispatcher of the constructing thread.
        /// </summary>
        public PlayerControllerViewModel()
        {
            InitCommands();
            _windowHandle = 0;
            _timer = new DispatcherTimer
                         {
                             Interval = TimeSpan.FromMilliseconds(100),
                         };
            _timer.Tick += _timer_Tick;
            _timer.Start();
        }

        void _timer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Until the hosted control exposes its player, each tick returns early. Reading
                // RMHost here also creates the hosted player if it is missing.
                if (_wmp == null)
                {
                    // si _wmp n'a pas encore été inialisé
                    if ((RMHost.Child as RemotedWindowsMediaPlayer).GetOcx() != null)
                    {
                        _wmp = (RMHost.Child as RemotedWindowsMediaPlayer).GetOcx() as WindowsMediaPlayer;

                        // Duration and title are read as soon as the player is obtained, so they
                        // show on that same tick.
                        if (_wmp.currentMedia != null)
                        {
                            EndPlayingTime = TimeSpan.FromSeconds(_wmp.currentMedia.duration);
                            MediaName = "Now playing: " + _wmp.currentMedia.name;
                        }

                        VolumeValue = _wmp.settings.volume;
                    }

                    else 
                        return;
                }
               

                // Read again every tick because the current media can change. MediaName is
                // reassigned only when the text differs.
                if (_wmp.currentMedia != null)
                {
                    EndPlayingTime = TimeSpan.FromSeconds(_wmp.currentMedia.duration);

                    if (MediaName != "Now playing: " + _wmp.currentMedia.name)
                        MediaName = "Now playing: " + _wmp.currentMedia.name;
                }

                // Normally the player drives the properties. While dragging, the slider's
                // PlayingValue is pushed into the player, so the position follows the thumb every
                // 100 ms. Volume is re-read too, and its setter writes back only on an actual
                // change.
                if (!_isSliderDragging)
                {
                    PlayingValue = _wmp.controls.currentPosition;
                    VolumeValue = _wmp.settings.volume;
                    CurrentPlayingTime = TimeSpan.FromSeconds(_wmp.controls.currentPosition);
                }
                else
                {
                    _wmp.controls.currentPosition = PlayingValue;
                }
                if (
                    _wmp !=null && (RMHost.Child as RemotedWindowsMediaPlayer).GetOcx() != null)
                {
                  // IsPlaying is true only in the playing state. Paused, stopped and buffering all
                  // give false.
                  IsPlaying =  (_wmp.playState).Equals(WMPLib.WMPPlayState.wmppsPlaying);
                }
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                // Only COM exceptions are caught. The timer keeps firing and retries on the next
                // interval.
                Trace.WriteLine(string.Format("Failed in _timer_Tick (PlayerController) function with exception: {0}", ex.Message));
            }
        }

        /// <summary>
        /// No timer is started and _wmp is never obtained here. Play, fast-forward and fast-reverse
        /// act only when FindWindow returns nonzero, and the Play catch path still sends its
        /// message either way.
        /// </summary>
        public PlayerControllerViewModel(WindowListItemViewModel itemViewModel)
        {
            InitCommands();
            string className = itemViewModel.WindowInformation.ClassName;
            string windowCaption = itemViewModel.WindowInformation.TitlebarCaption;
            _windowHandle = FindWindow(className, windowCaption);
        }

        #endregion //Constructor

        #region Methods

        private void InitCommands()
        {
            PlayCommand = new RelayCommand(PlayCommandExecuted);
            FastForwardCommand = new RelayCommand(FastForwardCommandExecuted);
            FastBackwardCommand = new RelayCommand(FastBackwardCommandExecuted);
            PlayForewardCommand = new RelayCommand(PlayForewardCommandExecuted);
            PlayBackwardCommand = new RelayCommand(PlayBackwardCommandExecuted);
            SliderDragStarted = new RelayCommand(SliderDragStartedExecuted);
            SliderDragCompleted = new RelayCommand(SliderDragCompletedExecuted);
        }

        private void PlayCommandExecuted(Object o)
        {            
            try
            {
                //If playing with fallback win10 WMP
                if (_windowHandle != 0)
                {
                    SendWinHandleMessage(14); //(int)WindowMessagesCode.WM_APPCOMMAND       
                    return;
                }

                //Playing with KMD Service
                if (_wmp != null)
                {
                    if (!IsPlaying)
                    {
                        _wmp.controls.pause();
                    }
                    else
                    {
                        _wmp.controls.play();
                    }
                }
            }
            catch (Exception)
            {
                SendWinHandleMessage(14); // Handle Silverlight fallback in Windows 10
            }

        }

        private void FastForwardCommandExecuted(Object o)
        {
            //If playing with fallback win10 WMP
            if (_windowHandle != 0)
            {
                SendWinHandleMessage(49); //(int)WindowMessagesCode.WM_APPCOMMAND_ForwardTrack        
                return;
            }

            //Playing with KMD Service
            if (_wmp != null)
            {
                _wmp.controls.fastForward();
            }

        }

        private void FastBackwardCommandExecuted(Object o)
        {

            //If playing with fallback win10 WMP
            if (_windowHandle != 0)
            {
                SendWinHandleMessage(50); //(int)WindowMessagesCode.WM_APPCOMMAND_BackwardTrack
                return;
            }

            //Playing with KMD Service
            if (_wmp != null)
            {
                _wmp.controls.fastReverse();
            }
        }

        /// <summary>
        /// Skips 5 seconds on the player object only. There is no window-handle path, so this does
        /// nothing in handle-based instances.
        /// </summary>
        private void PlayForewardCommandExecuted(Object o)
        {
            if (_wmp != null)
            {
                _wmp.controls.currentPosition = _wmp.controls.currentPosition + 5;
                
            }
        }

        /// <summary>
        /// Steps back 5 seconds, with the same limits as the forward skip.
        /// </summary>
        private void PlayBackwardCommandExecuted(Object o)
        {
            if (_wmp != null)
            {
                _wmp.controls.currentPosition = _wmp.controls.currentPosition - 5;
            }
        }


        /// <summary>
        /// Paired with SliderDragStartedExecuted. Together they bracket the period in which the
        /// tick writes the slider position into the player.
        /// </summary>
        public void SliderDragCompletedExecuted(Object obj)
        {
            _isSliderDragging = false;
        }

        public void SliderDragStartedExecuted(Object obj)
        {
            _isSliderDragging = true;
        }

        /// <summary>
        /// Because the host is static, this disposes the hosted player for every instance, not only
        /// this one. The timer stops at once, while disposal happens later on the dispatcher, and
        /// _wmp keeps its reference.
        /// </summary>
        public void Cleanup()
        {
            DetachMediaPlayer();
            if(_timer != null)
            {
                _timer.Stop();
            }
            _timer = null;
        }
        #endregion //Methods
    }
}
