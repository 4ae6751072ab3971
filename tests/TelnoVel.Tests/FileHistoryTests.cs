/*
 * Checks FileHistory's list of recent profiles. Push puts a path first with no duplicates, Load
 * reads the saved list back, and Load leaves out files that no longer exist.
 */
using System.IO;
using System.Linq;
using Obberen;
using Obberen.Util;
using Xunit;

namespace TelnoVel.Tests {
    public class FileHistoryTests {

        [Fact]
        public void PushedProfilesAreSavedFirstOnceAndMissingOnesLeftOut() {
            Directory.CreateDirectory(Constants.ProfileLocation);
            string work = Path.Combine(Constants.ProfileLocation, "Work.sshk");
            string home = Path.Combine(Constants.ProfileLocation, "Home.sshk");
            File.WriteAllText(work, "");
            File.WriteAllText(home, "");
            // History is static, so it is cleared before the test.
            FileHistory.History.Clear();

            FileHistory.Push(work);
            FileHistory.Push(home);
            FileHistory.Push(work);
            // The pushes give [work], then [home, work], then [work, home] once work moves back to
            // the front.
            Assert.Equal(new[] { work, home }, FileHistory.History.Select(p => p.Path));

            FileHistory.History.Clear();
            FileHistory.Load();
            // Filename is the file's name without its folder or ".sshk".
            Assert.Equal(new[] { "Work", "Home" }, FileHistory.History.Select(p => p.Filename));

            File.Delete(home);
            FileHistory.History.Clear();
            // Load throws for the deleted file but still fills History with the profile that
            // remains.
            Assert.Throws<FileNotFoundException>(() => FileHistory.Load());
            Assert.Equal(new[] { work }, FileHistory.History.Select(p => p.Path));
        }
    }
}
