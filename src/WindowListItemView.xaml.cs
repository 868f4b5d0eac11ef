/*
 * Code-behind for a window list entry. A button click is handed to the bound
 * WindowListItemViewModel, which decides whether to send the window out or bring it back.
 */
using System.Windows;
using System.Windows.Controls;
using Intel.WiDi.WindowManager.ViewModel;

namespace Intel.WiDi.WindowManager
{
    /// <summary>
    /// Interaction logic for WindowListItemView.xaml
    /// </summary>
    public partial class WindowListItemView : UserControl
    {
        public WindowListItemView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Yields null when DataContext is missing or is another type.
        /// </summary>
        WindowListItemViewModel WindowListItemDataContext
        {
            get
            {
                return DataContext as WindowListItemViewModel;
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // Throws NullReferenceException if DataContext is not a WindowListItemViewModel.
            WindowListItemDataContext.AmbiguousDirectionMouseLeftButtonDown();
        }
    }
}
