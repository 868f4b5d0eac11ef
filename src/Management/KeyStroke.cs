/*
 * Represents one keyboard step or a pause, and converts between comma-separated text and sequences
 * of such steps. ToSequence splits on commas and hands each non-empty item to ToKeyStroke, which
 * reads an optional direction prefix and colon-separated hexadecimal key and message values. An
 * empty item becomes a wait step. ToString(sequence) joins the ToString of each step with commas.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Intel.WiDi.WindowManager.Management
{
    internal class KeyStroke
    {
        internal const uint KeyDown = 0x100;
        internal const uint KeyUp = 0x101;
        internal const int CharacterCode = 0x102; // user supplied character code
        internal const uint SystemKeyDown = 0x104; // OS message specific

        /// <summary>
        /// Parameterless construction gives a wait step whose direction, key and message values are
        /// all zero.
        /// </summary>
        public KeyStroke()
        {
            Wait = true;
        }

        public KeyStroke(uint keyDirection, int keyValue, int messageSpecific)
        {
            KeyDirection = keyDirection;
            KeyValue = keyValue;
            MessageSpecific = messageSpecific;
            Wait = false;
        }

        public uint KeyDirection { get; private set; }
        public int KeyValue { get; private set; }
        public int MessageSpecific { get; private set; }
        public bool Wait { get; private set; }

        /// <summary>
        /// Parses a given string as a sequence of keystroke.
        /// </summary>
        /// <param name="value">
        /// The value to parse for key sequence.
        /// </param>
        /// <returns></returns>
        public static IEnumerable<KeyStroke> ToSequence(string value)
        {
            // Splitting an empty string gives one empty item and therefore one wait step, and
            // adjacent commas, as in "D:41,,U:41", put a wait between the two keys. ToList parses
            // every item at once, so a malformed item throws from this call rather than during
            // later enumeration.
            var values = value.Split(',');
            return values.Select(keystroke =>
                !string.IsNullOrEmpty(keystroke) ?
                ToKeyStroke(keystroke) :
                new KeyStroke { Wait = true }).ToList();
        }

        /// <summary>
        /// Converts the sequence of <see cref="KeyStroke" /> to it string representation.
        /// </summary>
        /// <param name="sequence">
        /// The sequence to convert to string.
        /// </param>
        /// <returns>
        /// The string representation of the sequence.
        /// </returns>
        public static string ToString(IEnumerable<KeyStroke> sequence)
        {
            if (sequence == null)
            {
                throw new ArgumentNullException("sequence");
            }

            var value = new StringBuilder();
            var i = 0;
            // The count is taken first so that no comma follows the last item, and an empty
            // sequence yields an empty string.
            var length = sequence.Count();
            foreach (var keyStroke in sequence)
            {
                if (i == length - 1)
                {
                    value.AppendFormat("{0}", keyStroke);
                }
                else
                {
                    value.AppendFormat("{0},", keyStroke);    
                }
                i++;
            }
            return value.ToString();
        }

        public static KeyStroke ToKeyStroke(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException("value");
            }
            // A whitespace-only item, such as the " " in "D:41, ,U:41", becomes a wait step
            // instead of a parse error.
            if (string.IsNullOrEmpty(value.Trim()))
            {
                return new KeyStroke { Wait = true };
            }

            uint keyDirection = 0x00;
            var keyValue = 0;
            var messageSpecific = 0;
            var part = value.Trim().Split(':');
            // An unrecognised prefix leaves the direction at 0.
            switch (part[0].Trim().ToUpperInvariant())
            {
                // up
                case "U":
                    keyDirection = KeyUp;
                    break;

                // down
                case "D":
                    keyDirection = KeyDown;
                    break;

                // system message
                case "SKD":
                    keyDirection = SystemKeyDown;
                    break;

                // character code
                case "CC":
                    keyDirection = CharacterCode;
                    break;
            }
            // With no colon, the only part is parsed as the hex key, and the direction is forced
            // to key-up. For example, "D" alone yields key 0x0D with key-up, not a key-down.
            if (part.Length == 1)
            {
                keyDirection = KeyUp;
                var stateVariable = part[0].Trim().ToUpperInvariant();
                keyValue = int.Parse(stateVariable, NumberStyles.HexNumber);
            }
            else if (part.Length > 1)
            {
                // For "D:41:1", the key is 0x41 and the message value is 0x01. With two parts, the
                // message value stays 0, and it is read only when exactly three parts exist.
                var keyComponent = part[1].Trim().ToUpperInvariant();
                keyValue = int.Parse(keyComponent, NumberStyles.HexNumber);
                if (part.Length == 3)
                {
                    var messageComponent = part[2].Trim().ToUpperInvariant();
                    messageSpecific = int.Parse(messageComponent, NumberStyles.HexNumber);
                }
            }
            return new KeyStroke(keyDirection, keyValue, messageSpecific);
        }

        public override string ToString()
        {
            // A wait step formats as "True". Any other step formats as three lowercase hex fields
            // joined by colons, so a key-down of 0x41 gives "100:41:00".
            if (Wait)
            {
                return string.Format("{0}", Wait);
            }
            return string.Format("{0:x2}:{1:x2}:{2:x2}", KeyDirection, KeyValue, MessageSpecific);
        }
    }
}
