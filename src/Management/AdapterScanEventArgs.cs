/*
 * Carries an adapter scan state to event handlers. The three static properties each return a new
 * instance for the Scanning, NotScanning or Disabled state, and State is set only through the
 * constructor.
 */
using System;

namespace Intel.WiDi.WindowManager.Management
{
    internal class AdapterScanEventArgs : EventArgs
    {
        public AdapterScanEventArgs(AdapterScanState adapterScanState)
        {
            State = adapterScanState;
        }

        public static AdapterScanEventArgs Scanning
        {
            get { return new AdapterScanEventArgs(AdapterScanState.Scanning); }
        }

        public static AdapterScanEventArgs NotScanning
        {
            get { return new AdapterScanEventArgs(AdapterScanState.NotScanning); }
        }

        public static AdapterScanEventArgs Disabled
        {
            get { return new AdapterScanEventArgs(AdapterScanState.Disabled); }
        }

        public AdapterScanState State { get; private set; }
    }
}
