using System;

namespace Intel.WiDi.WindowManager.Management
{
    internal class TransitionMessageEventArgs : EventArgs
    {
        /// <summary>
        /// A visible message is shown to the user even when debug mode is off.
        /// </summary>
        public TransitionMessageEventArgs(string message, WiDiManagerState transition, bool isVisible = false)
        {
            Message = message;
            Transition = transition;
            IsVisible = isVisible;
        }

        public string Message { get; private set; }

        public WiDiManagerState Transition { get; private set; }

        public bool IsVisible { get; private set; }
    }
}
