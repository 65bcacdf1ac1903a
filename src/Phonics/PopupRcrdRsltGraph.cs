/*
 * Holds two sound graphs, one for the played sound and one for the recording, plus a click
 * callback that says which graph was clicked. Clear resets only the recording graph's spectrum and
 * wave data, and Show is overridden to call Stop.
 */
using System;
using NLog;
using Phonics;
using UnityEngine;
using UnityEngine.UI;


namespace Phonics
{
    public class PopupRcrdRsltGraph : UIBase
    {
        public UISoundGraph playSoundGraph;
        public UISoundGraph recordSoundGraph;
        
        public enum Click
        {
            PLAY_SOUND,
            RECORD_SOUND
        }
        public Action<Click> onClick { get; set; }


        public void Clear()
        {
            recordSoundGraph.ClearSpectrumAudioInfo();
            recordSoundGraph.ClearWaveAudioInfo();
        }


        public override void Show()
        {
            Stop();
        }
    }
}
