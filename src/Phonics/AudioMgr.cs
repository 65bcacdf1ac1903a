/*
 * Wraps playback and microphone recording: Create adds two AudioSources to this object, and the
 * voice source is the one played, paused, resumed and stopped here. Recording fills a single clip
 * field from the default microphone, which other code then reads, copies or clears. A per-book
 * table caches clips by book number and name, keeping the first clip stored for each name. Create
 * has to run before most playback calls or Delete, since the sources are null until then.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

namespace Phonics
{
    public class AudioMgr : MonoBehaviour
    {
        public static float RECORD_MIN_SECOND = 2;
        public static float RECORD_MIN_SECOND_IN_Multi = 1;

        private string microphone = null;
        /// <summary>
        /// Outer key is the book sequence number, inner key the clip name.
        /// </summary>
        protected Dictionary<int, Dictionary<string, AudioClip>> dic_audioResources = new Dictionary<int, Dictionary<string, AudioClip>>();

        private AudioSource audioSrc_book;     // 책 속에 있는 음원..
        private AudioSource audioSrc_voice;

        private AudioClip _recordVoice;
        
        public void Create()
        {
            audioSrc_book = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
            audioSrc_book.playOnAwake = false;

            audioSrc_voice = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
            audioSrc_voice.playOnAwake = false;
        }

        public void Delete()
        {
            StopAudioClip();
            StopRecordVoice();
        }

        public void PlayAudioClip(AudioClip audioClip, float speed)
        {
            audioSrc_voice.clip = audioClip;
            audioSrc_voice.Play();
        }

        public void StopAudioClip()
        {
            audioSrc_voice.Stop();
            audioSrc_voice.clip = null;
        }

        public void PauseAudioClip()
        {
            if (audioSrc_voice != null )
            {
                audioSrc_voice.Pause();
            }
        }

        public void ResumeAudioClip()
        {
            audioSrc_voice.UnPause();
        }

        public AudioClip GetRecordAudioClip()
        {
            return _recordVoice;
        }

        public AudioClip DuplicateAudioClip()
        {
            // Copies every sample into a separate clip of the same length, channels and rate, e.g.
            // 2 s of mono at 44100 Hz is 88200 floats; a recording must exist first.
            AudioClip copy = AudioClip.Create(_recordVoice.name, _recordVoice.samples, _recordVoice.channels, _recordVoice.frequency, false);
            float[] data = new float[_recordVoice.samples * _recordVoice.channels];
            _recordVoice.GetData(data, 0);
            copy.SetData(data, 0);
            return copy;
        }

        public bool IsPlaying()
        {
            return audioSrc_voice.isPlaying;
        }

        public void RecordVoice(int t_recTm = 10)
        {
            // Without any microphone the call returns and leaves the previous clip in place.
            if (Microphone.devices.Length == 0)
            {
                Debug.Log("사용가능한 마이크가 없습니다.");
                return;
            }
            // Records at the lowest frequency the default device reports, or at the output rate when it reports none.
            Microphone.GetDeviceCaps(null, out int minFreq, out int maxFreq);
            Debug.Log("AudioMgr.RecordVoice.1.  minFreq: " + minFreq.ToString() + "  maxFreq: " + maxFreq.ToString());
            if (minFreq == 0 && maxFreq == 0)
            {
                minFreq = AudioSettings.outputSampleRate;
            }
            try
            {
                // Records t_recTm seconds without looping; on failure the field is cleared so
                // GetRecordAudioClip returns null rather than an older clip.
                _recordVoice = Microphone.Start(null, false, t_recTm, minFreq);
            }
            catch (Exception)
            {
                _recordVoice = null;
            }
        }

        public void StopRecordVoice()
        {
            // 녹음한것 중지.
            StopAudioClip();

            // Ends recording on the default device, the same one RecordVoice starts, after voice
            // playback has been stopped.
            Microphone.End(null);
        }

        public void ClearRecordVoice()
        {
            _recordVoice = null;
        }

        public void AddBookSound(int s_bookSeq, string s_name, AudioClip s_clip)
        {
            // FindBook gives null for a book not seen yet, so the inner table is made and
            // registered here.
            Dictionary<string, AudioClip> t_dic = FindBook(s_bookSeq);
            if (t_dic == null)
            {
                t_dic = new Dictionary<string, AudioClip>();
                dic_audioResources.Add(s_bookSeq, t_dic);
            }

            AudioClip t_audioClip;
            t_dic.TryGetValue(s_name, out t_audioClip);
            // A clip already stored under the name is kept and the new one dropped.
            if (t_audioClip == null)
            {
                t_dic.Add(s_name, s_clip);
            }
        }

        public Dictionary<string, AudioClip> FindBook(int s_bookSeq)
        {
            Dictionary<string, AudioClip> t_dic = new Dictionary<string, AudioClip>();
            // TryGetValue replaces the new dictionary, so an unknown book yields null.
            dic_audioResources.TryGetValue(s_bookSeq, out t_dic);
            return t_dic;
        }

        public AudioClip FindBookSound(int s_bookSeq, string _szname)
        {
            Dictionary<string, AudioClip> t_def = new Dictionary<string, AudioClip>();
            dic_audioResources.TryGetValue(s_bookSeq, out t_def);
            // Null comes back for an unknown book or an unknown name within it.
            if( t_def == null)
            {
                return null;
            }
            AudioClip audioClip;
            t_def.TryGetValue(_szname, out audioClip);
            return audioClip;
        }
    }
}
