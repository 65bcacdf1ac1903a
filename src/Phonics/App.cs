/*
 * Boots the app as a singleton kept across scene loads: Awake publishes the instance, then Start
 * runs Create, which sets frame rate, screen and microphone permission, builds the managers in a
 * fixed order and opens the title scene. A coroutine then picks a debug banner from config flags.
 * Destroying the object runs Delete, which tears the managers down in reverse order. A test entry
 * point fixes the study position, sends two commands and polls until book data loads.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Phonics
{
    public class App : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so it is null for any code that runs before this object awakes.
        /// </summary>
        public static App Inst { get; private set; }
        public LogMgr logMgr;
        public TableMgr tableMgr;
        public DataMgr dataMgr;
        public AudioMgr audioMgr;
        public CstmSpeechRecognizer speechRecognizeMgr;
        public UIDebug uiDebug;

        /// <summary>
        /// Raised first thing in Delete, before any manager is torn down.
        /// </summary>
        public bool IsDestrying;
        public bool isDebug = false;

        private void Awake()
        {
            Debug.Log("App.Awake.0");
            Inst = this;
            Vuplex.WebView.Web.SetAutoplayEnabled(true);
        }

        private void Start()
        {
            Debug.Log("App.Start.0");
            Inst.Create();
        }

        public void Create()
        {
            Application.targetFrameRate = 40;
            // With vSync off, the targetFrameRate set above is what caps the frame rate.
            QualitySettings.vSyncCount = 0;
            Screen.fullScreen = true;
            Application.RequestUserAuthorization(UserAuthorization.Microphone);

            MicRecordRemover.RemoveCache();

            DontDestroyOnLoad(gameObject);

            // Order matters for teardown: Delete runs these same calls in reverse.
            logMgr.Create();
            tableMgr.Create();
            dataMgr.Create();
            audioMgr.Create();
            speechRecognizeMgr.Create();

            Debug.Log("App.Create.0");
            SceneManagers.instance.GotoTitle();
            StartCoroutine(OnCreate());
        }

        IEnumerator OnCreate()
        {
            // Flags are checked in priority order: the local dummy flag beats isDebug, which beats
            // the service and online flags; the panel is hidden only for a real service with
            // neither earlier flag set.
            if( DataMgr.Config.IsOnlyLocalDummy)
            {
                uiDebug.Show();
                uiDebug.SetDebugGuide("Only local dummy API");
                uiDebug.SetDebugGuide("");
            }
            else if( isDebug )
            {
                uiDebug.Show();
                uiDebug.SetDebugGuide("Debug Mode");
            }
            else if (!DataMgr.Config.IsRealService)
            {
                if (DataMgr.Config.IsOnline)
                {
                    uiDebug.Show();
                    uiDebug.SetDebugGuide("FTP Dummy API");
                }
                else
                {
                    uiDebug.Show();
                    uiDebug.SetDebugGuide("Realservice == false && offline");
                }
            }
            else
            {
                uiDebug.Hide();
            }
            yield return null;
        }

        public void Delete()
        {
            IsDestrying = true;
            speechRecognizeMgr.Delete();
            audioMgr.Delete();
            dataMgr.Delete();
            tableMgr.Delete();
            logMgr.Delete();
        }

        private void OnDestroy()
        {
            Delete();
        }

        public void OnClickLearnWordTestBtn()
        {
            Debug.Log("App.OnClickLearnWordTestBtn.0");
            StartCoroutine(InitLocalTest());
        }

        IEnumerator InitLocalTest()
        {
            Debug.Log("App.InitLocalTest.0");
            // Marked as not a real service before either command is sent.
            DataMgr.Config.IsRealService = false;
            int t_book = 10001;
            int t_unit = 1;
            int t_lssn = 1;
            int t_cat = 1;
            int t_step = 1;
            int t_stepSub = 1;

            Debug.Log("App.InitLocalTest.1");
            Inst.dataMgr.crntBookSeq = t_book;
            Inst.dataMgr.crntUnitNo = t_unit;
            Inst.dataMgr.crntLssnNo = t_lssn;
            Inst.dataMgr.crntCtgrNo = t_cat;
            Inst.dataMgr.crntStepNo = t_step;
            Inst.dataMgr.crntStepSubNo = t_stepSub;

            // Hand-built JSON; for class id abc it reads {"class_id":"abc", "book_seq":10001}.
            string t_body = "{" +
                "\"class_id\":\"" + Inst.dataMgr.userInfo.GetCrntStudyClass().studyClssId + "\", " +
                "\"book_seq\":" + Inst.dataMgr.crntBookSeq.ToString() + "}";

            CmdMngr.instance.SendCommand("020202_dummy", t_body);
            // Polls every 0.01 s until the book table has a row, with no upper bound on how long
            // it waits.
            do
            {
                Debug.Log("App.InitLocalTest.2.while");
                yield return new WaitForSeconds(0.01f);
            } while (Inst.tableMgr.Find<BookDataTable>().Count <= 0);

            CmdMngr.instance.SendCommand("020203", t_body);
            BookData t_crntBook;
            // Fetches the current book again on each pass instead of keeping one reference, and
            // stops once it reports loaded.
            do
            {
                t_crntBook = Inst.dataMgr.GetCurrentBook();
                yield return new WaitForSeconds(0.01f);
            } while (!t_crntBook.IsLoaded);
            Debug.Log("BaseCnttMngr.Create.4  book Is loaded");
            yield return true;
            SceneManagers.instance.MoveTargetStep(1, 1);
        }

        public void EnableInput(bool enable)
        {
            var t_eventSystems = FindObjectsByType<UnityEngine.EventSystems.EventSystem>(FindObjectsInactive.Include, FindObjectsSortMode.None);
            if (t_eventSystems == null) return;
            // Inactive event systems are included, so passing true also reactivates ones switched
            // off elsewhere.
            foreach (var eventSystem in t_eventSystems)
            {
                eventSystem.gameObject.SetActive(enable);
            }
        }
    }
}
