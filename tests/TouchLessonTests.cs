using System.IO;
using System.Linq;
using Xunit;

namespace Phonics.Tests
{
    /// <summary>
    /// The lessons answered by touch and keys, entered from the unit list of the bundled book as a
    /// user would: some items right, some wrong, to the study result and its study log. Answers are
    /// picked by the word they show.
    /// </summary>
    public class TouchLessonTests : PlayerTest
    {
        /// <summary>Runs the commands from the unit list; returns the output and the study log of that step (null if none).</summary>
        string Play(string s_commands, string s_step, out string s_studyLog)
        {
            string t_data = NewDataPath();
            string t_out = PlayerRun.Run(PlayerRun.OpenBook + s_commands, t_data);
            s_studyLog = StudyLog(t_data, s_step + "_1");
            return t_out;
        }

        /// <summary>The study log of a category_step_sub-step in that data folder (null if none).</summary>
        static string StudyLog(string s_data, string s_step)
        {
            string t_dir = Path.Combine(s_data, "StudyLog");
            string t_file = Directory.Exists(t_dir)
                ? Directory.GetFiles(t_dir, "studylog_student01_10001_1_1_" + s_step + "_*.txt", SearchOption.AllDirectories).FirstOrDefault()
                : null;
            return t_file == null ? null : File.ReadAllText(t_file);
        }

        [Fact]
        public void ObjectiveQuizCountsWrongButtonsAndEndsInStudyResult()
        {
            // Step 1.2: 4 answers (dog), 4 answers (bird), then O/X (small). A wrong button shakes the camera and
            // sends the item to the back.
            string t_out = Play("click wPrf(Clone)\nwait 3\nclick \"Step 2\"\nwait 5\nscene\ntree\n" +
                "click cat\nwait 4\nclick bird\nwait 4\ntree\n" +
                "click big\nwait 4\nclick dog\nwait 4\nclick small\nwait 4\ntree\nclick NextBtn\nwait 5",
                "1_2", out string t_log);

            Assert.Contains("Cntt_121_objctvquiz", t_out);
            Assert.Contains("Text \"What is this?\"", t_out);
            Assert.Contains("      Text \"fish\"", t_out);
            Assert.Contains("answrBtnOXGrp\n    objAnswr_0 [button]\n      bg\n      Text \"small\"", t_out);
            Assert.Contains("OXAnswrTxt \"small\"", t_out);
            Assert.Contains("trialCntTxt \"2\"", t_out);
            Assert.Contains("scoreTxt \"90\"", t_out);
            Assert.Contains("PassImg", t_out);
            Assert.Contains("\"ttl_wrong_cnt\":2,\"score\":90.0", t_log);
            Assert.DoesNotContain("Exception", t_out);
        }

        [Fact]
        public void ObjectiveQuizTimeOverCountsAsWrongAndMovesOn()
        {
            // The rope burns down in 20 s; then the item counts as tried and wrong, and the next one comes.
            string t_out = Play("click wPrf(Clone)\nwait 3\nclick \"Step 2\"\nwait 5\nwait 25\ntree", "1_2", out string t_log);

            Assert.Contains("Text \"What do I see?\"", t_out);
            Assert.Contains("Tried\n        Label \"1\"", t_out);
            Assert.Contains("Correct\n        Label \"0\"", t_out);
            Assert.DoesNotContain("Exception", t_out);
        }

