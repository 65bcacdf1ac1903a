// Stand-in for Unity's UnityEngine.Microphone (headless: one device whose clip fills with samples as game time passes).
using System;

namespace UnityEngine
{
    /// <summary>
    /// One recording at a time on the one device. The clip's samples are written up to the current
    /// position whenever the microphone or the clip is asked: a tone while something is being said
    /// (UnityStandIn.SpeechToText.Say), silence otherwise. Time is the stand-in's unscaled game time.
    /// </summary>
    public static class Microphone
    {
        const string DEVICE_NAME = "Stand-in Microphone";
        const float TONE_HZ = 220f;

        static AudioClip recClip;
        static bool recLoop;
        static bool recActive;
        static float recStart;
        static long recWritten;

        public static string[] devices { get { return new string[] { DEVICE_NAME }; } }

        /// <summary>Starts recording; deviceName null or "" is the default device.</summary>
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            if (recActive) Stop();
            if (lengthSec <= 0 || frequency <= 0) throw new ArgumentException("Microphone.Start: length and frequency must be positive");
            recClip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            recClip.heardText = UnityStandIn.SpeechToText.heard;
            recLoop = loop;
            recActive = true;
            recStart = Time.unscaledTime;
            recWritten = 0;
            return recClip;
        }

        public static bool IsRecording(string deviceName)
        {
            Advance();
            return recActive;
        }

        /// <summary>Sample position in the clip; at least 1 as soon as recording has started.</summary>
        public static int GetPosition(string deviceName)
        {
            Advance();
            if (!recActive) return 0;
            long t_pos = Math.Max(1L, Elapsed());
            return (int)(recLoop ? t_pos % recClip.samples : Math.Min(t_pos, recClip.samples));
        }

        public static void End(string deviceName)
        {
            Advance();
            if (recActive) Stop();
        }

        /// <summary>The device records at any rate from 16 kHz to 48 kHz.</summary>
        public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq)
        {
            minFreq = 16000;
            maxFreq = 48000;
        }

        /// <summary>Brings the recording clip's samples up to now (called before the clip is read).</summary>
        internal static void CatchUp(AudioClip s_clip)
        {
            if (recActive && ReferenceEquals(s_clip, recClip)) Advance();
        }

        /// <summary>Marks what is being said now on the clip being recorded, if any ("" keeps the earlier text).</summary>
        internal static void Hear(string s_text)
        {
            Advance();
            if (recActive && s_text != "") recClip.heardText = s_text;
        }

        static long Elapsed() { return (long)((Time.unscaledTime - recStart) * recClip.frequency); }

        static void Advance()
        {
            if (!recActive) return;
            long t_target = Elapsed();
            if (!recLoop) t_target = Math.Min(t_target, recClip.samples);
            if (t_target - recWritten > recClip.samples) recWritten = t_target - recClip.samples;
            if (t_target > recWritten)
            {
                bool t_voice = !string.IsNullOrEmpty(recClip.heardText);
                float t_freq = recClip.frequency;
                long t_base = recWritten;
                // Fill works on positions inside the clip; the tone's phase follows the total count.
                int t_from = (int)(recWritten % recClip.samples);
                int t_cnt = (int)(t_target - recWritten);
                recClip.Fill(t_from, t_from + t_cnt, i => t_voice ? 0.25f * (float)Math.Sin(2.0 * Math.PI * TONE_HZ * (t_base + i - t_from) / t_freq) : 0f);
                recWritten = t_target;
            }
            if (!recLoop && recWritten >= recClip.samples) Stop();
        }

        /// <summary>Ends the recording; what was said into it has now been heard and is used up.</summary>
        static void Stop()
        {
            recActive = false;
            if (!string.IsNullOrEmpty(recClip.heardText) && recClip.heardText == UnityStandIn.SpeechToText.heard)
                UnityStandIn.SpeechToText.heard = "";
        }
    }
}
