// Stand-in for the speech-to-text service behind the project's CstmSpeechRecognizer (headless: answers with what was said).
using System;
using UnityEngine;

namespace UnityStandIn
{
    /// <summary>
    /// `Say` sets what the microphone hears, until a recording that heard it ends (Microphone.End
    /// or the end of a non-looping clip); a recording stamps its clip with the text it heard.
    /// `Recognize` answers with that text, or "" when nothing was said during the recording.
    /// </summary>
    public static class SpeechToText
    {
        internal static string heard = "";

        /// <summary>What the person says into the microphone now (the command reader's `say`).</summary>
        public static void Say(string text)
        {
            heard = text ?? "";
            Microphone.Hear(heard);
        }

        /// <summary>Answers at once with the text heard while the clip was recorded ("" for none).</summary>
        public static void Recognize(AudioClip clip, Action<string> onResult)
        {
            string t_text = "";
            if (clip != null)
            {
                Microphone.CatchUp(clip);
                t_text = clip.heardText ?? "";
            }
            Debug.Log("SpeechToText.Recognize  text: " + t_text);
            if (onResult != null) onResult(t_text);
        }
    }
}
