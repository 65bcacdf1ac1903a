using System;
using UnityEngine;

namespace Phonics
{
    /// <summary>
    /// Turns a recorded clip into text. The work is handed to the speech-to-text stand-in.
    /// </summary>
    public class CstmSpeechRecognizer : MonoBehaviour
    {
        public void Create()
        {
            Debug.Log("CstmSpeechRecognizer.Create.0");
        }

        public void Delete()
        {
            Debug.Log("CstmSpeechRecognizer.Delete.0");
        }

        /// <summary>
        /// Calls s_onResult once with the recognised text, or with "" when nothing was recognised.
        /// Callers wait for this call with no timeout.
        /// </summary>
        public void StartProcessing(AudioClip s_clip, Action<string> s_onResult)
        {
            Debug.Log("CstmSpeechRecognizer.StartProcessing.0  s_clip: " + s_clip);
            if (s_clip == null)
            {
                s_onResult("");
                return;
            }

            UnityStandIn.SpeechToText.Recognize(s_clip, (string s_text) =>
            {
                Debug.Log("CstmSpeechRecognizer.StartProcessing.1  s_text: " + s_text);
                s_onResult(s_text);
            });
        }
    }
}
