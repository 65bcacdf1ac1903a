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
        /// Calls s_onResult exactly once with the recognised text, or with "" when nothing was
        /// recognised or recognition failed. Callers wait for this call with no timeout.
        /// </summary>
        public void StartProcessing(AudioClip s_clip, Action<string> s_onResult)
        {
            Debug.Log("CstmSpeechRecognizer.StartProcessing.0  s_clip: " + s_clip);
            if (s_clip == null)
            {
                s_onResult("");
                return;
            }

            // Set once the stand-in has answered, so a failure after that is not answered twice.
            bool t_isAnswered = false;
            try
            {
                UnityStandIn.SpeechToText.Recognize(s_clip, (string s_text) =>
                {
                    t_isAnswered = true;
                    Debug.Log("CstmSpeechRecognizer.StartProcessing.1  s_text: " + s_text);
                    s_onResult(s_text ?? "");
                });
            }
            catch (Exception e)
            {
                Debug.LogWarning("CstmSpeechRecognizer.StartProcessing.2  e: " + e);
                if (!t_isAnswered)
                {
                    s_onResult("");
                }
            }
        }
    }
}
