/*
 * Tests check how KeyStroke parses colon-separated tokens and comma-separated sequences: a prefix
 * sets the direction, a hex field sets the key, an optional third field sets MessageSpecific, and
 * blank tokens become waits.
 */
using System;
using System.Linq;
using Intel.WiDi.WindowManager.Management;
using Xunit;

namespace Intel.WiDi.WindowManager.Tests
{
    public class KeyStrokeTests
    {
        /// <summary>
        /// The cases accept spaces and lowercase hex, give direction 0 for an unknown prefix, and
        /// read a lone "D" as key 0x0D with KeyUp.
        /// </summary>
        [Theory]
        [InlineData("D:0D", KeyStroke.KeyDown, 0x0D, 0)]
        [InlineData(" u : 1b ", KeyStroke.KeyUp, 0x1B, 0)]
        [InlineData("SKD:0D:20000000", KeyStroke.SystemKeyDown, 0x0D, 0x20000000)]
        [InlineData("CC:41", (uint)KeyStroke.CharacterCode, 0x41, 0)]
        [InlineData("X:41", 0u, 0x41, 0)]
        [InlineData("D", KeyStroke.KeyUp, 0x0D, 0)]
        public void ToKeyStrokeReadsPrefixKeyAndThirdField(string token, uint direction, int key, int messageSpecific)
        {
            var keyStroke = KeyStroke.ToKeyStroke(token);

            Assert.False(keyStroke.Wait);
            Assert.Equal(direction, keyStroke.KeyDirection);
            Assert.Equal(key, keyStroke.KeyValue);
            Assert.Equal(messageSpecific, keyStroke.MessageSpecific);
        }

        [Fact]
        public void ToKeyStrokeMakesABlankTokenAWaitAndRefusesEmptyOrBadOnes()
        {
            // Whitespace alone yields a wait, but an empty string throws instead.
            Assert.True(KeyStroke.ToKeyStroke("  ").Wait);
            Assert.Throws<ArgumentNullException>(() => KeyStroke.ToKeyStroke(string.Empty));
            // The bad key in the second token makes ToSequence throw when it is called, without
            // enumerating the result.
            Assert.Throws<FormatException>(() => KeyStroke.ToSequence("D:0D,D:ZZ"));
        }

        [Fact]
        public void ToSequenceTurnsEmptyTokensIntoWaitsAndToStringWritesItBack()
        {
            var sequence = KeyStroke.ToSequence("D:11,,U:11").ToList();

            Assert.Equal(new[] { false, true, false }, sequence.Select(k => k.Wait));
            // The wait is written back as True between the two strokes.
            Assert.Equal("100:11:00,True,101:11:00", KeyStroke.ToString(sequence));
        }
    }
}
