/*
 * A second string-keyed event hub like EventMngr, except that every event carries one string
 * argument. ExtStrEvent is the serializable UnityEvent<string> stored for each name. The static
 * StartListening, StopListening and TriggerEvent methods reach the dictionary through a
 * find-or-create singleton. This dictionary is separate from EventMngr's, so POPUP_DRAWN and
 * POPUP_CLOSED triggered here reach only listeners registered here, even though the strings are
 * equal.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

namespace Phonics
{
    [System.Serializable] public class ExtStrEvent : UnityEvent<string> { }

    public class ExtEventMngr : MonoBehaviour
    {
        #region for event handle
        public static string CHANGE_SELTALKER = "CHANGE_SELTALKER";
        public static string ONCHANGE_SELTALKER = "ONCHANGE_SELTALKER";
        public static string CHANGE_READMODE = "CHANGE_READMODE";

        /// <summary>
        /// The value differs from the field name; matching uses the value.
        /// </summary>
        public static string TIMEOUT_COMMANDRESPONSE = "TIMEOUT_REGISTSTUDYLOG";
        public static string ERROR_COMMAND = "ERROR_COMMAND";
        public static string POPUP_DRAWN = "POPUP_DRAWN";
        public static string POPUP_CLOSED = "POPUP_CLOSED";
        #endregion

        private static ExtEventMngr _instance = null;
        /// <summary>
        /// One ExtStrEvent per event name, created when StartListening first sees that name.
        /// </summary>
        private Dictionary<string, ExtStrEvent> eventDictionary;
        public bool isReady = false;		//false 로 하면 메인화면까지 오면서 여기서 싱글톤을 생성하는데 오류가 남 원인불명

        /// <summary>
        /// Same find-or-create pattern as EventMngr; the instance found or created here gets its
        /// dictionary through Create.
        /// </summary>
        public static ExtEventMngr instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = FindObjectOfType(typeof(ExtEventMngr)) as ExtEventMngr;
                    if (_instance == null)
                    {
                        GameObject container = new GameObject();
                        container.name = "ExtEventMngrContainer";
                        Debug.Log("ExtEventMngr.instance.get a.2  _instance: " + _instance);	//1번째 느낌표 << false
                        _instance = container.AddComponent(typeof(ExtEventMngr)) as ExtEventMngr;	//여기에서 메모리를 할당
                        Debug.Log("ExtEventMngr.instance.get  a.3  _instance: " + _instance + "  ! is false: "
                            + ((bool)_instance).ToString());	//1번째 느낌표 << false
                    }
                    _instance.Create();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Calling instance here runs Create for a manager placed in the scene; the object then
        /// persists across scene loads.
        /// </summary>
        void Awake()
        {
            Debug.Log("EventMngr.Awake.a.0  start");	//이 위치에서 _instance 가 null 이면 메모리 할당이 에러

            Debug.Log("EventMngr.Awake.a.1  instance: " + instance);	//이상하게 이곳에서 null 이다
            if (instance == null)
            {
                Debug.Log("EventMngr.Awake.a.2  instance is null    try instance: " + instance);	//!instance 여기서도 null이다 기본스크립트순서에 의해 Awake가 중복됨.
            }
            DontDestroyOnLoad(this);
        }

        private void Create()
        {
            if (eventDictionary == null)
            {
                eventDictionary = new Dictionary<string, ExtStrEvent>();
            }
            isReady = true;
        }

        /// <summary>
        /// Registers a UnityAction&lt;string&gt;; the first listener for a name creates and stores
        /// its ExtStrEvent. Calling this creates the manager if none exists.
        /// </summary>
        public static void StartListening(string eventName, UnityAction<string> listener)
        {
            ExtStrEvent thisEvent = null;
            if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
            {
                thisEvent.AddListener(listener);
            }
            else
            {
                thisEvent = new ExtStrEvent();
                thisEvent.AddListener(listener);
                instance.eventDictionary.Add(eventName, thisEvent);
            }
        }

        public static void StopListening(string eventName, UnityAction<string> listener)
        {
            // Returns without creating a manager when none exists or it was destroyed, so teardown
            // code can unsubscribe without side effects.
            if (_instance == null) return;
            ExtStrEvent thisEvent = null;
            if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
            {
                thisEvent.RemoveListener(listener);
            }
        }

        /// <summary>
        /// Passes param to every listener under the name, or the default when param is omitted; an
        /// unknown name does nothing.
        /// </summary>
        public static void TriggerEvent(string eventName, string param = "")
        {
            ExtStrEvent thisEvent = null;
            if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
            {
                thisEvent.Invoke(param);
            }
        }
    }
}
