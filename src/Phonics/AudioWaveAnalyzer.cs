using UnityEngine;

namespace Phonics
{
    /// <summary>
    /// Amplitude envelope of a clip for the record result graph: POINTS_PER_UNIT points per unit,
    /// each the peak absolute sample of its stretch of the clip.
    /// </summary>
    public class AudioWaveAnalyzer
    {
        /// <summary>
        /// UISoundGraph pads shorter clips with this many zero points per missing unit.
        /// </summary>
        const int POINTS_PER_UNIT = 50;

        private int unitCount;

        /// <summary>
        /// Null until Analyze has run on a clip with samples.
        /// </summary>
        public float[] waveForm;

        public AudioWaveAnalyzer(int s_unitCount)
        {
            unitCount = s_unitCount;
        }

        public void Analyze(AudioClip s_clip)
        {
            waveForm = null;
            if (s_clip == null || s_clip.samples <= 0)
            {
                return;
            }

            // Interleaved channels are read together, so a point covers all channels.
            float[] arrSample = new float[s_clip.samples * s_clip.channels];
            s_clip.GetData(arrSample, 0);

            int t_pointCnt = unitCount * POINTS_PER_UNIT;
            waveForm = new float[t_pointCnt];
            for (int i = 0; i < t_pointCnt; i++)
            {
                int t_start = (int)((long)arrSample.Length * i / t_pointCnt);
                int t_end = (int)((long)arrSample.Length * (i + 1) / t_pointCnt);
                float t_peak = 0f;
                for (int k = t_start; k < t_end; k++)
                {
                    t_peak = Mathf.Max(t_peak, Mathf.Abs(arrSample[k]));
                }
                waveForm[i] = t_peak;
            }
        }
    }
}
