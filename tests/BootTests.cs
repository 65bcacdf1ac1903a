using System.IO;
using Xunit;

namespace Phonics.Tests
{
    public class BootTests
    {
        [Fact]
        public void StartShowsLoginBoxWithVersionAndLocalDummyBanner()
        {
            string t_data = PlayerRun.NewDataPath();
            string t_out = PlayerRun.Run("wait 3\nscene\ntree", t_data);

            Assert.StartsWith("Login", t_out.TrimStart());
            Assert.Contains("loginBox", t_out);
            Assert.Contains("Id [input \"\"]", t_out);
            Assert.Contains("Pwd [input \"\"]", t_out);
            Assert.Contains("versionTxt \"ver 1.0.0\"", t_out);
            Assert.Contains("guideTxt \"Only local dummy API\"", t_out);
            Assert.True(File.Exists(Path.Combine(t_data, "log", "log.txt")));
        }
    }
}