        [Fact]
        public void ObjectiveStudyFillsTheBlankByButtonAndTogglesTheDescription()
        {
            // Step 1.4: "I have a ( )." with its Korean description, which the header's toggle hides.
            string t_out = Play("click wPrf(Clone)\nwait 3\nclick \"Step 4\"\nwait 5\ntree\nscene\n" +
                "click VwDscrptn\nwait 1\ntree\nscene\n" +
                "click cap\nwait 4\nclick dig\nwait 4\nclick cat\nwait 4\nclick dog\nwait 4\ntree\nclick NextBtn\nwait 5",
                "1_4", out string t_log);
            string[] t_parts = t_out.Split("Cntt_141_objctvstudy\n");

            Assert.Contains("Word \"고양이가\"", t_parts[0]);
            Assert.Contains("Text \"cap\"", t_parts[0]);
            Assert.DoesNotContain("Word \"고양이가\"", t_parts[1]);
            Assert.Contains("trialCntTxt \"2\"", t_parts[2]);
            Assert.Contains("scoreTxt \"85\"", t_parts[2]);
            Assert.Contains("\"ttl_wrong_cnt\":2,\"score\":85.0", t_log);
            Assert.DoesNotContain("Exception", t_out);
        }

        [Fact]
        public void WholePhraseSpellQuizMakesEveryLetterABlank()
        {
            // Step 1.3: "a (bird)", "a (dog)", every letter and the space to spell; x is wrong.
            string t_out = Play("click wPrf(Clone)\nwait 3\nclick \"Step 3\"\nwait 5\nscene\ntree\n" +
                "key x\nkey a\nkey space\nkey b\nkey i\nkey r\nkey d\nwait 4\nkey a\nkey space\nkey d\nkey o\nkey g\nwait 4\ntree\nclick NextBtn\nwait 5",
                "1_3", out string t_log);

            Assert.Contains("Cntt_131_spellquiz", t_out);
            Assert.Contains("AnswrBoard\n" + string.Concat(Enumerable.Repeat("      brdAnswrItm(Clone)\n        Blank\n", 6)) + "      Bg", t_out);
            Assert.Contains("trialCntTxt \"1\"", t_out);
            Assert.Contains("\"ttl_wrong_cnt\":1,", t_log);
            Assert.DoesNotContain("Exception", t_out);
        }

        [Fact]
        public void SpellQuizTakesKeysTilesAndTimeHints()
        {
            // Step 2.3: "a (cat)", "a (dog)", letter by letter. x is wrong, c typed, a tapped, t given by the
            // hint after 10 s; on "dog" two wrong keys use up the tries, and the word comes again.
            string t_out = Play("click pPrf(Clone)\nwait 3\nclick \"Step 3\"\nwait 5\n" +
                "key x\nkey c\ntap a\ntree\nwait 12\nkey x\nkey z\nwait 4\nkey d\nkey o\nkey g\nwait 4\ntree\nclick NextBtn\nwait 5",
                "2_3", out string t_log);

            Assert.Contains("Spell \"c\"\n      brdAnswrItm(Clone)\n        Spell \"a\"\n      brdAnswrItm(Clone)\n        Blank", t_out);
            Assert.Contains("trialCntTxt \"3\"", t_out);
            Assert.Contains("scoreTxt \"62.5\"", t_out);
            Assert.Contains("\"ttl_wrong_cnt\":3,\"score\":62.5", t_log);
            Assert.Contains("\"qz_admin_lbl\":\"a cat\",\"is_solved\":\"T\",\"spend_tm\"", t_log);
            Assert.DoesNotContain("Exception", t_out);
        }

