/*
 * Checks that the category and tutorial lists are built from update files stored in the registry,
 * and that the startup options can be turned on and then off. The update files are read from the
 * updates folder under the working folder.
 */
using System.IO;
using System.Linq;
using Obberen.Core;
using Obberen.Util;
using Xunit;

namespace TelnoVel.Tests {
    public class SettingsTests {

        [Fact]
        public void UpdaterDataGivesEveryCategoryAndTutorial() {
            // The Updater writes the downloaded files to the registry as bytes.
            RegistryManager.Write("Categories", File.ReadAllBytes(Path.Combine("updates", "categories.xml")));
            RegistryManager.Write("Help", File.ReadAllBytes(Path.Combine("updates", "help.xml")));

            var categories = HotkeyCategories.BuildCategories();
            // Categories come back in the order the file lists them.
            Assert.Equal(new[] { "Web", "Video", "Reference" }, categories.Select(c => c.Name));
            // Index 2 is the "Reference" category named just above.
            Assert.Equal("reference", categories[2].Icon);
            Assert.Equal(new[] { "Wikipedia", "Wiktionary" }, categories[2].Searches.Select(s => s.Name));
            Assert.Equal("https://en.wiktionary.org/wiki/%search%", categories[2].Searches[1].URL);

            var tutorials = Tutorial.BuildTutorials();
            Assert.Equal(new[] { "Adding a hotkey", "Sharing a profile" }, tutorials.Select(t => t.Name));
            Assert.Equal("http://updates.example/help/sharing-a-profile.html", tutorials[1].URL);
        }

        [Fact]
        public void StartupSettingsTurnOnAndOff() {
            StartupManager.SetStartup(true);
            StartupManager.SetStartMinimized(true);
            Assert.True(StartupManager.IsStartupEnabled());
            Assert.True(StartupManager.IsStartMinimizedEnabled());

            // Turning both options off again leaves the registry in its off state after the test.
            StartupManager.SetStartup(false);
            StartupManager.SetStartMinimized(false);
            Assert.False(StartupManager.IsStartupEnabled());
            Assert.False(StartupManager.IsStartMinimizedEnabled());
        }
    }
}
