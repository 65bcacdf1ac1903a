/*
 * Shows a timed "ready" prompt over a dim layer, then reports that it has finished. InitUI sets
 * the label and the total wait. DrawPopup starts OnDrawPopup, which activates the view and sets
 * the animator flag, waits waitTime minus 0.8 s, then starts EndOfPopup. EndOfPopup hides the dim
 * layer and text, plays the start particle, waits 0.5 s, plays the start sound, and after another
 * 0.3 s sends 0 to outterEvent, so with waitTime 3 the event arrives about 2.2 + 0.5 + 0.3 = 3.0 s
 * after DrawPopup. ClosePopup stops both coroutines, so a closed popup never sends that event.
 */
using System.Collections;
using Phonics;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class PopupReady : ModePopBase
    {
        public const string GUIDE_READY  = "Ready...";
        public const string GUIDE_REWIND = "Rewind";


        IEnumerator coroutineEndOfPopup;


        GameObject dimArea;
        IEnumerator coroutineDrawPopup;
        /// <summary>
        /// Total time from DrawPopup to outterEvent. A value below 0.8 makes the first delay zero
        /// or negative, so the event still comes about 0.8 s after the draw.
        /// </summary>
        float waitTime;


        public Text textPopup;
        Animator txtAnimator;
        GameObject effStart;

        
        // ------------------------------------
        private void Awake() 
        {
            Debug.Log("PopupReady.Awake.0.0.0  popupVw: " + popupVw);
        }


        public override void OnCreate()
        {
            dimArea = popupVw.transform.Find("Dim").gameObject;

            txtAnimator = panelTransform.GetComponent<Animator>();
            textPopup = panelTransform.Find("TextPopup").GetComponent<Text>();
            effStart = panelTransform.Find("EffStart").gameObject;
        }

        // ------------------------------------
        public void InitUI(string s_guideLbl, float s_time)
        {
            textPopup.text = s_guideLbl;

            waitTime = s_time;
        }
        

        public override void DrawPopup()
        {
            Debug.Log("PopupReady.DrawPopup.0   waitTime: " + waitTime + "  textPopup.text: " + textPopup.text);
            // The enumerator is kept so that ClosePopup can stop it.
            coroutineDrawPopup = OnDrawPopup();
            StartCoroutine(coroutineDrawPopup);

            // StartCoroutine runs OnDrawPopup up to its first yield straight away, so popupVw is
            // already active when the dim layer and text are turned on.
            dimArea.gameObject.SetActive(true);
            textPopup.gameObject.SetActive(true);
        }


        IEnumerator OnDrawPopup()
        {
            popupVw.SetActive(true);
            txtAnimator.SetBool("isReady", true);

            // link with animation
            yield return new WaitForSeconds(waitTime - 0.8f);

            coroutineEndOfPopup = EndOfPopup(true);
            StartCoroutine(coroutineEndOfPopup);
        }


        public override void ClosePopup()
        {
            if(coroutineDrawPopup != null)
            {
                StopCoroutine(coroutineDrawPopup);
            }
            if(coroutineEndOfPopup != null)
            {
                StopCoroutine(coroutineEndOfPopup);
            }

            // txtAnimator is null if ClosePopup runs before OnCreate. The coroutine checks above
            // cover a close that happens before any draw.
            if(txtAnimator != null)
            {
                txtAnimator.SetBool("isReady", false);
            }

            popupVw.SetActive(false);
        }


        IEnumerator EndOfPopup(bool s_effFlag)
        {
            dimArea.gameObject.SetActive(false);
            textPopup.gameObject.SetActive(false);
            txtAnimator.SetBool("isReady", false);

            // Only OnDrawPopup calls this, always with true. False would skip the particle, the
            // sound and the 0.5 s wait.
            if(s_effFlag == true)
            {
                effStart.transform.GetComponent<ParticleSystem>().Play();
                

                yield return new WaitForSeconds(0.5f);
                SoundManager.instance.OnEffectSoundPlay("eff_study_start", 1f);
            }


            // 언제나 Linking되는 Animation에 따라 결정한다.
            yield return new WaitForSeconds(0.3f);
            // Passes 0 as the code, since this popup only reports that it is done.
            outterEvent?.Invoke(0);
        }
    }
}
