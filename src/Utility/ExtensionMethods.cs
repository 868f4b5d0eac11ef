/*
 * Timing helpers for debugging: TimeIt runs an action under a Stopwatch, then formats the elapsed
 * milliseconds, the target's type and the method name into one line and passes it to Out. The
 * one-argument overloads forward with a null message.
 */
namespace Intel.WiDi.WindowManager.Utility
{
    #region Namespace

    using System;
    using System.Diagnostics;
    using System.Linq;

    #endregion

    /// <summary>
    /// Static class with different utilities.
    /// </summary>
    internal static class ExtensionMethods
    {
        /// <summary>
        /// Forwards with a null message.
        /// </summary>
        public static void Out(this object o)
        {
            o.Out(null);
        }

        public static void Out(this object o, string message)
        {
        }

        /// <summary>
        /// Forwards with a null message, which leaves the label out of the line.
        /// </summary>
        public static void TimeIt(this Action action)
        {
            TimeIt(action, null);
        }

        public static void TimeIt(this Action action, string message)
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            action.Invoke();

            stopWatch.Stop();
            string type = string.Empty;

            // A static method has no Target, so the type part stays empty.
            if (action.Target != null)
            {
                type = action.Target.ToString();
                // Drops any nested-type suffix, so "Ns.Foo+Inner" becomes "Ns.Foo". A '+' at
                // position 0 is kept, because the check is greater than zero.
                var indexOf = type.IndexOf('+');
                if (indexOf > 0)
                {
                    type = type.Substring(0, indexOf);
                }
            }

            var method = action.Method.Name;
            // Reduces a bracketed name to its inner part, so "<Run>b__0" becomes "Run>b__0" here
            // and "Run" after the next step.
            if (method.Contains('<'))
            {
                method = method.Substring(
                    method.IndexOf('<') + 1,
                    method.Length - method.IndexOf('<') - 1);
            }

            if (method.Contains('>'))
            {
                method = method.Substring(0, method.IndexOf('>'));
            }
            
            string ret;
            if (message != null)
            {
                // The message goes first, for example "[12ms]    load:Ns.Foo.Run".
                ret = string.Format("[{0}ms]    {3}:{1}.{2}", stopWatch.ElapsedMilliseconds, type, method, message);
            }
            else
            {
                ret = string.Format("[{0}ms]    {1}.{2}", stopWatch.ElapsedMilliseconds, type, method);
                
            }
            ret.Out();
        }
    }
}
