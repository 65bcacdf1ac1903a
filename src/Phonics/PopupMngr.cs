/*
 * Keeps one persistent manager that opens, fills and closes a fixed set of popup views, each
 * listed in a table filled in Awake with its name, component type, prefab path and manager
 * callback. A Draw method builds the popup component on first use, records the caller's listener,
 * and starts a coroutine on that component. The coroutine waits until the view reports ready, then
 * initialises and draws it. When the popup reports a number, the matching Callback method closes
 * the popup and only then hands the number to the caller's listener. Closing clears the view
 * reference in the table, so the next Draw builds a fresh component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Util;

namespace Phonics
{
    /// <summary>
    /// Static members other than SetParent go through Instance, so the first call to any of them
    /// can create the manager and its GameObject.
    /// </summary>
    public class PopupMngr : MonoBehaviour
    {
        #region SINGLE_TON
        protected static PopupMngr _instance;

        /// <summary>
        /// Set by WaitPopupResourceReady once its polling finishes; IsReady exposes it and can also
        /// reset it.
        /// </summary>
        bool _isReady = false;

        public static PopupMngr Instance
        {
            get
            {
                // A manager already in the scene is reused and gets the same setup as one made
                // here, so both start the readiness wait.
                if (!_instance)
                {
                    // Awake runs inside the AddComponent call below, before _instance is assigned
                    // there, and its uses of Instance come back through this getter. Because
                    // popMngrVw is already set by then, Create is not started a second time for
                    // that object.
                    _instance = (PopupMngr)FindObjectOfType(typeof(PopupMngr));
                    Debug.Log("PopupMngr.Instance.get.0.0.0  _instance: " + _instance);
                    if (_instance && !popMngrVw)
                    {
                        popMngrVw = _instance.gameObject;
                        _instance.Create();
                    }
                    if (!_instance)
                    {
                        // This GameObject hosts the manager and every popup component that
                        // RegistPopup adds later.
                        popMngrVw = new GameObject();
                        popMngrVw.name = "PopupMngr";
                        _instance = popMngrVw.AddComponent(typeof(PopupMngr)) as PopupMngr;
                        Debug.Log("PopupMngr.Instance.get.0.1  _instance: " + _instance);
                        _instance.Create();
                    }
                }
                return _instance;
            }
        }
        #endregion
        /// <summary>
        /// One entry per popup built through MakePopup, found by its view and removed when that
        /// popup closes.
        /// </summary>
        List<ListenerInfo> lstnrInfoLst = new List<ListenerInfo>();
        
        /// <summary>
        /// Applied to each popup view as it is built; it stays 5 until SetLayer changes it.
        /// </summary>
        private int crntLayer = 5;
        
        /// <summary>
        /// Every component RegistPopup built, appended and never removed here; the readiness wait
        /// polls this list.
        /// </summary>
        List<ICstmPopup> modePopLst = new List<ICstmPopup>();

        List<PopupInfo> popLst = new List<PopupInfo>();
        /// <summary>
        /// Name to popup info; an entry whose popVw is null counts as closed.
        /// </summary>
        Dictionary<POPUPNAME, PopupInfo> dicPopup = new Dictionary<POPUPNAME, PopupInfo>();

        private delegate void DelegateFunc(int s_idx);

        /// <summary>
        /// Fills the popup table and keeps the manager across scene loads.
        /// </summary>
        void Awake()
        {
            Debug.Log("PopupMngr.Awake.0.0.0");
            // Each entry pairs a popup name with the component type to add, its prefab path and
            // the manager method that the popup's event will call. Dictionary.Add throws on a
            // repeated key, so each name can be registered once.
            PopupInfo t_popInfo = new PopupInfo(POPUPNAME.NOTICE, typeof(PopupNotice), "prefeb/Popup/PopupNotice", Instance.CallbackNotice);
            dicPopup.Add(POPUPNAME.NOTICE, t_popInfo);

            t_popInfo = new PopupInfo(POPUPNAME.DOWNLOAD, typeof(PopupDownload), "prefeb/Popup/PopupDownload", Instance.CallbackDownload);
            dicPopup.Add(POPUPNAME.DOWNLOAD, t_popInfo);
           
            t_popInfo = new PopupInfo(POPUPNAME.READY, typeof(PopupReady), "prefeb/Popup/PopupReady", Instance.CallbackReady);
            dicPopup.Add(POPUPNAME.READY, t_popInfo);

            t_popInfo = new PopupInfo(POPUPNAME.SETTING, typeof(PopupSettingVw), "prefeb/Popup/PopupSettingVw", Instance.CallbackSettingVw);
            dicPopup.Add(POPUPNAME.SETTING, t_popInfo);
            
            t_popInfo = new PopupInfo(POPUPNAME.MOLE_SETTING, typeof(PopupMoleSettingVw), "prefeb/Popup/PopupMoleSettingVw", Instance.CallbackMoleSettingVw);
            dicPopup.Add(POPUPNAME.MOLE_SETTING, t_popInfo);

            t_popInfo = new PopupInfo(POPUPNAME.STEP, typeof(PopupStepVw), "prefeb/Popup/PopupStepVw", Instance.CallbackStepVw);
            dicPopup.Add(POPUPNAME.STEP, t_popInfo);

            t_popInfo = new PopupInfo(POPUPNAME.STEPOPTION, typeof(PopupStepOptionVw), "prefeb/Popup/PopupStepOptionVw", Instance.CallbackStepOptionVw);
            dicPopup.Add(POPUPNAME.STEPOPTION, t_popInfo);

            t_popInfo = new PopupInfo(POPUPNAME.RECORDRESULT, typeof(PopupRcrdRsltVw), "prefeb/Popup/PopupRcrdRsltVw", Instance.CallbackRcrdRsltVw);
            dicPopup.Add(POPUPNAME.RECORDRESULT, t_popInfo);

            t_popInfo = new PopupInfo(POPUPNAME.STUDYRESULT, typeof(PopupStdRsltVw), "prefeb/Popup/PopupStdRsltVw", Instance.CallbackStdRsltVw);
            dicPopup.Add(POPUPNAME.STUDYRESULT, t_popInfo);

            t_popInfo = new PopupInfo(POPUPNAME.CHRSELECT, typeof(PopupChrSelVw), "prefeb/Popup/PopupChrSelVw", Instance.CallbackChrSelVw);
            dicPopup.Add(POPUPNAME.CHRSELECT, t_popInfo);

            t_popInfo = new PopupInfo(POPUPNAME.DIM, typeof(PopupDimVw), "prefeb/Popup/PopupDimVw", Instance.CallbackDimVw);
            dicPopup.Add(POPUPNAME.DIM, t_popInfo);

            Instance.OK();
            // Keeps the manager's GameObject, which also hosts the popup components, alive when
            // scenes change.
            DontDestroyOnLoad(this);
        }
        void OK()
        {

        }

        static GameObject popMngrVw;
        
        /// <summary>
        /// Called from the Instance getter when the manager is first resolved, so the readiness
        /// wait starts once per manager.
        /// </summary>
        void Create()
        {
            StartCoroutine(WaitPopupResourceReady());
        }

        /// <summary>
        /// Adds the popup component to the shared manager GameObject, lets it load its prefab, then
        /// parents the view under the manager with unit scale, zero local position and the current
        /// layer. The component is also added to modePopLst.
        /// </summary>
        ICstmPopup RegistPopup(Type s_clss, string s_prefebNm)
        {
            ICstmPopup t_modePop = popMngrVw.AddComponent(s_clss) as ICstmPopup;
            t_modePop.Create(s_prefebNm);
            GameObject t_viewObj = t_modePop.GetPopupView();
            t_viewObj.transform.SetParent(popMngrVw.transform);
            t_viewObj.transform.localScale = Vector3.one;
            t_viewObj.transform.localPosition = Vector3.zero;
            t_viewObj.layer = crntLayer;
            modePopLst.Add(t_modePop);
            return t_modePop;
        }
        /// <summary>
        /// Uses popMngrVw directly, so Instance must have been read at least once before; until
        /// then popMngrVw is null. Scale and position are reset after reparenting so the manager
        /// sits at the new parent's origin.
        /// </summary>
        public static void SetParent(Transform s_parent)
        {
            Debug.Log("PopupMngr.SetParent.0");
            popMngrVw.transform.SetParent(s_parent);
            popMngrVw.transform.localScale = Vector3.one;
            popMngrVw.transform.localPosition = Vector3.zero;
        }
        /// <summary>
        /// Changes the manager's own layer and the layer given to views built later; views already
        /// built keep the layer they were given.
        /// </summary>
        public static void SetLayer(int s_layer)
        {
            Instance.crntLayer = s_layer;
            Instance.gameObject.layer = Instance.crntLayer;
        }
        public static int GetLayer()
        {
            return Instance.crntLayer;
        }
        /// <summary>
        /// Polls every component in modePopLst until all report ready, then sets _isReady. The
        /// count is read once, so components added after the wait starts are not polled. With an
        /// empty list, the first pass finds nothing pending and the flag is set after a single 0.01
        /// s wait.
        /// </summary>
        IEnumerator WaitPopupResourceReady()
        {
            int t_cnt = modePopLst.Count;
            bool t_isDone = false;
            while (t_isDone == false)
            {
                t_isDone = true;
                for (int i = 0; i < t_cnt; i++)
                {
                    if (modePopLst[i].IsReady() == false)
                        t_isDone = false;
                }
                // The wait follows the check, so the flag is set one wait after the pass in which
                // every component was ready.
                yield return new WaitForSeconds(0.01f);
            }
            _isReady = true;
        }

        //  팝업클래스의 Ready가 모두 끝났는가?
        public static bool IsReady
        {
            get
            {
                return Instance._isReady;
            }
            // Setting the flag back to false does not restart the polling; only Create does that.
            set
            {
                Instance._isReady = value;
            }
        }

        /// <summary>
        /// Builds the popup only while it is closed. If it is already open, the existing view and
        /// its listener info are kept and s_listener is dropped. For example, two Notice draws with
        /// listeners A and B before any close send the result to A only.
        /// </summary>
        static void MakePopup(PopupInfo s_popInfo, UnityAction<int> s_listener)
        {
            if (s_popInfo.popVw == null)
            {
                s_popInfo.popVw = Instance.RegistPopup(s_popInfo.clssTp, s_popInfo.prefebNm);
                // 외부리스너 호출 처리
                if (GetListenerInfo(s_popInfo.popVw) == null)
                {
                    AddListenerInfo(s_popInfo.popVw, s_popInfo.listener, s_listener);
                }
            }
        }
        /// <summary>
        /// Runs at the end of each draw coroutine: the view draws itself, then POPUP_DRAWN is
        /// broadcast with an empty payload.
        /// </summary>
        void OnDrawPopup(ICstmPopup s_popVw)
        {
            s_popVw.DrawPopup();
            ExtEventMngr.TriggerEvent(ExtEventMngr.POPUP_DRAWN, "");
        }

        //  팝업창 닫기
        public static void ClosePopup(POPUPNAME s_name)
        {
            // The name must be one registered in Awake; for any other name t_popInfo stays null.
            PopupInfo t_popInfo;
            Instance.dicPopup.TryGetValue(s_name, out t_popInfo);
            if (t_popInfo.popVw != null)
            {
                Instance.OnClosePopup(t_popInfo.popVw);
                // Clearing popVw marks the popup closed, so the next Draw for this name builds a
                // new component.
                t_popInfo.popVw = null;
            }
        }
        //  모든 팝업창 닫기
        public static void ClosePopupAll()
        {
            // ClosePopup changes only the stored infos, not the dictionary, so the loop can keep
            // going; popups that are already closed are skipped.
            foreach (KeyValuePair<POPUPNAME, PopupInfo> t_kv in Instance.dicPopup)
            {
                ClosePopup(t_kv.Key);
            }
        }
        //  팝업창 닫고 메모리 정리
        private void OnClosePopup(ICstmPopup s_popVw)
        {
            // Finds the listener info for this view, takes it out of the list, closes the view and
            // detaches its listeners. POPUP_CLOSED is broadcast only when such an info was found.
            for (int i = 0; i < lstnrInfoLst.Count; i++)
            {
                if (lstnrInfoLst[i].refPopVw.Equals(s_popVw))
                {
                    // The removed entry stays reachable through t_lInfo, so it can still be closed
                    // and cleaned up after leaving the list.
                    ListenerInfo t_lInfo = ArrayUtil.RemoveAt<ListenerInfo>(i, lstnrInfoLst);

                    t_lInfo.refPopVw.ClosePopup();
                    // This moves the caller's listener into postOutterEvent, where OutterCallback
                    // can still call it once. Closing through ClosePopup alone never calls that
                    // listener.
                    RemoveListener(t_lInfo);
                    t_lInfo.refPopVw = null;
                    ExtEventMngr.TriggerEvent(ExtEventMngr.POPUP_CLOSED, "");
                    break;
                }
            }
            // A popup's draw coroutines run on the popup itself. They stop here, at once, while
            // draws of other popups keep waiting.
            (s_popVw as ModePopBase).StopAllCoroutines();
            // Destroys only the popup component; ClosePopup then nulls popVw in the table.
            Destroy(s_popVw as ModePopBase);
        }
        /// <summary>
        /// Common path for every manager callback: it closes the popup and then passes the popup's
        /// number to the caller's listener.
        /// </summary>
        void OutterCallback(POPUPNAME s_popNm, int s_no)
        {
            try
            {
                PopupInfo t_popInfo;
                Instance.dicPopup.TryGetValue(s_popNm, out t_popInfo);
                // The lookup must happen before ClosePopup, because closing removes the entry from
                // the list and clears popVw.
                ListenerInfo t_lInfo = GetListenerInfo(t_popInfo.popVw);

                if (t_lInfo != null)
                {
                    // Closing first means the caller's listener runs after the popup is gone. The
                    // listener can therefore draw another popup, even one with the same name,
                    // which gets a new view and a new listener info.
                    ClosePopup(s_popNm);

                    if (t_lInfo.postOutterEvent != null)
                    {
                        // For example, a Notice popup reporting 1 closes, then the listener passed
                        // to DrawNoticePopup gets 1, then that listener is detached so it fires
                        // only once.
                        t_lInfo.postOutterEvent.Invoke(s_no);
                        t_lInfo.postOutterEvent.RemoveListener(t_lInfo.postOutterListener);
                        t_lInfo.postOutterEvent = null;
                    }
                }
            }
            catch (Exception e)
            {
                // Errors from closing or from the caller's listener are logged here instead of
                // being passed back into the popup's event.
                Debug.Log("PopupMngr.OutterCallback.Execption  e: " + e);
                Debug.LogException(e);
            }
        }



        //  리스너 인포를 추가한다.
        //  s_callback: PopupMngr의 리스너
        //  s_listener: 사용자가 추가로 넣는 리스너
        static ListenerInfo AddListenerInfo(ICstmPopup s_popVw, UnityAction<int> s_callback, UnityAction<int> s_listener = null)
        {
            // Ties a view to the manager callback it calls and to an optional caller listener,
            // then stores the pair in lstnrInfoLst.
            ListenerInfo t_lInfo = new ListenerInfo();
            t_lInfo.innerAction = s_callback;
            t_lInfo.refPopVw = s_popVw;

            // From here on, the popup's event calls the manager's callback, such as
            // CallbackNotice, which leads to OutterCallback.
            t_lInfo.refPopVw.StartListening(s_callback);
            t_lInfo.outterListener = s_listener;

            // With no caller listener there is no outterEvent, so RemoveListener has nothing to
            // move and OutterCallback only closes the popup.
            if (t_lInfo.outterListener != null)
            {
                t_lInfo.outterEvent = new MyIntEvent();
                t_lInfo.outterEvent.AddListener(t_lInfo.outterListener);
            }

            Instance.lstnrInfoLst.Add(t_lInfo);
            return t_lInfo;
        }
        //  메모리 관리. 외부의 리스너가 이벤트를 실행 후 리스너를 지우고 등록된 메서드를 실행한다.
        //  연속해서 다른 이벤트에 리스너를 추가할 수 있도록한다.
        static void RemoveListener(ListenerInfo s_lstnrInfo)
        {
            // A postOutterEvent left from an earlier close is detached first, so at most one
            // pending caller listener is kept.
            if (s_lstnrInfo.postOutterEvent != null)
            {
                s_lstnrInfo.postOutterEvent.RemoveListener(s_lstnrInfo.postOutterListener);
                s_lstnrInfo.postOutterEvent = null;
                s_lstnrInfo.postOutterListener = null;
            }

            if (s_lstnrInfo.outterEvent != null)
            {
                // A new event holding only the caller's listener, taken over from outterEvent,
                // which is detached and dropped below.
                s_lstnrInfo.postOutterEvent = new MyIntEvent();
                s_lstnrInfo.postOutterListener = s_lstnrInfo.outterListener;
                s_lstnrInfo.postOutterEvent.AddListener(s_lstnrInfo.postOutterListener);

                s_lstnrInfo.outterEvent.RemoveListener(s_lstnrInfo.outterListener);
            }

            s_lstnrInfo.outterListener = null;
            s_lstnrInfo.outterEvent = null;
            // After this, postOutterEvent is the only field that still refers to the caller's
            // listener.
            s_lstnrInfo.refPopVw = null;
        }

        /// <summary>
        /// Linear search that returns the first entry whose stored view equals s_popVw, or null
        /// when none matches or the list is empty.
        /// </summary>
        static ListenerInfo GetListenerInfo(ICstmPopup s_popVw)
        {
            ListenerInfo t_lstnrInfo = null;
            for (int i = 0; i < Instance.lstnrInfoLst.Count; i++)
            {
                if (Instance.lstnrInfoLst[i].refPopVw.Equals(s_popVw))
                {
                    t_lstnrInfo = Instance.lstnrInfoLst[i];
                    break;
                }
            }
            return t_lstnrInfo;
        }
        //  공지사항 팝업창 띄우기
        public static void DrawNoticePopup(string _head, string _body, POPUPSTYLE s_style, UnityAction<int> s_listener = null)
        {
            // Every Draw method follows this pattern: look up the info, build the popup if it is
            // closed, and start the draw coroutine on the popup's own component so that closing
            // the popup stops it.
            PopupInfo t_popInfo;
            Instance.dicPopup.TryGetValue(POPUPNAME.NOTICE, out t_popInfo);
            Debug.Log("PopupMngr.DrawNoticePopup.0  _head: " + _head + "  Instance.popVw: " + t_popInfo.popVw);
            MakePopup(t_popInfo, s_listener);
            (t_popInfo.popVw as ModePopBase).StartCoroutine(Instance.CoroutineDrawNotice(_head, _body, s_style));
        }
        /// <summary>
        /// Polls the view every 0.01 s until it is ready, then passes the text and style to it and
        /// draws it.
        /// </summary>
        IEnumerator CoroutineDrawNotice(string _head, string _body, POPUPSTYLE s_style)
        {
            PopupInfo t_popInfo;
            Instance.dicPopup.TryGetValue(POPUPNAME.NOTICE, out t_popInfo);
            while (t_popInfo.popVw.IsReady() == false)
            {
                yield return new WaitForSeconds(0.01f);
            }
            (t_popInfo.popVw as PopupNotice).InitUI(_head, _body, s_style);
            OnDrawPopup(t_popInfo.popVw);
        }
        /// <summary>
        /// Registered in Awake as the Notice popup's manager callback.
        /// </summary>
        void CallbackNotice(int s_no)
        {
            Debug.Log("PopupMngr.CallbackNotice.0  s_no: " + s_no);
            OutterCallback(POPUPNAME.NOTICE, s_no);
        }

        /// <summary>
        /// Does nothing unless GameManager.IsDebugMode is set; otherwise it shows a Notice popup
        /// with no listener and adds the body to the debug log.
        /// </summary>
        public static void DebugPopup(string _head, string _body, POPUPSTYLE s_style)
        {
            if (GameManager.IsDebugMode)
            {
                DrawNoticePopup(_head, _body, s_style);
                DebugUIMngr.AddDebugLog(_body);
            }
        }



        //  다운로드 팝업창 띄우기
        public static void DrawDownloadPopup(int s_doneCnt, int s_totalCnt, UnityAction<int> s_listener = null)
        {
            // The counts go to the view once it is ready; the listener argument passed to the
            // coroutine is not used there.
            Debug.Log("PopupMngr.DrawDownloadPopup.0  s_doneCnt: " + s_doneCnt + "  s_totalCnt: " + s_totalCnt);
            PopupInfo t_popInfo;
            Instance.dicPopup.TryGetValue(POPUPNAME.DOWNLOAD, out t_popInfo);
            MakePopup(t_popInfo, s_listener);
            (t_popInfo.popVw as ModePopBase).StartCoroutine(Instance.CoroutineDrawDownload(s_doneCnt, s_totalCnt, s_listener));
        }
        IEnumerator CoroutineDrawDownload(int s_doneCnt, int s_totalCnt, UnityAction<int> s_listener = null)
        {
            PopupInfo t_popInfo;
            Instance.dicPopup.TryGetValue(POPUPNAME.DOWNLOAD, out t_popInfo);
            while (t_popInfo.popVw.IsReady() == false)
            {
                yield return new WaitForSeconds(0.01f);
            }
            (t_popInfo.popVw as PopupDownload).InitUI(s_doneCnt, s_totalCnt);
            OnDrawPopup(t_popInfo.popVw);
        }
        void CallbackDownload(int s_no = 0)
        {
            Debug.Log("PopupMngr.CallbackDownload.0");
            OutterCallback(POPUPNAME.DOWNLOAD, s_no);

        }
        /// <summary>
        /// Sends the word list at once, without waiting for readiness, and only while the Download
        /// popup is open; when it is closed the call does nothing.
        /// </summary>
        public static void DownloadPopupSetWordList(List<Quiz> s_arrWord)
        {
            PopupInfo t_popInfo;
            POPUPNAME t_popNm = POPUPNAME.DOWNLOAD;
            Instance.dicPopup.TryGetValue(t_popNm, out t_popInfo);
            Debug.Log("PopupMngr.DownloadPopupSetWordList.0  t_popInfo.popVw: " + t_popInfo.popVw);
            if (t_popInfo.popVw != null)
                (t_popInfo.popVw as PopupDownload).SetWordList(s_arrWord);
        }

        /// <summary>
        /// s_time, 2.4 unless the caller gives another value, is passed to the Ready view's InitUI
        /// together with the label.
        /// </summary>
        public static void DrawReadyPopup(string s_guideLbl, float s_time = 2.4f, UnityAction<int> s_listener = null)
        {
            PopupInfo t_popInfo;
            Instance.dicPopup.TryGetValue(POPUPNAME.READY, out t_popInfo);
            MakePopup(t_popInfo, s_listener);
            (t_popInfo.popVw as ModePopBase).StartCoroutine(Instance.CoroutineDrawReady(s_guideLbl, s_time, s_listener));
        }
        IEnumerator CoroutineDrawReady(string s_guideLbl, float s_time, UnityAction<int> s_listener = null)
        {
            PopupInfo t_popInfo;
            Instance.dicPopup.TryGetValue(POPUPNAME.READY, out t_popInfo);
            while (t_popInfo.popVw.IsReady() == false)
            {
                yield return new WaitForSeconds(0.01f);
            }
            (t_popInfo.popVw as PopupReady).InitUI(s_guideLbl, s_time);
            OnDrawPopup(t_popInfo.popVw);
        }
        void CallbackReady(int s_no = 0)
        {
            Debug.Log("PopupMngr.CallbackReady.0");
            OutterCallback(POPUPNAME.READY, s_no);
        }
        //  단계 팝업창 띄우기
        public static void DrawStepPopup(int s_unitNo, int s_lssnNo, Category s_ctgr, UnityAction<int> s_listener)
        {
            PopupInfo t_popInfo;
            Instance.dicPopup.TryGetValue(POPUPNAME.STEP, out t_popInfo);
            MakePopup(t_popInfo, s_listener);
            (t_popInfo.popVw as ModePopBase).StartCoroutine(Instance.CoroutineDrawStepVw(s_unitNo, s_lssnNo, s_ctgr));
        }
        IEnumerator CoroutineDrawStepVw(int s_unitNo, int s_lssnNo, Category s_ctgr)
        {
            PopupInfo t_popInfo;
            Instance.dicPopup.TryGetValue(POPUPNAME.STEP, out t_popInfo);
            while (t_popInfo.popVw.IsReady() == false)
            {
                yield return new WaitForSeconds(0.01f);
            }
            (t_popInfo.popVw as PopupStepVw).InitUI(s_unitNo, s_lssnNo, s_ctgr);
            OnDrawPopup(t_popInfo.popVw);
        }
        public void CallbackStepVw(int s_no)
        {
            Debug.Log("PopupMngr.CallbackStepVw.0");
            OutterCallback(POPUPNAME.STEP, s_no);
        }
        //  단계 세팅 팝업창 띄우기
        public static void DrawStepSettingPopup(UnityAction<int> s_listener)
        {
            PopupInfo t_popInfo;
            Instance.dicPopup.TryGetValue(POPUPNAME.SETTING, out t_popInfo);
            MakePopup(t_popInfo, s_listener);
            (t_popInfo.popVw as ModePopBase).StartCoroutine(Instance.CoroutineDrawSettingVw());
        }
        IEnumerator CoroutineDrawSettingVw()
        {
            PopupInfo t_popInfo;
            Instance.dicPopup.TryGetValue(POPUPNAME.SETTING, out t_popInfo);

            while (t_popInfo.popVw.IsReady() == false)
            {
                yield return new WaitForSeconds(0.01f);
            }
            (t_popInfo.popVw as PopupSettingVw).InitUI();
            OnDrawPopup(t_popInfo.popVw);
        }
        void CallbackSettingVw(int s_no)
        {
            Debug.Log("PopupMngr.CallbackSettingVw.0  s_no: " + s_no);
            OutterCallback(POPUPNAME.SETTING, s_no);
        }

        //  단계 옵션세팅 팝업창 띄우기
        public static void DrawStepMoleSettingPopup(bool isLobby, int s_unitNo, int s_lssnNo, UnityAction<int> s_listener)
        {
            Debug.Log("PopupMngr.DrawStepMoleSettingPopup.0  s_unitNo: " + s_unitNo + "  s_lssnNo: " + s_lssnNo);
            PopupInfo t_popInfo;
            Instance.dicPopup.TryGetValue(POPUPNAME.MOLE_SETTING, out t_popInfo);
            MakePopup(t_popInfo, s_listener);
            (t_popInfo.popVw as ModePopBase).StartCoroutine(Instance.CoroutineDrawMoleSettingVw(isLobby, s_unitNo, s_lssnNo));
        }
        IEnumerator CoroutineDrawMoleSettingVw(bool isLobby, int s_unitNo, int s_lssnNo)
        {
            PopupInfo t_popInfo;
            Instance.dicPopup.TryGetValue(POPUPNAME.MOLE_SETTING, out t_popInfo);
            while (t_popInfo.popVw.IsReady() == false)
            {
                yield return new WaitForSeconds(0.01f);
            }
            (t_popInfo.popVw as PopupMoleSettingVw).InitUI(isLobby, s_unitNo, s_lssnNo);
            OnDrawPopup(t_popInfo.popVw);
        }
        void CallbackMoleSettingVw(int s_no)
        {
            Debug.Log("PopupMngr.CallbackMoleSettingVw.0  s_no: " + s_no);
            OutterCallback(POPUPNAME.MOLE_SETTING, s_no);
        }

        //  단계 옵션 팝업창 띄우기
        public static void DrawStepOptionPopup(UnityAction<int> s_listener)
        {
            PopupInfo t_popInfo;
            Instance.dicPopup.TryGetValue(POPUPNAME.STEPOPTION, out t_popInfo);
            MakePopup(t_popInfo, s_listener);
            (t_popInfo.popVw as ModePopBase).StartCoroutine(Instance.CoroutineDrawStepOptionVw());
        }
        IEnumerator CoroutineDrawStepOptionVw()
        {
            PopupInfo t_popInfo;
            Instance.dicPopup.TryGetValue(POPUPNAME.STEPOPTION, out t_popInfo);
            while (t_popInfo.popVw.IsReady() == false)
            {
                yield return new WaitForSeconds(0.01f);
            }
            (t_popInfo.popVw as PopupStepOptionVw).InitUI();
            OnDrawPopup(t_popInfo.popVw);
        }
        public void CallbackStepOptionVw(int s_no)
        {
            Debug.Log("PopupMngr.CallbackStepOptionVw.0");
            OutterCallback(POPUPNAME.STEPOPTION, s_no);
        }

        // 녹음 결과 팝업창 띄우기
        public static void DrawRecordResultPopup(float s_score, string s_sntnc, string s_similarSntnc, AudioClip s_playAudioClip, AudioClip s_recAudioClip, UnityAction<int> s_listener)
        {
            PopupInfo t_popInfo;
            Instance.dicPopup.TryGetValue(POPUPNAME.RECORDRESULT, out t_popInfo);
            MakePopup(t_popInfo, s_listener);
            (t_popInfo.popVw as ModePopBase).StartCoroutine(Instance.CoroutineDrawRcrdRsltVw(s_score, s_sntnc, s_similarSntnc, s_playAudioClip, s_recAudioClip, s_listener));
        }
        IEnumerator CoroutineDrawRcrdRsltVw(float s_score, string s_sntnc, string s_similarSntnc, AudioClip s_playAudioClip, AudioClip s_recAudioClip, UnityAction<int> s_listener = null)
        {
            PopupInfo t_popInfo;
            Instance.dicPopup.TryGetValue(POPUPNAME.RECORDRESULT, out t_popInfo);
            while (t_popInfo.popVw.IsReady() == false)
            {
                yield return new WaitForSeconds(0.01f);
            }
            (t_popInfo.popVw as PopupRcrdRsltVw).InitUI(s_score, s_sntnc, s_similarSntnc, s_playAudioClip, s_recAudioClip);
            OnDrawPopup(t_popInfo.popVw);
        }
        void CallbackRcrdRsltVw(int s_no)
        {
            Debug.Log("PopupMngr.CallbackRcrdRsltVw.0  s_idx: " + s_no);
            OutterCallback(POPUPNAME.RECORDRESULT, s_no);
        }

        //  학습결과 팝업창 띄우기
        public static void DrawStudyResultPopup(StudyInfo s_stdInfo, CnttStudyLog s_stdLog, int s_scoreTp, UnityAction<int> s_listener)
        {
            PopupInfo t_popInfo;
            Instance.dicPopup.TryGetValue(POPUPNAME.STUDYRESULT, out t_popInfo);
            MakePopup(t_popInfo, s_listener);
            (t_popInfo.popVw as ModePopBase).StartCoroutine(Instance.CoroutineDrawStdRsltVw(s_stdInfo, s_stdLog, s_scoreTp, s_listener));
        }
        IEnumerator CoroutineDrawStdRsltVw(StudyInfo s_stdInfo, CnttStudyLog s_stdLog, int s_scoreTp, UnityAction<int> s_listener = null)
        {
            PopupInfo t_popInfo;
            Instance.dicPopup.TryGetValue(POPUPNAME.STUDYRESULT, out t_popInfo);
            while (t_popInfo.popVw.IsReady() == false)
            {
                yield return new WaitForSeconds(0.01f);
            }
            (t_popInfo.popVw as PopupStdRsltVw).InitUI(s_stdInfo, s_stdLog, s_scoreTp);
            OnDrawPopup(t_popInfo.popVw);
        }
        void CallbackStdRsltVw(int s_no)
        {
            Debug.Log("PopupMngr.CallbackStdRsltVw.0  s_no: " + s_no);
            OutterCallback(POPUPNAME.STUDYRESULT, s_no);
        }
        //  인물 선택 팝업창 띄우기
        public static void DrawChrSelPopup(Category s_ctgr, List<Talker> s_talkerLst, bool s_isCancelEnable, UnityAction<int> s_listener)
        {
            PopupInfo t_popInfo;
            Instance.dicPopup.TryGetValue(POPUPNAME.CHRSELECT, out t_popInfo);
            MakePopup(t_popInfo, s_listener);
            (t_popInfo.popVw as ModePopBase).StartCoroutine(Instance.CoroutineDrawChrSelVw(s_ctgr, s_talkerLst, s_isCancelEnable, s_listener));
        }
        IEnumerator CoroutineDrawChrSelVw(Category s_ctgr, List<Talker> s_talkerLst, bool s_isCancelEnable, UnityAction<int> s_listener = null)
        {
            PopupInfo t_popInfo;
            Instance.dicPopup.TryGetValue(POPUPNAME.CHRSELECT, out t_popInfo);
            while (t_popInfo.popVw.IsReady() == false)
            {
                yield return new WaitForSeconds(0.01f);
            }
            (t_popInfo.popVw as PopupChrSelVw).InitUI(s_ctgr, s_talkerLst, s_isCancelEnable);
            OnDrawPopup(t_popInfo.popVw);
        }
        void CallbackChrSelVw(int s_no)
        {
            Debug.Log("PopupMngr.CallbackChrSelVw.0  s_no: " + s_no);
            OutterCallback(POPUPNAME.CHRSELECT, s_no);
        }

        //  조명처리
        public static void DrawDimPopup(bool s_isCancelEnable, UnityAction<int> s_listener = null)
        {
            PopupInfo t_popInfo;
            Instance.dicPopup.TryGetValue(POPUPNAME.DIM, out t_popInfo);
            MakePopup(t_popInfo, s_listener);
            (t_popInfo.popVw as ModePopBase).StartCoroutine(Instance.CoroutineDrawDimVw(s_isCancelEnable, s_listener));
        }
        IEnumerator CoroutineDrawDimVw(bool s_isCancelEnable, UnityAction<int> s_listener = null)
        {
            PopupInfo t_popInfo;
            Instance.dicPopup.TryGetValue(POPUPNAME.DIM, out t_popInfo);
            while (t_popInfo.popVw.IsReady() == false)
            {
                yield return new WaitForSeconds(0.01f);
            }
            (t_popInfo.popVw as PopupDimVw).InitUI(s_isCancelEnable);
            OnDrawPopup(t_popInfo.popVw);
        }
        /// <summary>
        /// Registered in Awake as the Dim popup's manager callback; the number from the view
        /// reaches OutterCallback as it is.
        /// </summary>
        void CallbackDimVw(int s_no)
        {
            Debug.Log("PopupMngr.CallbackDimVw.0  s_no: " + s_no);
            OutterCallback(POPUPNAME.DIM, s_no);
        }


    }
}
