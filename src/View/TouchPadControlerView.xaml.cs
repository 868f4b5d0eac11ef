/*
 * Replaces the XAML content with a touch pad control, which is created on first use and held in a
 * static field. Every instance of this view therefore reads the same control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MondoPad;

namespace Intel.WiDi.WindowManager.View
{
    /// <summary>
    /// Interaction logic for TouchPadControlerView.xaml
    /// </summary>
    public partial class TouchPadControlerView : UserControl
    {
        public PadControl TouchPadControl
        {
            // The first read builds the pad with an arrow cursor and the secondary screen as a
            // half-transparent background, captured at interval 1000, in sensitive mode. Later
            // reads return that same object.
            get
            {
                if (_touchPadControl == null)
                {
                    _touchPadControl = new PadControl();
                    ((FrameworkElement)_touchPadControl).Cursor = Cursors.Arrow;
                    _touchPadControl.DisplaySeconderyScreenAsBackground = true;
                    _touchPadControl.SeconderyScreenBackgroundCaptureInterval = 1000;
                    _touchPadControl.SeconderyScreenBackgroundOpacity = 0.5;
                    _touchPadControl.IsSensitiveMode = true;
                }

                return _touchPadControl;
            }
            set
            {
                // Setting this replaces the control that all later reads of any instance return.
                _touchPadControl = value;
            }
        }

        public TouchPadControlerView()
        {
            InitializeComponent();
            // Overwrites whatever content InitializeComponent loaded from XAML.
            Content = TouchPadControl;
        }


        private static PadControl _touchPadControl;
    }
}