        [Fact]
        public void BlockTouchStudyKeepsRightBlocksCountsWrongOnesAndGoesOnToItsSpellingSubStep()
        {
            // Step 2.2: "The (cat) is on the (mat)." then "The (dog) can (run)."; hat and fog are wrong.
            // Its log sent, sub-step 2.2.2 follows by itself: "The (cat) is on the mat.", "The dog can (run).",
            // each spelled while its voice replays (7 s on the first, before its time hint).
            string t_data = NewDataPath();
            string t_out = PlayerRun.Run(PlayerRun.OpenBook + "click pPrf(Clone)\nwait 3\nclick \"Step 2\"\nwait 5\n" +
                "tap hat\ntap cat\ntap mat\nwait 4\ntap dog\ntap fog\nwait 1\ntree\ntap run\nwait 8\nscene\n" +
                "wait 7\nkey c\nkey a\nkey t\nwait 4\nkey r\nkey u\nkey n\nwait 4\ntree\nclick NextBtn\nwait 5", t_data);
            string t_log = PlayerRun.GameLog(t_data);
            string t_subStep = t_log.Substring(t_log.IndexOf("LoadSceneMotion.0  _sceneName: Cntt_222_spellquiz"));

            Assert.Contains("Word \"dog\"\n      brdAnswrItm(Clone)\n        Word \" \"\n      brdAnswrItm(Clone)\n        Word \"can\"", t_out);
            Assert.Contains("Wrong\n        Label \"0\"\n      Tried\n        Label \"2\"", t_out);
            Assert.Contains("\"ttl_wrong_cnt\":2,\"score\":85.0", StudyLog(t_data, "2_2_1"));
            Assert.Contains("\nCntt_222_spellquiz\n", t_out);
            Assert.Equal(2, t_subStep.Split("FindBookSound.0  s_bookSeq: 10001   _szname: s_the_cat_is_on_the_mat").Length - 1);
            Assert.Contains("scoreTxt \"100\"", t_out);
            Assert.Contains("\"stepsub_no\":2", StudyLog(t_data, "2_2_2"));
            Assert.DoesNotContain("Exception", t_out);
        }

        [Fact]
        public void BlockDragStudyJudgesTheBlankABlockIsDroppedOn()
        {
            // Step 3.5: "(This) (is) (my) (dog)." with fillers cat and are. "is" dropped on the blank that wants
            // "This" costs a try and leaves it empty; a block dropped back among the blocks costs nothing; then
            // "(Do) (you) (have) (a) (cat)?".
            string t_out = Play("click cPrf(Clone)\nwait 3\nclick \"Step 5\"\nwait 5\n" +
                "drag is Blank[0]\nwait 2\ndrag This are\ntree\n" +
                "drag This Blank[0]\ndrag is Blank[0]\ndrag my Blank[0]\ndrag dog Blank[0]\nwait 4\n" +
                "drag Do Blank[0]\ndrag you Blank[0]\ndrag have Blank[0]\ndrag a Blank[0]\ndrag cat Blank[0]\nwait 4\n" +
                "tree\nclick NextBtn\nwait 5",
                "3_5", out string t_log);

            Assert.Contains("AnswrBoard\n      brdAnswrItm(Clone)\n        Blank\n      brdAnswrItm(Clone)\n        Word \" \"\n      brdAnswrItm(Clone)\n        Blank\n", t_out);
            Assert.Contains("BlockItm_0\n          Word \"This\"", t_out);
            Assert.Contains("Tried\n        Label \"1\"", t_out);
            Assert.Contains("trialCntTxt \"1\"", t_out);
            Assert.Contains("scoreTxt \"92.5\"", t_out);
            Assert.Contains("\"ttl_wrong_cnt\":1,\"score\":92.5", t_log);
            Assert.DoesNotContain("Exception", t_out);
        }

        [Fact]
        public void StepStudyTakesBlocksAndAnswerButtons()
        {
            // Step 4.3: "My (dog) is (big)." one blank a turn among three blocks; hot is wrong, and so is the button.
            string t_out = Play("click rPrf(Clone)\nwait 5\nscene\n" +
                "tap hot\ntap dog\ntap big\nwait 4\nclick objAnswr_0\nwait 3\ntap cat\ntap jump\nwait 4\ntree\nclick NextBtn\nwait 5",
                "4_3", out string t_log);

            Assert.Contains("Cntt_431_stepstudy", t_out);
            Assert.Contains("trialCntTxt \"2\"", t_out);
            Assert.Contains("scoreTxt \"85\"", t_out);
            Assert.Contains("\"ttl_wrong_cnt\":2,\"score\":85.0", t_log);
            Assert.DoesNotContain("Exception", t_out);
        }
    }
}
