/*
 * Runs a word-study screen that builds one tappable tile per quiz entry and opens a popup when a
 * tile is tapped. The popup plays the entry's stored audio a set number of times, then may record
 * the learner reading it back, score the recording through speech recognition, and mark the tile
 * done. Control runs DrawQuiz, then OnClickQzItem, DrawQuizPopup and PlayBookSpeak, then either
 * BookSentenceDone or BookSentenceRecord, whose result popup leads back to BookSentenceDone or to
 * DrawQuizPopup for a retry. The isOnPlay flag gates taps: it is cleared when a tile is chosen and
 * set again in OnQuizAniDone or when the popup is cancelled. A separate trash queue lets the
 * learner mark several tiles and finish them together from the header button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Util;

using AI;

namespace Phonics
{
	/// <summary>
	/// Overrides the lifecycle and quiz hooks of BaseCnttMngr; the tile list and the parsed
	/// sentence lists are filled in cntt.arrQz order and read back through arrQzOrder[...].qzIdx.
	/// </summary>
	public class LearnWordstudyMngr : BaseCnttMngr
	{
		/// <summary>
		/// One parsed question list per entry's main sentence, built in DrawQuiz in the same order
		/// as cntt.arrQz.
		/// </summary>
		protected List<List<QstnObj>> arrAllMnSntncObj;
		/// <summary>
		/// Parsed lists of each entry's description, kept in step with arrAllMnSntncObj.
		/// </summary>
		protected List<List<QstnObj>> arrAllMnSntncDscObj;
		/// <summary>
		/// Tile objects, one per entry, at the same index as cntt.arrQz.
		/// </summary>
		protected List<GameObject>    arrAllMnSntncItm;

		public GameObject effCorrect;

		/// <summary>
		/// Number of listening passes in PlayBookSpeak; OnStart sets it to 3, and only passes 0 to
		/// 2 switch on a highlight flag.
		/// </summary>
		public int listenTodoCount = 1;
		/// <summary>
		/// Counts the recordings made for the open entry and feeds the record file name; it is
		/// reset on each tile tap and in BookSentenceDone.
		/// </summary>
		public int crntRecordTrialCount = 0;

		public int recordTodoCount = 1;
		public GameObject MicRecord;

		IEnumerator coroutineBkSntncSpeak;

		GameObject eventSystemObject;
		public Sprite mic;
		public Sprite speaker;

		public GameObject squareQzPrefeb;

		/// <summary>
		/// One VoiceLog per recording attempt of the open entry; BookSentenceDone picks the best
		/// attempt from it.
		/// </summary>
		List<VoiceLog> arrVoiceLog = new List<VoiceLog>();

		IEnumerator coroutineRecord;

		public GameObject wordPop;

		public GameObject micBtn;

		/// <summary>
		/// Images tied to the popup; every entry is destroyed and the list is replaced each time
		/// OnLoadQuizImage runs.
		/// </summary>
		List<GameObject> arrQstnImg = new List<GameObject>();

		/// <summary>
		/// Entry indexes (qzIdx) queued for batch completion; AddDelQuizQue checks Contains before
		/// adding, so no index appears twice.
		/// </summary>
		List<int> trashLst = new List<int>();
		/// <summary>
		/// Entry indexes already finished through the trash queue.
		/// </summary>
		List<int> deletedLst = new List<int>();

		Vector2 qzImgSzDelta;

		/// <summary>
		/// Background colour restored to tiles that are neither queued nor done.
		/// </summary>
		Color oriColor = CtgrClrMngr.colorBlueMain;

		Color acntSpellClr = new Color( 0.9f, 0.8f, 0.5f, 1f );
		Color nromSpellClr = new Color( 1f, 1f, 1f, 1f );
		/// <summary>
		/// RGBA hex without '#', placed in a rich-text color tag when a tile shows its description
		/// instead of its sentence.
		/// </summary>
		string korSpellClrStr = "C1FBAFFF";

		protected override void Awake()
		{
			base.Awake();

			UseShuffleQuiz( false );

			// Tapping the popup's dim backdrop cancels the popup and the listen and record
			// sequence behind it.
			wordPop.transform.Find( "dim" ).GetComponent<Button>().onClick.AddListener(() => { CancelWordPopup(); });
			wordPop.SetActive( false );

			header.transform.GetComponent<CsCnttHeader>().InitUsable( CsCnttHeader.USE_QUIZCOUNT );
			// The TrashCan object is looked up again at click time and passed on, so the press
			// effect plays on the button itself.
			header.transform.Find( "TrashCan" ).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine( OnTrashCanClick( header.transform.Find( "TrashCan" ).gameObject ) ); });

			// The popup image's size is read once here, before any image has been loaded into it.
			qzImgSzDelta = wordPop.transform.Find( "body" ).transform.Find( "qzImg" ).gameObject.GetComponent<RectTransform>().sizeDelta;

			header.transform.Find( "VwDscrptn" ).gameObject.SetActive( false );
			// The trash button stays hidden until UpdateDelQuizQueUI finds at least one queued
			// tile.
			header.transform.Find( "TrashCan" ).gameObject.SetActive( false );

			// # n단계 #
			header.transform.Find( "Speaker" ).gameObject.SetActive( false );
			header.transform.Find( "Trial" ).gameObject.SetActive( false );

			header.transform.Find( "Menu" ).transform.Find( "bg" ).GetComponent<Image>().color = CtgrClrMngr.colorBlueSub1;
			header.transform.Find( "bg" ).GetComponent<Image>().color = new Color32( 0, 54, 95, 255 );  //blue
			header.transform.Find( "TrashCan" ).transform.Find( "bg" ).GetComponent<Image>().color = CtgrClrMngr.colorBlueSub1;
		}

		protected override void Start()
		{
			base.Start();
		}

		protected override void OnStart()
		{
			// Debug text is cleared before the base start logic runs.
			ClearDebugText();
			base.OnStart();

			Debug.Log( "LearnWordstudyMngr.OnStart.0" );

			// Three listening passes and one recording per entry.
			InitRecordCount( 3, 1 );

			// GameObject.Find sees only active objects, so the scene must hold an active object
			// named MicRecord or the trailing .gameObject throws.
			MicRecord = GameObject.Find( "MicRecord" ).gameObject;
			eventSystemObject = GameObject.Find("EventSystem");

			// # n단계 #
			InitQuiz();
		}

		protected override void CallbackReadyPopupDone( int s_idx )
		{
			// Tiles are built only once the ready popup closes; s_idx is ignored.
			Debug.Log( "LearnWordstudyMngr.CallbackReadyPopupDone.0" );

			DrawQuiz();
		}

		protected void InitRecordCount( int s_lstnCnt, int s_recCnt )
		{
			listenTodoCount = s_lstnCnt;
			recordTodoCount = s_recCnt;
		}

		void DrawQuiz()
		{
			// Both parsed lists are rebuilt from scratch, so calling DrawQuiz again drops any
			// earlier parse.
			arrAllMnSntncObj = new List<List<QstnObj>>();
			arrAllMnSntncDscObj = new List<List<QstnObj>>();

			List<QstnObj> t_arrAMSObj = new List<QstnObj>();

			Debug.Log( "LearnWordstudyMngr.DrawQuizView.0" + "   cntt.arrQz.Count: " + cntt.arrQz.Count );

			// For each entry the main sentence and its description are parsed, and the plain
			// sentence becomes the study log's label. The label uses the entry at
			// arrQzOrder[i].qzIdx, while the parsed lists use i.
			for( int i = 0; i < cntt.arrQz.Count; i++ )
			{
				t_arrAMSObj = Quiz.MakeQuestionList( cntt.arrQz[i].p1_mainSntnc );

				arrAllMnSntncObj.Add( t_arrAMSObj );

				t_arrAMSObj = Quiz.MakeQuestionList( cntt.arrQz[i].p3_mainSntncDsc );

				arrAllMnSntncDscObj.Add( t_arrAMSObj );

				string t_mnSntnc = Quiz.GetParsedSentence( arrAllMnSntncObj[i] );

				studyLog.InitAdminLabel( cntt.arrQz[arrQzOrder[i].qzIdx].no, t_mnSntnc );
			}

			arrAllMnSntncItm = new List<GameObject>();

			for( int i = 0; i < cntt.arrQz.Count; i++ )
			{
				GameObject _qzItm = Instantiate( squareQzPrefeb );
				_qzItm.transform.SetParent( content.transform );

				// A per-iteration copy of i, so each listener captures its own index instead of
				// the loop variable's final value.
				int temp_i = i;
				_qzItm.transform.Find( "HitBox" ).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine( OnClickQzItem( temp_i, _qzItm ) ); });
				_qzItm.transform.Find( "TrashIcon" ).GetComponent<Button>().onClick.AddListener(() => { ToggleDelQzQue( temp_i, _qzItm ); });
				_qzItm.transform.Find( "ChngDscIcon" ).GetComponent<Button>().onClick.AddListener(() => { StartCoroutine( ChangeDescriptionOfQuiz( temp_i, _qzItm ) ); });

				// The tile text is the parsed sentence, with accent parts in acntSpellClr and the
				// rest in nromSpellClr.
				string t_resStr = MakeActiveSentence( arrAllMnSntncObj[i], acntSpellClr, nromSpellClr );
				_qzItm.GetComponentInChildren<Text>().text = t_resStr;

				//# n단계 #
				_qzItm.transform.Find( "Grade" ).gameObject.SetActive( false );

				SetObjPosition( _qzItm, new Vector3( 0f, 0f, 0f ) );

				// # words only #
				arrAllMnSntncItm.Add( _qzItm );
				// OnStateEnter below finds the tile by comparing its animator with the one passed
				// in, so each tile's behaviour must point at this manager.
				arrAllMnSntncItm[i].GetComponent<Animator>().GetBehaviour<BaseStateMachineBehaviour>().tarMb = this;

				CtgrClrMngr.InitCatagoryColor( _qzItm.transform.Find( "bg" ).gameObject, CTGROBJ_TYPE.OBJTP_WORDITEM_READY, 1 );
			}

			// Tile animators stay off until OnCorrectAni turns on the chosen one, and
			// OnQuizAniDone turns them all off again.
			for( int i = 0; i < arrAllMnSntncItm.Count; i++ )
			{
				arrAllMnSntncItm[i].GetComponent<Animator>().enabled = false;
			}

			// Taps are accepted from here on.
			isOnPlay = true;
		}

		public IEnumerator OnClickQzItem( int s_idx, GameObject gameObject )
		{
			Debug.Log( "LearnWordstudyMngr.OnClickQzItem.0" + "  s_idx: " + s_idx + "  gameObject: " + gameObject + "  isOnPlay: " + isOnPlay );

			// While another entry is open or animating, taps are dropped.
			if( !isOnPlay )
				yield break;

			// Cleared before the press effect is awaited, so a second tap during the effect is
			// ignored.
			isOnPlay = false;

			// RetryCurrentQuiz passes null to skip the press effect.
			if( gameObject != null )
				yield return StartCoroutine( MotionEffect.MotionEffect_1( gameObject, 1 ) );

			Debug.Log( "LearnWordstudyMngr.OnClickQzItem.0.1" + "  s_idx: " + s_idx + 
				"  arrQzOrder[s_idx].qzIdx: " + arrQzOrder[s_idx].qzIdx + "  isOnPlay: " + isOnPlay );

			SoundManager.instance.OnEffectSoundPlay("eff_quizobj_touch");

			crntSelIdx = s_idx;

			// Each newly opened entry starts with no attempts and a trial count of zero.
			arrVoiceLog = new List<VoiceLog>();
			crntRecordTrialCount = 0;

			isOnPlay = false;

			// # words only #
			DrawQuizPopup();
		}

		protected override void OnQuizAniDone()
		{
			// Runs 2 s after OnCorrectAni or OnWrongAni and at the end of ExecuteDelQuizQue; it
			// stops every tile animator before taps are re-enabled.
			for( int i = 0; i < arrAllMnSntncItm.Count; i++ )
			{
				arrAllMnSntncItm[i].GetComponent<Animator>().enabled = false;
			}

			base.OnQuizAniDone();
			isOnPlay = true;
		}

		IEnumerator ChangeDescriptionOfQuiz( int s_idx, GameObject gameObject )
		{
			Debug.Log( "LearnWordstudyMngr.ChangeDescriptionOfQuiz.0" + "  s_idx: " + s_idx );

			// The tile's Text child switches between the coloured sentence and the coloured
			// description.
			GameObject t_uiItem = arrAllMnSntncItm[arrQzOrder[s_idx].qzIdx].transform.Find( "Text" ).gameObject;

			// If the current text contains the description string, the tile is showing the
			// description and goes back to the sentence. Otherwise the description replaces it.
			// Example: a description "apple" shown as "<color=#…>apple</color>" is found, so the
			// sentence returns.
			if( t_uiItem.GetComponent<Text>().text.IndexOf( cntt.arrQz[arrQzOrder[s_idx].qzIdx].p3_mainSntncDsc ) >= 0 )
			{
				string t_resStr = MakeActiveSentence( arrAllMnSntncObj[ arrQzOrder[s_idx].qzIdx ], acntSpellClr, nromSpellClr );

				t_uiItem.GetComponent<Text>().text = t_resStr;
				t_uiItem.GetComponentInChildren<Text>().color = new Color32( 255, 255, 255, 255 );  //white
			}
			else
			{
				string t_resStr = "<color=#" + korSpellClrStr + ">" + cntt.arrQz[arrQzOrder[s_idx].qzIdx].p3_mainSntncDsc + "</color>";
				t_uiItem.GetComponent<Text>().text = t_resStr;				
			}

			// The entry's audio plays on every toggle; this handler does not check isOnPlay.
			SoundManager.instance.OnCrntBookSoundPlay( cntt.arrQz[ arrQzOrder[s_idx].qzIdx ].p2_mainSntncSpk, arrVoiceSpeed[crntVoiceSpeedIdx] );

			yield return StartCoroutine( MotionEffect.MotionEffect_1( gameObject, 1 ) );
		}

		// # words only #
		private void DrawQuizPopup()
		{
			// Fills the popup for the entry at crntSelIdx, resets its tile animation, loads its
			// image, drops it from the trash queue and starts the listening coroutine. A retry
			// from the result popup also comes back here.
			Debug.Log( "LearnWordstudyMngr.DrawQuizPopup.0" + 
				"   voice: " + cntt.arrQz[ arrQzOrder[crntSelIdx].qzIdx ].p2_mainSntncSpk + 
				"  mnSntnc: " + cntt.arrQz[ arrQzOrder[crntSelIdx].qzIdx ].p1_mainSntnc );

			wordPop.transform.Find( "body" ).Find( "WordKorea" ).transform.Find( "Text" ).GetComponent<Text>().text = cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p3_mainSntncDsc;

			// The popup uses its own accent and normal colours, separate from the tile colours.
			Color t_acntClr = Util.ColorUtil.HexToColor( "0xAE3555FF" );
			Color t_nrmClr = Util.ColorUtil.HexToColor( "0x003C80FF" );
			string t_resStr = MakeActiveSentence( arrAllMnSntncObj[ arrQzOrder[crntSelIdx].qzIdx ], t_acntClr, t_nrmClr );

			wordPop.transform.Find( "body" ).Find( "WordEnglish" ).transform.Find( "Text" ).GetComponent<Text>().text = t_resStr;
			Debug.Log( "LearnWordstudyMngr.DrawQuizPopup.1" + "  t_acntClr: " + t_acntClr + "  t_nrmClr: " + t_nrmClr + "  t_resStr : " + t_resStr );

			wordPop.SetActive( true );
			// isCorrect is reset so the correct animation can fire again later.
			arrAllMnSntncItm[arrQzOrder[crntSelIdx].qzIdx].GetComponent<Animator>().SetBool( "isCorrect", false );

			OnLoadQuizImage( cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p4_refImg );

			// Opening an entry removes it from the trash queue, and the tile colours and trash
			// button are refreshed to match.
			RemoveFromDelQuizQue( arrQzOrder[crntSelIdx].qzIdx );
			UpdateDelQuizQueUI();
			// The handle is kept in a field; CancelWordPopup stops it along with every other
			// coroutine.
			coroutineBkSntncSpeak = PlayBookSpeak();
			StartCoroutine( coroutineBkSntncSpeak );
		}

		IEnumerator PlayBookSpeak()
		{
			Debug.Log( "LearnWordstudyMngr.PlayBookSpeak()" );

			// Looks up the stored audio for the entry in the current book; the listening path runs
			// only if the audio exists and the step's sound option is on.
			AudioClip t_existSound = SoundManager.instance.FindBookSound( App.Inst.dataMgr.crntBookSeq, cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p2_mainSntncSpk );

			if( t_existSound != null && App.Inst.dataMgr.IsStepSoundOptionTrue( App.Inst.dataMgr.crntCtgrNo, App.Inst.dataMgr.crntStepNo ) )
			{
				wordPop.transform.Find( "body" ).Find( "Speaker" ).GetComponent<Image>().enabled = true;

				wordPop.transform.Find( "body" ).Find( "Speaker" ).GetComponent<Image>().sprite = speaker;
				wordPop.transform.Find( "body" ).Find( "Speaker" ).GetComponent<Image>().SetNativeSize();

				wordPop.transform.Find( "body" ).Find( "Speaker" ).transform.Find( "Text" ).GetComponent<Text>().text = "<color=#FFFFFFFF>잘 들어 보세요.</color>";
				wordPop.transform.Find( "body" ).Find( "Speaker" ).GetComponent<Image>().color = new Color32( 255, 255, 255, 255 );  //white
				wordPop.transform.Find( "body" ).Find( "Progress" ).gameObject.SetActive( true );

				// The wait per pass is the clip length plus 0.5 s, at least 2 s. Example: a 1.2 s
				// clip gives 2 s and a 3 s clip gives 3.5 s. BookSentenceRecord also sizes the
				// recording from this value.
				bkSpeakTime = Mathf.Max( 2f, SoundManager.instance.GetCurrentBookSoundTime() + 0.5f );

				// Each pass clears all three flags, waits 0.1 s so the animator sees the change,
				// then sets one flag for the pass: 0 English, 1 Korean, 2 both. Later passes set
				// none.
				for( int i = 0; i < listenTodoCount; i++ )
				{
					Animator t_ani = wordPop.transform.Find( "body" ).GetComponent<Animator>();

					t_ani.SetBool( "isEngActivate", false );
					t_ani.SetBool( "isKorActivate", false );
					t_ani.SetBool( "isBothActivate", false );

					yield return new WaitForSeconds( 0.1f );

					switch( i )
					{
						case 0:
							t_ani.enabled = true;
							t_ani.SetBool( "isEngActivate", true );
							break;
						case 1:
							t_ani.enabled = true;
							t_ani.SetBool( "isKorActivate", true );
							break;
						case 2:
							t_ani.enabled = true;
							t_ani.SetBool( "isBothActivate", true );
							break;
						default:
							break;
					}

					// Progress reads "1 / 3", "2 / 3", and so on.
					wordPop.transform.Find( "body" ).Find( "Progress" ).GetComponent<Text>().text = ( i + 1 ).ToString() + " / " + listenTodoCount.ToString();

					SoundManager.instance.OnCrntBookSoundPlay( cntt.arrQz[ arrQzOrder[crntSelIdx].qzIdx ].p2_mainSntncSpk, arrVoiceSpeed[crntVoiceSpeedIdx] );
					yield return new WaitForSeconds( bkSpeakTime );

					t_ani.SetBool( "isEngActivate", false );
					t_ani.SetBool( "isKorActivate", false );
					t_ani.SetBool( "isBothActivate", false );
					yield return new WaitForSeconds( 0.1f );
				}

				// The clip last played by the book source becomes the guide clip on MicRecord's
				// SoundData.
				if( SoundManager.instance.audioSrc_book.clip != null )
				{
					MicRecord.GetComponent<SoundData>().SetNaviAudioClip( SoundManager.instance.audioSrc_book.clip );
				}
				else
				{
					Debug.Log( "LearnWordstudyMngr.PlayBookSpeak.1   audio clip is null" );
				}
			}
			else
			{
				// With no audio, or the sound option off, the speaker icon and progress are hidden
				// and the popup holds for 3 s.
				wordPop.transform.Find( "body" ).Find( "Speaker" ).GetComponent<Image>().enabled = false;
				wordPop.transform.Find( "body" ).Find( "Speaker" ).transform.Find( "Text" ).GetComponent<Text>().text = "<color=#FFFFFFFF>잘 익혀 두세요.</color>";
				wordPop.transform.Find( "body" ).Find( "Progress" ).gameObject.SetActive( false );
				

				yield return new WaitForSeconds( 3f );
			}

			// && binds tighter than ||, so this reads as (audio exists and mic not enabled) or mic
			// not on; when true, the entry finishes with no recording.
			if( t_existSound != null && !micBtn.GetComponent<MicCheck>().enableMic || !micBtn.GetComponent<MicCheck>().isOn)
			{
				BookSentenceDone();
			}
			else
			{
				coroutineRecord = BookSentenceRecord();
				StartCoroutine( coroutineRecord );
			}
		}

		/// <summary>
		/// Records the learner for a time sized from bkSpeakTime and saves the clip twice. It then
		/// waits for speech recognition, scores the text against the sentence, replays the
		/// recording and opens the result popup.
		/// </summary>
		IEnumerator BookSentenceRecord()
		{
			Debug.Log( "LearnWordstudyMngr.BookSentenceRecord.0" );

			// Progress is fixed at "1 / 1" for the recording stage.
			wordPop.transform.Find( "body" ).Find( "Progress" ).GetComponent<Text>().text = ( 1 ).ToString() + " / " + (1).ToString();
			wordPop.transform.Find( "body" ).Find( "Speaker" ).transform.Find( "Text" ).GetComponent<Text>().text = "<color=#FFFFFFFF>따라 읽기 준비...</color>";
			wordPop.transform.Find( "body" ).Find( "Speaker" ).GetComponent<Image>().enabled = false;

			wordPop.SetActive( true );

			SoundManager.instance.OnEffectSoundPlay( "eff_quizobj_touch", 0.3f );

			wordPop.transform.Find( "body" ).Find( "Speaker" ).transform.Find( "Text" ).GetComponent<Text>().text = "<color=#FFFF00FF>따라 읽어 보세요.</color>";
			wordPop.transform.Find( "body" ).Find( "Speaker" ).GetComponent<Image>().enabled = true;

			wordPop.transform.Find( "body" ).Find( "Speaker" ).GetComponent<Image>().sprite = mic;
			wordPop.transform.Find( "body" ).Find( "Speaker" ).GetComponent<Image>().SetNativeSize();

			wordPop.transform.Find( "body" ).Find( "Speaker" ).GetComponent<Image>().color = new Color32( 255, 255, 0, 255 );  //yellow


			wordPop.SetActive( true );
			yield return new WaitForSeconds( 0.3f );

			Debug.Log( "LearnWordstudyMngr.BookSentenceRecord.1.0" + "  bkSpeakTime: " + bkSpeakTime );

			// Example: bkSpeakTime 2 gives ceil(3.4) = 4 s; 3.5 gives ceil(4.9) = 5 s.
			int t_recTime = (int)Mathf.Ceil( bkSpeakTime + 1.4f );  //소리가 겹치지 않기 위해 녹음 시간에 1.4초 여유를 둠
			float _speechSpeed = 1.0f;

			float t_crntTime = 0f;

			Debug.Log( "LearnWordstudyMngr.PlayRecord.0" + "  bkSpeakTime: " + bkSpeakTime + "  t_recTime: " + t_recTime + "  t_recTime: " + t_recTime );
			App.Inst.audioMgr.RecordVoice( t_recTime );
			// Counts scaled frame time, so with Time.timeScale at 0 the loop never advances and
			// recording is never stopped here.
			while( t_crntTime < t_recTime )
			{
				t_crntTime += Time.deltaTime * _speechSpeed;
				yield return null;
			}
			App.Inst.audioMgr.StopRecordVoice();

			// Recordings go under books/bk_<book seq>/record/ below the platform's record path.
			string t_savePath = CmdMngr.instance.GetFileRecordPath() + "books/bk_" + App.Inst.dataMgr.crntBookSeq + "/record/";
			// The trial count is passed in so each retry's file name is built from a different
			// count.
			string t_fileName = App.Inst.dataMgr.MakeCurrentRecordFileNameOfQuiz( cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].no, crntRecordTrialCount );

			AudioClip t_recAudioClip = App.Inst.audioMgr.GetRecordAudioClip();
			Debug.Log( "LearnWordstudyMngr.BookSentenceRecord.1.1" + "  t_savePath: " + t_savePath + "  t_fileName: " + t_fileName );

			if( t_recAudioClip == null )
			{
				Debug.LogWarning( "LearnWordstudyMngr.BookSentenceRecord clip is null. check!!" );
			}

			// The same clip is written twice, through MicRecord and through SaveWav.
			MicRecord.GetComponent<MicRecord>().SaveAudioclip( t_savePath, t_fileName, t_recAudioClip );	// mp3
			SaveWav.SaveToFile( t_fileName, t_recAudioClip, t_savePath );	// wav

			Debug.Log(
				"LearnWordstudyMngr.BookSentenceRecord.1.4" + "  t_fileName: " + t_fileName +
				"  t_savePath: " + t_savePath +
				"  sentence: " + cntt.arrQz[ arrQzOrder[crntSelIdx].qzIdx ].p1_mainSntnc );

			// arrMnSntncObj is re-parsed for the open entry; t_mnSntnc is the plain reference
			// sentence the recognizer output is scored against.
			arrMnSntncObj = Quiz.MakeQuestionList( cntt.arrQz[ arrQzOrder[crntSelIdx].qzIdx ].p1_mainSntnc );
			string t_mnSntnc = Quiz.GetParsedSentence( arrMnSntncObj );

			// The callback only sets these two locals. The loop polls once per frame and has no
			// timeout, so it waits until the recognizer answers or the coroutine is stopped.
			bool t_isSpeechRecognizeDone = false;
			string t_recognizedTxt = "";
			App.Inst.speechRecognizeMgr.StartProcessing( t_recAudioClip,
					(string resTxt) => 
					{
						t_isSpeechRecognizeDone = true;
						t_recognizedTxt = resTxt;
					}
				);
			while( !t_isSpeechRecognizeDone )
			{
				yield return null;
			}
			VoiceLog t_resVLog = SpeechRecognitionAnalysis.VoiceMaxMatchAnalysis( t_mnSntnc, t_recognizedTxt );

			wordPop.transform.Find( "body" ).Find( "Speaker" ).transform.Find( "Text" ).GetComponent<Text>().text = "<color=#FFFFFFFF>결과 검토중...</color>";
			wordPop.transform.Find( "body" ).Find( "Speaker" ).GetComponent<Image>().enabled = false;

			// The recording plays back for t_recTime seconds before book sound is stopped.
			SoundManager.instance.PlayRecordedSound( t_recAudioClip );

			// 한번 더 재생하게 한다.
			Debug.Log( "LearnWordstudyMngr.BookSentenceRecord.1.5" );

			yield return new WaitForSeconds( t_recTime );

			Debug.Log( "LearnWordstudyMngr.BookSentenceRecord.1.6" );
			SoundManager.instance.StopBookSound();

			// A null result becomes an empty VoiceLog, so the attempt is still counted and the
			// popup below has an object to read.
			if( t_resVLog != null )
			{
				t_resVLog.audioClip = t_recAudioClip;
				AddDebugText("8. soundexScore: " + t_resVLog.totalScore );
			}
			else
			{
				t_resVLog = new VoiceLog();
			}

			arrVoiceLog.Add( t_resVLog );
			// The count rises after the file is saved, so the next retry's file name is built from
			// a new count.
			crntRecordTrialCount++;

			Debug.Log( "LearnWordstudyMngr.BookSentenceRecord.1.7" + "  arrVoiceLog.Count: " + arrVoiceLog.Count + "  totalScore: " + t_resVLog.totalScore );

			// These locals shadow the fields of the same names for this result text only.
			Color acntSpellClr = Util.ColorUtil.HexToColor( "0xE5CC7FFF" );
			Color nromSpellClr = Util.ColorUtil.HexToColor( "0xFFFFFFFF" );

			string t_resStr = MakeActiveSentence( arrAllMnSntncObj[ arrQzOrder[crntSelIdx].qzIdx ], acntSpellClr, nromSpellClr );

			AddDebugText("10. t_resStr: " +t_resStr );

			AudioClip t_existSound = SoundManager.instance.FindBookSound( App.Inst.dataMgr.crntBookSeq, cntt.arrQz[ arrQzOrder[crntSelIdx].qzIdx ].p2_mainSntncSpk );
			Debug.Log( "LearnWordstudyMngr.BookSentenceRecord.1.8" + "  t_existSound: " + t_existSound + "  t_resVLog.audioClip: " + t_resVLog.audioClip );
			// The result popup gets the score, coloured sentence, closest matched sentence,
			// reference clip and recorded clip; the chosen button comes back through
			// CallbackRecordResultDone.
			PopupMngr.DrawRecordResultPopup(
				QzLog.GetVoiceScore( t_resVLog ),
				t_resStr,
				t_resVLog.similarSntnc,
				t_existSound,
				t_resVLog.audioClip,
				CallbackRecordResultDone );

			AddDebugText( "11. score: " + studyLog.GetLog(cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].no).score );
		}

		void BookSentenceDone()
		{
			// Picks the attempt with the highest accuracy. Because the test is strict <, a tie
			// keeps the earlier one. Example: 60, 80, 80 picks the second. With no attempts (the
			// no-recording path) the entry goes to OnQuizDone instead.
			if( arrVoiceLog.Count > 0 )
			{
				VoiceLog t_resVLog = arrVoiceLog[0];

				for (int i = 0; i < arrVoiceLog.Count; i++)
				{
					if (t_resVLog.accuracy < arrVoiceLog[i].accuracy)
					{
						t_resVLog = arrVoiceLog[i];
					}
				}

				OnQuizCorrect( "", t_resVLog );
			}
			else
			{
				OnQuizDone();
			}

			// Attempt state is cleared whichever branch ran.
			arrVoiceLog = new List<VoiceLog>();
			crntRecordTrialCount = 0;

			// A failure to hide the popup is logged as bug E704 with book, unit, lesson and
			// selection, and the flow goes on to the animation.
			try
			{
				wordPop.SetActive( false );
			}
			catch(Exception e)
			{
				CstmDebug.LogException( e );
				string t_str = "LearnWordstudyMngr.BookSentenceDone.error" + "   e: " + e;
				CstmDebug.RegistBugLog( "E704", t_str +
					"           bookSeq: " + App.Inst.dataMgr.crntBookSeq + "  unit: " + App.Inst.dataMgr.crntUnitNo + "  lesson: " + App.Inst.dataMgr.crntLssnNo +
					"  V.1" +
					"  crntSelIdx: " + crntSelIdx
					, true );
			}

			// The correct animation runs on both the scored and the unscored path.
			OnCorrectAni();
		}

		/// <summary>
		/// Only RETRY reopens the popup; NEXT and any other value finish the entry. A retry keeps
		/// arrVoiceLog, so the best attempt over all retries is the one kept.
		/// </summary>
		private void CallbackRecordResultDone( int s_selNo )
		{
			if( s_selNo == PopupRcrdRsltVw.NEXT_BUTTON )
			{			
				BookSentenceDone();
			}
			else if( s_selNo == PopupRcrdRsltVw.RETRY_BUTTON )
			{
				DrawQuizPopup();
			}
			else
			{
				BookSentenceDone();
			}
		}

		protected void OnCorrectAni()
		{
			Debug.Log("LearnWordstudyMngr.OnCorrectAni.0" + "   isOnPlay : " + isOnPlay);

			// Turns the tile's animator back on, resets isCorrect, and then uses Invoke to set
			// isCorrect after 0.1 s, play the sound at 0.8 s and re-enable taps at 2 s.
			Animator t_ani = arrAllMnSntncItm[arrQzOrder[crntSelIdx].qzIdx].GetComponent<Animator>();

			t_ani.enabled = true;
			t_ani.SetBool("isCorrect", false);

			// Invoke looks methods up by name string, so renaming any of these three methods
			// silently stops the call.
			Invoke("OnAniCorrectStart", 0.1f);
			Invoke("OnPlayCorrectSound", 0.8f);
			Invoke("OnQuizAniDone", 2f);
		}

		private void OnAniCorrectStart()
		{
			arrAllMnSntncItm[arrQzOrder[crntSelIdx].qzIdx].GetComponent<Animator>().SetBool("isCorrect", true);
		}

		protected override void OnWrongAni(bool s_IsOnPlay)
		{
			// Plays the fail sound and, like the correct path, re-enables taps through
			// OnQuizAniDone after 2 s.
			base.OnWrongAni( s_IsOnPlay );
			SoundManager.instance.OnEffectSoundPlay("eff_quiz_fail");
			Invoke("OnQuizAniDone", 2f);
		}

		void OnPlayCorrectSound()
		{
			SoundManager.instance.OnEffectSoundPlay("eff_quiz_correct");
		}

		protected bool IsCorrect()
		{
			// Returns true in every case.
			return true;
		}

		protected override void DrawResultPopup()
		{
			// Coroutines are stopped first, so no listen or record sequence keeps running under
			// the result popup.
			StopAllCoroutines();

			try
			{
				// Step data is looked up by the current category, step and sub-step. Any exception
				// in the lookup or the popup call is caught and logged as bug E704.
				CtgrStepData t_data = App.Inst.tableMgr.Find<CtgrStepDataTable>().Find( App.Inst.dataMgr.crntCtgrNo, App.Inst.dataMgr.crntStepNo, App.Inst.dataMgr.crntStepSubNo );

				PopupMngr.DrawStudyResultPopup(
					App.Inst.dataMgr.GetCurrentStudyWorkInfo(),
					studyLog,
					t_data.score_tp,
					CallbackResultPopupDone );
			}
			catch(Exception e)
			{
				CstmDebug.LogException( e );
				string t_str = "LearnWordstudyMngr.DrawResultPopup" + "  e: " + e;
				CstmDebug.RegistBugLog( "E704", t_str +
					"           bookSeq: " + App.Inst.dataMgr.crntBookSeq + "  unit: " + App.Inst.dataMgr.crntUnitNo + "  lesson: " + App.Inst.dataMgr.crntLssnNo +
					"  V.1" +
					"  crntSelIdx: " + crntSelIdx
					, true );
			}
		}

		protected bool OnLoadQuizImage( string s_imgName )
		{
			// Destroys the images tracked for the popup and replaces the list before loading the
			// next one.
			if( arrQstnImg != null )
			{
				for( int i = arrQstnImg.Count - 1; i >= 0; i-- )
				{
					Destroy( arrQstnImg[i] );
				}

				arrQstnImg = new List<GameObject>();
			}

			Debug.Log( "LearnWordstudyMngr.OnLoadQuizImage.0.0" + "   s_imgName : " + s_imgName );

			// Images load from books/bk_<book seq>/image/<name> below the local file path.
			string t_imgUrl = CmdMngr.instance.GetLocalFilePath() + "books/bk_" + App.Inst.dataMgr.crntBookSeq + "/image/" + s_imgName;

			ImageFitter.SetFitType( FITTYPE.FIXSCALE_INNER );
			// Returns LoadImage's result; DrawQuizPopup ignores it.
			return ImageFitter.LoadImage( t_imgUrl, wordPop.transform.Find( "body" ).Find( "qzImg" ).gameObject, 460, 460 );   //결과치 보여 주기 위해 크기 줄임.
		}

		protected override void ShiftCurrentQuiz()
		{
		}

		protected override void NextQuiz()
		{
			// Only logs; no next-entry step happens here.
			Debug.Log( "LearnWordstudyMngr.NextQuiz.0.0" );
		}

		void RetryCurrentQuiz()
		{
			Debug.Log( "LearnWordstudyMngr.RetryCurrentQuiz.0" );

			// isOnPlay is set first because OnClickQzItem drops the call while it is false; null
			// skips the press effect.
			isOnPlay = true;
			StartCoroutine( OnClickQzItem( crntSelIdx, null ) );
		}

		void CancelWordPopup()
		{
			Debug.Log("LearnWordstudyMngr.CancelWordPopup.0");


			try
			{
				// Re-enables taps and stops every coroutine on this manager: listening, recording
				// and press effects. The audio manager's coroutines are stopped too. arrVoiceLog
				// is cleared on the next tile tap.
				isOnPlay = true;
				StopAllCoroutines();

				if( wordPop != null )
					wordPop.SetActive( false );

				Debug.Log("LearnWordstudyMngr.CancelWordPopup.3");
				App.Inst.audioMgr.StopAllCoroutines();
			}
			catch( Exception e )
			{
				// Coroutines are stopped again in the catch block, so a failure while hiding the
				// popup still leaves nothing running.
				StopAllCoroutines();

				CstmDebug.LogException( e );
				string t_str = "LearnWordstudyMngr.CancelWordPopup." + "  e: " + e;
				CstmDebug.RegistBugLog( "E704", t_str +
					"           bookSeq: " + App.Inst.dataMgr.crntBookSeq + "  unit: " + App.Inst.dataMgr.crntUnitNo + "  lesson: " + App.Inst.dataMgr.crntLssnNo +
					"  V.1" +
					"  crntSelIdx: " + crntSelIdx
					, true );
			}
		}

		/// <summary>
		/// Runs when a tile's animator enters a state. The tile found is the one whose animator
		/// matches, but the grade, description and log all come from the entry at crntSelIdx.
		/// </summary>
		public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
		{
			Debug.Log( "LearnWordstudyMngr.OnStateEnter.0" + "  arrAllMnSntncItm.Count: " + arrAllMnSntncItm.Count + "  stateInfo.shortNameHash: " + stateInfo.shortNameHash );

			for( int i = 0, t_cnt = 0; i < arrAllMnSntncItm.Count; i++ )
			{
				if( arrAllMnSntncItm[i] != null && arrAllMnSntncItm[i].GetComponent<Animator>() == animator )
				{
					{
						Debug.Log( "LearnWordstudyMngr.OnStateEnter.1" + "  no: " + cntt.arrQz[ arrQzOrder[crntSelIdx].qzIdx ].no + "  score: " + studyLog.GetLog(cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].no).score );

						//# n단계 #
						GameObject t_grade = arrAllMnSntncItm[i].transform.Find("Grade").gameObject;

						// Done-but-unsolved entries get the pass sprite; any other case gets a
						// sprite from GetGradeIdx: 0 to 4 map to S, A, B, C and D, and other
						// values fall back to D.
						QzLog _log = studyLog.GetLog( cntt.arrQz[ arrQzOrder[crntSelIdx].qzIdx ].no );
						// A placeholder sprite that both branches below replace.
						Sprite _sprite = Sprite.Create( null, new Rect(), new Vector2() );

						if( _log.isDone && !_log.isSolved )
							_sprite = Resources.Load<Sprite>( "Grade/Grade_pass_S" );
						else
						{
							switch( GradeInfo.GetGradeIdx( studyLog.GetLog(cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].no).score ) )
							{
								// S는 Blue로 바로 등록
								case 0: _sprite = Resources.Load<Sprite>( "Grade/Grade_blueS_S"); break;
								case 1: _sprite = Resources.Load<Sprite>( "Grade/Grade_blueA_S"); break;
								case 2: _sprite = Resources.Load<Sprite>( "Grade/Grade_blueB_S"); break;
								case 3: _sprite = Resources.Load<Sprite>( "Grade/Grade_blueC_S"); break;
								case 4: _sprite = Resources.Load<Sprite>( "Grade/Grade_blueD_S"); break;
								default: _sprite = Resources.Load<Sprite>( "Grade/Grade_blueD_S"); break;
							}
						}

						t_grade.GetComponent<Image>().sprite = _sprite;
						t_grade.SetActive( true );



						GameObject t_uiItem = arrAllMnSntncItm[i].transform.Find( "Text" ).gameObject;

						// A finished tile shows its coloured description instead of the sentence.
						string t_resStr = "<color=#" + korSpellClrStr + ">" + cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p3_mainSntncDsc + "</color>";
						t_uiItem.GetComponent<Text>().text = t_resStr;

						CtgrClrMngr.InitCatagoryColor( arrAllMnSntncItm[i].transform.Find( "bg" ).gameObject, CTGROBJ_TYPE.OBJTP_WORDITEM_DONE, 1 );



						ParticleSystem _ps = effCorrect.transform.GetComponent<ParticleSystem>();
						// The particle effect moves to the tile's x and y with z set to 0 before
						// it plays.
						_ps.transform.position = new Vector3( arrAllMnSntncItm[i].transform.position.x, arrAllMnSntncItm[i].transform.position.y );
						_ps.Play();
					}
				}
			}
		}

		public override void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
		{
			Debug.Log( "LearnWordstudyMngr.OnStateExit.0" + "  arrAllMnSntncItm.Count: " + arrAllMnSntncItm.Count );

			for( int i = 0; i < arrAllMnSntncItm.Count; i++ )
			{
				if( arrAllMnSntncItm[i].GetComponent<Animator>() == animator )
				{
				}
			}
		}

		// --------------------------------------------------------------------
		// 사용자가 선택한 문제를 쓰레기통에 모아 한 번에 완료 처리한다.
		// --------------------------------------------------------------------

		public void ToggleDelQzQue( int s_idx, GameObject gameObject )
		{
			// The tap index is mapped through arrQzOrder to the entry index, and that entry is
			// added to or removed from the trash queue depending on whether it is already there.
			SoundManager.instance.OnEffectSoundPlay( "eff_menu_touch2" );

			if( !trashLst.Contains( arrQzOrder[s_idx].qzIdx ) )
			{
				AddDelQuizQue( s_idx );
			}
			else
			{
				RemoveFromDelQuizQue( s_idx );
			}

			UpdateDelQuizQueUI();
		}

		/// <summary>
		/// Returns true only when the entry index was not yet queued.
		/// </summary>
		bool AddDelQuizQue( int s_idx )
		{
			if( !trashLst.Contains( arrQzOrder[s_idx].qzIdx ) )
			{
				trashLst.Add( arrQzOrder[s_idx].qzIdx );
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns true only when the entry index was queued and has been removed.
		/// </summary>
		bool RemoveFromDelQuizQue( int s_idx )
		{
			if( trashLst.Contains( arrQzOrder[s_idx].qzIdx ) )
			{
				trashLst.Remove( arrQzOrder[s_idx].qzIdx );
				return true;
			}
			return false;
		}

		/// <summary>
		/// Each active tile is painted: grey if queued, the done colour if its log says done,
		/// oriColor otherwise. Hidden tiles, such as ones finished by the trash queue, are skipped.
		/// </summary>
		void UpdateDelQuizQueUI()
		{
			int t_cnt = arrAllMnSntncItm.Count;
			Image t_img;

			for( int i = 0; i < t_cnt; i++ )
			{
				if( arrAllMnSntncItm[arrQzOrder[i].qzIdx].activeSelf )
				{
					t_img = arrAllMnSntncItm[arrQzOrder[i].qzIdx].transform.Find( "bg" ).GetComponent<Image>();

					if( !trashLst.Contains( arrQzOrder[i].qzIdx ) )
					{
						if( studyLog.GetLog(cntt.arrQz[arrQzOrder[i].qzIdx].no).isDone )
							CtgrClrMngr.InitCatagoryColor( arrAllMnSntncItm[arrQzOrder[i].qzIdx].transform.Find( "bg" ).gameObject, CTGROBJ_TYPE.OBJTP_WORDITEM_DONE, 1 );
						else
							t_img.color = oriColor;
					}
					else
					{
						t_img.color = new Color( 86f / 255f, 86f / 255f, 86f / 255f, 1.0f );   // for darkMode
					}
				}
			}

			// The trash button is shown only while something is queued.
			header.transform.Find( "TrashCan" ).gameObject.SetActive( trashLst.Count > 0 );
		}

		/// <summary>
		/// Plays the press effect on the button, then finishes every queued entry; this handler
		/// does not check isOnPlay.
		/// </summary>
		public IEnumerator OnTrashCanClick( GameObject gameObject )
		{
			if( gameObject != null )
				yield return StartCoroutine( MotionEffect.MotionEffect_1( gameObject, 1 ) );

			Debug.Log("LearnWordstudyMngr.ExecuteDelQuizQue.0");

			SoundManager.instance.OnEffectSoundPlay( "eff_menu_touch2" );

			ExecuteDelQuizQue( gameObject );
		}

		void ExecuteDelQuizQue( GameObject gameObject )
		{
			// Each queued entry's tile is hidden, and crntSelIdx is set to that entry index so
			// OnQuizDone acts on it. The entry is then recorded in deletedLst.
			for( int i = 0; i < trashLst.Count; i++ )
			{
				arrAllMnSntncItm[trashLst[i]].SetActive( false );
				crntSelIdx = trashLst[i];

				OnQuizDone();
				deletedLst.Add( trashLst[i] );
			}

			// The queue is emptied after the loop, so the refresh below hides the trash button.
			trashLst.Clear();

			UpdateDelQuizQueUI();

			// Ends with OnQuizAniDone, which turns off tile animators and re-enables taps.
			OnQuizAniDone();
		}
		// ------------------------------------------------------------------------

		void AddDebugText(string s_str)
		{
		}

		/// <summary>
		/// Both debug text helpers have empty bodies, so the AddDebugText and ClearDebugText calls
		/// above have no effect.
		/// </summary>
		void ClearDebugText()
		{
		}
	}
}
