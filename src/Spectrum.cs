/*
 * Draws the AudioSource's clip as rows of bar objects plus a line. Awake needs scene objects named
 * sp, Line, LineGraph and Temp, and it sets the sizes. Start samples the whole clip once into
 * data, spawns four rows of spCount bars and a static waveform row, and fills the line renderer.
 * Each frame, Update reads the live output and spectrum of channels 0 and 1 and rescales the
 * matching bars, found by name. The Reset button destroys every spawned bar and runs Start again
 * to rebuild them.
 */
using System.Collections.Generic;
using UnityEngine;

public class Spectrum : MonoBehaviour
{
    private AudioSource asource;
    private int channel;

    private GameObject sp;
    private GameObject Temp;
    private List<GameObject> listGO;

    private float[] volume1; 	// 1채널 음량저장소
    private float[] volume2; 	// 2채널 음량저장소

    private float[] spectrum1; 	// 1채널 음량 저장소
    private float[] spectrum2; 	// 2채널 음량 저장소

    public int numSamples;

    public int spCount;

    private float[] allSamples;

    private float offsetSec;

    public int size; 		//wav 파일 양감(세로) size
    public int range;     //전체 sample range
    private List<float> data;


    private GameObject lineGameObject;
    private float lineWidth;
    private float lineHeight;
    private GameObject lineGraphGameObject;

    void OnGUI()
    {
        if (GUI.Button(new Rect(0f, 0f, 60f, 30f), "Play"))
        {
            asource.Play();
        }
        if (GUI.Button(new Rect(60f, 0f, 60f, 30f), "Reset"))
        {
            for (int i = 0; i < listGO.Count; i++)
            {
                Destroy(listGO[i]);
            }
            listGO.Clear();
            // Start reads the clip again and reallocates every buffer, so after the rebuild the
            // bars match the current clip.
            Start();
        }
    }

    void Awake()
    {
        Application.runInBackground = true;

        sp = GameObject.Find("sp").gameObject;

        listGO = new List<GameObject>();

        asource = this.gameObject.GetComponent<AudioSource>();

        lineGameObject = GameObject.Find("Line").gameObject;
        lineGraphGameObject = GameObject.Find("LineGraph").gameObject;

        Temp = GameObject.Find("Temp").gameObject;

        // These values replace any set in the Inspector; a numSamples of 256 suits
        // GetSpectrumData, which needs a power-of-two length from 64 to 8192.
        spCount = 256;
        numSamples = 256;
        size = 500;
        range = 100;

        lineWidth = 1f;
        lineHeight = 1f;
    }

    void Start()
    {
        channel = asource.clip.channels;
        Debug.Log("channel: " + channel);
        Debug.Log("asource.clip.samples: " + asource.clip.samples);
        allSamples = new float[asource.clip.samples * asource.clip.channels];
        Debug.Log("allSamples: " + allSamples.Length);

        asource.clip.GetData(allSamples, 0);

        data = new List<float>();
        for (int i = 0; i < allSamples.Length; i++)
        {
            // Keeps every range-th interleaved float, so a 441000-float clip gives 4410 values;
            // with stereo and an even range, every kept value comes from channel 0.
            if (i % range == 0)
            {
                data.Add(allSamples[i]);
            }
        }
        Debug.Log("data: " + data.Count);


        volume1 = new float[numSamples];
        volume2 = new float[numSamples];

        spectrum1 = new float[numSamples];
        spectrum2 = new float[numSamples];

        for (int i = 0; i < spCount; i++)
        {
            var go = Instantiate(sp, new Vector3((float) i, 100, 0), transform.rotation);
            listGO.Add(go);
            go.name = "vol_ch1_" + i;
            go.transform.parent = Temp.transform;
        }

        for (int i = 0; i < spCount; i++)
        {
            var go = Instantiate(sp, new Vector3((float) i, 50, 0), transform.rotation);
            listGO.Add(go);
            go.name = "vol_ch2_" + i;
            go.transform.parent = Temp.transform;
        }

        for (int i = 0; i < spCount; i++)
        {
            var go = Instantiate(sp, new Vector3((float) i, -50, 0), transform.rotation);
            listGO.Add(go);
            go.name = "sp_ch1_" + i;
            go.transform.parent = Temp.transform;
        }

        for (int i = 0; i < spCount; i++)
        {
            var go = Instantiate(sp, new Vector3((float) i, -100, 0), transform.rotation);
            listGO.Add(go);
            go.name = "sp_ch2_" + i;
            go.transform.parent = Temp.transform;
        }

        for (int i = 0; i < data.Count; i++)
        {
            // Centers the waveform row on x 0 by integer division, so 4410 values span x -2205 to
            // 2204, each bar's height being size times its sample.
            var go = Instantiate(sp, new Vector3((float) (-data.Count / 2 + i), -150, 0), transform.rotation);
            go.transform.localScale = new Vector3(1, (float) size * data[i], 1);
            listGO.Add(go);
            go.name = "default" + i;
            go.transform.parent = Temp.transform;
        }

        LineRenderer lineRenderer = lineGameObject.GetComponent<LineRenderer>();
        lineRenderer.positionCount = (data.Count);
        this.lineGameObject.transform.localScale = new Vector3(lineWidth, lineHeight, 0);

        for (int i = 0; i < lineRenderer.positionCount; i++)
        {
            // The line uses the same downsampled values, spaced lineWidth apart on x from 0 and
            // scaled by size on y.
            Vector3 position = new Vector3(i * this.lineGameObject.transform.localScale.x, data[i] * size, 0);
            lineRenderer.SetPosition(i, position);
        }
    }

    void Update()
    {
        // Each array receives the most recent numSamples samples being played on one channel.
        asource.GetOutputData(volume1, 0);
        asource.GetOutputData(volume2, 1);
        // The rectangular window leaves the FFT input untapered, and each array holds numSamples
        // bins.
        asource.GetSpectrumData(spectrum1, 0, FFTWindow.Rectangular);
        asource.GetSpectrumData(spectrum2, 1, FFTWindow.Rectangular);

        for (int i = 1; i < volume1.Length; i++)
        {
            // Value i drives the bar named with i + 1; Find returns null when no bar has that
            // name, and that value is skipped.
            GameObject obj = GameObject.Find("vol_ch1_" + (i + 1).ToString());
            if (obj)
            {
                obj.transform.localScale = new Vector3(1, size * volume1[i], 1);
            }
        }

        for (int i = 1; i < volume2.Length; i++)
        {
            GameObject obj2 = GameObject.Find("vol_ch2_" + (i + 1).ToString());
            if (obj2)
            {
                obj2.transform.localScale = new Vector3(1, size * volume2[i], 1);
            }
        }

        for (int i = 1; i < spectrum1.Length; i++)
        {
            GameObject obj3 = GameObject.Find("sp_ch1_" + (i + 1).ToString());

            if (obj3)
            {
                obj3.transform.localScale = new Vector3(1, size * spectrum1[i], 1);
            }
        }

        for (int i = 1; i < spectrum2.Length; i++)
        {
            GameObject obj4 = GameObject.Find("sp_ch2_" + (i + 1).ToString());
            if (obj4)
            {
                obj4.transform.localScale = new Vector3(1, size * spectrum2[i], 1);
            }
        }
    }
}
