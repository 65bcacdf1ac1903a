using UnityEngine;

namespace Phonics
{
    /// <summary>
    /// Spectrum of what an AudioSource is playing now, for the spectrum bars of UISoundGraph.
    /// </summary>
    public class AudioSpectrumAnalyzer
    {
        /// <summary>
        /// 64 bands, the smallest size GetSpectrumData takes.
        /// </summary>
        public float[] samples = new float[64];

        public void Analyze(AudioSource s_source)
        {
            s_source.GetSpectrumData(samples, 0, FFTWindow.Rectangular);
        }
    }
}
