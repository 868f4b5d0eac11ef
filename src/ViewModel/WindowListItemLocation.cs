/*
 * Screen holding a window list item; the zero default marks no valid location.
 */
namespace Intel.WiDi.WindowManager.ViewModel
{
    enum WindowListItemLocation 
    {
        DefaultInvalid = 0,
        ComputerScreen,
        WiDiScreen
    }
}
