/*
 * Calls the sentence parser and the speech scorers directly and compares their plain outputs.
 * Parsed sentences are flattened into one string, so a whole block sequence is checked in a single
 * assertion.
 */
using System.Collections.Generic;
using System.Linq;
using AI;
using Xunit;

namespace Phonics.Tests
{
    /// <summary>The game's own rules that every lesson rests on, run without the frame loop.</summary>
    public class RulesTests
    {
        static string Blocks(string s_sntnc)
        {
            // Each block becomes type:text, joined by '|', so the order and every SPACE or NEWLINE
            // block are checked; "I `[like`]" yields "NORMAL:I|SPACE: |ACCENT:like".
            return string.Join("|", Quiz.MakeQuestionList(s_sntnc).Select(q => q.blkTp + ":" + q.sntnc));
        }

        [Fact]
        public void MarkupBecomesAccentBlankAndNormalWordBlocks()
        {
            Assert.Equal("NORMAL:I|SPACE: |ACCENT:like|SPACE: |NORMAL:the|SPACE: |BLANK:cat", Blocks("I `[like`] the `(cat`)"));
            Assert.Equal("NORMAL:Tom|NEWLINE:\n|NORMAL:runs", Blocks("Tom\nruns"));
            // The sentence without its markers is what the learner's speech is scored against.
            Assert.Equal("I like the cat", Quiz.GetParsedSentence(Quiz.MakeQuestionList("I `[like`] the `(cat`)")));
        }

        [Fact]
        public void SilenceScoresNothing()
        {
            VoiceLog t_silent = SpeechRecognitionAnalysis.VoiceMaxMatchAnalysis("I see a bird.", "");
            Assert.Equal(0f, t_silent.accuracy);
            Assert.Equal("", t_silent.similarSntnc);
        }

        [Fact]
        public void SeveralBlanksHeardInATranscriptAreListedByOrdinal()
        {
            var t_heard = new List<AI_Transcript> { new AI_Transcript { transcript = "his name is max and he is cute", confidence = 1 } };
            // Of the three words, name (0) and cute (2) occur in the transcript and dog does not,
            // so only those two positions come back, comma-joined.
            Assert.Equal("0,2", SpeechRecognitionAnalysis.SentenceMatchAnalysis(new List<string> { "name", "dog", "cute" }, t_heard));
        }
    }
}
