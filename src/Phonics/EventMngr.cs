/*
 * Two event hubs. DirectEvent is a set of static C# events, each paired with a method that raises
 * it, carrying typed payloads for scene changes, pause and the mole game: questions, hammer,
 * score, coin, combo, UI messages and result. EventMngr is a persistent singleton component
 * holding a string-keyed dictionary of parameterless UnityEvents. StartListening adds a listener
 * under a name, TriggerEvent invokes everything registered under that name, and StopListening
 * removes one listener. The public string fields are the names callers agree on, and matching is
 * by string value, not by field name.
 */
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine;

namespace Phonics
{
	/// <summary>
	/// Each raise method uses a null-conditional invoke, so raising an event with no subscribers
	/// does nothing. The events are static, so a subscriber that is destroyed stays referenced
	/// until it unsubscribes.
	/// </summary>
	public class DirectEvent
	{
        public static event System.Action<string> OnChangeScene;
        public static void ChangeScene(string sceneName) {
            OnChangeScene?.Invoke(sceneName);
        }

        public static event System.Action<bool> OnPause;
        public static void Pause(bool isPause) {
            OnPause?.Invoke(isPause);
        }

        public static event System.Action<System.Type> OnMoleChangeSceneStateEnter;
		public static void MoleChangeSceneStateEnter(System.Type stateType)
		{
			OnMoleChangeSceneStateEnter?.Invoke(stateType);
		}
		public static event System.Action<System.Type> OnMoleChangeSceneStateLeave;
		public static void MoleChangeSceneStateLeave(System.Type stateType)
		{
			OnMoleChangeSceneStateLeave?.Invoke(stateType);
		}
		public static event System.Action OnMoleShowResultQuestion;
		public static void MoleShowResultQuestion()
		{
			OnMoleShowResultQuestion?.Invoke();
		}
		public static event System.Action<DataMoleOption.Quesion> OnMoleShowNextQuestion;
		public static void MoleShowNextQuestion(DataMoleOption.Quesion quesion)
		{
			OnMoleShowNextQuestion?.Invoke(quesion);
		}
		public static event System.Action<DataMoleOption.QuesionWord> OnMoleSmashQuestion;
		public static void MoleSmashQuestion(DataMoleOption.QuesionWord quesionWord)
		{
			OnMoleSmashQuestion?.Invoke(quesionWord);
		}
		public static event System.Action<Vector2, RectTransform> OnMoleHammerSmash;
		public static void MoleHammerSmash(Vector2 screenPosition, RectTransform hammerRectTransform)
		{
			OnMoleHammerSmash?.Invoke(screenPosition, hammerRectTransform);
		}
		public static event System.Action<MoleManager.HammerType> OnMoleHammerChanged;
		public static void MoleHammerChanged(MoleManager.HammerType hammerType)
		{
			OnMoleHammerChanged?.Invoke(hammerType);
		}
		public static event System.Action<bool> OnMoleHammerShow;
		public static void MoleHammerShow(bool isShow)
		{
			OnMoleHammerShow?.Invoke(isShow);
		}
		public static event System.Action OnMoleHammerMagic;
		public static void MoleHammerMagic()
		{
			OnMoleHammerMagic?.Invoke();
		}
		public static event System.Action<int> OnMoleNotifyCurrentScore;
		public static void MoleNotifyCurrentScore(int currentScore)
		{
			OnMoleNotifyCurrentScore?.Invoke(currentScore);
		}
		public static event System.Action<int> OnMoleNotifyCurrentCoin;
		public static void MoleNotifyCurrentCoin(int currentCoin)
		{
			OnMoleNotifyCurrentCoin?.Invoke(currentCoin);
		}
		public static event System.Action<int> OnMoleNotifyCurrentComboCount;
		public static void MoleNotifyCurrentComboCount(int currentComboCount)
		{
			OnMoleNotifyCurrentComboCount?.Invoke(currentComboCount);
		}
		public static event System.Action<string> OnMoleNotifyUI;
		public static void MoleNotifyUI(string message)
		{
			OnMoleNotifyUI?.Invoke(message);
		}
		public static event System.Action<bool> OnMoleShowResult;
		public static void MoleShowResult(bool isShow)
		{
			OnMoleShowResult?.Invoke(isShow);
		}

	}

