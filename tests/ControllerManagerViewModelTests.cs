using System.Windows;
using Intel.WiDi.WindowManager.Utility;
using Intel.WiDi.WindowManager.ViewModel;
using Xunit;

namespace Intel.WiDi.WindowManager.Tests
{
    /// <summary>
    /// The pad choice as MainViewModel drives it: a mode per window class, then a selection.
    /// </summary>
    public class ControllerManagerViewModelTests
    {
        private readonly ControllerManagerViewModel _controllerManager = new ControllerManagerViewModel(ControllerMode.TouchOnly);

        [Fact]
        public void BrowserModeOffersTheBrowserPadAndSizesItWhenSelected()
        {
            _controllerManager.NewControllerManagerViewModel(ControllerMode.TouchAndBrowser);

            Assert.Equal(Controllers.Browser, Assert.Single(_controllerManager.AvailableControllers));
            Assert.Equal(Controllers.Touch, _controllerManager.UserSelectedController);

            _controllerManager.UserSelectedController = Controllers.Browser;

            Assert.False(_controllerManager.IsTouchPadController);
            Assert.Equal(new Size(325, 150), _controllerManager.ControllerSize);
        }

        [Fact]
        public void PlayerModeFallsBackFromTheBrowserPadToTouchAndSizesThePlayerPad()
        {
            _controllerManager.NewControllerManagerViewModel(ControllerMode.TouchAndBrowser);
            _controllerManager.UserSelectedController = Controllers.Browser;

            _controllerManager.NewControllerManagerViewModel(ControllerMode.TouchAndPlayer);

            Assert.Equal(Controllers.Player, Assert.Single(_controllerManager.AvailableControllers));
            Assert.Equal(Controllers.Touch, _controllerManager.UserSelectedController);
            Assert.Equal(new Size(325, 210), _controllerManager.ControllerSize);

            _controllerManager.UserSelectedController = Controllers.Player;
            _controllerManager.NewControllerManagerViewModel(ControllerMode.TouchOnly);

            Assert.Equal(Controllers.Touch, _controllerManager.UserSelectedController);
        }

        [Fact]
        public void TouchOnlyModeAfterThePlayerPadShowsTheTouchPad()
        {
            _controllerManager.NewControllerManagerViewModel(ControllerMode.TouchAndPlayer);
            _controllerManager.UserSelectedController = Controllers.Player;

            _controllerManager.NewControllerManagerViewModel(ControllerMode.TouchOnly);

            Assert.True(_controllerManager.IsTouchPadController);
            Assert.IsType<TouchPadControllerViewModel>(_controllerManager.ActiveControler);
        }
    }
}
