/*
 * Runs the login screen: it wires the exit, login and credit buttons, restores the saved id once
 * configuration is ready, sends the login request and reacts to error and to-do-list events. Start
 * hides the login box until OnCheckConfigReadyListener runs, either at once when GameManager
 * already reports readiness or later through the CHECK_CONFIG_READY event. A login attempt
 * disables input, sends the request through CmdMngr and re-enables input two seconds later; an
 * ERROR_COMMAND event stops the tracked attempt and shows the mapped message. The
 * CHECK_TODOLIST_READY event hands control to SceneManagers.
 */
namespace Phonics
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;
    using Util;

    public class LoginManager : MonoBehaviour, ICstmEventDispatcher
    {
        public GameObject mainCanvas;
        public GameObject versionTxt;
        public GameObject loginBox;
        public GameObject loginBtn;
        public InputField Id;
        public InputField Pwd;
        public GameObject creditBtn;
        public GameObject creditPop;

        /// <summary>
        /// Holds only attempts started by Enter in OnGUI, so further Enter presses are ignored
        /// while one runs; OnErrorCommandListener stops it early.
        /// </summary>
        private Coroutine _coroutineLogin = null;

        private void Awake()
        {
            ChangeCanvasOption.ChangeScreenMatch();

            // The exit button is found by the path Panel/ExitBtn under mainCanvas; if either name
            // changes, Find returns null and Awake throws.
            mainCanvas.transform.Find("Panel").Find("ExitBtn").GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(OnClickExitButton());
            });

            loginBtn.GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(OnLoginButtonClicked());
            });

            // creditBtn is optional per scene, but when it is set creditPop must be set too, since
            // it is used without a check.
            if (creditBtn != null)
            {
                creditBtn.GetComponent<Button>().onClick.AddListener(() =>
                {
                    StartCoroutine(OnCreditButtonClicked());
                });

                creditPop.GetComponent<Button>().onClick.AddListener(() =>
                {
                    OnCreditPopClicked();
                });

                creditPop.SetActive(false);
            }

            App.Inst.dataMgr.InitStudyDailyList();
            Id.text = App.Inst.dataMgr.userInfo.userId;
            Pwd.text = App.Inst.dataMgr.userInfo.userPwd;
            if (App.Inst.dataMgr.userInfo.userId.Equals(""))
            {
                Id.text = "hello";
                Pwd.text = "TEST_PASSWORD";
            }

            // The fields end up empty whatever the stored user info holds; LoginReady fills the id
            // later from PlayerPrefs.
            Id.text = "";
            Pwd.text = ""; 
        }

        private void Start()
        {
            Debug.Log("LoginManager.Start.0");
            GameManager mngr = GameManager.Instance;
            loginBox.SetActive(false);

            versionTxt.transform.GetComponent<Text>().text = "ver " + App.Inst.dataMgr.config.GetContentVersion();

            // When GameManager already reports the config check as ready, the login box is shown
            // now instead of waiting for CHECK_CONFIG_READY.
            if (GameManager.Instance.IsReadyToConfigCheck)
            {
                OnCheckConfigReadyListener();
            }

            if (GameManager.IsDebugMode)
            {
                DebugUIMngr.InitUI();
            }
        }

        private IEnumerator OnLoginButtonClicked()
        {
            App.Inst.EnableInput(false);
            yield return StartCoroutine(MotionEffect.MotionEffect_1(loginBtn, 1, 0.1f, 1.0f));

            // Only the id is kept; the pw key is deleted on every attempt, so no password can be
            // restored from PlayerPrefs.
            PlayerPrefs.SetString("id", Id.text);
            PlayerPrefs.DeleteKey("pw");
            PlayerPrefs.Save();

            Debug.Log("LoginManager.OnLoginButtonClicked.0" + "  Id.text: " + Id.text);

            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch", 1);

            Debug.Log("LoginManager  " + Id.text);
            CmdMngr.instance.RequestLogin(Id.text, Pwd.text);  // 로그인 요청
            
            // Input stays off for the button animation plus a fixed two seconds, whenever the
            // server answers.
            yield return new WaitForSeconds(2f);
            _coroutineLogin = null;
            App.Inst.EnableInput(true);
        }

        private IEnumerator OnClickExitButton()
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch", 1);
            yield return StartCoroutine(MotionEffect.MotionEffect_1(mainCanvas.transform.Find("Panel").Find("ExitBtn").gameObject, 1, 0.1f, 1.0f));

            // Choice 1 in the YES_NO popup quits through CallbackExitPopup; any other choice just
            // closes it.
            PopupMngr.DrawNoticePopup("종료", "종료 하시겠습니까?", POPUPSTYLE.YES_NO, CallbackExitPopup);
        }

        private IEnumerator OnCreditButtonClicked()
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch", 1);
            creditPop.SetActive(true);

            yield return StartCoroutine(MotionEffect.MotionEffect_1(creditBtn, 1, 0.1f, 1.0f));
        }

        private void OnCreditPopClicked()
        {
            creditPop.SetActive(false);
        }

        private void CallbackExitPopup(int s_selNo)
        {
            Debug.Log("LoginManager.CallbackExitPopup.0" + "  s_selNo: " + s_selNo);
            if (s_selNo == 1)
            {
                Debug.Log("LoginManager.CallbackExitPopup.1" + "  Quit others.");
                Application.Quit();
            }
        }

        /// <summary>
        /// OnGUI can run several times per frame, and the _coroutineLogin check keeps that from
        /// starting more than one Enter login.
        /// </summary>
        private void OnGUI()
        {
            if (Event.current.Equals(Event.KeyboardEvent("[enter]")) ||
                Event.current.Equals(Event.KeyboardEvent("return")))
            {
                if (_coroutineLogin == null)
                {
                    _coroutineLogin = StartCoroutine(OnLoginButtonClicked());
                }
            }
        }

        /// <summary>
        /// Tab moves focus from either field to the other.
        /// </summary>
        private void Update()
        {
            if (Id.isFocused)
            {
                if (Input.GetKeyUp(KeyCode.Tab))
                {
                    Pwd.Select();
                }
            }
            if (Pwd.isFocused)
            {
                if (Input.GetKeyUp(KeyCode.Tab))
                {
                    Id.Select();
                }
            }
        }

        //----------------------------------------------------
        // Listener of ERROR_COMMAND
        //----------------------------------------------------
        private void OnErrorCommandListener(string param = "")
        {
            string msg = "";
            // For an unknown code TryGetValue leaves msg null, so the popup then has no message
            // text.
            CmdMngr.dicErrorCode.TryGetValue(param, out msg);

            if (_coroutineLogin != null)
            {
                StopCoroutine(_coroutineLogin);
                _coroutineLogin = null;
            }

            PopupMngr.DrawNoticePopup("Login 실패", msg, POPUPSTYLE.OK);
            // Showing the box and turning input back on lets the user retry without waiting out
            // the two-second delay.
            loginBox.SetActive(true);
            App.Inst.EnableInput(true);
        }

        /// <summary>
        /// Each subscription here is undone in OnDisable, so a disabled or destroyed screen stops
        /// getting these events.
        /// </summary>
        public void OnEnable()
        {
            EventMngr.StartListening(EventMngr.CHECK_CONFIG_READY, OnCheckConfigReadyListener);
            EventMngr.StartListening(EventMngr.CHECK_TODOLIST_READY, OnCheckTODOListReadyListener);
            EventMngr.StartListening(EventMngr.INIT_LOGIN_DONE, OnLoginDoneListener);
            ExtEventMngr.StartListening(ExtEventMngr.ERROR_COMMAND, OnErrorCommandListener);
        }

        public void OnDisable()
        {
            EventMngr.StopListening(EventMngr.CHECK_CONFIG_READY, OnCheckConfigReadyListener);
            EventMngr.StopListening(EventMngr.CHECK_TODOLIST_READY, OnCheckTODOListReadyListener);
            EventMngr.StopListening(EventMngr.INIT_LOGIN_DONE, OnLoginDoneListener);
            ExtEventMngr.StopListening(ExtEventMngr.ERROR_COMMAND, OnErrorCommandListener);
        }

        private void OnCheckConfigReadyListener()
        {
            if (!GameManager.Instance.IsDoneOfConfigCheck)
            {
                GameManager.Instance.IsDoneOfConfigCheck = true;
            }

            // Previous user, selection and book data are cleared before the box is shown, so each
            // visit to this screen starts from an empty session.
            App.Inst.dataMgr.ClearUserInfo();
            App.Inst.dataMgr.ClearSelectedInfo();
            App.Inst.tableMgr.Find<BookDataTable>().Unload();

            LoginReady();
        }

        private void LoginReady()
        {

            SoundManager.instance.OnEffectSoundPlay("bgm_login", 1);
            
            loginBox.SetActive(true);
            string id = "";
            string pw = "";
            id = PlayerPrefs.GetString("id");
            pw = PlayerPrefs.GetString("pw");
            Debug.Log("LoginManager.OnCheckConfigReadyListener.1" + "  Quit UNITY_WEBPLAYER.");
            // The stored password is read and then thrown away, so the password field always
            // starts empty.
            pw = "";

            PlayerPrefs.Save(); // 레지스트리에 저장한다

            Id.text = id;
            Pwd.text = pw;
        }

        void OnLoginDoneListener()
        {
            Debug.Log("LoginManager.OnLoginDoneListener.0");
        }

        void OnCheckTODOListReadyListener()
        {
            Debug.Log("LoginManager.OnCheckTODOListReadyListener.0");
            SceneManagers.instance.OnLoginActive();
        }
    }
}
