/*
 * Draws two waveforms, one for the user clip and one for the Navi clip, each on a LineRenderer
 * found by name in Awake along with a matching camera. Both Set methods read every sample and keep
 * every range-th one. They then lay the kept samples out along x and set the line offset and
 * camera size from the point count. The two methods share asource, allSamples and data, so each
 * call replaces what the other left there.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class SoundData : MonoBehaviour
    {
        AudioClip asource;
        float[] allSamples;
        public int size;//오디오의 높이 증폭
        public int range;
        public int Interval;
        List<float> data;

        GameObject lineGameObjectNavi;
        GameObject lineGameObjectUser;
        GameObject UserCamera;
        GameObject NaviCamera;

        float lineWidth;
        float lineHeight;

        private void Awake()
        {
            //미리 작성해둔 라인 렌더러를 FIND로 찾아옴
            lineGameObjectUser = GameObject.Find("LineRendererUser").gameObject;
            // GameObject.Find only finds active objects, so all four objects must exist and be
            // active when Awake runs.
            lineGameObjectNavi = GameObject.Find("LineRendererNavi").gameObject;
            UserCamera = GameObject.Find("LineCameraUser").gameObject;
            NaviCamera = GameObject.Find("LineCameraNavi").gameObject;


            // These assignments override any values set in the Inspector for the public fields.
            size = 5; //음파 진폭의 세기
            range = 100;//오디오 범위
            lineWidth = 1f;//라인의 굵기
            lineHeight = 70f;//라인의 높이
            Interval = 10;//라인 gap
        }

        //오디오 파형 만드는 함수
        public void SetUserAudioClip(AudioClip _audioClip)
        {
            asource = _audioClip;
            // GetData fills channels interleaved, so the buffer holds samples times channels
            // values. With two channels and range 100, every kept index is even and comes from the
            // first channel.
            allSamples = new float[asource.samples * asource.channels];
            asource.GetData(allSamples, 0);

            data = new List<float>();
            for (int i = 0; i < allSamples.Length; i++)
            {


                // Keeps every range-th sample, the same spacing as the model line.
                if (i % range == 0)
                {
                    data.Add(allSamples[i]);
                }
            }

            LineRenderer lr = lineGameObjectUser.GetComponent<LineRenderer>();
            lr.positionCount = data.Count;

            lineGameObjectUser.transform.localScale = new Vector3(lineWidth, lineHeight, 0);

            for (int i = 0; i < lr.positionCount; i++)
            {
                // Points are 0.1 apart on x (lineWidth 1 over Interval 10) and sample times size
                // on y. The lineHeight y scale then stretches the line; for example, a sample of
                // 0.5 is 2.5 local units and 175 after scaling.
                Vector3 pos = new Vector3(i * lineGameObjectUser.transform.localScale.x / Interval, data[i] * size, 0);
                lr.SetPosition(i, pos);
            }

            lineGameObjectUser.transform.localPosition = Vector3.zero;
            // This uses integer division: 441 points give 441 / 10 / 2 = 22, shifting the 44-unit
            // line left by about half its length so it sits centred.
            lineGameObjectUser.transform.localPosition -= new Vector3(data.Count / Interval / 2, 0, 0);

            // The orthographic size also uses integer division, so 441 points give 22.
            UserCamera.GetComponent<Camera>().orthographicSize = lr.positionCount / Interval / 2;
        }

        //오디오 파형 만드는 함수
        public void SetNaviAudioClip(AudioClip _audioClip)
        {
            // Same steps as SetUserAudioClip, applied to the Navi line and camera.
            asource = _audioClip;
            allSamples = new float[asource.samples * asource.channels];
            asource.GetData(allSamples, 0);

            data = new List<float>();
            for (int i = 0; i < allSamples.Length; i++)
            {


                if (i % range == 0)
                {
                    data.Add(allSamples[i]);
                }
            }

            LineRenderer lr = lineGameObjectNavi.GetComponent<LineRenderer>();
            lr.positionCount = data.Count;

            lineGameObjectNavi.transform.localScale = new Vector3(lineWidth, lineHeight, 0);

            for (int i = 0; i < lr.positionCount; i++)
            {
                Vector3 pos = new Vector3(i * lineGameObjectNavi.transform.localScale.x / Interval, data[i] * size, 0);
                lr.SetPosition(i, pos);
            }
              
            lineGameObjectNavi.transform.localPosition = Vector3.zero;
            lineGameObjectNavi.transform.localPosition -= new Vector3(data.Count / Interval / 2, 0, 0);

            NaviCamera.GetComponent<Camera>().orthographicSize = lr.positionCount / Interval / 2;
        }
    }
}
