/*
 * Checks login, the lobby and its popups by running the player with command scripts (click, type,
 * key, wait) and searching the printed scene names, object trees and game log. Each Run starts the
 * player afresh, so a second Run on the same data path shows what the first one saved.
 * LoginErrorShowsTheFailureNoticeAndTheBoxStays edits a login reply in a program copy so that the
 * failure path runs.
 */
using System.IO;
using Xunit;

namespace Phonics.Tests
{
    public class LobbyTests : PlayerTest
    {
        [Fact]
        public void LoginReachesLobbyWithTheBookAndTheIdIsRestoredNextStart()
        {
            string t_data = NewDataPath();
            string t_out = PlayerRun.Run(PlayerRun.Login + "scene\ntree", t_data);

            Assert.StartsWith("Lobby", t_out.TrimStart());
            Assert.Contains("user_Name \"Mina\"", t_out);
            Assert.Contains("user_Class \"Sunny English Academy Phonics A\"", t_out);
            Assert.Contains("10001 [button]", t_out);
            Assert.Contains("BookName \"Phonics Starter 1\"", t_out);
            Assert.Contains("bookMedalPrf(Clone)", t_out);

            // This second run does not log in, so the filled Id can only come from what the first
            // run left in t_data.
            Assert.Contains("Id [input \"student01\"]", PlayerRun.Run("wait 3\ntree", t_data));
        }

        [Fact]
        public void EnterLogsInAndTabMovesToThePassword()
        {
            string t_out = PlayerRun.Run("wait 3\ntype Id student01\nkey tab\ntree\nkey tab\ntree\ntype Pwd 1234\nkey return\nwait 5\nscene");
            // Each printed tree begins at a root line App. Splitting there keeps the first
            // assertion to the tree after one tab (focus on Pwd) and the second to the tree after
            // another tab (focus back on Id).
            string[] t_trees = t_out.Split("\nApp\n");

            Assert.Contains("Pwd [input \"\", focused]", t_trees[0]);
            Assert.Contains("Id [input \"student01\", focused]", t_trees[1]);
            // The newlines make Lobby match only as a whole line, such as a printed scene name.
            Assert.Matches("\nLobby\n", t_out);
        }

        [Fact]
        public void LoginErrorShowsTheFailureNoticeAndTheBoxStays()
        {
            string t_program = CopyOfProgram();
            string t_login = Path.Combine(t_program, "StreamingAssets", "dummy_api", "init_login.txt");
            // Swapping the reply code E000 for E104 in the copy's dummy login reply makes the
            // login fail while the rest of the reply stays the same.
            File.WriteAllText(t_login, File.ReadAllText(t_login).Replace("\"E000\"", "\"E104\""));

            // No data path is passed here; only the edited program copy is used.
            string t_out = PlayerRun.Run(PlayerRun.Login + "scene\ntree", null, t_program);

            Assert.StartsWith("Login", t_out.TrimStart());
            Assert.Contains("\"Login 실패\"", t_out);
            Assert.Contains("ID와 Password가 일치하지 않습니다.", t_out);
            Assert.Contains("loginBox", t_out);
        }

        [Fact]
        public void CreditPopupShowsAndHides()
        {
            string t_out = PlayerRun.Run("wait 3\nclick creditBtn\nwait 1\ntree\nclick creditPop\nwait 1\ntree");
            // Piece 1 holds the tree printed after opening the popup and piece 2 the one printed
            // after clicking it. So creditPop must be present in the first and gone from the
            // second.
            string[] t_trees = t_out.Split("LoginManager");
            Assert.Contains("creditPop", t_trees[1]);
            Assert.DoesNotContain("creditPop", t_trees[2]);
        }

        [Fact]
        public void QuitAsksFirstNoStaysYesEnds()
        {
            string t_out = PlayerRun.Run(PlayerRun.Login + "click exitBtn\nwait 1\ntree\nclick BtnNo\nwait 1\nscene\nclick exitBtn\nwait 1\nclick BtnYes\nwait 1\nscene\ntree");
            Assert.Contains("TextMsg [input \"종료 하시겠습니까?\"]", t_out);
            // After NO the lobby stays; after YES the program ends before the last two commands.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(t_out, "^Lobby$", System.Text.RegularExpressions.RegexOptions.Multiline));
            Assert.DoesNotContain("error:", t_out);
        }

        [Fact]
        public void SettingsPopupOpensClosesAndALogUploadFailureIsOnlyLogged()
        {
            string t_data = NewDataPath();
            string t_out = PlayerRun.Run(PlayerRun.Login + "click settingBtn\nwait 1\ntree\nclick SendLogFileBtn\nwait 5\nclick settingBtn\nwait 1\nclick BackBtn\nwait 1\ntree\nscene", t_data);

            Assert.Contains("SendVoiceLogFileBtn [button]", t_out);
            // Cutting at the last PopupMngr keeps the check to the tree printed after BackBtn, so
            // the settings popup must be closed by then.
            Assert.DoesNotContain("PopupSettingVw", t_out.Substring(t_out.LastIndexOf("PopupMngr")));
            Assert.Matches("(?m)^Lobby$", t_out);
            // The failed upload shows no notice; only the game log records it, and the Lobby scene
            // stays.
            Assert.Contains("failed to upload error of url", PlayerRun.GameLog(t_data));
        }

        [Fact]
        public void StepSoundOptionIsKeptOnSaveAndDroppedOnBack()
        {
            string t_out = PlayerRun.Run(PlayerRun.Login +
                "click optionBtn\nwait 1\nclick stepTgl\nclick BackBtn\nwait 1\nclick optionBtn\nwait 1\ntree\n" +
                "click stepTgl\nclick SaveBtn\nwait 1\nclick optionBtn\nwait 1\ntree");
            // The toggle starts on. Turning it off and pressing Back leaves it on in piece 1,
            // while turning it off and pressing Save keeps it off in piece 2.
            string[] t_trees = t_out.Split("PopupStepOptionVw(Clone)");
            // "stepTgl [" is 9 characters, and cutting 14 past the start of its first match keeps
            // all of "stepTgl [on]" (12) but stops before any later stepTgl.
            Assert.Contains("stepTgl [on]", t_trees[1].Substring(0, t_trees[1].IndexOf("stepTgl [") + 14));
            // "stepTgl [off]" is 13 characters, so 15 is needed here to keep its whole state tag.
            Assert.Contains("stepTgl [off]", t_trees[2].Substring(0, t_trees[2].IndexOf("stepTgl [") + 15));
        }
    }
}
