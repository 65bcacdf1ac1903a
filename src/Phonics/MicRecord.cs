/*
 * Records from the first microphone found into the AudioSource clip, saves clips as WAV files
 * through SaveWav and passes them to a SoundData component on the same object. Awake makes sure an
 * AudioSource exists, picks the device and sets the source to volume 0 with no autoplay or
 * looping. StartMicrophone records for a set number of seconds, then saves and passes on the clip;
 * GetRecorded returns whatever clip the source holds at that moment.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Phonics
{
    [RequireComponent(typeof(AudioSource))]
    public class MicRecord : MonoBehaviour
    {
        private string microphone; // 마이크 장치 이름
        private AudioSource audioSource; // 오디오 소스

        public AudioClip audioClipRecord;
        List<string> allMicrophones = new List<string>();

        public bool IsRecord = false;

        void Awake()
        {
            AudioSource audio = this.gameObject.GetComponent<AudioSource>();
            if (audio == null)
            { // AudioSource 컴포넌트가 없다면 새로 생성
                this.gameObject.AddComponent<AudioSource>();
            }

            audioSource = this.GetComponent<AudioSource>();

            MicSetting();

            audioSource.playOnAwake = false;
            audioSource.volume = 0f; 
            audioSource.loop = false;

        }
        void Start()
        {

        }
        public void DeleteFile(string szSavePath)
        {
            if (Directory.Exists(szSavePath))
            {
                Directory.Delete(szSavePath, true);
            }
            
        }
        public void EndRecord()
        {

        }

        /// <summary>
        /// microphone keeps the first device name and later ones only go into allMicrophones; with
        /// no device it stays null, which Microphone.Start reads as the default device.
        /// </summary>
        void MicSetting() // 사용 가능한 마이크 수를 파악
        {
            if (Microphone.devices.Length == 0)
            {
                 Debug.Log("사용가능한 마이크가 없습니다.");
                return;
            }
            for (int i = 0; i < Microphone.devices.Length; i++)
            {
                if (microphone == null)
                { // 백업
                    microphone = Microphone.devices[i];
                }

                allMicrophones.Add(Microphone.devices[i]);
            }
        }
       
        IEnumerator StartMicrophone(string szSavePath, string fileName, int recordtime)
        {        
            audioSource.Stop();

            // A non-looping clip of recordtime seconds at 44100 Hz, so 3 seconds gives 132,300
            // samples per channel.
            audioSource.clip = Microphone.Start(microphone, false, recordtime, 44100);
            IsRecord = Microphone.IsRecording(microphone);

            if (Microphone.IsRecording(microphone))
            { 
                // Blocks until the device reports a sample position above zero, so the wait below
                // counts from real recording.
                while (Microphone.GetPosition(microphone) <= 0) { }
                Debug.Log("녹음 시작 : " + microphone);
                yield return new WaitForSeconds(recordtime);
                IsRecord = Microphone.IsRecording(microphone);
                SaveWav.SaveToFile(fileName, audioSource.clip, szSavePath);
                Debug.Log("start record test B");
                audioClipRecord = audioSource.clip;  
                // SoundData must be on this object, or GetComponent returns null and this line
                // throws.
                this.gameObject.GetComponent<SoundData>().SetUserAudioClip(audioSource.clip);
            }
            else
            { // 오류 발생시
                Debug.LogWarning("녹음 실패 : " + microphone);
                // A failed start leaves the source without a clip, so GetRecorded then returns
                // null.
                audioSource.clip = null;
            }
        }
        public void SaveAudioclip(string szSavePath, string fileName, AudioClip audioClip) // Wav 파일로 저장, 
        {
            if (audioClip != null)
            {
                Debug.Log("start record test A");
                SaveWav.SaveToFile(fileName, audioClip, szSavePath);
                this.gameObject.GetComponent<SoundData>().SetUserAudioClip(audioClip);// 스피킹 스코어 비교용 clip
            }
        }
        public AudioClip GetRecorded() // 녹음 중지후 오디오소스에 녹음된 클립을 반환
        {
            return audioSource.clip;
        }

    }
}
