/*
 * Checks the addresses that a hotkey test and an instant search open, including how the search
 * text is encoded into the address. opens puts a shell script at the path the expected address
 * spells out and waits for the mark it leaves.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Obberen;
using Obberen.Util;
using Xunit;

namespace TelnoVel.Tests {
    public class SearchTests {

        // Under Mono, Process.Start runs the program found at the path an address spells out from the
        // working folder: one put there leaves a mark when the search opens exactly that address.
        static bool opens(string address, Action search) {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), cwd = Environment.CurrentDirectory;
            string program = Path.Combine(folder, address);
            Directory.CreateDirectory(Path.GetDirectoryName(program));
            // $0 is the script's own path, so the mark appears next to the script that ran.
            File.WriteAllText(program, "#!/bin/sh\ntouch \"$0.opened\"\n");
            // The script gets execute permission so that Process.Start can run it.
            Process.Start("chmod", "+x \"" + program + "\"").WaitForExit();
            Environment.CurrentDirectory = folder;
            try {
                search();
            } finally {
                // The working folder is restored in finally, even when the search throws.
                Environment.CurrentDirectory = cwd;
            }
            // Waits up to 50 × 100 ms = 5 s, since the started process runs separately from the
            // test.
            for (int i = 0; i < 50 && !File.Exists(program + ".opened"); i++)
                Thread.Sleep(100);
            return File.Exists(program + ".opened");
        }

        [Fact]
        public void HotkeyTestOpensItsSearchAddress() {
            // Sets AutoCopy explicitly, so the result does not depend on a value left in the
            // registry by other runs.
            RegistryManager.Write("AutoCopy", "0");
            var hotkey = new HotKey(new NiceKey(Keys.G), "Find", new[] { new HotkeyURL("Find", "https://example.com/Find?Q=%SEARCH%") });
            // The template writes %SEARCH% in capitals, so it must be replaced regardless of case.
            // The text "Hotkey Test" is encoded with the space as %20.
            Assert.True(opens("https://example.com/Find?Q=Hotkey%20Test", () => hotkey.Execute(true)));
        }

        [Fact]
        public void InstantSearchEncodesTheQuery() {
            // The space becomes %20, "&" becomes %26 and "?" becomes %3F.
            Assert.True(opens("http://www.google.com/search?q=fish%20%26%20chips%3F", () => SearchEngine.Search(SearchType.Google, "fish & chips?")));
        }
    }
}
