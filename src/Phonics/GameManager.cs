using Newtonsoft.Json;
using RestSharp;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Phonics
{
    public class GameManager : MonoBehaviour, ICstmEventDispatcher
    {
        /// <summary>
        /// Filled by the Instance getter, or by Awake when the getter finds nothing; the static
        /// frame-rate helpers read this field directly rather than the getter.
        /// </summary>
        private static GameManager _instance;
        public bool isMicEnable = true;
        public bool isMicUsed = true;
        private bool _isLogined;
        private bool _isReadyToConfigChk;
        private bool _isDoneOfConfigChk;
        private bool _isReadyToContentChk;
        private bool _isDoneOfContentChk;
        private bool _isDebugMode;
        UnityEngine.Events.UnityAction someListener;

        /// <summary>
        /// Frame-rate sampling state: lastUpdate is the realtime mark where the current window
        /// began, frames counts frames since then, and fps holds the last computed rate, which is 0
        /// until the first window closes.
        /// </summary>
        private float lastUpdate;
        private int frames;
        private float fps;
        const float updateInterval = 0.25f;  // 간격.
        const int requiredFrames = 10;  // 프레임 추출을 위한 최소 프레임수.
        const float minimumFPS = 20f;   // 최소 프레임 기준 fps.
        private bool firstTime = true;  // 프레임 추출을 위한 첫 프레임 여부.

        /// <summary>
        /// Lazy accessor: it returns the cached instance if one exists, else an existing
        /// GameManager from the scene, else a new one on a new GameObject.
        /// </summary>
        public static GameManager Instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = FindObjectOfType(typeof(GameManager)) as GameManager;
                    Debug.Log("GameManager.get 0  instance: " + _instance);

                    if (_instance == null)
                    {
                        Debug.Log("GameManager.get _instance is null");
                        // On the path where the getter builds the container itself, it also calls
                        // Create, so the background, sleep and boot-coroutine setup starts without
                        // any other call.
                        var container = new GameObject();
                        container.name = "GameManagerContainer";
                        _instance = container.AddComponent(typeof(GameManager)) as GameManager;
                        _instance.Create();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Reading Instance here runs the lazy getter, which normally finds this component in the
        /// scene and caches it.
        /// </summary>
        void Awake()
        {
            Debug.Log("GameManager.Awake.0");

            if (Instance == null)
            {
                Debug.Log("GameManager.Awake.a.2  instance is null    try instance: " + Instance);
                _instance = this;
            }
            // Keeps this object alive across scene loads, so the flags and frame-rate state
            // persist for the whole session.
            DontDestroyOnLoad(this);
        }

        /// <summary>
        /// Keeps the app running in the background and stops the screen from sleeping, then starts
        /// the coroutine that waits for the other managers.
        /// </summary>
        public void Create()
        {
            Application.runInBackground = true;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;     // 화면 자동 꺼짐 제어.

            someListener = new UnityEngine.Events.UnityAction(OnPopupOKDone);
            StartCoroutine(CreateGameResource());
        }

        /// <summary>
        /// Checks readiness every 0.01 seconds and keeps going until IsReadyToSystemCheck returns
        /// true, so nothing below runs while any one of the five managers is still not ready.
        /// </summary>
        IEnumerator CreateGameResource()
        {
            do
            {
                yield return new WaitForSeconds(0.01f);
                Debug.Log("GameManager.CreateGameResource.0.0.while  loop.  NetworkManager: " + NetworkManager.instance.isReady + "  CmdMngr: " + CmdMngr.instance.isReady + "  SoundManager: " + SoundManager.instance.isReady + "  PopupMngr: " + PopupMngr.IsReady);
            } while (!IsReadyToSystemCheck());

            Debug.Log("GameManager.CreateGameResource.1   Game resource is ready.");
            // It subscribes to POPUP_CLOSED and then calls OnPopupOKDone directly, and that method
            // unsubscribes the same listener, so the listener is removed again in the same call.
            EventMngr.StartListening(EventMngr.POPUP_CLOSED, someListener);
            OnPopupOKDone();

            yield return true;
        }
        /// <summary>
        /// Removes the popup-closed listener before it raises CHECK_SYSTEM_READY, so a later
        /// POPUP_CLOSED does not run this step a second time.
        /// </summary>
        public void OnPopupOKDone()
        {
            Debug.Log("GameManager.OnPopupOKDone.0");

            EventMngr.StopListening(EventMngr.POPUP_CLOSED, someListener);
            EventMngr.TriggerEvent(EventMngr.CHECK_SYSTEM_READY);
            CmdMngr.instance.SendCommand("010102");     // 부모님 인증문구 타이틀에서 부팅 음성 메세지 재생.
        }

        private void Start()
        {
            Debug.Log("GameManager.Start.0");
        }

        public void Init() {
            Debug.Log("GameManager.Init ");
        }

        public void SerializeBook()
        {
            App.Inst.dataMgr.LoadBookList(); // My Books
        }

        /// <summary>
        /// True only when all five managers report ready, including EventMngr, which the polling
        /// log line does not print.
        /// </summary>
        public bool IsReadyToSystemCheck()    // 게임이시작될 조건을 체크
        {
            if (NetworkManager.instance.isReady && EventMngr.instance.isReady && CmdMngr.instance.isReady && SoundManager.instance.isReady && PopupMngr.IsReady)
            {
                Debug.Log("GameManager.IsReady.0   Game resource is ready.");
                return true;
            }
            else
                return false;
        }

        public bool IsLogined
        {
            get { return _isLogined; }
            set { _isLogined = value; }
        }

        /// <summary>
        /// Clearing the ready flag also clears the done flag, so a config check cannot stay marked
        /// done once it is no longer ready; setting it true leaves the done flag as it is.
        /// </summary>
        public bool IsReadyToConfigCheck
        {
            get { return _isReadyToConfigChk; }
            set
            {
                _isReadyToConfigChk = value;
                if (!value)
                    _isDoneOfConfigChk = false;
            }
        }

        public bool IsDoneOfConfigCheck
        {
            get { return _isDoneOfConfigChk; }
            set { _isDoneOfConfigChk = value; }
        }

        public bool IsReadyToTODOListCheck
        {
            get { return _isReadyToContentChk; }
            set { _isReadyToContentChk = value; }
        }

        public bool IsDoneOfTODOListCheck
        {
            get { return _isDoneOfContentChk; }
            set
            {
                _isDoneOfContentChk = value;
                if (!value)
                    _isDoneOfContentChk = false;
            }
        }

        /// <summary>
        /// Goes through Instance, so reading or writing it can create the GameManager container if
        /// none exists yet.
        /// </summary>
        public static bool IsDebugMode
        {
            get { return Instance._isDebugMode; }
            set { Instance._isDebugMode = value; }
        }

        private void Update()
        {
            UpdateFrameRate();
        }

        /// <summary>
        /// The first call only starts the window. After that, a rate is computed once more than
        /// 0.25 s and more than 10 frames have passed. For example, 15 frames over 0.3 s gives 50
        /// fps. At 8 fps the 10-frame rule stretches the window past 1.25 s.
        /// </summary>
        private void UpdateFrameRate()
        {
            if (firstTime)          // 첫 프레임 체크.
            {
                firstTime = false;
                lastUpdate = Time.realtimeSinceStartup;
                frames = 0;
                return;
            }

            frames++;
            float timeInterval = Time.realtimeSinceStartup - lastUpdate;
            if (timeInterval > updateInterval && frames > requiredFrames)
            {
                fps = frames / timeInterval;
                lastUpdate = Time.realtimeSinceStartup;
                frames = 0;
            }
        }

        public static float GetFrameRate()
        {
            return _instance.fps;
        }

        /// <summary>
        /// Because fps is 0 until the first window closes, this returns true during the first
        /// frames after startup.
        /// </summary>
        public static bool IsLowerPerformance()
        {
            if (_instance.fps < minimumFPS)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #region 게임 리소스 준비 완료/이벤트 관련 부분.
        /// <summary>
        /// Subscriptions are made on enable and removed on disable with the same method groups, so
        /// the pairs stay balanced when the object is toggled.
        /// </summary>
        public void OnEnable()
        {
            EventMngr.StartListening(EventMngr.CHECK_CONFIG_READY, OnCheckConfigReadyListener);
            EventMngr.StartListening(EventMngr.CHECK_TODOLIST_READY, OnCheckTODOListReadyListener);
        }
        public void OnDisable()
        {
            EventMngr.StopListening(EventMngr.CHECK_CONFIG_READY, OnCheckConfigReadyListener);
            EventMngr.StopListening(EventMngr.CHECK_TODOLIST_READY, OnCheckTODOListReadyListener);
        }

        /// <summary>
        /// Only raises the ready flag; through the IsReadyToConfigCheck setter, a true value leaves
        /// IsDoneOfConfigCheck unchanged.
        /// </summary>
        private void OnCheckConfigReadyListener()
        {
            IsReadyToConfigCheck = true;
        }
        private void OnLoginDoneListener()
        {
            Instance.IsLogined = true;
        }
        private void OnCheckTODOListReadyListener()
        {
            Instance.IsReadyToTODOListCheck = true;
        }
        #endregion
    }

}
