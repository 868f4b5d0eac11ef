/*
 * Makes pressing Enter in the search text box act like a click on SearchButton. It does this
 * through the button's UI Automation invoke pattern, so the button's own click handling runs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Intel.WiDi.WindowManager.View
{
    /// <summary>
    /// Interaction logic for BrowserControlerView.xaml
    /// </summary>
    public partial class BrowserControlerView : UserControl
    {
        public BrowserControlerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only Return triggers the search. Any other key passes through untouched. Invoking the
        /// automation peer raises the button's Click, so the text box needs no search logic of its
        /// own.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
               var searchButtonAutomation= new System.Windows.Automation.Peers.ButtonAutomationPeer(SearchButton);
               var automation = searchButtonAutomation.GetPattern(System.Windows.Automation.Peers.PatternInterface.Invoke)
                   as System.Windows.Automation.Provider.IInvokeProvider;
               automation.Invoke();
            }
        }
    }
}
