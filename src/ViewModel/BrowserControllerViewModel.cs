/*
 * View model for a browser control panel that binds back, forward, home, refresh and search
 * commands to one Internet Explorer window. The window is found at construction by matching an
 * iexplore process's main window title to the list item's caption. Navigation commands pass a
 * fixed code to SendWinHandleMessage. Search walks the shell window collection for the browser
 * with the same handle and navigates it to a search URL. Every command does nothing while
 * _windowHandle is 0, as it is after the parameterless constructor.
 */
namespace Intel.WiDi.WindowManager.ViewModel
{
    #region Namespaces

    using System;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.Windows.Input;

    using SHDocVw;

    #endregion

    /// <summary>
    /// View model for controller
    /// </summary>
    /// <seealso cref="ViewModelBase" />
    internal class BrowserControllerViewModel : ViewModelBase
    {
        #region Constants and Fields

        /// <summary>
        /// Created once from its COM class ID and shared by all instances; SearchCommandExecuted
        /// enumerates it to reach live browser objects.
        /// </summary>
        static ShellWindows shellWindows =
            (ShellWindows)Activator.CreateInstance(
            Marshal.GetTypeFromCLSID(new Guid("9BA05972-F6A8-11CF-A442-00A0C90A8F39")));

        /// <summary>
        /// Backing fields for the bindable properties below. Each setter ignores an equal value and
        /// otherwise raises a change notification with the property's name.
        /// </summary>
        private ICommand _backCommand;

        private ICommand _forwardCommand;

        private ICommand _homeCommand;

        private ICommand _refreshCommand;

        private ICommand _searchCommand;

        private ICommand keyDown;

        private string urlText;

        #endregion

        #region Public Properties

        public ICommand BackCommand
        {
            get
            {
                return this._backCommand;
            }

            set
            {
                if (this._backCommand == value)
                {
                    return;
                }
                this._backCommand = value;
                this.NotifyPropertyChanged("BackCommand");
            }
        }

        public ICommand KeyDown
        {
            get
            {
                return this.keyDown;
            }

            set
            {
                if (this.keyDown == value)
                {
                    return;
                }
                this.keyDown = value;
                this.NotifyPropertyChanged("KeyDown");
            }
        }

        public ICommand ForwardCommand
        {
            get
            {
                return this._forwardCommand;
            }

            set
            {
                if (this._forwardCommand == value)
                {
                    return;
                }
                this._forwardCommand = value;
                this.NotifyPropertyChanged("ForwardCommand");
            }
        }

        public ICommand HomeCommand
        {
            get
            {
                return this._homeCommand;
            }

            set
            {
                if (this._homeCommand == value)
                {
                    return;
                }
                this._homeCommand = value;
                this.NotifyPropertyChanged("HomeCommand");
            }
        }

        public ICommand RefreshCommand
        {
            get
            {
                return this._refreshCommand;
            }

            set
            {
                if (this._refreshCommand == value)
                {
                    return;
                }
                this._refreshCommand = value;
                this.NotifyPropertyChanged("RefreshCommand");
            }
        }

        public ICommand SearchCommand
        {
            get
            {
                return this._searchCommand;
            }

            set
            {
                if (this._searchCommand == value)
                {
                    return;
                }
                this._searchCommand = value;
                this.NotifyPropertyChanged("SearchCommand");
            }
        }

        /// <summary>
        /// Search text typed by the user; it is trimmed before use, and blank text makes search do
        /// nothing.
        /// </summary>
        public string UrlText
        {
            get
            {
                return this.urlText;
            }

            set
            {
                if (this.urlText == value)
                {
                    return;
                }
                this.urlText = value;
                this.NotifyPropertyChanged("UrlText");
            }
        }

        #endregion

        #region Public Constructors

        /// <summary>
        /// Builds the commands without a target window; setting the handle to 0 makes every command
        /// a no-op.
        /// </summary>
        public BrowserControllerViewModel()
        {
            this.InitCommands();

            this._windowHandle = 0;
        }

        /// <summary>
        /// Binds to the first iexplore process whose main window title exactly equals the item's
        /// caption (ordinal, case-sensitive). If two windows share a title, the first one in the
        /// process array wins.
        /// </summary>
        public BrowserControllerViewModel(WindowListItemViewModel itemViewModel)
        {
            this.InitCommands();

            string windowTitle = itemViewModel.WindowInformation.TitlebarCaption;


            Process[] ieProcess = Process.GetProcessesByName("iexplore");
            for (int i = 0; i < ieProcess.Length; i++)
            {
                if (ieProcess[i].MainWindowTitle.Equals(windowTitle))
                {
                    // The window handle is stored as an int, the form SearchCommandExecuted
                    // compares against browser.HWND.
                    this._windowHandle = (int)ieProcess[i].MainWindowHandle;
                    break;
                }
            }

        }

        #endregion

        #region Methods

        /// <summary>
        /// Four commands are set through their properties and raise notifications. The search
        /// command is written to its field, so no SearchCommand notification is raised.
        /// </summary>
        private void InitCommands()
        {
            this.BackCommand = new RelayCommand(this.BackCommandExecuted);
            this.ForwardCommand = new RelayCommand(this.ForwardCommandExecuted);
            this.HomeCommand = new RelayCommand(this.HomeCommandExecuted);
            this.RefreshCommand = new RelayCommand(this.RefreshCommandExecuted);
            this._searchCommand = new RelayCommand(this.SearchCommandExecuted);
        }

        /// <summary>
        /// Needs both a bound window and non-blank text. It searches the shell windows for the
        /// browser whose HWND equals the stored handle and navigates only that one. A COMException
        /// from one window is swallowed and the loop moves on. For example, "  intel widi " becomes
        /// a URL ending in "#q=intel%20widi".
        /// </summary>
        private void SearchCommandExecuted(object o)
        {
            if (this._windowHandle != 0)
            {
                if (this.urlText != null && this.urlText.Trim() != String.Empty)
                {
                    foreach (InternetExplorer browser in BrowserControllerViewModel.shellWindows)
                    {
                        try
                        {
                            if (browser.HWND == this._windowHandle)
                            {
                                string url = "http://www.google.com/#q=" + Uri.EscapeDataString(this.urlText.Trim());
                                // Navigate takes its optional arguments by reference as objects,
                                // so the flags and the Missing placeholders are boxed into locals
                                // first.
                                object flags = 2048;
                                object missing = System.Reflection.Missing.Value;
                                browser.Navigate(url, ref flags, ref missing, ref missing, ref missing);
                                break;
                            }
                        }
                        catch (System.Runtime.InteropServices.COMException)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The navigation handlers differ only in the fixed code passed to SendWinHandleMessage,
        /// and each is skipped while no window is bound.
        /// </summary>
        private void RefreshCommandExecuted(object o)
        {
            if (this._windowHandle != 0)
            {
                this.SendWinHandleMessage(3);
            }
        }

        /// <summary>
        /// Same pattern as refresh, using code 7.
        /// </summary>
        private void HomeCommandExecuted(object o)
        {
            if (this._windowHandle != 0)
            {
                this.SendWinHandleMessage(7);
            }
        }

        /// <summary>
        /// Same pattern as refresh, using code 2.
        /// </summary>
        private void ForwardCommandExecuted(object o)
        {
            if (this._windowHandle != 0)
            {
                this.SendWinHandleMessage(2);
            }
        }

        /// <summary>
        /// Same pattern as refresh, using code 1.
        /// </summary>
        private void BackCommandExecuted(object o)
        {
            if (this._windowHandle != 0)
            {
                SendWinHandleMessage(1);
            }
        }
        #endregion
    }
}
