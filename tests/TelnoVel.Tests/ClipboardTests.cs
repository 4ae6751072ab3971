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
            var clips = new List<DataClip> {
                new DataClip(1, "0", Encoding.ASCII.GetBytes("copied\0")),
                new DataClip(13, "0", Encoding.Unicode.GetBytes("copied\0")),
                new DataClip(7, "0", new byte[0]) };
            Assert.True(ClipboardHelper.SetClipboard(clips.AsReadOnly()));
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            ClipboardHelper.Serialize(folder);
            ClipboardHelper.SetClipboard(new ReadOnlyCollection<DataClip>(new List<DataClip>()));
            Assert.Empty(ClipboardHelper.GetClipboard());
            Assert.True(ClipboardHelper.Deserialize(folder));

            var restored = ClipboardHelper.GetClipboard();
            Assert.Equal(clips.Select(c => c.Format), restored.Select(c => c.Format));
            Assert.Equal(clips.Select(c => c.Buffer), restored.Select(c => c.Buffer));
        }
    }
}
