/*
 * Draws an audio clip's waveform as a curve named "Voice" in a ChartAndGraph GraphChart, scales
 * spectrum bars from a playing AudioSource, and stretches a progress bar. BuildWaveAudioInfo
 * resets the chart, analyzes the clip with AudioWaveAnalyzer and adds every point inside one
 * batch. RefreshSpectrumAnalyzer does nothing until BuildSpectrumAnalyzer has created the analyzer
 * and activated the bar root, and ClearSpectrumAudioInfo stops it again.
 */
using UnityEngine;
using UnityEngine.UI;
using ChartAndGraph;
using System.Collections.Generic;

namespace Phonics
{
	public class UISoundGraph : MonoBehaviour
	{
        public GraphChart graphChart;
        public RectTransform progress;
        public GameObject progressRoot;
        public GameObject spectrumBarRoot;
        public List<Image> spectrumBars;
        public float maxSpectrumScale = 1f;
        public float spectrumScale = 1f;
        public float audioTime { get; private set; }

        public AudioWaveAnalyzer waveAnalyzer { get; private set; }
        public AudioSpectrumAnalyzer spectrumAnalyzer { get; private set; }

        public void BuildWaveAudioInfo(AudioClip audioClip, int curWaveFormUnitCount, int totalWaveFormUnitCount)
        {
            // Clearing first hides the chart and zeroes audioTime, so a null clip leaves the graph
            // hidden and empty.
            ClearWaveAudioInfo();
            if(audioClip == null) { return;}

            graphChart.gameObject.SetActive(true);
            audioTime = audioClip.length;
            waveAnalyzer = new AudioWaveAnalyzer(curWaveFormUnitCount);
            waveAnalyzer.Analyze(audioClip);

            // Batching lets the chart apply every added point together at EndBatch instead of
            // point by point.
            graphChart.DataSource.StartBatch();
            graphChart.DataSource.ClearAndMakeBezierCurve("Voice");

            int i = 0;
            
            if(waveAnalyzer.waveForm != null)
            {
                List<string> ll = new List<string>();
                foreach (var item in waveAnalyzer.waveForm)
                {
                    ll.Add(item.ToString("0.#######"));
                    // The first value starts the curve and each later one appends a linear
                    // segment, with x being the running index.
                    if(i == 0)
                    {
                        graphChart.DataSource.SetCurveInitialPoint("Voice", (double)i, (double)item);
                    }
                    else
                    {
                        graphChart.DataSource.AddLinearCurveToCategory("Voice", new DoubleVector2((double)i, (double)item));
                    }
                    i++;
                }

                // Zero points pad the curve by 50 per missing unit, so with cur 2 and total 5 the
                // waveform is followed by 150 flat points; when total is not above cur nothing is
                // added, and no padding happens if the analyzer produced no waveform.
                for (int j = 0; j < (totalWaveFormUnitCount - curWaveFormUnitCount) * 50; j++)
                {
                    if (i == 0)
                    {
                        graphChart.DataSource.SetCurveInitialPoint("Voice", (double)i, 0);
                    }
                    else
                    {
                        graphChart.DataSource.AddLinearCurveToCategory("Voice", new DoubleVector2((double)i, 0));
                    }
                    i++;
                }
            }

            // Smoothing runs on the whole finished category, padding included, before the batch
            // closes.
            graphChart.DataSource.MakeCurveCategorySmooth("Voice", 0.25f);
            graphChart.DataSource.EndBatch();
        }

        public void ClearWaveAudioInfo()
        {
            graphChart.DataSource.ClearAndMakeBezierCurve("Voice");
            graphChart.gameObject.SetActive(false);
            waveAnalyzer = null;
            audioTime = 0;
        }

        public void BuildSpectrumAnalyzer()
        {
            ClearSpectrumAudioInfo();
            spectrumBarRoot.SetActive(true);
            spectrumAnalyzer = new AudioSpectrumAnalyzer();
        }

        public void RefreshSpectrumAnalyzer(AudioSource audioSource)
        {
            if(spectrumBarRoot.activeSelf && spectrumAnalyzer != null && audioSource != null)
            {
                spectrumAnalyzer.Analyze(audioSource);
                // Samples without a matching bar are skipped, and bars without a matching sample
                // keep their previous scale.
                for (int i = 0; i < spectrumAnalyzer.samples.Length; i++)
                {
                    if(i < spectrumBars.Count)
                    {
                        // For example, a sample of 0.3 with spectrumScale 10 gives 3, clamped to
                        // maxSpectrumScale 1.
                        float target = Mathf.Clamp(spectrumAnalyzer.samples[i] * spectrumScale, 0, maxSpectrumScale);
                        spectrumBars[i].transform.localScale = new Vector3(1, target, 1);
                    }
                }
            }
        }

        public void ClearSpectrumAudioInfo()
        {
            spectrumBarRoot.SetActive(false);
            spectrumAnalyzer = null;
        }

        public void SetProgress(float progress)
        {
            // The value is clamped to 0..1 and used as the bar's x scale, so 1.5 shows a full bar.
            progress = Mathf.Clamp01(progress);
            this.progress.localScale = new Vector3(progress, 1, 1);
        }

        public void ShowProgress(bool s_flag)
        {
            progressRoot.SetActive(s_flag);
        }
    }
}
