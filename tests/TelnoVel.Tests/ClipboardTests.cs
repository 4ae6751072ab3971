/*
 * Checks that ClipboardHelper puts DataClips on the clipboard, saves the clipboard to a folder and
 * restores it from there with each clip's format and bytes in order. It also checks that a
 * registered format saved in one session is restored under the number its name gets now.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using Obberen.Util.Clipboard;
using Xunit;

namespace TelnoVel.Tests {
    public class ClipboardTests {

        [Fact]
        public void SerializedClipboardIsRestored() {
            // Three clips of standard text formats, the last one with no bytes, so an empty buffer
            // must also come back.
            var clips = new List<DataClip> {
                new DataClip(1, "0", Encoding.ASCII.GetBytes("copied\0")),
                new DataClip(13, "0", Encoding.Unicode.GetBytes("copied\0")),
                new DataClip(7, "0", new byte[0]) };
            Assert.True(ClipboardHelper.SetClipboard(clips.AsReadOnly()));
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            ClipboardHelper.Serialize(folder);
            // The clipboard is emptied before the restore, so anything read afterwards can only
            // have come from the folder.
            ClipboardHelper.SetClipboard(new ReadOnlyCollection<DataClip>(new List<DataClip>()));
            Assert.Empty(ClipboardHelper.GetClipboard());
            Assert.True(ClipboardHelper.Deserialize(folder));

            var restored = ClipboardHelper.GetClipboard();
            // Formats and buffers are compared in order, so the restore must keep the clips'
            // order.
            Assert.Equal(clips.Select(c => c.Format), restored.Select(c => c.Format));
            Assert.Equal(clips.Select(c => c.Buffer), restored.Select(c => c.Buffer));
        }

        [Fact]
        public void ClipSavedInAnEarlierSessionIsRestoredUnderItsFormatName() {
            const string name = "TelnoVel Test Rich Text Format";
            byte[] data = Encoding.ASCII.GetBytes("{\\rtf1 copied}\0");
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // The earlier session had the name registered under another number.
            ClipboardHelper.SaveToFile(new List<DataClip> { new DataClip(0xC0FF, name, data) }.AsReadOnly(), folder);

            Assert.True(ClipboardHelper.Deserialize(folder));
            var restored = Assert.Single(ClipboardHelper.GetClipboard());
            // The clip must come back under the number RegisterClipboardFormat gives the name in
            // this session, not under the saved 0xC0FF.
            Assert.Equal(Win32ClipboardAPI.RegisterClipboardFormat(name), restored.Format);
            Assert.Equal(name, restored.FormatName);
            Assert.Equal(data, restored.Buffer);
        }
    }
}
