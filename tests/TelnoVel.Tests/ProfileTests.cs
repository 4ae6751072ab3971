using System.IO;
using System.Linq;
using System.Windows.Forms;
using Obberen;
using Util;
using Xunit;

namespace TelnoVel.Tests {
    public class ProfileTests {

        static HotkeyController controllerWithHotkeys() {
            var controller = new HotkeyController(new GlobalKeyboardHook());
            controller.Add(new HotKey(new NiceKey(Keys.G), "Web", new[] {
                new HotkeyURL("Google", "https://www.google.com/search?q=%search%"),
                new HotkeyURL("Bing", "https://www.bing.com/search?q=%search%") }));
            controller.Add(new HotKey(new NiceKey(Keys.D1), "Wiki", new[] {
                new HotkeyURL("Wikipedia", "https://en.wikipedia.org/wiki/%search%") }));
            return controller;
        }

        static string describe(HotkeyController controller) {
            return string.Join("\n", controller.HotKeys.Select(hk => hk.Key.RawKey + " " + hk + "\n" + hk.RawUrlList));
        }

        [Fact]
        public void DefaultProfileThatStartUpCopiesLoadsEmpty() {
            var controller = controllerWithHotkeys();
            controller.Load("Default.sshk");
            Assert.Empty(controller.HotKeys);
        }

        [Fact]
        public void SavedProfileLoadsTheSameHotkeys() {
            var saved = controllerWithHotkeys();
            string file = Path.GetTempFileName();
            saved.Save(file);

            var loaded = new HotkeyController(new GlobalKeyboardHook());
            loaded.Load(file);

            Assert.Equal(2, loaded.HotKeys.Count);
            Assert.Equal(describe(saved), describe(loaded));
        }

        [Fact]
        public void ExportedProfileDecodesAndImports() {
            var exported = controllerWithHotkeys();
            string code = exported.Export(Path.Combine("profiles", "My Searches.sshk"));

            var importer = new HotkeyController(new GlobalKeyboardHook());
            string[] decoded = importer.Decode(code);
            Assert.Equal("My Searches", decoded[0]);
            importer.Import(decoded[1], Path.GetTempFileName());

            Assert.Equal(describe(exported), describe(importer));
            Assert.Null(importer.Decode(decoded[1]));
        }
    }
}
