using System.Windows.Controls;

namespace Intel.WiDi.WindowManager.View
{
    /// <summary>
    /// Interaction logic for ControllerManagerView.xaml
    /// </summary>
    public partial class ControllerManagerView : UserControl
    {
        /// <summary>
        /// Has no logic of its own; everything it shows comes from its XAML.
        /// </summary>
        public ControllerManagerView()
        {
            InitializeComponent();
        }
    }
}
