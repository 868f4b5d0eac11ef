using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Intel.WiDi.WindowManager.ViewModel;

namespace Intel.WiDi.WindowManager.View
{
    /// <summary>
    /// Interaction logic for ControllerManagerView.xaml
    /// </summary>
    public partial class ControllerManagerView : UserControl
    {
        /// <summary>
        /// Everything it shows comes from its XAML; its only logic passes the resize drag on.
        /// </summary>
        public ControllerManagerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Forwards the resize thumb's drag to the view model. DataContext must be a
        /// ControllerManagerViewModel, or the cast throws.
        /// </summary>
        private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var viewModel = (ControllerManagerViewModel)DataContext;
            viewModel.ChangeControllerSizeCommand.Execute(e);
        }
    }
}
