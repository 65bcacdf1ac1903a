/*
 * Drives the header bar of a quiz or study screen. It wires its child buttons to click coroutines,
 * shows or hides the quiz counter, trial hearts, score pane and repeat markers, and mirrors
 * sound-control events onto a pause/resume button pair. Every piece is located by child name
 * through transform.Find each time it is used, so the child names are part of the contract.
 * InitUsable must run before the quiz-count and trial methods, because those check flags that stay
 * false until it sets them. A button click plays a touch sound, waits for a motion effect, then
 * raises an EventMngr event or opens the step popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Phonics{
	public class CsCnttHeader : MonoBehaviour {
		/// <summary>
		/// Bit flags that callers combine into the value passed to InitUsable; for example
		/// USE_QUIZCOUNT | USE_TRIAL = 0x3 turns on both the counter and the hearts.
		/// </summary>
		public static int USE_NONE = 0x0;
		public static int USE_QUIZCOUNT = 0x1;
		public static int USE_TRIAL = 0x2;
		public static int USE_TIMER = 0x4;
		public static int USE_SCOREPANE = 0x8;
		/// <summary>
		/// Set only by InitUsable; until then all four are false, and the guarded setters below do
		/// nothing.
		/// </summary>
		bool isUseQuizCnt;
		bool isUseTrial;
		bool isUseTimer;
		bool isUseScorePane;
		public int ttlQzCnt;
		public int ttlTrialCnt;
		/// <summary>
		/// Children TryItm_0 to TryItm_2 are addressed, so trial requests above 3 are clipped to 3.
		/// </summary>
		private static int MAX_TRIAL_COUNT = 3;
		/// <summary>
		/// Number of RepeatItm_ children that initRepeatCount handles; study plus mission markers
		/// beyond 10 are not drawn.
		/// </summary>
		private static int MAX_REPEAT_CNT = 10;
		float limitSec;

		/// <summary>
		/// Each button is wired only when its child exists, and each lambda looks the child up
		/// again at click time.
		/// </summary>
		void Awake() {
			if (transform.Find("StageBtn") != null) {
				transform.Find("StageBtn").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {
					StartCoroutine(OnClickStepVwPopup(transform.Find("StageBtn").gameObject));
				});
			}
			if (transform.Find("Speaker") != null) {
				transform.Find("Speaker").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {
					StartCoroutine(OnClickSpeakerBtn(transform.Find("Speaker").gameObject));
				});
			}
			if (transform.Find("VwDscrptn") != null) {
				transform.Find("VwDscrptn").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {
					StartCoroutine(OnClickDescrpitionBtn(transform.Find("VwDscrptn").gameObject));
				});
			}
			if (transform.Find("SndCtrl") != null) {
				transform.Find("SndCtrl").Find("ResumeBtn").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {
					StartCoroutine(OnClickSndResumeBtn(transform.Find("SndCtrl").Find("ResumeBtn").gameObject));
				});
				transform.Find("SndCtrl").Find("PauseBtn").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {
					StartCoroutine(OnClickSndPauseBtn(transform.Find("SndCtrl").Find("PauseBtn").gameObject));
				});

				// SndCtrl starts hidden and stays hidden until a SOUNDCONTROL_ENABLED event shows
				// it.
				OnSoundControlDisabledListener();
			}
		}

		public void updateArrange() {
			// Moves only the speaker button, to a fixed anchored position; nothing in this class
			// moves it back.
			transform.Find("Speaker").GetComponent<RectTransform>().anchoredPosition = new Vector3(689.0F, 450F, 0F);
		}

		public void InitCategoryStepInfo(string s_ctgrNm, int s_stepNo){
			// The label joins the category name, a dash and the step number, so category "A" with
			// step 3 gives "A - 3".
			transform.Find("StageBtn").Find("Label").GetComponent<UnityEngine.UI.Text>().text = s_ctgrNm + " - " + s_stepNo;
		}

		/*
		- 0x01 : Quiz Count
		- 0x02 : try chance Count 'Heart'
		- 0x04 : Timer
		*/
		public void InitUsable(int s_value){
			// A flag is on when its bit is present; for example s_value 0x9 turns on the quiz
			// count and the score pane but not trial or timer.
			isUseQuizCnt = (CsCnttHeader.USE_QUIZCOUNT & s_value) > 0;
			isUseTrial = (CsCnttHeader.USE_TRIAL & s_value) > 0;
			isUseTimer = (CsCnttHeader.USE_TIMER & s_value) > 0;
			isUseScorePane = (CsCnttHeader.USE_SCOREPANE & s_value) > 0;

			Debug.Log("CsCnttHeader.initUsable.1   s_value: " + s_value + "  isUseQuizCnt : " + isUseQuizCnt + "  isUseTrial: " + isUseTrial + "  isUseTimer: " + isUseTimer);

			// The timer bit is stored, but it toggles no child here; each of the other three flags
			// toggles one child.
			transform.Find("QNumber").gameObject.SetActive(isUseQuizCnt);
			transform.Find("Trial").gameObject.SetActive(isUseTrial);
			transform.Find("ScorePane").gameObject.SetActive(isUseScorePane);
		}

		/// <summary>
		/// Lays out up to 10 markers in rows of five, study markers first and then mission markers,
		/// using one shared position cursor, and hides the rest. Five or more markers in total
		/// switch to spacing 50, start Y 20 and scale 0.6; fewer use spacing 100, start Y 0 and
		/// scale 1.
		/// </summary>
		public void initRepeatCount(int s_ttlStudyCnt, int s_studyDoneCnt, int s_ttlMissionCnt, int s_missionDoneCnt) {
			GameObject obj = null;
			float swCntX = 0.0F;
			float swSpacing = 100.0F;
			float swStartY = 0.0F;
			float swScale = 1.0F;
			if ((s_ttlStudyCnt + s_ttlMissionCnt) >= 5){
				swSpacing = 50.0F;
				swStartY = 20.0F;
				swScale = 0.6F;

			}
			Vector3 vctr;
			int index = 0;
			for (index = 0; index < Mathf.Min(s_ttlStudyCnt, MAX_REPEAT_CNT); ++index) {
				obj = transform.Find("Repeat").transform.Find("RepeatItm_" + index).gameObject;
				obj.transform.localScale = new Vector3(swScale, swScale, 1.0F);
				obj.SetActive(true);
				// Index 5 starts a second row 55 units lower. Because the index keeps counting
				// across both loops, the wrap falls after the fifth marker overall. With 3 study
				// and 4 mission markers, indices 0–4 sit at x 0 to 200, y 20; index 5 sits at x 0,
				// y -35; index 6 at x 50.
				if ((index > 0) && ((index % 5) == 0)) {
					swCntX = 0;
					swStartY -= 55;
				}
				vctr = new Vector3(swCntX, swStartY, 0.0F);
				SetObjPosition(obj, vctr, swScale);
				swCntX = swCntX + swSpacing;

				obj.transform.Find("missionEImg").gameObject.SetActive(false);
				obj.transform.Find("missionFillImg").gameObject.SetActive(false);
				// The first s_studyDoneCnt study markers show the filled image, and the rest show
				// the empty one.
				if (index < s_studyDoneCnt) {
					obj.transform.Find("studyEImg").gameObject.SetActive(false);
					obj.transform.Find("studyFillImg").gameObject.SetActive(true);
				} else {
					obj.transform.Find("studyEImg").gameObject.SetActive(true);
					obj.transform.Find("studyFillImg").gameObject.SetActive(false);
				}
			}

			// Starts at s_ttlStudyCnt rather than the clipped count, so when study markers alone
			// fill all 10 slots, no mission markers are drawn.
			for (index = s_ttlStudyCnt; index < Mathf.Min(s_ttlStudyCnt + s_ttlMissionCnt, MAX_REPEAT_CNT); ++index) {
				obj = transform.Find("Repeat").transform.Find("RepeatItm_" + index).gameObject;
				obj.transform.localScale = new Vector3(swScale, swScale, 1.0F);
				obj.SetActive(true);
				if ((index > 0) && ((index % 5) == 0)) {
					swCntX = 0;
					swStartY -= 55;
				}
				vctr = new Vector3(swCntX, swStartY, 0.0F);
				SetObjPosition(obj, vctr, swScale);
				swCntX = swCntX + swSpacing;

				obj.transform.Find("studyEImg").gameObject.SetActive(false);
				obj.transform.Find("studyFillImg").gameObject.SetActive(false);
				// The mission done count is offset by the study markers before it; with 3 study
				// markers and 2 missions done, indices 3 and 4 are filled.
				if (index < (s_ttlStudyCnt + s_missionDoneCnt)) {
					obj.transform.Find("missionEImg").gameObject.SetActive(false);
					obj.transform.Find("missionFillImg").gameObject.SetActive(true);
				} else {
					obj.transform.Find("missionEImg").gameObject.SetActive(true);
					obj.transform.Find("missionFillImg").gameObject.SetActive(false);
				}
			}

			// Slots past the used total are hidden; when the total is 10 or more, this loop does
			// nothing.
			for (index = (s_ttlStudyCnt + s_ttlMissionCnt); index < MAX_REPEAT_CNT; ++index) {
				obj = transform.Find("Repeat").transform.Find("RepeatItm_" + index).gameObject;
				obj.SetActive(false);
			}
		}

		private void SetObjPosition(GameObject _obj, Vector3 s_vctr, float s_scale) {
			_obj.transform.localScale = new Vector3(s_scale, s_scale, 1.0F);
			_obj.transform.localPosition = s_vctr;
		}

		/// <summary>
		/// Stores the total even when the counter is off, but writes the total and resets the shown
		/// count to 0 only when it is on.
		/// </summary>
		public void InitTotalQuizCount(int s_ttl){
			ttlQzCnt = s_ttl;
			if(isUseQuizCnt){ 
				transform.Find("QNumber").Find("ttlTxt").GetComponent<UnityEngine.UI.Text>().text = ttlQzCnt + "";
				transform.Find("QNumber").Find("cntTxt").GetComponent<UnityEngine.UI.Text>().text = "0";
			}
			// This log reads QNumber/ttlTxt whatever the flag, so that child must exist even when
			// the quiz count is unused.
			Debug.Log("CsCnttHeader.InitTotalQuizCount.1   ttlQzCnt: " + ttlQzCnt + "  isUseQuizCnt : " + isUseQuizCnt + "  text: " + transform.Find("QNumber").Find("ttlTxt").GetComponent<UnityEngine.UI.Text>().text);
		}
		public void SetCurrentQuizCount(int s_cnt){
			if(isUseQuizCnt){ 
				transform.Find("QNumber").Find("cntTxt").GetComponent<UnityEngine.UI.Text>().text = s_cnt + "";
			}
		}
		/// <summary>
		/// Clips the count to MAX_TRIAL_COUNT (5 becomes 3), shows that many hearts with both their
		/// on and off images active, and hides the remaining slots. The stored total is clipped
		/// even when trials are off.
		/// </summary>
		public void InitTrialCount(int s_cnt){
			ttlTrialCnt = Mathf.Min(MAX_TRIAL_COUNT,s_cnt);
			if(isUseTrial){ 
				int i = 0;
				for(i=0; i<ttlTrialCnt; i++){
					transform.Find("Trial").Find("TryItm_" + i).gameObject.SetActive(true);
					transform.Find("Trial").Find("TryItm_" + i).Find("Chance_on").gameObject.SetActive(true);
					transform.Find("Trial").Find("TryItm_" + i).Find("Chance_off").gameObject.SetActive(true);
				}
				for(i=ttlTrialCnt; i<MAX_TRIAL_COUNT; i++){
					transform.Find("Trial").Find("TryItm_" + i).gameObject.SetActive(false);
				}
			}
		}
		public void SetTrialCount(int s_cnt){
			if(isUseTrial){ 
				// Clears Chance_on from the end: with 3 hearts and s_cnt 1, heart 0 keeps it,
				// while hearts 1 and 2 lose it and keep Chance_off. InitTrialCount must run first,
				// because ttlTrialCnt starts at 0 and bounds both loops.
				int setCnt = Mathf.Min(ttlTrialCnt,s_cnt);
				int i = 0;
				for(i=0; i<setCnt; i++){
					transform.Find("Trial").Find("TryItm_" + i).Find("Chance_on").gameObject.SetActive(true);
				}
				for(i=setCnt; i<ttlTrialCnt; i++){
					transform.Find("Trial").Find("TryItm_" + i).Find("Chance_on").gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Unlike the quiz counter, the score pane methods do not check isUseScorePane, so they
		/// write the labels even when the pane is hidden.
		/// </summary>
		public void InitScorePane(){
			transform.Find("ScorePane").Find("Correct").Find("Label").GetComponent<UnityEngine.UI.Text>().text = "0";
			transform.Find("ScorePane").Find("Wrong").Find("Label").GetComponent<UnityEngine.UI.Text>().text = "0";
			transform.Find("ScorePane").Find("Tried").Find("Label").GetComponent<UnityEngine.UI.Text>().text = "0";
		}
		public void SetScorePaneCorrectCount(int s_cnt){
			transform.Find("ScorePane").Find("Correct").Find("Label").GetComponent<UnityEngine.UI.Text>().text = s_cnt + "";
		}
		public void SetScorePaneWrongCountOfMaxTried(int s_cnt){
			transform.Find("ScorePane").Find("Wrong").Find("Label").GetComponent<UnityEngine.UI.Text>().text = s_cnt + "";
		}
		public void SetScorePaneTriedCount(int s_cnt){
			transform.Find("ScorePane").Find("Tried").Find("Label").GetComponent<UnityEngine.UI.Text>().text = s_cnt + "";
		}

		public void SetActiveSpeaker(bool s_flag){
			transform.Find("Speaker").gameObject.SetActive(s_flag);
		}
		/// <summary>
		/// Returns activeSelf, the speaker's own flag, which stays true even if a hidden parent
		/// makes it invisible.
		/// </summary>
		public bool GetActiveSpeaker(){
			return transform.Find("Speaker").gameObject.activeSelf;
		}

		public void SetActiveViewDiscription(bool s_flag){
			transform.Find("VwDscrptn").gameObject.SetActive(s_flag);
		}
		public bool GetActiveViewDiscription(){
			return transform.Find("VwDscrptn").gameObject.activeSelf;
		}

		/// <summary>
		/// Opens the step popup for the current unit, lesson and category once the press effect
		/// finishes; the chosen step comes back through OnClickStepItem.
		/// </summary>
		private IEnumerator OnClickStepVwPopup(GameObject gameObject){
			SoundManager.instance.OnEffectSoundPlay("eff_menu_touch", 1.0F);
			yield return StartCoroutine(Util.MotionEffect.MotionEffect_1(gameObject, 1, 0.1F, 1.0F));

			Category category = App.Inst.dataMgr.GetCurrentCategory();
			PopupMngr.DrawStepPopup(App.Inst.dataMgr.crntUnitNo, App.Inst.dataMgr.crntLssnNo, category, OnClickStepItem);
		}
		public void OnClickStepItem(int s_no){
			// Step numbers below 1 are ignored, leaving the current step and its sounds untouched.
			if(s_no < 1){
				return;
			}
			// All sound stops before the scene change, so nothing keeps playing into the target
			// step.
			SoundManager.instance.StopSoundAll(); 
			SceneManagers.instance.MoveTargetStep(App.Inst.dataMgr.crntCtgrNo, s_no);
		}

		/// <summary>
		/// Plays only the touch effect itself; replaying the sentence is left to whatever listens
		/// for PLAY_QUIZMAINSENTENCE_SOUND.
		/// </summary>
		private IEnumerator OnClickSpeakerBtn(GameObject gameObject){
			SoundManager.instance.OnEffectSoundPlay("eff_menu_touch2", 1.0F);
			yield return StartCoroutine(Util.MotionEffect.MotionEffect_1(gameObject, 1, 0.1F, 1.0F));

			EventMngr.TriggerEvent(EventMngr.PLAY_QUIZMAINSENTENCE_SOUND);
		}

		private IEnumerator OnClickDescrpitionBtn(GameObject gameObject){
			SoundManager.instance.OnEffectSoundPlay("eff_menu_touch2", 1.0F);
			yield return StartCoroutine(Util.MotionEffect.MotionEffect_1(gameObject, 1, 0.1F, 1.0F));

			EventMngr.TriggerEvent(EventMngr.CHANGE_DESCRIPTIONDRAW_STATE);
		}

		/// <summary>
		/// Each sound-control click only raises an event; the button pair is swapped later, when
		/// ONSOUNDCONTROL_PAUSED or ONSOUNDCONTROL_RESUMED arrives.
		/// </summary>
		private IEnumerator OnClickSndPauseBtn(GameObject gameObject){
			SoundManager.instance.OnEffectSoundPlay("eff_menu_touch2", 1.0F);
			yield return StartCoroutine(Util.MotionEffect.MotionEffect_1(gameObject, 1, 0.1F, 1.0F));

			EventMngr.TriggerEvent(EventMngr.SOUNDCONTROL_RESUME);
		}

		private IEnumerator OnClickSndResumeBtn(GameObject gameObject){
			SoundManager.instance.OnEffectSoundPlay("eff_menu_touch2", 1.0F);
			yield return StartCoroutine(Util.MotionEffect.MotionEffect_1(gameObject, 1, 0.1F, 1.0F));

			EventMngr.TriggerEvent(EventMngr.SOUNDCONTROL_PAUSE);
		}

		/// <summary>
		/// Shows exactly one of the pair: true shows PauseBtn and hides ResumeBtn, false does the
		/// reverse; without SndCtrl it does nothing.
		/// </summary>
		public void SetSoundControlUI(bool s_isPaused){
			if (transform.Find("SndCtrl") != null) {
				transform.Find("SndCtrl").Find("ResumeBtn").gameObject.SetActive(!s_isPaused);
				transform.Find("SndCtrl").Find("PauseBtn").gameObject.SetActive(s_isPaused);
			}
		}

		/// <summary>
		/// Each subscription here is removed in OnDisable with the same method, so the header
		/// reacts to these events only while enabled.
		/// </summary>
		public void OnEnable()
		{
			EventMngr.StartListening(EventMngr.ONCHANGED_MIC_STATE, OnChangedMicStateListener);

			EventMngr.StartListening(EventMngr.SOUNDCONTROL_ENABLED, OnSoundControlEnabledListener);
			EventMngr.StartListening(EventMngr.SOUNDCONTROL_DISABLED, OnSoundControlDisabledListener);
			EventMngr.StartListening(EventMngr.ONSOUNDCONTROL_PAUSED, OnSoundControlPausedListener);
			EventMngr.StartListening(EventMngr.ONSOUNDCONTROL_RESUMED, OnSoundControlResumedListener);
		}

		public void OnDisable()
		{
			EventMngr.StopListening(EventMngr.ONCHANGED_MIC_STATE, OnChangedMicStateListener);

			EventMngr.StopListening(EventMngr.SOUNDCONTROL_ENABLED, OnSoundControlEnabledListener);
			EventMngr.StopListening(EventMngr.SOUNDCONTROL_DISABLED, OnSoundControlDisabledListener);
			EventMngr.StopListening(EventMngr.ONSOUNDCONTROL_PAUSED, OnSoundControlPausedListener);
			EventMngr.StopListening(EventMngr.ONSOUNDCONTROL_RESUMED, OnSoundControlResumedListener);
		}

		void OnChangedMicStateListener() {
		}

		void OnSoundControlEnabledListener ()
		{
			// Unlike Awake, these listeners do not check that SndCtrl exists, so the child must be
			// present when these events arrive.
			gameObject.transform.Find("SndCtrl").gameObject.SetActive(true);
		}

		void OnSoundControlDisabledListener ()
		{
			gameObject.transform.Find("SndCtrl").gameObject.SetActive(false);
		}

		void OnSoundControlPausedListener ()
		{
			// A paused event shows PauseBtn and a resumed event shows ResumeBtn, both through
			// SetSoundControlUI.
			gameObject.transform.GetComponent<CsCnttHeader>().SetSoundControlUI(true);
		}

		void OnSoundControlResumedListener ()
		{
			gameObject.transform.GetComponent<CsCnttHeader>().SetSoundControlUI(false);
		}
	}
}
