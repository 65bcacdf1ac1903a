using System.IO;
using System.Linq;
using Xunit;

namespace Phonics.Tests
{
    /// <summary>
    /// The lessons that listen and record (word study, sentence study, conversation quiz), entered
    /// from the unit list and spoken to with `say`.
    /// </summary>
    public class ListeningLessonTests : PlayerTest
    {
        /// <summary>Logs in, opens book 10001 and the first step of the category behind s_ctgrBtn.</summary>
        static string Enter(string s_ctgrBtn, int s_waitSec)
        {
            return PlayerRun.OpenBook
                + "click " + s_ctgrBtn + "\nwait 2\nclick PopupStepVwItm(Clone)\nwait " + s_waitSec + "\n";
        }

        static string RecordDir(string s_data)
        {
            return Path.Combine(s_data, "books", "bk_10001", "record");
        }

        /// <summary>The learner's voice: a sound in the samples after the 44-byte header.</summary>
        static bool HasVoice(string s_wav)
        {
            byte[] t_bytes = File.ReadAllBytes(s_wav);
            return t_bytes.Skip(44).Any(b => b != 0);
        }

        static string StudyLog(string s_data, string s_ctgrStep)
        {
            string t_dir = Path.Combine(s_data, "StudyLog");
            string t_file = Directory.GetFiles(t_dir, "studylog_student01_10001_1_1_" + s_ctgrStep + "_*.txt", SearchOption.AllDirectories).Single();
            return File.ReadAllText(t_file);
        }

        /// <summary>What was shown up to the study result (Next then opens the following step).</summary>
        static string UpToResult(string s_out)
        {
            return s_out.Substring(0, s_out.IndexOf("TextAccuracy"));
        }

        [Fact]
        public void WordStudyRecordsScoresAndSkipsRecordingWithTheMicOff()
        {
            string t_data = NewDataPath();
            string t_out = PlayerRun.Run(Enter("wPrf(Clone)", 5)
                // cat: heard three ways, then recorded while the learner says it.
                + "click HitBox\nwait 1\nsay cat\nwait 15\ntree\nclick NextBtn\nwait 3\n"
                // dog: the mic toggle is off, so the word is only heard.
                + "click micBtn\nclick HitBox[1]\nwait 9\n"
                // bird: opened and closed again by the dim, its description shown, then put in the
                // trash can and thrown away.
                + "click HitBox[2]\nwait 2\nclick dim\nwait 1\nclick ChngDscIcon[2]\nwait 1\nclick TrashIcon[2]\ntree\nclick TrashCan\nwait 4\ntree\nclick NextBtn\nwait 3\nscene", t_data);

            Assert.DoesNotContain("Exception", UpToResult(t_out));
            Assert.Contains("eval_1 \"<color=#FFFFFFFF>cat</color>\"", t_out);
            Assert.Contains("eval_3 \"100%\"", t_out);
            Assert.Contains("micBtn [off]", t_out);
            Assert.Contains("Text \"<color=#C1FBAFFF>새</color>\"", t_out);
            Assert.Contains("TrashCan [button]", t_out);
            Assert.Contains("TextAccuracy \"정확도  100%\"", t_out);
            Assert.Contains("Cntt_121_objctvquiz", t_out.Split('\n'));

            string t_wav = Path.Combine(RecordDir(t_data), "rec_10001_1_1_1_1_1_1_0.wav");
            Assert.True(HasVoice(t_wav));
            // 4 s of 16 kHz mono 16-bit samples after the header.
            Assert.Equal(44 + 4 * 16000 * 2, new FileInfo(t_wav).Length);
            Assert.Single(Directory.GetFiles(RecordDir(t_data), "*.wav"));

            string t_log = StudyLog(t_data, "1_1_1");
            Assert.Contains("\"qz_admin_lbl\":\"cat\",\"is_solved\":\"T\"", t_log);
            Assert.Contains("\"vc_accuracy\":100.0", t_log);
            Assert.Contains("LearnWordstudyMngr.CancelWordPopup.3", PlayerRun.GameLog(t_data));
        }

