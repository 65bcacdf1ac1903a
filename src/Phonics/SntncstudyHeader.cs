/*
 * Drives the header bar of the sentence study screen. Awake binds the play, speed, demo normal,
 * demo drill and description buttons to handlers that play a touch sound and broadcast a named
 * event through EventMngr, leaving the actual state change to whoever listens. Outside callers
 * push state back in: SetActiveState moves the highlight among the mode buttons,
 * UpdateDescriptionSpeedState rewrites the speed label, and UpdateDscriptionBtnState picks which
 * description icon shows. The description button is the exception: it changes its own icon before
 * broadcasting, stepping through a fixed four-state cycle.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

namespace Phonics
{
    public class SntncstudyHeader : MonoBehaviour
    {
        /// <summary>
        /// Event names broadcast by the click handlers below; each string equals its field name.
        /// </summary>
        public static string CHANGE_SENTENCESTATE_DEMONSTRATION_NORMAL = "CHANGE_SENTENCESTATE_DEMONSTRATION_NORMAL";
        public static string CHANGE_SENTENCESTATE_DEMONSTRATION_DRILL = "CHANGE_SENTENCESTATE_DEMONSTRATION_DRILL";
        public static string CHANGE_SENTENCESTATE_PLAY = "CHANGE_SENTENCESTATE_PLAY";
        public static string CHANGE_SENTENCEPLAY_SPEED = "CHANGE_SENTENCEPLAY_SPEED";

        public static string ONCHANGED_SENTENCESTATE_DEMONSTRATION_NORMAL = "ONCHANGED_SENTENCESTATE_DEMONSTRATION_NORMAL";
        public static string ONCHANGED_SENTENCESTATE_DEMONSTRATION_DRILL = "ONCHANGED_SENTENCESTATE_DEMONSTRATION_DRILL";
        public static string ONCHANGED_SENTENCESTATE_PLAY = "ONCHANGED_SENTENCESTATE_PLAY";
        /// <summary>
        /// These four serve both as event names and as the state keys that UpdateDscriptionBtnState
        /// compares against, so in the click cycle the broadcast event and the icon shown match.
        /// </summary>
        public static string ONCHANGED_DESCRIPTION_STATE_BOTH = "ONCHANGED_DESCRIPTION_STATE_BOTH";
        public static string ONCHANGED_DESCRIPTION_STATE_KOR = "ONCHANGED_DESCRIPTION_STATE_KOR";
        public static string ONCHANGED_DESCRIPTION_STATE_ENG = "ONCHANGED_DESCRIPTION_STATE_ENG";
        public static string ONCHANGED_DESCRIPTION_STATE_NONE = "ONCHANGED_DESCRIPTION_STATE_NONE";

        /// <summary>
        /// Buttons are found by child name; if a child is renamed or missing, Find returns null and
        /// the following GetComponent call throws, which stops the rest of the wiring.
        /// </summary>
        void Awake()
        {
            Transform trBtn = this.transform.Find("PlayBox");
            trBtn.GetComponent<Button>().onClick.AddListener(() =>
            {
                this.OnClickSentenceStatePlay();
            });
            Transform trBtn1 = this.transform.Find("Speed");
            trBtn1.GetComponent<Button>().onClick.AddListener(() =>
            {
                this.OnClickSentencePlaySpeed();
            });

            Transform trBtn2 = this.transform.Find("DemoGrp").Find("DemoNrmBox");
            trBtn2.GetComponent<Button>().onClick.AddListener(() =>
            {
                this.OnClickSentenceStateDemoNormal();
            });
            Transform trBtn3 = this.transform.Find("DemoGrp").Find("DemoDrillBox");
            trBtn3.GetComponent<Button>().onClick.AddListener(() =>
            {
                this.OnClickSentenceStateDemoDrill();
            });

            Transform trBtn4 = this.transform.Find("VwDscrptn");
            trBtn4.GetComponent<Button>().onClick.AddListener(() =>
            {
                // Runs as a coroutine so the button's motion effect can finish before the
                // description state advances.
                StartCoroutine(this.OnClickDescrpitionBtn(trBtn4.gameObject));
            });


            {
                // The skip button starts hidden, and nothing in this class shows it again.
                Transform trItm = this.transform.Find("SkipBtn");
                trItm.gameObject.SetActive(false);
            }
        }

        void Start()
        {
        }

        private void SetObjPosition(GameObject _obj, Vector3 s_vctr, float s_scale)
        {
            _obj.transform.localScale = new Vector3(s_scale, s_scale, 1.0f); ;
            _obj.transform.localPosition = s_vctr;
        }

        /// <summary>
        /// Turns off all three highlight markers first, so exactly one or none stays on after the
        /// call. In DEMONSTRATION, NORMAL lights the normal box and any other demo state lights the
        /// drill box; PLAYQUIZ lights the play box; any other game state leaves all three off.
        /// </summary>
        public void SetActiveState(GAME_STATE s_gmStt, SENTENCE_DEMOSTATE s_actvStt)
        {
            {
                Transform trItm = this.transform.Find("DemoGrp").Find("DemoNrmBox").Find("active");
                trItm.gameObject.SetActive(false);
            }
            {
                Transform trItm = this.transform.Find("DemoGrp").Find("DemoDrillBox").Find("active");
                trItm.gameObject.SetActive(false);
            }
            {
                Transform trItm = this.transform.Find("PlayBox").Find("active");
                trItm.gameObject.SetActive(false);
            }

            if (s_gmStt == GAME_STATE.DEMONSTRATION)
            {
                if (s_actvStt == SENTENCE_DEMOSTATE.NORMAL)
                {
                    Transform trItm = this.transform.Find("DemoGrp").Find("DemoNrmBox").Find("active");
                    trItm.gameObject.SetActive(true);
                }
                else
                {
                    Transform trItm = this.transform.Find("DemoGrp").Find("DemoDrillBox").Find("active");
                    trItm.gameObject.SetActive(true);
                }
            }
            else if (s_gmStt == GAME_STATE.PLAYQUIZ)
            {
                Transform trItm = this.transform.Find("PlayBox").Find("active");
                trItm.gameObject.SetActive(true);
            }
        }
    
        /// <summary>
        /// The click handlers only play a sound and broadcast; they do not move the highlight, so
        /// the highlight changes only when SetActiveState is called.
        /// </summary>
        private void OnClickSentenceStateDemoNormal()
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch");
            Debug.Log("SntncstudyHeader.OnClickSentenceStateDemoNormal.0");
            EventMngr.TriggerEvent(CHANGE_SENTENCESTATE_DEMONSTRATION_NORMAL);
        }
        
        private void OnClickSentenceStateDemoDrill()
        {
            Debug.Log("SntncstudyHeader.OnClickSentenceStateDemoDrill.0");
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch");
            EventMngr.TriggerEvent(CHANGE_SENTENCESTATE_DEMONSTRATION_DRILL);            
        }

        private void OnClickSentenceStatePlay()
        {
            Debug.Log("SntncstudyHeader.OnClickPlayBox.0");
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch");
            EventMngr.TriggerEvent(CHANGE_SENTENCESTATE_PLAY);
        }

        private void OnClickSentencePlaySpeed()
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch");
            EventMngr.TriggerEvent(CHANGE_SENTENCEPLAY_SPEED);
        }

        /// <summary>
        /// Shows the float's default string followed by an x, so 1.5 becomes 1.5x and 1 becomes 1x.
        /// </summary>
        public void UpdateDescriptionSpeedState(float s_speed)
        {
            Transform trItm = this.transform.Find("Speed").Find("labelTxt");
            trItm.GetComponent<Text>().text = s_speed.ToString() + "x";
        }

        /// <summary>
        /// Reads the current icon to find the state, then advances Both to Eng, Eng to Kor, Kor to
        /// None and None to Both. The checks run in that order, so if several icons are active the
        /// first match wins, and if none is active nothing changes or is broadcast.
        /// </summary>
        IEnumerator OnClickDescrpitionBtn(GameObject gameObject)
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch2");
            // Waits for the press animation to finish before switching the icon and broadcasting.
            yield return StartCoroutine(Util.MotionEffect.MotionEffect_1(gameObject,1,0.1f));
            if(this.transform.Find("VwDscrptn").Find("BothImg").gameObject.activeSelf){
                UpdateDscriptionBtnState(ONCHANGED_DESCRIPTION_STATE_ENG);
                EventMngr.TriggerEvent(ONCHANGED_DESCRIPTION_STATE_ENG);
            }
            else if(this.transform.Find("VwDscrptn").Find("EngImg").gameObject.activeSelf){
                UpdateDscriptionBtnState(ONCHANGED_DESCRIPTION_STATE_KOR);
                EventMngr.TriggerEvent(ONCHANGED_DESCRIPTION_STATE_KOR);
            }
            else if(this.transform.Find("VwDscrptn").Find("KorImg").gameObject.activeSelf){
                UpdateDscriptionBtnState(ONCHANGED_DESCRIPTION_STATE_NONE);
                EventMngr.TriggerEvent(ONCHANGED_DESCRIPTION_STATE_NONE);
            }
            else if(this.transform.Find("VwDscrptn").Find("NoneImg").gameObject.activeSelf){
                UpdateDscriptionBtnState(ONCHANGED_DESCRIPTION_STATE_BOTH);
                EventMngr.TriggerEvent(ONCHANGED_DESCRIPTION_STATE_BOTH);
            }
        }

        /// <summary>
        /// Clears all four icons, then shows the one matching the key; any unrecognized string
        /// falls through to the None icon. A null key throws at the first Equals call.
        /// </summary>
        public void UpdateDscriptionBtnState(string s_stt)
        {
            this.transform.Find("VwDscrptn").Find("BothImg").gameObject.SetActive(false);
            this.transform.Find("VwDscrptn").Find("KorImg").gameObject.SetActive(false);
            this.transform.Find("VwDscrptn").Find("EngImg").gameObject.SetActive(false);
            this.transform.Find("VwDscrptn").Find("NoneImg").gameObject.SetActive(false);

            if(s_stt.Equals(ONCHANGED_DESCRIPTION_STATE_BOTH)){
                this.transform.Find("VwDscrptn").Find("BothImg").gameObject.SetActive(true);   
            }
            else if(s_stt.Equals(ONCHANGED_DESCRIPTION_STATE_KOR)){
                this.transform.Find("VwDscrptn").Find("KorImg").gameObject.SetActive(true);
            }
            else if(s_stt.Equals(ONCHANGED_DESCRIPTION_STATE_ENG)){
                this.transform.Find("VwDscrptn").Find("EngImg").gameObject.SetActive(true);
            }
            else {
                this.transform.Find("VwDscrptn").Find("NoneImg").gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Enable and disable only log; they reset neither the highlight nor the icons.
        /// </summary>
        public void OnEnable()
        {
            Debug.Log("SntncstudyHeader.OnEnable.0");
        }

        public void OnDisable()
        {
            Debug.Log("SntncstudyHeader.OnDisable.0");
        }
    }
}
