using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace AI
{
    /// <summary>
    /// Scores recognised speech against the reference sentence. Both sides are compared as
    /// normalised words (GenerateString): exactly for accuracy, by Soundex code for totalScore.
    /// </summary>
    public static class SpeechRecognitionAnalysis
    {
        /// <summary>
        /// Lower case, apostrophes dropped ("Don't" gives "dont"), every other character that is
        /// not a letter or digit turned into a space, and single spaces between words. For
        /// example "Hi, Tom!  I'm Amy." gives "hi tom im amy".
        /// </summary>
        public static string GenerateString(string s_sntnc)
        {
            return string.Join(" ", SplitWords(s_sntnc));
        }

        /// <summary>
        /// Finds the run of consecutive recognised words that best matches the reference, so words
        /// heard before or after the sentence cost nothing. With L the longest common subsequence
        /// of words and n the larger of the two word counts:
        /// accuracy = 100 * L / n (0 to 100), totalScore = the same ratio over Soundex codes (0 to
        /// 1), similarSntnc = that run of recognised words. The run with the highest accuracy wins,
        /// then the highest totalScore, then the longest, then the earliest. An empty side gives
        /// 0, 0 and "". Never returns null.
        /// </summary>
        public static VoiceLog VoiceMaxMatchAnalysis(string s_refSntnc, string s_rcgnzdSntnc)
        {
            VoiceLog t_vLog = new VoiceLog();
            t_vLog.orgnSntnc = s_refSntnc ?? "";

            string[] arrRef = SplitWords(s_refSntnc);
            string[] arrRcg = SplitWords(s_rcgnzdSntnc);
            if (arrRef.Length == 0 || arrRcg.Length == 0)
            {
                Debug.Log("SpeechRecognitionAnalysis.VoiceMaxMatchAnalysis.0  nothing to compare.  ref: " + s_refSntnc + "  recognized: " + s_rcgnzdSntnc);
                return t_vLog;
            }

            string[] arrRefCode = ToSoundex(arrRef);
            string[] arrRcgCode = ToSoundex(arrRcg);

            float t_bestAcc = -1f;
            float t_bestSnd = -1f;
            int t_bestStart = 0;
            int t_bestEnd = 0;
            for (int t_start = 0; t_start < arrRcg.Length; t_start++)
            {
                int[] arrLcs = GetLcsByEnd(arrRef, arrRcg, t_start);
                int[] arrLcsCode = GetLcsByEnd(arrRefCode, arrRcgCode, t_start);
                for (int t_end = t_start + 1; t_end <= arrRcg.Length; t_end++)
                {
                    int t_max = Mathf.Max(arrRef.Length, t_end - t_start);
                    float t_acc = 100f * arrLcs[t_end - t_start] / t_max;
                    float t_snd = (float)arrLcsCode[t_end - t_start] / t_max;
                    if (t_acc > t_bestAcc || (t_acc == t_bestAcc
                        && (t_snd > t_bestSnd || (t_snd == t_bestSnd && t_end - t_start > t_bestEnd - t_bestStart))))
                    {
                        t_bestAcc = t_acc;
                        t_bestSnd = t_snd;
                        t_bestStart = t_start;
                        t_bestEnd = t_end;
                    }
                }
            }

            t_vLog.accuracy = t_bestAcc;
            t_vLog.totalScore = t_bestSnd;
            t_vLog.similarSntnc = string.Join(" ", arrRcg, t_bestStart, t_bestEnd - t_bestStart);
            Debug.Log("SpeechRecognitionAnalysis.VoiceMaxMatchAnalysis.1  ref: " + s_refSntnc + "  recognized: " + s_rcgnzdSntnc
                + "  similarSntnc: " + t_vLog.similarSntnc + "  accuracy: " + t_vLog.accuracy + "  totalScore: " + t_vLog.totalScore);
            return t_vLog;
        }

        /// <summary>
        /// Returns the 0-based numbers of the blanks heard in any transcript, comma-separated in
        /// blank order, e.g. "0,2", or "" when none was heard. A blank is heard when its words
        /// appear one after another in a transcript, compared as in GenerateString.
        /// </summary>
        public static string SentenceMatchAnalysis(List<string> s_arrBlank, List<AI_Transcript> s_arrTrnscrpt)
        {
            List<string> arrMatchIdx = new List<string>();
            for (int i = 0; i < s_arrBlank.Count; i++)
            {
                string[] arrBlankWord = SplitWords(s_arrBlank[i]);
                if (arrBlankWord.Length == 0)
                {
                    continue;
                }

                for (int k = 0; k < s_arrTrnscrpt.Count; k++)
                {
                    if (ContainsRun(SplitWords(s_arrTrnscrpt[k].transcript), arrBlankWord))
                    {
                        arrMatchIdx.Add(i.ToString());
                        break;
                    }
                }
            }

            string t_res = string.Join(",", arrMatchIdx);
            Debug.Log("SpeechRecognitionAnalysis.SentenceMatchAnalysis.1  blanks: " + string.Join("|", s_arrBlank) + "  matched: " + t_res);
            return t_res;
        }

        private static string[] SplitWords(string s_sntnc)
        {
            if (string.IsNullOrEmpty(s_sntnc))
            {
                return new string[0];
            }

            StringBuilder t_sb = new StringBuilder();
            for (int i = 0; i < s_sntnc.Length; i++)
            {
                char t_ch = s_sntnc[i];
                if (char.IsLetterOrDigit(t_ch))
                {
                    t_sb.Append(char.ToLowerInvariant(t_ch));
                }
                else if (t_ch != '\'' && t_ch != '\u2019')
                {
                    t_sb.Append(' ');
                }
            }
            return t_sb.ToString().Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Element j is the longest common subsequence of s_arrRef and the j words of s_arrRcg
        /// from s_start on.
        /// </summary>
        private static int[] GetLcsByEnd(string[] s_arrRef, string[] s_arrRcg, int s_start)
        {
            int t_rcgCnt = s_arrRcg.Length - s_start;
            int[] arrRes = new int[t_rcgCnt + 1];
            int[] arrPrev = new int[s_arrRef.Length + 1];
            for (int j = 1; j <= t_rcgCnt; j++)
            {
                int[] arrCrnt = new int[s_arrRef.Length + 1];
                for (int i = 1; i <= s_arrRef.Length; i++)
                {
                    if (s_arrRef[i - 1] == s_arrRcg[s_start + j - 1])
                    {
                        arrCrnt[i] = arrPrev[i - 1] + 1;
                    }
                    else
                    {
                        arrCrnt[i] = Mathf.Max(arrPrev[i], arrCrnt[i - 1]);
                    }
                }
                arrRes[j] = arrCrnt[s_arrRef.Length];
                arrPrev = arrCrnt;
            }
            return arrRes;
        }

        private static bool ContainsRun(string[] s_arrWord, string[] s_arrRun)
        {
            for (int i = 0; i + s_arrRun.Length <= s_arrWord.Length; i++)
            {
                int k = 0;
                while (k < s_arrRun.Length && s_arrWord[i + k] == s_arrRun[k])
                {
                    k++;
                }
                if (k == s_arrRun.Length)
                {
                    return true;
                }
            }
            return false;
        }

        private static string[] ToSoundex(string[] s_arrWord)
        {
            string[] arrCode = new string[s_arrWord.Length];
            for (int i = 0; i < s_arrWord.Length; i++)
            {
                arrCode[i] = GetSoundex(s_arrWord[i]);
            }
            return arrCode;
        }

        /// <summary>
        /// American Soundex of a lower-case word: its first letter and three digits, e.g. "robert"
        /// and "rupert" give "r163". A word that does not start with a letter is its own code.
        /// </summary>
        private static string GetSoundex(string s_word)
        {
            if (!char.IsLetter(s_word[0]) || s_word[0] > 'z')
            {
                return s_word;
            }

            StringBuilder t_sb = new StringBuilder();
            t_sb.Append(s_word[0]);
            char t_prevCode = GetSoundexDigit(s_word[0]);
            for (int i = 1; i < s_word.Length && t_sb.Length < 4; i++)
            {
                char t_ch = s_word[i];
                char t_code = GetSoundexDigit(t_ch);
                if (t_code != '0' && t_code != t_prevCode)
                {
                    t_sb.Append(t_code);
                }
                // h and w do not separate two letters of the same code; vowels do.
                if (t_ch != 'h' && t_ch != 'w')
                {
                    t_prevCode = t_code;
                }
            }
            return t_sb.ToString().PadRight(4, '0');
        }

        private static char GetSoundexDigit(char s_ch)
        {
            switch (s_ch)
            {
                case 'b': case 'f': case 'p': case 'v':
                    return '1';
                case 'c': case 'g': case 'j': case 'k': case 'q': case 's': case 'x': case 'z':
                    return '2';
                case 'd': case 't':
                    return '3';
                case 'l':
                    return '4';
                case 'm': case 'n':
                    return '5';
                case 'r':
                    return '6';
                default:
                    return '0';
            }
        }
    }
}
