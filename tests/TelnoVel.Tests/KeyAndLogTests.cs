/*
 * Checks the readable names that NiceKey gives single keys, and that KeyConvert turns each listed
 * key into a string and back into the same key. Also checks that CrashLog writes an exception's
 * type and message to its log file.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Obberen;
using Obberen.Util;
using Xunit;

namespace TelnoVel.Tests {
    public class KeyAndLogTests {

        [Theory]
        [InlineData(Keys.A, "A")]
        [InlineData(Keys.OemQuestion, "/")]
        [InlineData(Keys.Capital, "Caps Lock")]
        [InlineData(Keys.F5, "F5")]
        [InlineData(Keys.Space, "Space")]
        [InlineData(Keys.Oemplus, "+")]
        public void KeyNames(Keys key, string name) {
            Assert.Equal(name, new NiceKey(key).ReadableKey);
        }

        [Fact]
        public void KeyNamesReadBackAsTheirKeys() {
            // Left and right modifiers are listed separately, so each must get a string of its own
            // that reads back as that key.
            foreach (var key in new[] { Keys.D0, Keys.Oemtilde, Keys.RControlKey, Keys.LControlKey, Keys.RWin, Keys.LWin,
                    Keys.LMenu, Keys.RMenu, Keys.LShiftKey, Keys.RShiftKey, Keys.OemSemicolon, Keys.OemQuestion, Keys.OemOpenBrackets,
                    Keys.OemCloseBrackets, Keys.OemPipe, Keys.OemQuotes, Keys.Oem8, Keys.OemMinus, Keys.OemPeriod, Keys.Oemcomma,
                    Keys.Capital, Keys.F5 })
                Assert.Equal(key, KeyConvert.StringToKey(KeyConvert.KeyToString(key)));
        }

        [Fact]
        public void LoggedExceptionIsWrittenToTheLog() {
            Directory.CreateDirectory(Constants.ConfigLocation);
            CrashLog.Init();
            CrashLog.WriteLog(new InvalidOperationException("profile is locked"));

            // FileShare.ReadWrite lets the log be read even while another handle has it open for
            // writing.
            using (var reader = new StreamReader(new FileStream(Constants.LogLocation, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))) {
                string log = reader.ReadToEnd();
                Assert.Contains("Exception: InvalidOperationException", log);
                Assert.Contains("Message: profile is locked", log);
            }
        }
    }
}
