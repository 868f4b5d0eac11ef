using NorvaZa;
using System.Linq;

namespace Intel.WiDi.WindowManager.Utility
{
    /// <summary>
    /// Values are implicit, starting at zero with TouchOnly; reordering members changes their
    /// numbers.
    /// </summary>
    enum ControllerMode
    {
        /// <summary>
        /// Only touches from mobile device will be 
        /// sent to companion computer.
        /// </summary>
        TouchOnly,

        /// <summary>
        /// In addition of touches from mobile device, touches from 
        /// companion screen will be sent to companion computer.
        /// </summary>
        TouchAndBrowser,

        /// <summary>
        /// Similar to TouchAndBrowser, when on Demo Web page, touches 
        /// from companion screen will be sent to WMP player.
        /// </summary>
        TouchAndPlayer,
    }

    /// <summary>
    /// Touch is zero, so it is the default for an unset field.
    /// </summary>
    enum Controllers
    {
        Touch, Browser, Player
    }
}
