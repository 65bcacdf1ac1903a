/*
 * Starts the player on a new data folder, waits three seconds, then prints the scene name and
 * object tree and checks them for the empty login box, the version text and the cleared banner,
 * and checks that a log file is written.
 */
using System.IO;
using Xunit;

namespace Phonics.Tests
{
    public class BootTests : PlayerTest
    {
        [Fact]
        public void StartShowsLoginBoxWithVersionAndEmptyDebugBanner()
        {
            string t_data = NewDataPath();
            string t_out = PlayerRun.Run("wait 3\nscene\ntree", t_data);

            Assert.StartsWith("Login", t_out.TrimStart());
            Assert.Contains("loginBox", t_out);
            Assert.Contains("Id [input \"\"]", t_out);
            Assert.Contains("Pwd [input \"\"]", t_out);
            Assert.Contains("versionTxt \"ver 1.0.0\"", t_out);
            // The banner is shown (its root is active) with its guide cleared.
            Assert.Matches("guideTxt \"\"\\r?\n +root", t_out);
            Assert.True(File.Exists(Path.Combine(t_data, "log", "log.txt")));
        }
    }
}
