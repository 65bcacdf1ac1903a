/*
 * Holds one spoken attempt as plain fields: the sentences, scoring values, transcript entries, the
 * recorded clip and its file name; the strings and the list start non-null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AI
{
    public class VoiceLog
    {
        public string orgnSntnc = "";
        public string similarSntnc = "";

        // 서버에서 돌아온 transcript.
        public float accent;    // 억양.
        public float accuracy;  // 정확도.
        public float rcgtnConfidence;   // 인식 신뢰도.
        public float totalScore;

        public List<AI_Transcript> listValueData = new List<AI_Transcript>();
        public AudioClip audioClip;
        public string recordFname = "";
    }
}