    public class EventMngr : MonoBehaviour
	{
		#region for event handle
		/// <summary>
		/// Names used for readiness, login and mole game start and end; any string works as long as
		/// the trigger and the listener use the same one.
		/// </summary>
		public static string CHECK_SYSTEM_READY = "CHECK_SYSTEM_READY";
		public static string CHECK_CONFIG_READY = "CHECK_CONFIG_READY";
		public static string CHECK_TODOLIST_READY = "CHECK_TODOLIST_READY";
		public static string INIT_LOGIN_DONE = "INIT_LOGIN_DONE";
		public static string INIT_MYBOOK_UNITLIST_DONE = "INIT_MYBOOK_UNITLIST_DONE";
		public static string INIT_MYBOOK_DSC_DONE = "INIT_MYBOOK_DSC_DONE";
		public static string INIT_GAME_MOLE_START_DONE = "INIT_GAME_MOLE_START_DONE";
		public static string INIT_GAME_MOLE_END_DONE = "INIT_GAME_MOLE_END_DONE";

		public static string REGIST_STUDY_LOG_DONE = "REGIST_STUDY_LOG_DONE";
        /// <summary>
        /// The value differs from the field name; listeners and triggers match on this string
        /// value.
        /// </summary>
        public static string REGIST_BOOKSTUDY_COMPLETE_DONE = "REGIST_STUDY_COMPLETE_LOG_DONE";
		public static string REGIST_STUDY_LOG_FAIL = "REGIST_STUDY_LOG_FAIL";
        public static string REGIST_BOOKSTUDY_COMPLETE_FAIL = "REGIST_STUDY_COMPLETE_LOG_FAIL";
		public static string FILEDOWNLOAD_DONE = "FILEDOWNLOAD_DONE";
		public static string ERROR_NETWORK_ONCE = "ERROR_NETWORK_ONCE";
		public static string ERROR_NETWORK_FAILED = "ERROR_NETWORK_FAILED";
		public static string ERROR_FILEIO = "ERROR_FILEIO";
		public static string ERROR_EXCEPTION = "ERROR_EXCEPTION";
		public static string POPUP_DRAWN = "POPUP_DRAWN";
		public static string POPUP_DRAW_SELTALKER = "POPUP_DRAW_SELTALKER";
		public static string POPUP_CLOSED = "POPUP_CLOSED";
		public static string FETCH_SOUNDFILE_DONE = "FETCH_SOUNDFILE_DONE";
		

		public static string CHANGED_REALSERVICE_STATE = "CHANGED_REALSERVICE_STATE";
		public static string CHANGED_ONLINE_STATE = "CHANGED_ONLINE_STATE";

		public static string CHANGED_ONLY_USE_LOCALDUMMY_STATE = "CHANGED_ONLY_USE_LOCALDUMMY_STATE";

		public static string CHANGE_DESCRIPTIONDRAW_STATE = "CHANGE_DESCRIPTIONDRAW_STATE";
		public static string ONCHANGED_DESCRIPTIONDRAW_STATE = "ONCHANGED_DESCRIPTIONDRAW_STATE";

		public static string CHANGE_MIC_STATE = "CHANGE_MIC_STATE";
		public static string ONCHANGED_MIC_STATE = "ONCHANGED_MIC_STATE";
					
		public static string PLAY_QUIZMAINSENTENCE_SOUND = "PLAY_QUIZMAINSENTENCE_SOUND";
		public static string PLAY_QUIZMAINSENTENCE_SKIP = "PLAY_QUIZMAINSENTENCE_SKIP";
		public static string PLAY_QUIZMAINSENTENCE_RECORD = "PLAY_QUIZMAINSENTENCE_RECORD";
		public static string PLAY_QUIZMAINSENTENCE_REWIND = "PLAY_QUIZMAINSENTENCE_REWIND";
		public static string PLAY_QUIZMAINSENTENCE_REWINDALL = "PLAY_QUIZMAINSENTENCE_REWINDALL";
		//for toggle of sound group(enabled)
		public static string SOUNDCONTROL_ENABLED = "SOUNDCONTROL_ENABLED";
		public static string SOUNDCONTROL_DISABLED = "SOUNDCONTROL_DISABLED";
		public static string SOUNDCONTROL_PLAY = "SOUNDCONTROL_PLAY";
		public static string SOUNDCONTROL_RESUME = "SOUNDCONTROL_RESUME";
		public static string ONSOUNDCONTROL_RESUMED = "ONSOUNDCONTROL_RESUMED";
		public static string SOUNDCONTROL_PAUSE = "SOUNDCONTROL_PAUSE";
		public static string ONSOUNDCONTROL_PAUSED = "ONSOUNDCONTROL_PAUSED";
		public static string SOUNDCONTROL_STOP = "SOUNDCONTROL_STOP";
		
