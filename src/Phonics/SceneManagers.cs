/*
 * Persistent controller for scene transitions. Every navigation method, and any scene name raised
 * through DirectEvent.OnChangeScene, goes through ChangeScene. ChangeScene ignores requests while
 * a transition is under way, redirects some content scene names to shared scenes, and starts
 * LoadSceneMotion. That coroutine disables the EventSystem to block input, fades in, waits
 * fadeSpeed seconds, closes all popups, loads the scene, clears the busy flag, fades out and
 * re-enables the EventSystem. Content scene names are built from the current category, step and
 * sub-step numbers stored in App.Inst.dataMgr plus the content type name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Phonics
{
    /// <summary>
    /// @brief	씬 번화 매니져
    /// </summary>
    public class SceneManagers : MonoBehaviour
    {
        public static SceneManagers _instance;
        GameObject eventSystemObject = null;
        AsyncOperation async;

        public static SceneManagers instance
        {
            get
            {
                if (!_instance)
                {
                    // An existing component is looked for first. A newly added component runs
                    // Awake, which marks its object to persist across scenes.
                    _instance = FindObjectOfType(typeof(SceneManagers)) as SceneManagers;
                    Debug.Log("SceneManagers.instance 0: " + _instance?.ToString());

                    if (!_instance)
                    {
                        GameObject container = new GameObject();
                        container.name = "SceneManagersContainer";
                        _instance = container.AddComponent(typeof(SceneManagers)) as SceneManagers;
                    }
                }
                return _instance;
            }
        }

        public void Init()
        {

        }

        private void Awake()
        {
            Debug.Log("SceneManagers.Awake 0: " + instance?.ToString());
            // Creates the persistent fade object that LoadSceneMotion drives; it has to exist
            // before any ChangeScene call.
            CreateFadeIn();
            // Keeping this object alive also keeps the DirectEvent subscription below active
            // across loads; OnDestroy removes that subscription.
            DontDestroyOnLoad(this.gameObject);

            // 이벤트 처리 부분...
            DirectEvent.OnChangeScene += OnChangeScene;
        }

        private void Start()
        {

        }

        void OnDestroy()
        {
            // 이벤트 처리 부분...
            DirectEvent.OnChangeScene -= OnChangeScene;
        }

        // 페이드 인 생성
        GameObject fadeOut;
        /// <summary>
        /// True from ChangeScene until the new scene load is requested. While it is set, further
        /// scene requests are dropped, not queued.
        /// </summary>
        bool isOnChangingScene;

        public void CreateFadeIn()
        {
            eventSystemObject = GameObject.Find("EventSystem");

            //페이드 아웃 생성
            Debug.Log("SceneManagers.isOnChangingScene.1   isOnChangingScene is false");
            isOnChangingScene = false;
            fadeOut = new GameObject();
            fadeOut.name = "FadeOut";
            fadeOut.AddComponent<OnFadeOut>();
            DontDestroyOnLoad(fadeOut);
        }

        //------- 화면 전환 시 호출( Title, Mode, Game ) --------------
        public void Opening()
        {
            ChangeScene("Login");
        }

        public void NextStep()
        {
            // If no further content exists, the player returns to the unit list.
            Content t_content = App.Inst.dataMgr.GetNextExistContent();
            if (t_content != null)
            {
                MoveTargetStep(App.Inst.dataMgr.crntCtgrNo, t_content.stepNo);
            }
            else
            {
                BackToMenu();
            }
        }

        public void MoveTargetStep(int s_ctgrNo, int s_stepNo)
        {
            List<CtgrStepData> t_lst = App.Inst.tableMgr.Find<CtgrStepDataTable>().FindList(s_ctgrNo, s_stepNo);

            // An unknown category/step pair leaves both the state and the scene unchanged.
            if (t_lst.Count >= 1)
            {
                App.Inst.dataMgr.crntCtgrNo = s_ctgrNo;
                App.Inst.dataMgr.crntStepNo = s_stepNo;
                // Entering a step always starts at sub-step 1.
                App.Inst.dataMgr.crntStepSubNo = 1;

                CnttTpData t_cnttTpData = App.Inst.tableMgr.Find<CnttTpDataTable>().Find(t_lst[0].cntttp_id);
                Debug.Log("SceneManagers.MoveTargetStep.2   t_cnttTpData.tp_name: " + t_cnttTpData.tp_name);
                // Example: category 2, step 3, sub-step 1 and type name "spellquiz" give
                // "Cntt_231_spellquiz". The numbers are joined without separators.
                ChangeScene("Cntt_" + App.Inst.dataMgr.crntCtgrNo.ToString() + App.Inst.dataMgr.crntStepNo.ToString() + App.Inst.dataMgr.crntStepSubNo.ToString() + "_" + t_cnttTpData.tp_name);
            }
        }

        public void MoveTargetStepSub(int s_subStepNo)
        {
            Debug.Log("SceneManagers.MoveTargetStepSub.1   crntCtgrNo: " + App.Inst.dataMgr.crntCtgrNo.ToString() + "  crntStepNo: " + App.Inst.dataMgr.crntStepNo.ToString() + "  s_subStepNo: " + s_subStepNo.ToString());
            CtgrStepData t_lst = App.Inst.tableMgr.Find<CtgrStepDataTable>().Find(App.Inst.dataMgr.crntCtgrNo, App.Inst.dataMgr.crntStepNo, s_subStepNo);

            // A missing sub-step leaves the current numbers and the scene as they are.
            if (t_lst != null)
            {
                App.Inst.dataMgr.crntStepSubNo = s_subStepNo;

                CnttTpData t_cnttTpData = App.Inst.tableMgr.Find<CnttTpDataTable>().Find(t_lst.cntttp_id);
                Debug.Log("SceneManagers.MoveTargetStepSub.2   t_cnttTpData.tp_name: " + t_cnttTpData.tp_name);
                ChangeScene("Cntt_" + App.Inst.dataMgr.crntCtgrNo.ToString() + App.Inst.dataMgr.crntStepNo.ToString() + App.Inst.dataMgr.crntStepSubNo.ToString() + "_" + t_cnttTpData.tp_name);
            }
        }

        public void GotoTitle()
        {
            ChangeScene("Login");
        }

        public void BackToMenu()
        {
            ChangeScene("UnitList");
        }

        public void OnLoginActive()
        {
            ChangeScene("Lobby");
        }

        public void Logout()
        {
            ChangeScene("Login");
        }

        public void BookSelected()
        {
            ChangeScene("UnitList");
        }

        public void BackToLobby()
        {
            ChangeScene("Lobby");
        }

        public void LoadVod()
        {
            ChangeScene("Cntt_511_vod");
        }

        void ChangeScene(string _sceneName)
        {
            Debug.Log("SceneManagers.ChangeScene.0   _sceneName: " + _sceneName + "  isOnChangingScene: " + isOnChangingScene);
            if (isOnChangingScene)
            {
                return;
            }

            isOnChangingScene = true;

            // Stops every coroutine running on this component before the new transition starts.
            StopAllCoroutines();

            // Some generated content names are redirected to a shared scene; for example,
            // "Cntt_341_spellquiz" loads "Cntt_231_spellquiz". All other names pass through
            // unchanged.
            if (_sceneName == "Cntt_321_objctvquiz")
            {
                _sceneName = "Cntt_121_objctvquiz";
            }
            else if (_sceneName == "Cntt_311_sntncstudy")
            {
                _sceneName = "Cntt_211_sntncstudy";
            }
            else if (_sceneName == "Cntt_411_sntncstudy")
            {
                _sceneName = "Cntt_211_sntncstudy";
            }
            else if (_sceneName == "Cntt_421_objctvstudy")
            {
                _sceneName = "Cntt_141_objctvstudy";
            }
            else if (_sceneName == "Cntt_441_objctvstudy")
            {
                _sceneName = "Cntt_141_objctvstudy";
            }
            else if (_sceneName == "Cntt_241_blocktouchstudy")
            {
                _sceneName = "Cntt_221_blocktouchstudy";
            }
            else if (_sceneName == "Cntt_431_blocktouchstudy")
            {
                _sceneName = "Cntt_221_blocktouchstudy";
            }
            else if (_sceneName == "Cntt_341_spellquiz")
            {
                _sceneName = "Cntt_231_spellquiz";
            }

            // Started by name, so it can also be stopped by name with StopCoroutine.
            StartCoroutine("LoadSceneMotion", _sceneName);
        }

        public IEnumerator LoadSceneMotion(string _sceneName)
        {
            Debug.Log("SceneManagers.LoadSceneMotion.0  _sceneName: " + _sceneName);

            Debug.Log("SceneManagers.LoadSceneMotion.0");

            if (eventSystemObject == null)
            {
                eventSystemObject = GameObject.Find("EventSystem");
            }
            if (eventSystemObject != null)
            {
                // Input stays blocked for the whole fade, so no button can start another action
                // mid-transition.
                eventSystemObject.SetActive(false);
            }


            fadeOut.transform.GetComponent<OnFadeOut>().StartFadeIn();
            // Waits as many seconds as the fade object's fadeSpeed value before switching scenes.
            yield return new WaitForSeconds(fadeOut.transform.GetComponent<OnFadeOut>().fadeSpeed);
            // Popups are closed before the load so that none carries over into the next scene.
            PopupMngr.ClosePopupAll();
            SceneManager.LoadScene(_sceneName);

            Debug.Log("SceneManagers.LoadSceneMotion.2");
            // Cleared right after the load request, so new scene requests are accepted from this
            // point on.
            isOnChangingScene = false;
            fadeOut.transform.GetComponent<OnFadeOut>().StartFadeOut();


            if (eventSystemObject == null)
            {
                // The cached reference is looked up again if it has become null.
                eventSystemObject = GameObject.Find("EventSystem");
            }
            if (eventSystemObject != null)
            {
                eventSystemObject.SetActive(true);
            }
        }

        private void OnChangeScene(string sceneName)
        {
            ChangeScene(sceneName);
        }
    }
}