        [Fact]
        public void RecordResultShowsTryAgainForNothingRightAndNextKeepsTheBestTry()
        {
            string t_data = NewDataPath();
            string t_out = PlayerRun.Run(Enter("wPrf(Clone)", 5)
                + "click HitBox\nwait 1\nsay dog\nwait 15\ntree\n"
                + "click RetryBtn\nwait 1\nsay cat\nwait 15\ntree\n"
                + "click RetryBtn\nwait 1\nsay a bird\nwait 15\nclick NextBtn\nwait 3\n"
                + "click TrashIcon[1]\nclick TrashIcon[2]\nclick TrashCan\nwait 4\ntree\nclick NextBtn\nwait 3", t_data);

            Assert.DoesNotContain("Exception", UpToResult(t_out));
            // Nothing right: no percent and no grade, but TryAgain; then the grade.
            int t_wrong = t_out.IndexOf("eval_3 \"--\"\n      Grade\n        TryAgain\n");
            int t_right = t_out.IndexOf("eval_3 \"100%\"\n      Grade\n        StarBG\n");
            Assert.True(t_wrong >= 0 && t_right > t_wrong);
            // The model and recorded waves are drawn.
            Assert.Contains("playSoundGraph\n          graphChart\n", t_out);
            Assert.Contains("recordSoundGraph\n          graphChart\n", t_out);

            // Every try is recorded under its own trial number.
            for (int i = 0; i < 3; i++)
                Assert.True(File.Exists(Path.Combine(RecordDir(t_data), "rec_10001_1_1_1_1_1_1_" + i + ".wav")));
            Assert.Contains("\"qz_admin_lbl\":\"cat\",\"is_solved\":\"T\",\"spend_tm\"", StudyLog(t_data, "1_1_1"));
            Assert.Contains("\"vc_accuracy\":100.0", StudyLog(t_data, "1_1_1"));
        }

        [Fact]
        public void SentenceStudyDemonstratesThenGradesEachSpokenSentence()
        {
            string t_data = NewDataPath();
            string t_out = PlayerRun.Run(Enter("pPrf(Clone)", 3)
                + "say the cat is on the mat\nwait 14\nsay the frog can swim\nwait 12\ntree\nclick NextBtn\nwait 3", t_data);

            Assert.DoesNotContain("Exception", UpToResult(t_out));
            int t_first = t_out.IndexOf("Grade_S");
            Assert.True(t_first >= 0 && t_out.IndexOf("Grade_D", t_first) > t_first);
            Assert.Contains("TextAccuracy \"정확도  75%\"", t_out);
            Assert.True(HasVoice(Path.Combine(RecordDir(t_data), "rec_10001_1_1_2_1_1_1_0.wav")));
            Assert.True(HasVoice(Path.Combine(RecordDir(t_data), "rec_10001_1_1_2_1_1_2_0.wav")));
            Assert.Contains("\"vc_accuracy\":50.0", StudyLog(t_data, "2_1_1"));

            string t_log = PlayerRun.GameLog(t_data);
            // Normal demonstration plays each sentence once, then the play part records them.
            Assert.Contains("OnSentenceSpeakDone.0  gameState: DEMONSTRATION  crntSelIdx: 1", t_log);
            Assert.Contains("OnSentenceSpeakDone.0  gameState: PLAYQUIZ  crntSelIdx: 1", t_log);
        }

