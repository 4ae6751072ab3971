/*
 * Checks HotkeyController's profile handling: save and load, export to text then decode and
 * import, and loading the Default.sshk profile that the tests run from. Every test but the first
 * compares controllers through describe. The last test checks that choosing an existing file in
 * the save dialog leaves its contents as they were.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Obberen;
using Obberen.Util;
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
            // Joins each hotkey's raw key, its ToString text and its raw URL list, so two
            // controllers describe alike only when their hotkeys match in order.
            return string.Join("\n", controller.HotKeys.Select(hk => hk.Key.RawKey + " " + hk + "\n" + hk.RawUrlList));
        }

        [Fact]
        public void DefaultProfileThatStartUpCopiesLoadsEmpty() {
            var controller = controllerWithHotkeys();
            // The relative path is resolved against the tests' working folder.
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

            // controllerWithHotkeys adds exactly two hotkeys.
            Assert.Equal(2, loaded.HotKeys.Count);
            Assert.Equal(describe(saved), describe(loaded));
        }

        [Fact]
        public void ExportedProfileDecodesAndImports() {
            var exported = controllerWithHotkeys();
            string code = exported.Export(Path.Combine("profiles", "My Searches.sshk"));

            var importer = new HotkeyController(new GlobalKeyboardHook());
            string[] decoded = importer.Decode(code);
            // The decoded name is the exported file's name without its folder or ".sshk".
            Assert.Equal("My Searches", decoded[0]);
            importer.Import(decoded[1], Path.GetTempFileName());

            Assert.Equal(describe(exported), describe(importer));
            // Decoding the profile text itself gives null, so Decode accepts only the exported
            // form.
            Assert.Null(importer.Decode(decoded[1]));
        }

        static IEnumerable<Control> withChildren(Control control) {
            // Lists the control followed by all of its descendants, depth first.
            return new[] { control }.Concat(control.Controls.Cast<Control>().SelectMany(withChildren));
        }

        [Fact]
        public void ChoosingAProfileToSaveOverKeepsIt() {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "profile");
            // A user types the file's name in the save dialog, presses Save and then OK to overwrite it.
            using (var user = new Timer { Interval = 500 }) {
                // The timer ticks on the message loop that runs while GetFilename shows its modal
                // dialog, and each tick takes the last open form to be that dialog.
                user.Tick += (sender, e) => {
                    var dialog = Application.OpenForms.Cast<Form>().Last();
                    var controls = withChildren(dialog).ToList();
                    // An editable combo box is taken to be the dialog's file name box.
                    foreach (var name in controls.OfType<ComboBox>().Where(c => c.DropDownStyle == ComboBoxStyle.DropDown))
                        name.Text = file;
                    // Each click is queued with BeginInvoke, so it runs after the tick handler
                    // returns rather than inside it.
                    foreach (var button in controls.OfType<Button>().Where(b => b.Text == "Save" || b.Text == "OK"))
                        dialog.BeginInvoke((Action)button.PerformClick);
                };
                user.Start();
                Assert.Equal(new[] { file }, FileHelpers.GetFilename(FileTypes.Save, title: "Save Profile"));
            }
            // Choosing the file must not write to it, so its contents are unchanged.
            Assert.Equal("profile", File.ReadAllText(file));
        }
    }
}
