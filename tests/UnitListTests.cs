using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Phonics.Tests
{
    /// <summary>
    /// The unit list, the step choice and the lesson flow every content type shares (ready popup,
    /// header, result popup, study-log upload, next step), through the program's start on the
    /// bundled data.
    /// </summary>
    public class UnitListTests : PlayerTest
    {
        /// <summary>From the unit list into the objective quiz (Vocabulary, step 2) and past its ready popup.</summary>
        const string c_enterQuiz = "click wPrf(Clone)\nwait 2\nclick \"Step 2\"\nwait 6\n";
        /// <summary>The quiz's three right answers, up to its result popup.</summary>
        const string c_finishQuiz = "click dog\nwait 4\nclick bird\nwait 4\nclick small\nwait 5\n";

        /// <summary>The lines the scene command printed, in order.</summary>
        static string Scenes(string s_out)
        {
            return string.Join(",", Array.FindAll(s_out.Split('\n'), l => l == "Login" || l == "Lobby" || l == "UnitList" || l.StartsWith("Cntt_")));
        }

        static int Count(string s_text, string s_part)
        {
            return Regex.Matches(s_text, Regex.Escape(s_part)).Count;
        }

        /// <summary>Each part is found, after the one before it.</summary>
        static void AssertInOrder(string s_text, params string[] s_parts)
        {
            int t_at = 0;
            foreach (string t_part in s_parts)
            {
                t_at = s_text.IndexOf(t_part, t_at);
                Assert.True(t_at >= 0, "not found in order: " + t_part);
            }
        }

        [Fact]
        public void OpeningBookDrawsUnitLessonCategoriesGradesMedalAndMenuReturnsToLobby()
        {
            string t_data = NewDataPath();
            string t_out = PlayerRun.Run(PlayerRun.OpenBook + "scene\ntree\nclick UpBtn\nwait 1\nclick UpBtn\nwait 1\nclick DownBtn\nwait 1\nclick MenuBtn\nwait 5\nscene", t_data);
            string t_log = PlayerRun.GameLog(t_data);

            Assert.Equal("UnitList,Lobby", Scenes(t_out));
            AssertInOrder(t_log, "s_cmdNm: 020204", "s_cmdNm: 020303");
            Assert.Contains("Book_Name \"Phonics Starter 1\"", t_out);
            Assert.Contains("UnitText \"Unit 1\"", t_out);
            Assert.Contains("Title \"My Pets\"", t_out);
            Assert.Contains("LessonText \"Lesson 1\"", t_out);
            Assert.Contains("Title \"Cats and Dogs\"", t_out);
            foreach (string t_btn in new[] { "wPrf", "pPrf", "cPrf", "rPrf", "vodPrf", "molePrf" })
                Assert.Contains(t_btn + "(Clone) [button]", t_out);
            // Grades and times from the study logs, one medal from the completed-book list.
            Assert.Contains("Text \"03.01 10:05\"", t_out);
            Assert.Contains("Text \"03.01 10:15\"", t_out);
            Assert.Equal(1, Count(t_out, "bookMedalPrf(Clone)"));
            // Each Up moves the list up from where the last one left it, and the Down after them moves it down.
            MatchCollection t_dests = Regex.Matches(t_log, "MoveToScroll.0  s_destY: (\\S+)");
            float[] t_last = t_dests.Skip(t_dests.Count - 3).Select(m => float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();
            Assert.True(t_last[0] < t_last[1] && t_last[2] < t_last[1], string.Join(" ", t_last));
        }

        [Fact]
        public void CategoryOpensStepPopupWithMarksAndChosenStepLoadsBookAndOpensLesson()
        {
            string t_data = NewDataPath();
            string t_out = PlayerRun.Run(PlayerRun.OpenBook + "click wPrf(Clone)\nwait 2\ntree\nclick \"Step 2\"\nwait 3\nscene", t_data);
            string t_popup = t_out.Substring(t_out.IndexOf("PopupStepVw(Clone)"));

            Assert.Contains("Text \"U1 - L1.  Vocabulary\"", t_popup);
            AssertInOrder(t_popup, "label \"Step 1\"", "label \"Step 2\"", "label \"Step 3\"", "label \"Step 4\"");
            // Steps 1 and 2 have logs (time and stars), step 4 none.
            Assert.Contains("Text \"02.28 16:10\"", t_popup);
            Assert.Contains("Star3", t_popup);
            Assert.Equal(1, Count(PlayerRun.GameLog(t_data), "CmdMngr.SendCommand.0  s_cmdNm: 020203"));
            Assert.Equal("Cntt_121_objctvquiz", Scenes(t_out));

            // A category with one content goes straight to its step.
            t_out = PlayerRun.Run(PlayerRun.OpenBook + "click rPrf(Clone)\nwait 3\nscene");
            Assert.DoesNotContain("PopupStepVw", t_out);
            Assert.Equal("Cntt_431_stepstudy", Scenes(t_out));
        }

        [Fact]
        public void LessonShowsReadyPopupAndHeaderJumpsToAnotherStepAndBackToUnitList()
        {
            string t_data = NewDataPath();
            string t_out = PlayerRun.Run(PlayerRun.OpenBook + "click wPrf(Clone)\nwait 2\nclick \"Step 2\"\nwait 2\ntree\nwait 4\ntree\n" +
                "click StageBtn\nwait 2\nclick \"Step 4\"\nwait 6\nscene\ntree\nclick Menu\nwait 5\nscene", t_data);

            Assert.Contains("TextPopup \"Ready...\"", t_out);
            Assert.Contains("Label \"V - 2\"", t_out);
            Assert.Contains("ttlTxt \"3\"", t_out);
            // The jumped-to step's time limit (30 s) comes from its step row; 2 s of it have run.
            Assert.Contains("secTxt \"28\"", t_out);
            Assert.Equal("Cntt_141_objctvstudy,UnitList", Scenes(t_out));
        }

        [Fact]
        public void FinishedLessonShowsResultAndNextSendsStudyLogThenGoesToNextStepOrUnitList()
        {
            string t_data = NewDataPath();
            string t_out = PlayerRun.Run(PlayerRun.OpenBook + c_enterQuiz + c_finishQuiz + "tree\nclick NextBtn\nwait 6\nscene\nclick Menu\nwait 5\n" +
                "click wPrf(Clone)\nwait 2\nclick \"Step 4\"\nwait 6\nclick cat\nwait 5\nclick dog\nwait 5\nclick NextBtn\nwait 6\nscene\nclick MenuBtn\nwait 5\nscene", t_data);
            string t_log = PlayerRun.GameLog(t_data);
            string t_result = t_out.Substring(t_out.IndexOf("PopupStdRsltVw(Clone)"));

            Assert.Contains("ttlQzCntTxt \"3\"", t_result);
            Assert.Contains("trialCntTxt \"0\"", t_result);
            Assert.Contains("accuracyTxt \"100\"", t_result);
            Assert.Matches("useTimeTxt \"[0-9.]+Sec\"", t_result);
            Assert.Contains("\"apicode\":\"030101\"", t_log);
            Assert.Contains("\"step_no\":2,\"stepsub_no\":1", t_log);
            Assert.Contains("\"step_no\":4,\"stepsub_no\":1", t_log);
            string[] t_files = Directory.GetFiles(Path.Combine(t_data, "StudyLog"), "studylog_*.txt", SearchOption.AllDirectories);
            Assert.Contains(t_files, f => Path.GetFileName(f).StartsWith("studylog_student01_10001_1_1_1_2_1_wt3_"));
            Assert.Contains("\"book_seq\":10001", File.ReadAllText(t_files[0]));
            // Step 2 goes on to step 3; step 4 is the category's last, so Next goes to the unit list.
            Assert.Equal("Cntt_131_spellquiz,UnitList,Lobby", Scenes(t_out));
        }

        [Fact]
        public void RetryReopensSameStepAndBackGoesToUnitListBothAfterTheStudyLog()
        {
            string t_data = NewDataPath();
            // The retried quiz (its questions shuffled) then Next, and Retry in the step it leads to:
            // a lesson left behind no longer answers the later result's buttons.
            string t_out = PlayerRun.Run(PlayerRun.OpenBook + c_enterQuiz + c_finishQuiz + "click RetryBtn\nwait 6\nscene\n" +
                "click small\nwait 4\nclick dog\nwait 4\nclick bird\nwait 5\nclick NextBtn\nwait 6\nscene\n" +
                "key a\nkey space\nkey b\nkey i\nkey r\nkey d\nwait 4\nkey a\nkey space\nkey d\nkey o\nkey g\nwait 4\nclick RetryBtn\nwait 6\nscene", t_data);
            Assert.Contains("\"apicode\":\"030101\"", PlayerRun.GameLog(t_data));
            Assert.Equal("Cntt_121_objctvquiz,Cntt_131_spellquiz,Cntt_131_spellquiz", Scenes(t_out));

            t_data = NewDataPath();
            t_out = PlayerRun.Run(PlayerRun.OpenBook + c_enterQuiz + c_finishQuiz + "click BackBtn\nwait 6\nscene", t_data);
            Assert.Contains("\"apicode\":\"030101\"", PlayerRun.GameLog(t_data));
            Assert.Equal("UnitList", Scenes(t_out));
        }

        [Fact]
        public void CancelOnARecordingLessonsResultClosesItAndSendsNoStudyLog()
        {
            string t_data = NewDataPath();
            // Word study: every card thrown away at once ends it in the result, which offers Cancel.
            string t_out = PlayerRun.Run(PlayerRun.OpenBook + "click wPrf(Clone)\nwait 2\nclick \"Step 1\"\nwait 5\n" +
                "click TrashIcon\nclick TrashIcon[1]\nclick TrashIcon[2]\nclick TrashCan\nwait 4\ntree\nclick CancelBtn\nwait 3\nscene\ntree", t_data);

            Assert.Contains("CancelBtn [button]", t_out);
            Assert.Equal("Cntt_111_wordstudy", Scenes(t_out));
            Assert.DoesNotContain("PopupStdRsltVw", t_out.Substring(t_out.LastIndexOf("Cntt_111_wordstudy")));
            Assert.DoesNotContain("s_cmdNm: 030101", PlayerRun.GameLog(t_data));
        }

        [Fact]
        public void StudyLogErrorIsRetriedThenAsksAndNoGoesOn()
        {
            string t_program = CopyOfProgram();
            string t_reply = Path.Combine(t_program, "StreamingAssets", "dummy_api", "regist_study_log.txt");
            File.WriteAllText(t_reply, File.ReadAllText(t_reply).Replace("\"E000\"", "\"E301\""));
            string t_data = NewDataPath();

            string t_out = PlayerRun.Run(PlayerRun.OpenBook + c_enterQuiz + c_finishQuiz + "click NextBtn\nwait 15\ntree\nclick BtnNo\nwait 6\nscene", t_data, t_program);

            // The first send and three automatic retries, then the notice.
            Assert.Equal(4, Count(PlayerRun.GameLog(t_data), "CmdMngr.SendCommand.0  s_cmdNm: 030101"));
            Assert.Contains("TextTitle \"Error\"", t_out);
            Assert.Equal("Cntt_131_spellquiz", Scenes(t_out));
        }

        [Fact]
        public void BookCompleteButtonRegistersTheBookAndAddsAMedal()
        {
            string t_data = NewDataPath();
            string t_out = PlayerRun.Run(PlayerRun.OpenBook + "click TestButton\nwait 3\ntree", t_data);

            Assert.Contains("CmdMngr.SendCommand.0  s_cmdNm: 030102", PlayerRun.GameLog(t_data));
            Assert.Equal(2, Count(t_out, "bookMedalPrf(Clone)"));
        }

        [Fact]
        public void VideoCategoryOpensTheVideoScene()
        {
            string t_out = PlayerRun.Run(PlayerRun.OpenBook + "click vodPrf(Clone)\nwait 3\nscene");

            Assert.Equal("Cntt_511_vod", Scenes(t_out));
        }

        [Fact]
        public void SampleLessonButtonLoadsBook10001AndOpensItsFirstStep()
        {
            string t_data = NewDataPath();
            string t_out = PlayerRun.Run(PlayerRun.Login + "click LearnWordTestBtn\nwait 5\nscene", t_data);
            string t_log = PlayerRun.GameLog(t_data);

            // The second book list replaces the first (no duplicate key), and the book's data follows.
            AssertInOrder(t_log, "App.OnClickLearnWordTestBtn.0", "s_cmdNm: 020202_dummy", "s_cmdNm: 020203", "s_cmdNm: 020206", "s_cmdNm: 020301", "s_cmdNm: 020302");
            int t_dummy = t_log.LastIndexOf("s_cmdNm: 020202_dummy");
            Assert.DoesNotContain("Exception", t_out);
            Assert.Contains("\"book_seq\":10001", t_log.Substring(t_dummy));
            Assert.Equal("Cntt_111_wordstudy", Scenes(t_out));
        }
    }
}