        [Fact]
        public void SentenceStudyHeaderAndSentenceButtonsSteerThePlay()
        {
            string t_data = NewDataPath();
            string t_out = PlayerRun.Run(Enter("pPrf(Clone)", 4)
                // Drill repeats the first sentence until normal is chosen again.
                + "click DemoDrillBox\nwait 6\nclick DemoNrmBox\n"
                // The playing sentence pauses and resumes.
                + "click ActiveBtn\nwait 1\nclick ActiveBtn\nwait 1\n"
                + "click Speed\nclick LearnSntncstudyMngr/cstmHeader/VwDscrptn\nwait 1\ntree\n"
                + "click PlayBox\nsay the cat is on the mat\nwait 9\nclick GradeBtn\nwait 3", t_data);

            Assert.DoesNotContain("Exception", t_out);
            Assert.Contains("labelTxt \"1.2x\"", t_out);
            Assert.Contains("VwDscrptn [button]\n      EngImg", t_out);

            string t_log = PlayerRun.GameLog(t_data);
            string t_drill = t_log.Substring(t_log.IndexOf("OnChangedStateDemoDrillListener"));
            t_drill = t_drill.Substring(0, t_drill.IndexOf("OnChangedStateDemoNormalListener"));
            Assert.Equal(2, t_drill.Split("OnSentenceSpeakDone.0  gameState: DEMONSTRATION  crntSelIdx: 0").Length - 1);
            Assert.Contains("CsSntncItm.SetPlayStatus.0  s_isPaused: True", t_log);
            Assert.Contains("OnChangedDescriptionDrawEngListener", t_log);
            // At 1.2x the 2 s sentence takes 1.67 s.
            Assert.Contains("bkSpeakTime: 1.67", t_log);
            Assert.Contains("CsSntncItm.SetGrade.1  s_score: 100  t_gradeIdx: 0", t_log);
            Assert.Contains("LearnSntncstudyMngr.PlayQzRecorded.0  crntSelIdx: 0", t_log);
        }

        [Fact]
        public void SentenceStudyGoesOnToThePlayPartWhenAnEarlierSentenceIsReplayedAfterTheLast()
        {
            string t_data = NewDataPath();
            // The second (last) sentence is heard in drill, then the first is chosen and normal again.
            PlayerRun.Run(Enter("pPrf(Clone)", 6) + "click DemoDrillBox\nwait 4\nclick ActiveBtn[0]\nwait 1\nclick DemoNrmBox\nwait 6", t_data);

            string t_log = PlayerRun.GameLog(t_data);
            Assert.Contains("OnSentenceSpeakDone.0  gameState: DEMONSTRATION  crntSelIdx: 1", t_log);
            Assert.Contains("OnSentenceSpeakDone.0  gameState: PLAYQUIZ  crntSelIdx: 0", t_log);
        }

        [Fact]
        public void NarrationLoadsFromAProgramFolderWhosePathHasASpace()
        {
            string t_data = NewDataPath();
            string t_out = PlayerRun.Run(Enter("wPrf(Clone)", 5) + "click HitBox\nwait 3", t_data, CopyOfProgram(" a b"));

            Assert.Contains("a b/StreamingAssets/books/bk_10001/voice/w_cat.mp3  t_found: True", PlayerRun.GameLog(t_data));
            Assert.DoesNotContain("FetchSoundResource.ERROR", t_out);
        }

