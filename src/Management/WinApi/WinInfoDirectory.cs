using System.Collections.Generic;

namespace Intel.WiDi.WindowManager.Management.WinApi
{
    /// <summary>
    /// The windows found by one enumeration, in z-order.
    /// </summary>
    internal class WinInfoDirectory : List<WinInfo>
    {
    }
}
