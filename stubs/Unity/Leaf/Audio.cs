// Stand-in for Unity's UnityEngine.AudioClip, AudioSource, AudioSettings and FFTWindow (headless: no sound, real timing and PCM).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

    public static class AudioSettings
    {
        public static int outputSampleRate { get { return 48000; } }
    }

    /// <summary>
    /// A clip holding float PCM, interleaved by channel. Memory for the samples is taken only when
    /// they are first read or written, so a long nominal clip (an mp3) costs nothing until then.
    /// </summary>
    public sealed class AudioClip : Object
    {
        int sampleCnt;
        int channelCnt;
        int freq;
        float[] pcm;

        /// <summary>What the microphone heard while this clip was recorded (set by Microphone).</summary>
        internal string heardText;

        public int samples { get { return sampleCnt; } }
        public int channels { get { return channelCnt; } }
        public int frequency { get { return freq; } }
        public float length { get { return freq > 0 ? (float)sampleCnt / freq : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip t_clip = new AudioClip();
            t_clip.name = name;
            t_clip.sampleCnt = Math.Max(0, lengthSamples);
            t_clip.channelCnt = Math.Max(1, channels);
            t_clip.freq = frequency;
            return t_clip;
        }

        float[] Pcm()
        {
            if (pcm == null) pcm = new float[sampleCnt * channelCnt];
            return pcm;
        }

        /// <summary>Copies data.Length floats from sample offsetSamples on; reads past the end wrap to the start.</summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            Microphone.CatchUp(this);
            float[] t_pcm = Pcm();
            if (data == null || t_pcm.Length == 0) return false;
            int t_start = offsetSamples * channelCnt;
            for (int i = 0; i < data.Length; i++) data[i] = t_pcm[(t_start + i) % t_pcm.Length];
            return true;
        }

        /// <summary>Writes data from sample offsetSamples on; writes past the end wrap to the start.</summary>
        public bool SetData(float[] data, int offsetSamples)
        {
            float[] t_pcm = Pcm();
            if (data == null || t_pcm.Length == 0) return false;
            int t_start = offsetSamples * channelCnt;
            for (int i = 0; i < data.Length; i++) t_pcm[(t_start + i) % t_pcm.Length] = data[i];
            return true;
        }

        /// <summary>Writes samples [from, to) of every channel (the microphone's recording pass).</summary>
        internal void Fill(int s_from, int s_to, Func<int, float> s_sampleAt)
        {
            float[] t_pcm = Pcm();
            for (int i = s_from; i < s_to; i++)
                for (int c = 0; c < channelCnt; c++) t_pcm[(i % sampleCnt) * channelCnt + c] = s_sampleAt(i);
        }

        /// <summary>
        /// A clip read from a file: the real samples of a PCM WAV (length from its header); for any
        /// other format (mp3, ogg) a silent clip whose length is the file size at 128 kbit/s.
        /// Returns null when the file can't be read.
        /// </summary>
        internal static AudioClip LoadFile(string s_path)
        {
            byte[] t_bytes;
            try { t_bytes = File.ReadAllBytes(s_path); }
            catch (Exception) { return null; }
            return FromBytes(Path.GetFileNameWithoutExtension(s_path), t_bytes);
        }

        internal static AudioClip FromBytes(string s_name, byte[] s_bytes)
        {
            if (s_bytes.Length >= 12 && Encoding.ASCII.GetString(s_bytes, 0, 4) == "RIFF" && Encoding.ASCII.GetString(s_bytes, 8, 4) == "WAVE")
            {
                AudioClip t_wav = FromWav(s_name, s_bytes);
                if (t_wav != null) return t_wav;
            }
            const int t_nominalFreq = 44100;
            double t_sec = s_bytes.Length * 8.0 / 128000.0;
            return Create(s_name, (int)(t_sec * t_nominalFreq), 2, t_nominalFreq, false);
        }

        static AudioClip FromWav(string s_name, byte[] b)
        {
            int t_channels = 0, t_freq = 0, t_bits = 0, t_format = 0;
            int p = 12;
            while (p + 8 <= b.Length)
            {
                string t_id = Encoding.ASCII.GetString(b, p, 4);
                int t_size = BitConverter.ToInt32(b, p + 4);
                int t_body = p + 8;
                if (t_id == "fmt " && t_body + 16 <= b.Length)
                {
                    t_format = BitConverter.ToInt16(b, t_body);
                    t_channels = BitConverter.ToInt16(b, t_body + 2);
                    t_freq = BitConverter.ToInt32(b, t_body + 4);
                    t_bits = BitConverter.ToInt16(b, t_body + 14);
                }
                else if (t_id == "data" && t_channels > 0 && t_bits >= 8)
                {
                    int t_bytesPer = t_bits / 8;
                    int t_len = Math.Min(t_size < 0 ? int.MaxValue : t_size, b.Length - t_body);
                    int t_frames = t_len / (t_bytesPer * t_channels);
                    AudioClip t_clip = Create(s_name, t_frames, t_channels, t_freq, false);
                    float[] t_pcm = t_clip.Pcm();
                    for (int i = 0; i < t_pcm.Length; i++)
                    {
                        int q = t_body + i * t_bytesPer;
                        if (t_format == 3 && t_bits == 32) t_pcm[i] = BitConverter.ToSingle(b, q);
                        else if (t_bits == 8) t_pcm[i] = (b[q] - 128) / 128f;
                        else if (t_bits == 16) t_pcm[i] = BitConverter.ToInt16(b, q) / 32768f;
                        else if (t_bits == 24) t_pcm[i] = ((b[q + 2] << 24) | (b[q + 1] << 16) | (b[q] << 8)) / 2147483648f;
                        else if (t_bits == 32) t_pcm[i] = BitConverter.ToInt32(b, q) / 2147483648f;
                    }
                    return t_clip;
                }
                p = t_body + t_size + (t_size & 1);
                if (t_size < 0) break;
            }
            return null;
        }
    }

    /// <summary>
    /// Plays nothing, but keeps Unity's timing: a clip started with Play or PlayOneShot counts as
    /// playing for clip.length / pitch seconds (for ever when looping). The clock is the stand-in's
    /// unscaled game time, since Unity's audio does not follow Time.timeScale.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        AudioClip crntClip;
        float playEnd;
        float oneShotEnd;
        bool isPaused;
        float pausedAt;

        public bool playOnAwake = true;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;

        static float Now { get { return Time.unscaledTime; } }

        public AudioClip clip { get { return crntClip; } set { crntClip = value; } }

        public bool isPlaying
        {
            get
            {
                if (isPaused) return false;
                return Now < playEnd || Now < oneShotEnd;
            }
        }

        float Span(AudioClip s_clip)
        {
            float t_pitch = Math.Abs(pitch) < 0.0001f ? 0.0001f : Math.Abs(pitch);
            return s_clip.length / t_pitch;
        }

        public void Play()
        {
            isPaused = false;
            if (crntClip == null) { playEnd = 0f; return; }
            playEnd = loop ? float.PositiveInfinity : Now + Span(crntClip);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            isPaused = false;
            oneShotEnd = Math.Max(oneShotEnd, Now + Span(clip));
        }

        public void Stop()
        {
            playEnd = 0f;
            oneShotEnd = 0f;
            isPaused = false;
        }

        public void Pause()
        {
            if (isPaused) return;
            isPaused = true;
            pausedAt = Now;
        }

        /// <summary>Resumes with the time that was left when Pause was called.</summary>
        public void UnPause()
        {
            if (!isPaused) return;
            isPaused = false;
            float t_gap = Now - pausedAt;
            if (playEnd > pausedAt) playEnd += t_gap;
            if (oneShotEnd > pausedAt) oneShotEnd += t_gap;
        }

        /// <summary>No sound is mixed here, so the spectrum is silence.</summary>
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { Array.Clear(samples, 0, samples.Length); }

        /// <summary>No sound is mixed here, so the output is silence.</summary>
        public void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
    }
}
