/*
 * Adapts the base spelling quiz so that, when the current step's sound option is on, the selected
 * quiz's main sentence is replayed in a loop with a five-second gap. Each new selection, correct
 * answer and wrong answer first stops that loop through StopRepeatSpeak, which relies on the
 * stored coroutine handle. The correct-answer animation replaces the base one entirely, while the
 * wrong-answer path stops the audio and then defers to the base.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Phonics
{
    public class Learn222SpellQuizMngr : LearnSpellQuizMngr
    {
        /// <summary>
        /// Handle of the running repeat loop, or null when none is running. StopCoroutine needs
        /// this same IEnumerator instance to stop it.
        /// </summary>
        IEnumerator ienumerator = null;

        /// <summary>
        /// Use this for initialization
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            header.transform.Find("TrashCan").gameObject.SetActive(false);
            header.transform.Find("Speaker").gameObject.SetActive(false);
            header.transform.Find("Repeat").gameObject.SetActive(false);
            header.transform.Find("VwDscrptn").gameObject.SetActive(false);
            header.transform.Find("SndCtrl").gameObject.SetActive(false);
        }

        protected override float SetCrntSelectQuizPrivate()
        {
            // Stops any earlier loop before a new one may start; otherwise two loops would play
            // over each other.
            StopRepeatSpeak();

            if (App.Inst.dataMgr.IsStepSoundOptionTrue(App.Inst.dataMgr.crntCtgrNo, App.Inst.dataMgr.crntStepNo) == true)
            {
                ienumerator = BookSoundRepeat();
                StartCoroutine(ienumerator);
            }

            return base.SetCrntSelectQuizPrivate();
        }

        private IEnumerator BookSoundRepeat()
        {
            Debug.Log("Learn222SpellQuizMngr.BookSoundRepeat.0");

            while (true)
            {
                // The speed index and selection are read again on every pass. The returned value
                // plus 5 sets the wait, so a return of 2.4 starts the next play 7.4 seconds after
                // this one.
                float crntTime = SoundManager.instance.OnCrntBookSoundPlay(cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p2_mainSntncSpk, BaseCnttMngr.arrVoiceSpeed[crntVoiceSpeedIdx]);
                yield return new WaitForSeconds(crntTime + 5f);
            }
        }

        /// <summary>
        /// Does not call the base. OnQuizAniDone is scheduled by name after 1.3 seconds, so
        /// renaming that method would stop it being called, with no compile error.
        /// </summary>
        protected override void OnCorrectAni()
        {
            Debug.Log("Learn222SpellQuizMngr.OnCorrectAni.0.0");

            StopRepeatSpeak();
            SoundManager.instance.StopBookSound();

            ReleaseKeyboard();

            if (keyboardBtn != null)
            {
                keyboardBtn.SetActive(false);
            }

            effCorrect.transform.GetComponent<ParticleSystem>().Play();

            Util.FlashEffect.Play();

            SoundManager.instance.OnEffectSoundPlay("eff_quiz_correct");

            Invoke("OnQuizAniDone", 1.3f);
        }

        protected override void OnWrongAni(bool s_IsOnPlay)
        {
            Debug.Log("Learn222SpellQuizMngr.OnWrongAni.0.0");

            StopRepeatSpeak();
            SoundManager.instance.StopBookSound();

            base.OnWrongAni(s_IsOnPlay);
        }

        private void StopRepeatSpeak()
        {
            if (ienumerator != null)
            {
                StopCoroutine(ienumerator);
                ienumerator = null;
            }
        }
    }
}
