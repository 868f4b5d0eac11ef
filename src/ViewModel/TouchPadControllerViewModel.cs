/*
 * An empty view model whose runtime type alone lets the manager recognize the touch pad as active.
 */
using System.Windows;
using System.Windows.Controls;
using Intel.WiDi.WindowManager.Management.RemotedControlers;
using Intel.WiDi.WindowManager.Utility;

namespace Intel.WiDi.WindowManager.ViewModel
{
    internal class TouchPadControllerViewModel : ViewModelBase
    {
    }
}
