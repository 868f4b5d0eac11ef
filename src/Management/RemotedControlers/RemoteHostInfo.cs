using System;
using System.Runtime.InteropServices;

namespace Intel.WiDi.WindowManager.Management.RemotedControlers
{
    /// <summary>
    /// With ClassInterfaceType.None, COM clients see only the IWMPRemoteMediaServices members.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class RemoteHostInfo : IWMPRemoteMediaServices
    {
        /// <summary>
        /// Use to implement IServiceProvider's QueryService().
        /// </summary>
        /// <returns>
        /// Returns the string Remote.
        /// </returns>
        public string GetServiceType()
        {
            // Returning "Remote" makes the hosted Windows Media Player control run in remote mode
            // rather than as a local embedded player.
            return "Remote";
        }

        /// <summary>
        /// Use to implement GetApplicationName().
        /// </summary>
        /// <returns>
        /// Returns the name of the current process.
        /// </returns>
        public string GetApplicationName()
        {
            return System.Diagnostics.Process.GetCurrentProcess().ProcessName;
        }

        /// <summary>
        /// Use to implement GetScriptableObject().
        /// </summary>
        /// <param name="name">
        /// Set to null.
        /// </param>
        /// <param name="dispatch">
        /// Set to null.
        /// </param>
        /// <returns>
        /// E_NOTIMPL.
        /// </returns>
        public HResults GetScriptableObject(out string name, out object dispatch)
        {
            // Out parameters must be assigned before returning, even when the call reports
            // E_NOTIMPL.
            name = null;
            dispatch = null;
            return HResults.E_NOTIMPL;
        }

        /// <summary>
        /// Use to implement GetCustomUIMode().
        /// </summary>
        /// <param name="file">
        /// Set to null.
        /// </param>
        /// <returns>
        /// E_NOTIMPL.
        /// </returns>
        public HResults GetCustomUIMode(out string file)
        {
            file = null;
            return HResults.E_NOTIMPL;
        }
    }
}
