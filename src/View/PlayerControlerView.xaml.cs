/*
 * Forwards the slider's drag start and drag end to the PlayerControllerViewModel held in
 * DataContext, so the view model can tell user dragging apart from other value changes.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Intel.WiDi.WindowManager.ViewModel;

namespace Intel.WiDi.WindowManager.View
{
    /// <summary>
    /// Interaction logic for PlayerControlerView.xaml
    /// </summary>
    public partial class PlayerControlerView : UserControl
    {
        public PlayerControlerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// DataContext must be a PlayerControllerViewModel, or the cast throws. The same holds in
        /// slider_DragCompleted.
        /// </summary>
        private void slider_DragStarted(object sender, DragStartedEventArgs e)
        {
            var viewModel = (PlayerControllerViewModel)DataContext;
            viewModel.SliderDragStartedExecuted(e);
        }

        private void slider_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            var viewModel = (PlayerControllerViewModel)DataContext;
            viewModel.SliderDragCompletedExecuted(e);
        }
    }
}
