using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Phonics.Tests
{
    /// <summary>
    /// The whack-a-mole review game (Cntt_811_replaygame), from the unit list's mole button, on the
    /// bundled book 10001 (020501 replies top score 120 and 35 coins; 020502 adds 5 coins, 40 in all).
    /// </summary>
    public class MoleTests : PlayerTest
    {
        const string c_settings = PlayerRun.OpenBook + "click molePrf(Clone)\nwait 3\n";
        /// <summary>Start, then 3 s of ready/go and 3 s of the 30 s round.</summary>
        const string c_playing = c_settings + "click StartButton\nwait 6\n";

        [Fact]
        public void SettingsFromTheUnitListStartTheGameWithTheTopScoreAndCoinsOf020501()
        {
            string t_out = PlayerRun.Run(c_settings + "tree\nclick StartButton\nwait 6\nscene\ntree");
            string[] t_trees = Trees(t_out);

            Assert.Contains("StartUnitDropdown [dropdown 0]\n          Label \"Unit 1\"", t_trees[0]);
            Assert.Contains("EndLessonDropdown [dropdown 0]\n          Label \"Lesson 1\"", t_trees[0]);
            Assert.Contains("Label \"Level 1\"", t_trees[0]);
            Assert.Contains("Label \"30 초\"", t_trees[0]);
            Assert.Contains("Label \"1 배속\"", t_trees[0]);
            Assert.Contains("OrderToggle [on]", t_trees[0]);
            Assert.Contains("RToggle [on]", t_trees[0]);
            Assert.Contains("\nCntt_811_replaygame\n", "\n" + t_out);
            Assert.DoesNotContain("PopupMoleSettingVw", t_trees[1]);
            Assert.Equal("120", Number(t_trees[1], "_topScore"));
            Assert.Equal("35", Number(t_trees[1], "_coin"));
            Assert.NotEmpty(Moles(t_trees[1]));
            Assert.NotEmpty(HiddenWords(t_trees[1]));
        }

        [Fact]
        public void SettingsWithNoCategoryShowTheNoticeAndStay()
        {
            string t_data = NewDataPath();
            string t_out = PlayerRun.Run(c_settings + "click VToggle\nclick PToggle\nclick CToggle\nclick RToggle\n"
                + "click StartButton\nwait 2\nscene\ntree", t_data);

            Assert.Contains("TextMsg [input \"게임학습 에 해당하는 문제가 없습니다\"]", t_out);
            Assert.Contains("\nUnitList\n", "\n" + t_out);
            Assert.Contains("PopupMoleSettingVw(Clone)", t_out);
            // 020501 was not sent (its reply would be kept under dummy_api/).
            Assert.False(File.Exists(Path.Combine(t_data, "dummy_api", "init_game_mole_start.txt")));
        }

        [Fact]
        public void RightAndWrongHitsChangeScoreAndComboTheHammerTogglesAndTheTimeEndsTheGame()
        {
            // A right hit: the current word on a mole of its colour gives 5 and the combo of 1.
            string t_right = RightHit();
            Assert.NotNull(t_right);
            string t_rightHit = Trees(PlayerRun.Run(t_right + "tree"))[0];
            Assert.Equal("6", Number(t_rightHit, "_playScore"));
            Assert.Equal("1", Number(t_rightHit, "_comboCount"));
            Assert.Contains("_body [image Blue]\n        _faceRight", t_rightHit);

            // A wrong hit: a mole showing a word the question does not hide costs 5 and the combo.
            string t_steps = "";
            string t_wrongHole = null;
            string[] t_trees = Trees(PlayerRun.Run(t_right + string.Concat(Enumerable.Repeat("wait 0.5\ntree\n", 12))));
            for (int i = 0; i < t_trees.Length && t_wrongHole == null; i++)
            {
                t_wrongHole = Moles(t_trees[i]).Where(_x => !HiddenWords(t_trees[i]).Contains(_x.Value)).Select(_x => _x.Key).FirstOrDefault();
                if (t_wrongHole == null) t_steps += "wait 0.5\ntree\n";
            }
            Assert.NotNull(t_wrongHole);

            string t_out = PlayerRun.Run(t_right + t_steps + "wait 0.5\ntap " + t_wrongHole + "\ntree\n"
                + "click _treeHammerToggle\ntree\nwait 40\ntree");
            t_trees = Trees(t_out);
            string t_hit = t_trees[t_trees.Length - 3];
            Assert.Equal("1", Number(t_hit, "_playScore"));
            Assert.Equal("0", Number(t_hit, "_comboCount"));
            Assert.Matches(t_wrongHole + "\n      mole_character\\(Clone\\)\n        _tween\n        _hand \\[image \\w+\\]\n        _body \\[image \\w+\\]\n        _faceWrong", t_hit);

            Assert.Contains("MoleHammer\n  _hammer3\n    _hammerHead3\n", t_trees[t_trees.Length - 2]);
            Assert.DoesNotContain("_hammer1", t_trees[t_trees.Length - 2]);

            // Time is up: the hammer is put away and the result shows the score the hits earned.
            Assert.DoesNotContain("MoleHammer", t_trees[t_trees.Length - 1]);
            Assert.Equal("1", Number(t_trees[t_trees.Length - 1], "_playScoreNumber"));
        }

        [Fact]
        public void AWrongWordOnAFreshMoleAtLevel4IsAWrongHit()
        {
            string[] t_trees = Trees(PlayerRun.Run(c_settings + "click LevelDropdown 3\nclick StartButton\nwait 6.5\ntree\ntap Hole1\ntree"));

            // The first word Hole1's mole shows is one the question does not hide.
            Assert.DoesNotContain(Moles(t_trees[0])["Hole1"], HiddenWords(t_trees[0]));
            Assert.Matches("Hole1\n      mole_character\\(Clone\\)\n        _tween\n        _hand \\[image \\w+\\]\n        _body \\[image \\w+\\]\n        _faceWrong", t_trees[1]);
        }

        [Fact]
        public void PauseStopsTheClockNoResumesWhereItStoppedAndYesGoesBackToTheUnitList()
        {
            // 3 s into the 30 s round; 10 s of pause; then 26 s and 2 s more of play.
            string t_out = PlayerRun.Run(c_playing + "tree\nclick _pauseButton\nwait 10\ntree\nclick _noButton\n"
                + "wait 26\ntree\nwait 2\ntree");
            string[] t_trees = Trees(t_out);

            Assert.DoesNotContain("_noButton", t_trees[0]);
            Assert.Contains("_panel\n    _noButton [button]\n    _yesButton [button]", t_trees[1]);
            Assert.Equal(Moles(t_trees[0]), Moles(t_trees[1]));
            Assert.Contains("MoleHammer", t_trees[2]);
            Assert.DoesNotContain("_noButton", t_trees[2]);
            Assert.DoesNotContain("MoleHammer", t_trees[3]);

            t_out = PlayerRun.Run(c_playing + "click _pauseButton\nclick _yesButton\nwait 3\nscene\ntree");
            Assert.Contains("\nUnitList\n", "\n" + t_out);
            Assert.Contains("molePrf(Clone) [button]", t_out);
        }

        [Fact]
        public void ResultShowsTheEndReplyRetryReopensTheKeptSettingsAndCloseGoesBackToTheUnitList()
        {
            string t_out = PlayerRun.Run(c_settings + "click TimeDropdown 1\nclick OrderToggle\nclick RandomToggle\n"
                + "click StartButton\nwait 62\ntree\nwait 8\ntree\nclick _retryButton\nwait 2\ntree\n"
                + "click StartButton\nwait 2\nscene\ntree\nwait 70\nclick _closeButton\nwait 3\nscene\ntree");
            string[] t_trees = Trees(t_out);

            // The round of 60 s ends; 3 s later 020502 is answered and the result shows.
            Assert.Contains("MoleHammer", t_trees[0]);
            Assert.DoesNotContain("_playScoreNumber", t_trees[0]);
            Assert.Equal("120", Number(t_trees[1], "_oldTopScoreNumber"));
            Assert.Equal("120", Number(t_trees[1], "_newTopScoreNumber"));
            Assert.Equal("0", Number(t_trees[1], "_playScoreNumber"));
            Assert.Equal("5", Number(t_trees[1], "_coinNumber"));
            Assert.Equal("40", Number(t_trees[1], "_totalCoinNumber"));
            Assert.Contains("_retryButton [button]", t_trees[1]);

            Assert.Contains("PopupMoleSettingVw(Clone)", t_trees[2]);
            Assert.Contains("Label \"1 분\"", t_trees[2]);
            Assert.Contains("OrderToggle [off]", t_trees[2]);
            Assert.Contains("RandomToggle [on]", t_trees[2]);
            Assert.DoesNotContain("_playScoreNumber", t_trees[2]);

            // Retry's Start restarts the round in the same scene.
            Assert.Contains("\nCntt_811_replaygame\n", "\n" + t_out);
            Assert.DoesNotContain("PopupMoleSettingVw", t_trees[3]);
            Assert.DoesNotContain("_playScoreNumber", t_trees[3]);
            Assert.Equal("0", Number(t_trees[3], "_playScore"));

            Assert.Contains("\nUnitList\n", "\n" + t_out);
            Assert.Contains("molePrf(Clone) [button]", t_trees[4]);
        }

        /// <summary>
        /// The commands up to a tap, 3 to 6 s into the round, on a mole showing the first question's word
        /// in the question's colour (blue at level 1).
        /// </summary>
        static string RightHit()
        {
            for (int t_wait = 6; t_wait <= 9; t_wait++)
            {
                string t_pre = c_settings + "click StartButton\nwait " + t_wait + "\n";
                string t_tree = Trees(PlayerRun.Run(t_pre + "tree"))[0];
                string t_word = HiddenWords(t_tree).First();
                string t_hole = Moles(t_tree).Where(_x => _x.Value == t_word
                    && Regex.IsMatch(t_tree, "^    " + _x.Key + "\n(?:      .*\n)*?        _body \\[image Blue\\]\n", RegexOptions.Multiline)).Select(_x => _x.Key).FirstOrDefault();
                if (t_hole != null)
                    return t_pre + "tap " + t_hole + "\n";
            }
            return null;
        }

        /// <summary>The printed trees (each starts at the root "App").</summary>
        static string[] Trees(string s_out)
        {
            var t_trees = new List<string>();
            StringBuilder t_crnt = null;
            foreach (string t_line in s_out.Split('\n'))
            {
                if (t_line == "App")
                {
                    if (t_crnt != null) t_trees.Add(t_crnt.ToString());
                    t_crnt = new StringBuilder();
                }
                t_crnt?.Append(t_line).Append('\n');
            }
            if (t_crnt != null) t_trees.Add(t_crnt.ToString());
            return t_trees.ToArray();
        }

        /// <summary>An ImageNumber's value: its digit children, left to right.</summary>
        static string Number(string s_tree, string s_name)
        {
            Match t_m = Regex.Match(s_tree, "^( *)" + s_name + "\n((?:\\1  [0-9]\n)*)", RegexOptions.Multiline);
            Assert.True(t_m.Success, s_name + " not in the tree");
            return string.Concat(t_m.Groups[2].Value.Where(char.IsDigit));
        }

        /// <summary>The moles up, hole by hole, with the word each shows.</summary>
        static Dictionary<string, string> Moles(string s_tree)
        {
            var t_moles = new Dictionary<string, string>();
            foreach (Match t_m in Regex.Matches(s_tree, "^    (Hole[0-9])\n(?:      .*\n)*?          _message \"(.*)\"\n", RegexOptions.Multiline))
                t_moles[t_m.Groups[1].Value] = t_m.Groups[2].Value;
            return t_moles;
        }

        /// <summary>The question board's hidden words (underlined), in order.</summary>
        static List<string> HiddenWords(string s_tree)
        {
            return Regex.Matches(s_tree, "_text \"(.*)\"\n *_textUnderLine\n").Select(_x => _x.Groups[1].Value).ToList();
        }
    }
}