		#endregion

		private static EventMngr _instance = null;
		private Dictionary<string, UnityEvent> eventDictionary;
		/// <summary>
		/// Create sets this to true once the dictionary exists; nothing in this class reads it.
		/// </summary>
		public bool isReady = false;		//false 로 하면 메인화면까지 오면서 여기서 싱글톤을 생성하는데 오류가 남 원인불명

	public static EventMngr instance 
	{
		get
		{
			// A found or created instance goes through Create, which allocates the event
			// dictionary.
			if(!_instance) {
				// A destroyed manager counts as null here and is replaced. An EventMngr already in
				// the scene is used in preference to creating a new container.
				_instance = FindObjectOfType(typeof(EventMngr)) as EventMngr;
				if (_instance == null) 
				{
					GameObject container = new GameObject();
					container.name = "EventMngrContainer";
					Debug.Log("EventMngr.instance.get a.2  _instance: " + _instance);	//1번째 느낌표 << false
					_instance = container.AddComponent(typeof(EventMngr)) as EventMngr;	//여기에서 메모리를 할당
					Debug.Log("EventMngr.instance.get  a.3  _instance: " + _instance + "  ! is false: "
						+ ((bool)_instance).ToString());	//1번째 느낌표 << false
				}
				_instance.Create();
			}
			return _instance; 
		}
	}

	/// <summary>
	/// Reading instance here makes sure a manager placed in the scene gets Create called before
	/// anything listens; the null branch only logs.
	/// </summary>
	void Awake()
	{
		Debug.Log("EventMngr.Awake.a.0  start");	//이 위치에서 _instance 가 null 이면 메모리 할당이 에러

		Debug.Log("EventMngr.Awake.a.1  instance: " + instance);	//이상하게 이곳에서 null 이다
		if(instance == null) {
			Debug.Log("EventMngr.Awake.a.2  instance is null    try instance: " + instance);	//!instance 여기서도 null이다 기본스크립트순서에 의해 Awake가 중복됨.
		}
		// Keeps the whole GameObject across scene loads, so registered listeners stay in the
		// dictionary until they are removed.
		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// The null check keeps existing registrations if Create runs more than once.
	/// </summary>
	private void Create()
	{
		if (eventDictionary == null) 
		{
			eventDictionary = new Dictionary<string, UnityEvent>();
		}
		isReady = true;
	}

	/// <summary>
	/// The first listener for a name creates its UnityEvent and stores it; later listeners are
	/// appended to that event. Going through instance creates the manager if needed, so listening
	/// works before any EventMngr exists in the scene.
	/// </summary>
	public static void StartListening(string eventName, UnityAction listener)
	{
		UnityEvent thisEvent = null;
		if (instance.eventDictionary.TryGetValue (eventName, out thisEvent))
		{
			thisEvent.AddListener (listener);
		} 
		else 
		{
			thisEvent = new UnityEvent ();
			thisEvent.AddListener (listener);
			instance.eventDictionary.Add (eventName, thisEvent);
		}
	}

	public static void StopListening(string eventName, UnityAction listener)
	{
		// Returns early without creating a manager, so unsubscribing during teardown, after the
		// manager is destroyed, does nothing. A name with no entry is ignored, and an entry whose
		// listeners have all been removed stays in the dictionary.
		if (_instance == null) return;
		UnityEvent thisEvent = null;
		if (instance.eventDictionary.TryGetValue (eventName, out thisEvent))
		{
			thisEvent.RemoveListener (listener);
		}
	}

	/// <summary>
	/// Triggering a name that nobody has listened to does nothing. Listeners run synchronously, and
	/// names must match exactly, including case.
	/// </summary>
	public static void TriggerEvent(string eventName)
	{
		UnityEvent thisEvent = null;
		if (instance.eventDictionary.TryGetValue (eventName, out thisEvent))
		{
			thisEvent.Invoke ();
		}
	}
}
}
