/*
 * Runs the header bar of a conversation-study screen. Awake wires each named child button to a
 * handler that plays a touch sound and raises an event through EventMngr or ExtEventMngr, some
 * only after a press-animation coroutine, so the header itself makes no study decisions.
 * InitTalkerInfo has to run before the talker buttons or OnSetTalkerIdx do anything, because it
 * stores the talker list and enables the prebuilt TalkerBtn_N children. Other code then pushes
 * state back in through the public Set and Update methods, which only toggle child objects and set
 * labels. The description button's three-way state lives only in which of its child images are
 * active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

namespace Phonics
{
    public class CnvrstudyHeader : MonoBehaviour
    {
        /// <summary>
        /// Event names raised by the description button; listeners match on these exact string
        /// values.
        /// </summary>
        public static string ONCHANGED_DESCRIPTION_EVER_STATE = "ONCHANGED_DESCRIPTION_EVER_STATE";
        public static string ONCHANGED_DESCRIPTION_ONCE_STATE = "ONCHANGED_DESCRIPTION_ONCE_STATE";
        public static string ONCHANGED_DESCRIPTION_NONE_STATE = "ONCHANGED_DESCRIPTION_NONE_STATE";
        public static string CHANGE_SENTENCEPLAY_SPEED = "CHANGE_SENTENCEPLAY_SPEED";
        /// <summary>
        /// Count of prebuilt TalkerBtn_N children (indices 0 to 3) that InitTalkerInfo either shows
        /// or hides.
        /// </summary>
        public static int MAX_TALKERCOUNT = 4;

        private static int MAX_REPEAT_CNT = 10;

        public int ttlQzCnt = 0;
        public int ttlTrialCnt = 0;

        public List<Talker> arrTalker = new List<Talker>();

        private float limitSec = 0;

        // Use this for initialization
        void Awake()
        {
            // Each lambda repeats transform.Find at click time. Coroutines run on this
            // MonoBehaviour, so deactivating the header mid-animation stops them before the event
            // is raised.
            transform.Find("TalkerBox").GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(OnClickTalkerBox(transform.Find("TalkerBox").gameObject));
            });

            transform.Find("Speed").GetComponent<Button>().onClick.AddListener(() =>
            {
                OnClickSentencePlaySpeed();
            });

            transform.Find("SkipBtn").GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(OnClickSkipBtn(transform.Find("SkipBtn").gameObject));
            });

            transform.Find("RecordBox").GetComponent<Button>().onClick.AddListener(() =>
            {
                OnClickRecordBox();
            });
            transform.Find("RewindBox").GetComponent<Button>().onClick.AddListener(() =>
            {
                OnClickRewindBox();
            });
            transform.Find("RewindAllBox").GetComponent<Button>().onClick.AddListener(() =>
            {
                OnClickRewindAllBox();
            });

            transform.Find("VwDscrptn").GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(OnClickDescrpitionBtn(transform.Find("VwDscrptn").gameObject));
            });

            // The skip button starts hidden, and nothing in this class shows it again, so it stays
            // hidden until code outside this class activates it.
            transform.Find("SkipBtn").gameObject.SetActive(false);
        }

        void Start()
        {
        }

        public void InitTalkerInfo(List<Talker> s_arrTalker)
        {
            // Keeps the caller's list reference rather than a copy, so later changes to that list
            // change what OnSetTalkerIdx loops over.
            arrTalker = s_arrTalker;

            transform.Find("TalkerBox").Find("nameTxt").GetComponent<Text>().text = "All";

            int i = 0;
            for (i = 0; i < arrTalker.Count; i++)
            {
                transform.Find("TalkerGrp").Find("TalkerBtn_" + i.ToString()).gameObject.SetActive(true);

                // A per-iteration copy is needed because i is one shared variable. If the lambda
                // captured i, then with 3 talkers every button would report index 3.
                int tempIdx = i;
                // Listeners are added, not replaced, so each further call to InitTalkerInfo adds
                // another handler to the same button.
                transform.Find("TalkerGrp").Find("TalkerBtn_" + i.ToString()).GetComponent<Button>().onClick.AddListener(() =>
                {
                    OnClickTalkerItem(tempIdx);
                });

                Color32 c = CtgrClrMngr.GetTalkerColor(i);
                transform.Find("TalkerGrp").Find("TalkerBtn_" + i.ToString()).Find("dimBG").GetComponent<Image>().color = c;
                transform.Find("TalkerGrp").Find("TalkerBtn_" + i.ToString()).Find("Label").GetComponent<Text>().text = arrTalker[i].name;
                transform.Find("TalkerGrp").Find("TalkerBtn_" + i.ToString()).Find("recordIcon").gameObject.SetActive(false);
            }

            // Continues from where the first loop left i. For example, with 2 talkers this hides
            // TalkerBtn_2 and TalkerBtn_3.
            for (; i < MAX_TALKERCOUNT; i++)
            {
                transform.Find("TalkerGrp").Find("TalkerBtn_" + i.ToString()).gameObject.SetActive(false);
            }

            //初期はAllが選択された状態
            OnSetTalkerIdx(-1);
        }

        public void SetVisibleRewindButton(bool s_flag)
        {
            transform.Find("RewindBox").gameObject.SetActive(s_flag);
        }

        public void SetVisibleTalkerGroup(bool s_flag)
        {
            transform.Find("TalkerGrp").gameObject.SetActive(s_flag);
        }

        /// <summary>
        /// 生徒の各セリフの録音状況を更新する(true可, false否)		
        /// </summary>
        /// <param name="s_arrRcrd"></param>
        public void UpdateTalkerRecorded(List<bool> s_arrRcrd)
        {
            // Entry i drives the record icon of TalkerBtn_i. An icon on a hidden button can still
            // be switched on but stays invisible with its parent.
            int ttlCnt = s_arrRcrd.Count;

            for (int i = 0; i < ttlCnt; i++)
            {
                transform.Find("TalkerGrp").Find("TalkerBtn_" + i.ToString()).Find("recordIcon").gameObject.SetActive(s_arrRcrd[i]);
            }
        }

        /// <summary>
        /// 有効状態をセットします。
        /// </summary>
        /// <param name="s_actvStt"></param>
        public void SetActiveState(CONVERSATION_STATE s_actvStt)
        {
            // All three highlights are cleared first so at most one stays lit. A state not matched
            // below leaves none lit.
            transform.Find("RecordBox").Find("active").gameObject.SetActive(false);
            transform.Find("RewindBox").Find("active").gameObject.SetActive(false);
            transform.Find("RewindAllBox").Find("active").gameObject.SetActive(false);
            if (s_actvStt == CONVERSATION_STATE.ACTIVESTT_RECORD_ONE)
            {
                transform.Find("RecordBox").Find("active").gameObject.SetActive(true);
            }
            else if (s_actvStt == CONVERSATION_STATE.ACTIVESTT_REWIND_ONE)
            {
                transform.Find("RewindBox").Find("active").gameObject.SetActive(true);
            }
            else if (s_actvStt == CONVERSATION_STATE.ACTIVESTT_REWIND_ALL)
            {
                transform.Find("RewindAllBox").Find("active").gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Only the button whose index equals s_talkerIdx is highlighted. Passing -1, or any value
        /// outside 0 to Count-1, clears every talker highlight, which is how the "All" choice is
        /// shown.
        /// </summary>
        public void OnSetTalkerIdx(int s_talkerIdx)
        {
            int i = 0;
            for (i = 0; i < arrTalker.Count; i++)
            {
                if (s_talkerIdx == i)
                {
                    transform.Find("TalkerGrp").Find("TalkerBtn_" + i.ToString()).Find("active").gameObject.SetActive(true);
                }
                else
                {
                    transform.Find("TalkerGrp").Find("TalkerBtn_" + i.ToString()).Find("active").gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Sets a uniform x/y scale with z fixed at 1, then the local position.
        /// </summary>
        private void SetObjPosition(GameObject _obj, Vector3 s_vctr, float s_scale)
        {
            _obj.transform.localScale = new Vector3(s_scale, s_scale, 1f);
            _obj.transform.localPosition = s_vctr;
        }

        /// <summary>
        /// 生徒のセリフを聞くボタンをクリックした時のハンドラです。
        /// </summary>		
        /// <returns></returns>
        IEnumerator OnClickTalkerBox(GameObject gameObject)
        {
            // The sound plays at once, but the popup event is raised only after the press
            // animation finishes.
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch2");

            yield return StartCoroutine(Util.MotionEffect.MotionEffect_1(gameObject));

            Debug.Log("CnvrstudyHeader.OnClickTalkerBox.0");
            EventMngr.TriggerEvent(EventMngr.POPUP_DRAW_SELTALKER);
        }

        /// <summary>
        /// 再生速度をクリックした時のハンドラです。
        /// </summary>
        private void OnClickSentencePlaySpeed()
        {
            Debug.Log("CnvrstudyHeader.OnClickSentencePlaySpeed.0");

            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch");

            // The speed label is not changed here; it changes only when
            // UpdateDescriptionSpeedState is called.
            EventMngr.TriggerEvent(CHANGE_SENTENCEPLAY_SPEED);
        }

        public void UpdateDescriptionSpeedState(float s_speed)
        {
            // float.ToString uses the current culture, so 1.5 shows as "x1.5", or "x1,5" where the
            // decimal separator is a comma.
            transform.Find("Speed").Find("labelTxt").GetComponent<Text>().text = "x" + s_speed.ToString();
        }

        /// <summary>
        ///  生徒選択時のハンドラです。
        /// </summary>
        /// <param name="s_talkerIdx"></param>
        private void OnClickTalkerItem(int s_talkerIdx)
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch");

            Debug.Log("CnvrstudyHeader.OnClickTalkerItem.1   s_talkerIdx: " + s_talkerIdx);
            // The index travels as a string payload, so listeners must parse it back to an int. A
            // value of -1 never comes from these buttons.
            ExtEventMngr.TriggerEvent(ExtEventMngr.CHANGE_SELTALKER, s_talkerIdx.ToString());
        }

        /// <summary>
        /// スキップボタンクリック時のハンドラです。
        /// </summary>
        /// <returns></returns>
        private IEnumerator OnClickSkipBtn(GameObject gameObject)
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch2");

            yield return StartCoroutine(Util.MotionEffect.MotionEffect_1(gameObject));

            Debug.Log("CnvrstudyHeader.OnClickSkipBtn.0");
            EventMngr.TriggerEvent(EventMngr.PLAY_QUIZMAINSENTENCE_SKIP);
        }

        /// <summary>
        /// 録音ボタンクリック時のハンドラです。
        /// </summary>
        private void OnClickRecordBox()
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch2");

            Debug.Log("CnvrstudyHeader.OnClickRecordBox.0");
            EventMngr.TriggerEvent(EventMngr.PLAY_QUIZMAINSENTENCE_RECORD);
        }

        /// <summary>
        /// 一語戻るボタンクリック時のハンドラです。
        /// </summary>
        private void OnClickRewindBox()
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch2");

            Debug.Log("CnvrstudyHeader.OnClickRewindBox.0");
            EventMngr.TriggerEvent(EventMngr.PLAY_QUIZMAINSENTENCE_REWIND);
        }

        /// <summary>
        /// 全て戻るボタンクリック時のハンドラです。
        /// </summary>
        private void OnClickRewindAllBox()
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch2");

            Debug.Log("CnvrstudyHeader.OnClickRewindAllBox.0");
            EventMngr.TriggerEvent(EventMngr.PLAY_QUIZMAINSENTENCE_REWINDALL);
        }

        /// <summary>
        /// 訳表示ボタンクリック時のハンドラです。
        /// </summary>
        /// <param name="gameObject"></param>
        /// <returns></returns>
        private IEnumerator OnClickDescrpitionBtn(GameObject gameObject)
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch2");

            yield return StartCoroutine(Util.MotionEffect.MotionEffect_1(gameObject));

            Debug.Log("CnvrstudyHeader.OnClickDescrpitionBtn.0");

            // The three states cycle through the click order. None (active off) goes to Once, Once
            // (active and OnceImg on) goes to Ever, and Ever (active on, OnceImg off) goes to
            // None. The decision reads the child objects' current state, not a field.
            if (transform.Find("VwDscrptn").Find("active").gameObject.activeSelf)
            {
                if (transform.Find("VwDscrptn").Find("OnceImg").gameObject.activeSelf)
                {
                    UpdateDscriptionBtnState(true, false);

                    EventMngr.TriggerEvent(CnvrstudyHeader.ONCHANGED_DESCRIPTION_EVER_STATE);
                }
                else
                {
                    UpdateDscriptionBtnState(false, false);

                    EventMngr.TriggerEvent(CnvrstudyHeader.ONCHANGED_DESCRIPTION_NONE_STATE);
                }
            }
            else
            {
                UpdateDscriptionBtnState(true, true);

                EventMngr.TriggerEvent(ONCHANGED_DESCRIPTION_ONCE_STATE);
            }
        }

        /// <summary>
        /// With s_isVwDscrptn false, s_isOnce is ignored and OnceImg is left on behind an inactive
        /// "active" child. The click handler tests "active" first, so this still counts as the None
        /// state.
        /// </summary>
        public void UpdateDscriptionBtnState(bool s_isVwDscrptn, bool s_isOnce)
        {
            if (s_isVwDscrptn == true)
            {
                if (s_isOnce == true)
                {
                    transform.Find("VwDscrptn").Find("active").gameObject.SetActive(true);
                    transform.Find("VwDscrptn").Find("EverImg").gameObject.SetActive(false);
                    transform.Find("VwDscrptn").Find("OnceImg").gameObject.SetActive(true);
                }
                else
                {
                    transform.Find("VwDscrptn").Find("active").gameObject.SetActive(true);
                    transform.Find("VwDscrptn").Find("EverImg").gameObject.SetActive(true);
                    transform.Find("VwDscrptn").Find("OnceImg").gameObject.SetActive(false);
                }
            }
            else
            {
                transform.Find("VwDscrptn").Find("active").gameObject.SetActive(false);
                transform.Find("VwDscrptn").Find("EverImg").gameObject.SetActive(false);
                transform.Find("VwDscrptn").Find("OnceImg").gameObject.SetActive(true);
            }
        }

        public void OnEnable()
        {
            Debug.Log("CnvrstudyHeader.OnEnable.0");
        }

        public void OnDisable()
        {
            Debug.Log("CnvrstudyHeader.OnDisable.0");
        }
    }
}