        [Fact]
        public void ConversationQuizRecordsTheChosenTalkerAndAsksBeforeRecordingAgain()
        {
            string t_data = NewDataPath();
            string t_out = PlayerRun.Run(Enter("cPrf(Clone)", 6)
                + "click PopupChrSelVwItm(Clone)\nwait 1\nsay hi amy is this your dog\nwait 12\nsay he is so big\nwait 24\ntree\n"
                // More practice with Tom again: his recordings are kept, so the lines are rewound.
                + "click BtnYes\nwait 2\nclick PopupChrSelVwItm(Clone)\nwait 1\ntree\nclick BtnNo\nwait 14\n"
                + "click BtnNo\nwait 3\ntree\nclick NextBtn\nwait 3", t_data);

            Assert.DoesNotContain("Exception", UpToResult(t_out));
            Assert.Contains("TextTitle \"More Practice\"", t_out);
            Assert.Contains("TextTitle \"캐릭터 선택\"", t_out);
            Assert.Contains("TextAccuracy \"정확도  83.5%\"", t_out);
            Assert.True(HasVoice(Path.Combine(RecordDir(t_data), "rec_10001_1_1_3_3_1_1_0.wav")));
            Assert.True(HasVoice(Path.Combine(RecordDir(t_data), "rec_10001_1_1_3_3_1_3_0.wav")));
            // Amy's line is spoken by the book, not recorded.
            Assert.False(File.Exists(Path.Combine(RecordDir(t_data), "rec_10001_1_1_3_3_1_2_0.wav")));
            Assert.Contains("\"vc_accuracy\":67.0", StudyLog(t_data, "3_3_1"));

            string t_log = PlayerRun.GameLog(t_data);
            Assert.Contains("CsSntncLftItm.SetGrade.1  s_score: 100  t_gradeIdx: 0", t_log);
            // "he is so big" matches three words of four (75) and misses the blank "cute" (-8).
            Assert.Contains("OnRecordingDone.1   t_missCnt: 1  t_resVLog.accuracy: 67", t_log);
            Assert.Contains("CsSntncLftItm.SetGrade.1  s_score: 67  t_gradeIdx: 3", t_log);
            Assert.Equal(2, t_log.Split("textPopup.text: Rewind").Length - 1);
        }

        [Fact]
        public void ConversationQuizActiveIconEndsTheRecordingSoTheNextLineHearsTheLearner()
        {
            string t_data = NewDataPath();
            PlayerRun.Run(Enter("cPrf(Clone)", 6)
                + "click PopupChrSelVwItm(Clone)\nwait 1\nsay hi amy is this your dog\nwait 4\nclick ActiveBtn\nwait 1\nsay he is so cute\nwait 20", t_data);

            string t_log = PlayerRun.GameLog(t_data);
            Assert.Contains("OnSentenceBottomActiveIconListener.0  gameState: PLAYQUIZ", t_log);
            Assert.Equal(2, t_log.Split("OnRecordingDone.1   t_missCnt: 0  t_resVLog.accuracy: 100").Length - 1);
        }

        [Fact]
        public void ConversationQuizRewindsAllSwitchesTheaterModeAndPracticesAnotherTalker()
        {
            string t_data = NewDataPath();
            string t_out = PlayerRun.Run(Enter("cPrf(Clone)", 6)
                + "click PopupChrSelVwItm(Clone)\nwait 1\nsay hi amy is this your dog\nwait 12\nsay he is so cute\nwait 18\n"
                + "click RewindAllBox\nwait 14\nclick modeChngBtn\nwait 1\ntree\n"
                // More practice with Amy: her line is recorded this time.
                + "click BtnYes\nwait 2\nclick PopupChrSelVwItm(Clone)[1]\nwait 2\nsay yes it is his name is max\nwait 36\n"
                + "click BtnNo\nwait 3\ntree", t_data);

            Assert.DoesNotContain("Exception", t_out);
            Assert.Contains("labelTxt \"3D 대화\"", t_out);
            Assert.Contains("TextAccuracy \"정확도  100%\"", t_out);
            Assert.True(HasVoice(Path.Combine(RecordDir(t_data), "rec_10001_1_1_3_3_1_2_0.wav")));

            string t_log = PlayerRun.GameLog(t_data);
            Assert.Contains("OnPlayMainSentenceRewindAllListener", t_log);
            Assert.Contains("ChangeCharacterViewMode.4  is3DView: False", t_log);
            Assert.Contains("CallbackSelTalkerPopupDone.0  crntSelTalkerIdx: 0  nextSelTalkerIdx: 1", t_log);
            // "he is so cute" says the blank.
            Assert.Contains("SentenceMatchAnalysis.1  blanks: cute  matched: 0", t_log);
        }
    }
}
