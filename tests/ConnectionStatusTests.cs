using System;
using System.Collections.Generic;
using System.Linq;
using Intel.WiDi.WindowManager.Management;
using Intel.WiDi.WindowManager.Properties;
using NorvaZa;
using Xunit;

namespace Intel.WiDi.WindowManager.Tests
{
    /// <summary>
    /// Library notifications fed to the communication manager's window hook, as Shell hooks it,
    /// and what the window manager makes of them.
    /// </summary>
    public class ConnectionStatusTests
    {
        private readonly WiDiCommunicationManager _connection = new WiDiCommunicationManager(0);
        private readonly List<TransitionMessageEventArgs> _transitions = new List<TransitionMessageEventArgs>();
        private readonly List<AdapterScanState> _scans = new List<AdapterScanState>();

        public ConnectionStatusTests()
        {
            var manager = new WiDiWindowManager(_connection);
            manager.Transition += (sender, e) => _transitions.Add(e);
            manager.AdapterScan += (sender, e) => _scans.Add(e.State);
        }

        [Fact]
        public void ConnectFailedMakesWiDiUnusableAndDisablesTheScan()
        {
            _connection.DefaultAdapterFoundOnNetwork = true;

            Assert.True(Notify(WiDiNotification.ConnectFailed));

            var transition = _transitions.Single();
            Assert.Equal(WiDiManagerState.IdleWiDiBrandedUnusable, transition.Transition);
            Assert.Equal(Resources.ConnectionFailed, transition.Message);
            Assert.Equal(AdapterScanState.Disabled, Assert.Single(_scans));
            Assert.False(_connection.DefaultAdapterFoundOnNetwork);
        }

        [Fact]
        public void DisconnectedOrDisconnectFailedForgetsTheDefaultAdapter()
        {
            _connection.DefaultAdapterFoundOnNetwork = true;
            Notify(WiDiNotification.Disconnected);

            Assert.Equal(WiDiManagerState.IdleWiDiNotConnected, _transitions.Single().Transition);
            Assert.Equal(Resources.WiDi21Disconnected, _transitions.Single().Message);
            Assert.Equal(AdapterScanState.NotScanning, Assert.Single(_scans));
            Assert.False(_connection.DefaultAdapterFoundOnNetwork);

            _connection.DefaultAdapterFoundOnNetwork = true;
            Notify(WiDiNotification.DisconnectFailed);

            Assert.Equal(Resources.WiDi21DisconnectionFailed, _transitions.Last().Message);
            Assert.Equal(AdapterScanState.Disabled, _scans.Last());
            Assert.False(_connection.DefaultAdapterFoundOnNetwork);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ScanCompleteWhileNotConnectedStopsScanningAndTellsOfAFoundAdapter(bool defaultAdapterFound)
        {
            _connection.DefaultAdapterFoundOnNetwork = defaultAdapterFound;

            Notify(WiDiNotification.ScanComplete);

            Assert.Equal(AdapterScanState.NotScanning, Assert.Single(_scans));
            Assert.Equal(defaultAdapterFound, _transitions.Any(t => t.IsVisible && t.Message == Resources.ScanComplete));
        }

        [Fact]
        public void InitializationStartsTheScanOrMakesWiDiUnusable()
        {
            Notify(WiDiNotification.Initialized);
            Assert.Equal(AdapterScanState.Scanning, Assert.Single(_scans));

            Notify(WiDiNotification.InitializeFailed);
            Assert.Equal(WiDiManagerState.IdleUnusable, _transitions.Single().Transition);
            Assert.Equal(Resources.InitializeFailed, _transitions.Single().Message);
        }

        [Fact]
        public void OnlyTheDefaultAdapterIsRememberedAndOtherMessagesPassOn()
        {
            var connection = new WiDiCommunicationManager(0);
            var found = 0;
            connection.AdapterFound += (sender, e) => found++;

            Assert.True(Notify(connection, WiDiNotification.AdapterFound, IntPtr.Zero));
            Assert.False(connection.DefaultAdapterFoundOnNetwork);
            Notify(connection, WiDiNotification.AdapterFound, new IntPtr(1));
            Assert.True(connection.DefaultAdapterFoundOnNetwork);
            Assert.Equal(2, found);

            var handled = false;
            connection.WndProc(IntPtr.Zero, 0x0010, IntPtr.Zero, IntPtr.Zero, ref handled);
            Assert.False(handled);
        }

        [Fact]
        public void WithoutTheLibraryTheVersionIsNegativeAndNothingIsAccepted()
        {
            _connection.Dispose();

            Assert.True(_connection.GetWiDiVersion() < 0.0M);
            Assert.False(_connection.IsWiDiSupported);
            Assert.False(_connection.IsWiDi21);
            Assert.False(_connection.IsWiDiLessThanSupportedVersion);
            Assert.False(_connection.Initialize());
            Assert.False(_connection.StartScanForAdapters());
        }

        private bool Notify(WiDiNotification notification)
        {
            return Notify(_connection, notification, IntPtr.Zero);
        }

        private static bool Notify(WiDiCommunicationManager connection, WiDiNotification notification, IntPtr wParam)
        {
            var handled = false;
            connection.WndProc(IntPtr.Zero, (int)notification, wParam, IntPtr.Zero, ref handled);
            return handled;
        }
    }
}
