namespace Intel.WiDi.WindowManager.Management.RemotedControlers
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// Hosts the Windows Media Player ActiveX control and makes itself the control's client site, so
    /// that the control finds a RemoteHostInfo through IServiceProvider and attaches to the running
    /// player in remote mode instead of playing locally.
    /// </summary>
    [ComVisible(true)]
    public class RemotedWindowsMediaPlayer : AxHost, IOleServiceProvider, IOleClientSite
    {
        private const int E_NOINTERFACE = unchecked((int)0x80004002);

        private const string WindowsMediaPlayerClsid = "6BF52A52-394A-11D3-B153-00C04F79FAA6";

        public RemotedWindowsMediaPlayer()
            : base(WindowsMediaPlayerClsid)
        {
        }

        /// <summary>
        /// Called by AxHost once the control exists: replaces the control's client site by this
        /// object, whose QueryService hands out the remote-media service.
        /// </summary>
        protected override void AttachInterfaces()
        {
            IOleObject oleObject = base.GetOcx() as IOleObject;
            if (oleObject != null)
            {
                oleObject.SetClientSite(this);
            }
        }

        /// <summary>
        /// Answers only requests for IWMPRemoteMediaServices, with a new RemoteHostInfo; anything
        /// else gets E_NOINTERFACE.
        /// </summary>
        int IOleServiceProvider.QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
        {
            if (riid == typeof(IWMPRemoteMediaServices).GUID)
            {
                ppvObject = Marshal.GetComInterfaceForObject(new RemoteHostInfo(), typeof(IWMPRemoteMediaServices));
                return (int)HResults.S_OK;
            }

            ppvObject = IntPtr.Zero;
            return E_NOINTERFACE;
        }

        int IOleClientSite.SaveObject()
        {
            return (int)HResults.E_NOTIMPL;
        }

        int IOleClientSite.GetMoniker(int dwAssign, int dwWhichMoniker, out IntPtr ppmk)
        {
            ppmk = IntPtr.Zero;
            return (int)HResults.E_NOTIMPL;
        }

        int IOleClientSite.GetContainer(out IntPtr ppContainer)
        {
            ppContainer = IntPtr.Zero;
            return (int)HResults.E_NOTIMPL;
        }

        int IOleClientSite.ShowObject()
        {
            return (int)HResults.S_OK;
        }

        int IOleClientSite.OnShowWindow(int fShow)
        {
            return (int)HResults.S_OK;
        }

        int IOleClientSite.RequestNewObjectLayout()
        {
            return (int)HResults.E_NOTIMPL;
        }
    }
}
