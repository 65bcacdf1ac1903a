/*
 * Debug panel that lives across scene loads. A singleton component instantiates a UI prefab from
 * Resources, binds its buttons, and keeps the Body panel closed until a button code is entered.
 * Two corner buttons record presses into arrHitBtnNo, and CheckDebugUIView opens the panel when
 * the sequence matches. Inside the panel, buttons flip the DataMgr.Config online and real-service
 * flags and GameManager.IsDebugMode. Listeners registered with EventMngr refresh the O/X labels
 * whenever those config events fire. AddDebugLog and InitUI are static entry points that go
 * through the singleton, so calling either one can create the manager on demand.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class DebugUIMngr : MonoBehaviour, ICstmEventDispatcher
    {
        /// <summary>
        /// Button numbers pressed since the last reset, in order; CheckDebugUIView compares only
        /// the first four entries.
        /// </summary>
        private List<int> arrHitBtnNo = new List<int>();

        private Button visibleBtnReset;
        private Button visibleBtn_1;
        private Button visibleBtn_2;

        private Button onlineBtn;
        private Text onlineSttTxt;
        private Button realServiceBtn;
        private Text realServiceSttTxt;
        private Button debugModeBtn;
        private Text debugModeSttTxt;

        private Text debugTxt;
        public Text dscrptTxt;

        //Singleton
        private static DebugUIMngr _instance;
        /// <summary>
        /// Uses Unity's overloaded bool test, so a destroyed instance counts as missing and is
        /// looked up again. If none exists, a new GameObject gets the component; AddComponent runs
        /// Awake at once, which builds the UI before the getter returns.
        /// </summary>
        public static DebugUIMngr instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = GameObject.FindObjectOfType(typeof(DebugUIMngr)) as DebugUIMngr;
                    Debug.Log("DebugUIMngr.Instance.get.0.0.0  _instance: " + _instance);
                    if (!_instance)
                    {
                        GameObject container = new GameObject();
                        container.name = "DebugUIMngr";
                        _instance = container.AddComponent(typeof(DebugUIMngr)) as DebugUIMngr;
                        Debug.Log("DebugUIMngr.Instance.get.0.1  _instance: " + _instance);
                    }
                }
                return _instance;
            }
        }

        private GameObject debugUIPrefeb;
        GameObject debugUIVw = null;
        /// <summary>
        /// Order matters: the prefab instance must exist before Create looks up its children. The
        /// view and this manager are separate root objects, so each is marked to be kept across
        /// scene loads.
        /// </summary>
        void Awake()
        {
            debugUIPrefeb = (GameObject)Resources.Load(@"prefeb/DebugUI");
            debugUIVw = GameObject.Instantiate(debugUIPrefeb);
            Debug.Log("DebugUIMngr.Awake.0  debugUIPrefeb: " + debugUIPrefeb + "  debugUIVw: " + debugUIVw);

            Create();

            DontDestroyOnLoad(debugUIVw);
            DontDestroyOnLoad(this);
        }

        /// <summary>
        /// Binds every control by its child path under the instantiated view. If a child is renamed
        /// in the prefab, Find returns null and the chained GetComponent call throws. Create ends
        /// with the panel hidden and the labels filled once from the current config.
        /// </summary>
        private void Create()
        {
            visibleBtnReset = debugUIVw.transform.Find("VisibleBtn_reset").GetComponent<Button>();
            visibleBtnReset.onClick.AddListener(() =>
            {
                OnClickVisibleButtonReset();
            });

            visibleBtn_1 = debugUIVw.transform.Find("VisibleBtn_1").GetComponent<Button>();
            visibleBtn_1.onClick.AddListener(() =>
            {
                OnClickVisibleButton1();
            });

            visibleBtn_2 = debugUIVw.transform.Find("VisibleBtn_2").GetComponent<Button>();
            visibleBtn_2.onClick.AddListener(() =>
            {
                OnClickVisibleButton2();
            });

            onlineBtn = debugUIVw.transform.Find("Body").Find("OnlineBtn").GetComponent<Button>();
            onlineBtn.onClick.AddListener(() =>
            {
                ToggleOnlineState();
            });
            onlineSttTxt = debugUIVw.transform.Find("Body").Find("OnlineBtn").Find("StateTxt").GetComponent<Text>();

            realServiceBtn = debugUIVw.transform.Find("Body").Find("RealServiceBtn").GetComponent<Button>();
            realServiceBtn.onClick.AddListener(() =>
            {
                ToggleRealServiceState();
            });
            realServiceSttTxt = debugUIVw.transform.Find("Body").Find("RealServiceBtn").Find("StateTxt").GetComponent<Text>();

            debugModeBtn = debugUIVw.transform.Find("Body").Find("DebugModeBtn").GetComponent<Button>();
            debugModeBtn.onClick.AddListener(() =>
            {
                ToggleDebugView();
            });
            debugModeSttTxt = debugUIVw.transform.Find("Body").Find("DebugModeBtn").Find("StateTxt").GetComponent<Text>();

            dscrptTxt = debugUIVw.transform.Find("Body").Find("DscrptTxt").GetComponent<Text>();

            debugTxt = debugUIVw.transform.Find("Body").Find("DebugTxt").GetComponent<Text>();

            DebugUIVisible(false);

            OnChangedOnlineStateListener();
            OnChangedRealServiceListener();
        }

        public static void InitUI()
        {
            instance.DebugUIVisible(false);
        }
        private void OnClickVisibleButtonReset()
        {
            Debug.Log("DebugUIMngr.OnClickVisibleButtonReset.0");
            arrHitBtnNo = new List<int>();
        }
        private void OnClickVisibleButton1()
        {
            Debug.Log("DebugUIMngr.OnClickVisibleButton1.0");
            // While the panel is open, this button closes it and its press is not recorded.
            if (debugUIVw.gameObject.transform.Find("Body").gameObject.activeSelf)
            {
                DebugUIVisible(false);
                return;
            }
            arrHitBtnNo.Add(1);
            CheckDebugUIView();
        }
        private void OnClickVisibleButton2()
        {
            Debug.Log("DebugUIMngr.OnClickVisibleButton2.0");
            arrHitBtnNo.Add(2);
            CheckDebugUIView();
        }

        private void CheckDebugUIView()
        {
            // Example: presses 1,1,2,1 open the panel and clear the list. Presses 2,1,1,2,1 never
            // match, because index 0 stays 2 until the reset button empties the list.
            if (arrHitBtnNo.Count >= 4 && arrHitBtnNo[0] == 1 && arrHitBtnNo[1] == 1 && arrHitBtnNo[2] == 2 && arrHitBtnNo[3] == 1)
            {
                DebugUIVisible(true);
                OnClickVisibleButtonReset();
            }
        }

        /// <summary>
        /// Showing the panel also switches debug mode on and logs the local file path. Hiding it
        /// only deactivates Body and leaves IsDebugMode unchanged.
        /// </summary>
        public void DebugUIVisible(bool s_flag)
        {
            debugUIVw.gameObject.transform.Find("Body").gameObject.SetActive(s_flag);
            if (s_flag)
            {
                GameManager.IsDebugMode = true;
                AddDebugLog("Local path: " + CmdMngr.instance.GetLocalFilePath());
                UpdateDescription();
            }
        }

        //onlineBtn, realServiceBtn, debugModeBtn
        public void ToggleOnlineState()
        {
            // This method does not call UpdateDescription; the labels follow only through the
            // listeners below or a later UpdateDescription call.
            DataMgr.Config.IsOnline = !DataMgr.Config.IsOnline;
        }
        public void ToggleRealServiceState()
        {
            DataMgr.Config.IsRealService = !DataMgr.Config.IsRealService;
        }
        public void ToggleDebugView()
        {
            // Refreshes the labels directly, since this flag is not covered by the listeners
            // registered in OnEnable.
            GameManager.IsDebugMode = !GameManager.IsDebugMode;
            UpdateDescription();
        }

        public void OnEnable()
        {
            Debug.Log("DebugUIMngr.OnEnable.0");
            // OnEnable runs after Awake, so the view these listeners read already exists.
            // OnDisable removes the same delegates, and StopListening does nothing once the event
            // manager is gone.
            EventMngr.StartListening(EventMngr.CHANGED_ONLINE_STATE, OnChangedOnlineStateListener);
            EventMngr.StartListening(EventMngr.CHANGED_REALSERVICE_STATE, OnChangedRealServiceListener);
        }
        public void OnDisable()
        {
            Debug.Log("DebugUIMngr.OnDisable.0");
            EventMngr.StopListening(EventMngr.CHANGED_ONLINE_STATE, OnChangedOnlineStateListener);
            EventMngr.StopListening(EventMngr.CHANGED_REALSERVICE_STATE, OnChangedRealServiceListener);
        }

        private void OnChangedOnlineStateListener()
        {
            Debug.Log("DebugUIMngr.OnChangedOnlineStateListener.0");
            UpdateDescription();

            // The notice popup appears only while the panel is open, so state changes made
            // elsewhere refresh the labels silently.
            if (debugUIVw.transform.Find("Body").gameObject.activeSelf)
            {
                PopupMngr.DrawNoticePopup("Online State", "Online state is changed  => " + onlineSttTxt.text, POPUPSTYLE.OK, null);
            }
        }
        private void OnChangedRealServiceListener()
        {
            Debug.Log("DebugUIMngr.OnChangedRealServiceListener.0");
            UpdateDescription();

            if (debugUIVw.transform.Find("Body").gameObject.activeSelf)
            {
                PopupMngr.DrawNoticePopup("RealService State", "RealService state is changed  => " + realServiceSttTxt.text, POPUPSTYLE.OK, null);
            }
        }
        private void UpdateDescription()
        {
            //steet txt
            if (DataMgr.Config.IsOnline) {
                onlineSttTxt.text = "O";
            } else {
                onlineSttTxt.text = "X";
            }

            if (DataMgr.Config.IsRealService) {
                realServiceSttTxt.text = "O";
            } else {
                realServiceSttTxt.text = "X";
            }

            if (GameManager.IsDebugMode) {
              debugModeSttTxt.text = "O";
          } else {
              debugModeSttTxt.text = "X";
          }
          // When both flags are off, none of the branches matches, so the description keeps
          // whatever text it had.
          if (DataMgr.Config.IsOnline && DataMgr.Config.IsRealService) {
              dscrptTxt.text = "실서버로부터 실제 API로 연동한 data를 가져옵니다.";
          } else if (DataMgr.Config.IsOnline && !DataMgr.Config.IsRealService) {
              dscrptTxt.text = "테스트서버로부터 테스트용 API로 연동한 data를 가져옵니다.";
          } else if (!DataMgr.Config.IsOnline && DataMgr.Config.IsRealService) {
              dscrptTxt.text = "지원하지 않는 mode 입니다.";
          }
        }

        public static void AddDebugLog(string s_str)
        {
            // Prepends the message, so the newest line appears at the top of the text.
            string newStr = "" + s_str + "\n" + instance.debugTxt.text;
            instance.debugTxt.text = newStr;
        }
    }
}
