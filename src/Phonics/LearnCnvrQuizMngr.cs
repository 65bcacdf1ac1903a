using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Util;
using AI;

namespace Phonics
{
	/// <summary>
	/// Relies on base-class state such as cntt, arrQzOrder, studyLog, crntSelIdx and gameState. A
	/// display position m maps to the content quiz through arrQzOrder[m].qzIdx, and every per-item
	/// list here is indexed by display position.
	/// </summary>
	public class LearnCnvrQuizMngr : BaseSntncstudyMngr
	{
		public GameObject rsltPop_Part;

		/// <summary>
		/// Delay between showing the record-ready state and starting capture in
		/// OnPlayRecordingReady.
		/// </summary>
		private const float WAIT_PLAYRECORDING_TIME = 1.0f;
		private const float WAIT_CANCEL_RECORDING_TIME = 1.0f;
		/// <summary>
		/// How long the score stays on screen after a recording before NextGameState is invoked, in
		/// PLAYQUIZ only.
		/// </summary>
		private const float WAIT_VIEW_SCORE_TIME = 1.6f;
		/// <summary>
		/// Display time passed to both the "Ready..." and "Rewind" popups.
		/// </summary>
		private const float WAIT_READY_POPUP_TIME = 2.4f;

		public Sprite mic;
		public Sprite speaker;

		/// <summary>
		/// Total length of the current play or record step. Update clamps crntSndProcessTm to this
		/// value, and ResumeSpeak schedules the completion callback for the remainder,
		/// sndProcessWaitTm minus crntSndProcessTm.
		/// </summary>
		private float sndProcessWaitTm = 0.0f;
		IEnumerator coroutinePlayRecording = null;
		/// <summary>
		/// Handles kept so StopProcessingCoroutine can stop them. OnPlayRecordingReady stores
		/// OnPlayRecording in this same field after its delay, so stopping this one handle covers
		/// both stages.
		/// </summary>
		IEnumerator coroutineOnPlayRecordingReady = null;
		IEnumerator coroutineOnStopRecorded = null;


		public GameObject cstmHeader;
		public GameObject contentBottom;
		public GameObject sntncBtmItm;
		protected GameObject btmSntncItm;
		private CsSntncBttmItm btmSntncCmpnt;
		/// <summary>
		/// Highest display index reached in the current pass. OnClickLeftQzItem ignores taps on
		/// later items, and OnPlayBookSpeakDone shows this value plus one as the header count.
		/// </summary>
		private int latestProcessQzIdx = -1;

		/// <summary>
		/// Frame colors for the left list: lines of the selected talker get crntSelTalkerFrmClr,
		/// and all other lines get nrmTalkerFrmClr.
		/// </summary>
		private Color32 nrmTalkerFrmClr = new Color32(163, 163, 163, 255); 
		private Color32 crntSelTalkerFrmClr = new Color32(151, 55, 212, 255); 

		/// <summary>
		/// Zero-based talker index, while quiz p5_tlkrNo is one-based, so every comparison adds or
		/// subtracts 1. For example, talker index 1 owns the quizzes with p5_tlkrNo == 2.
		/// </summary>
		private int crntSelTalkerIdx = -1; 
		/// <summary>
		/// Holds the popup's talker choice while the re-record question popup is open, so
		/// CalballRecordClearPopup can act on it.
		/// </summary>
		private int nextSelTalkerIdx = -1;
		private List<int> deleteList = new List<int>();

		/// <summary>
		/// Both lists are indexed by talker index in cntt.arrTalker order because they are filled
		/// in that order. chrAnmLst is filled only in 3D mode.
		/// </summary>
		private List<GameObject> chrObjLst = new List<GameObject>();
		private List<Animator> chrAnmLst = new List<Animator>();

		private bool is3DView = true; 
		/// <summary>
		/// Description text shown only until the next PlayQuizItem resets the flag. isViewDscrptn
		/// is the persistent version.
		/// </summary>
		bool isViewDscrptnOnce = false;
		/// <summary>
		/// In rewind, true plays recordings for every talker's lines; false plays them only for the
		/// selected talker's lines.
		/// </summary>
		bool isRewindAll = false;

		/// <summary>
		/// Per display index, one flag per sentence block marking blanks recognized in the last
		/// recording, written by CheckSentenceMatch. A row stays null until that item is scored,
		/// and DrawSentenceBlank treats null as all blanks unsolved.
		/// </summary>
		bool[][] arrBlankSolved = new bool[100][];

		public GameObject theaterVw;
		public Camera chr3DCamera;

		/// <summary>
		/// Indexed [talker count - 1, talker index]. Row r holds the layout for r+1 talkers, and
		/// unused slots are zero.
		/// </summary>
		private Vector3[ , ] arrChrPos;
		private Vector3[ , ] arrChrRtt;

		Coroutine coroutineMotionEffBigger = null;
		Coroutine coroutineMotionEffScaleTo = null;

		GameObject modeChngBtn;

		#region 게임 라이프사이클 (Game Life Cycle) 

		protected override void Awake()
		{
			base.Awake();

			// This mode uses none of these header controls, and sound control is disabled from the
			// start.
			header.transform.Find("TrashCan").gameObject.SetActive(false);
			header.transform.Find("Trial").gameObject.SetActive(false);
			header.transform.Find("VwDscrptn").gameObject.SetActive(false);
			header.transform.Find("AllSntc").gameObject.SetActive(false);
			header.transform.Find("Speaker").gameObject.SetActive(false);
			EventMngr.TriggerEvent(EventMngr.SOUNDCONTROL_DISABLED);

			mainCanvas.transform.Find("Body").transform.Find("UpBtn").gameObject.SetActive(false);
			mainCanvas.transform.Find("Body").transform.Find("DownBtn").gameObject.SetActive(false);

			cstmHeader.transform.GetComponent<CnvrstudyHeader>().SetVisibleTalkerGroup(false);
			cstmHeader.transform.GetComponent<CnvrstudyHeader>().SetActiveState(CmdDef.CONVERSATION_STATE.ACTIVESTT_NONE);

			// The view toggle stays hidden until DrawQuizView has created characters, because
			// toggling rebuilds them from cntt.arrTalker.
			modeChngBtn = mainCanvas.transform.Find("Body").transform.Find("modeChngBtn").gameObject;
			modeChngBtn.transform.GetComponent<Button>().onClick.AddListener(() => OnClickTheaterModeChange());
			modeChngBtn.SetActive(false);

			// Four rows cover 1 to 4 talkers, so cntt.arrTalker.Count must be in that range for
			// ChangeCharacterViewMode to index this table. For example, with 3 talkers, talker 1
			// uses row 2, column 1: (-0.16, -0.54, 2.57).
			arrChrPos = new Vector3[ , ]{
				{
					new Vector3 ( -0.140f, -0.54f, 2.3f), 
					new Vector3 (0.000f, 0.00f, 0.0f),
					new Vector3 (0.000f, 0.00f, 0.0f),
					new Vector3 (0.000f, 0.00f, 0.0f)
				},
				{
					new Vector3 ( -0.800f, -0.54f, 2.26f), 
					new Vector3 (0.430f, -0.54f, 2.26f),
					new Vector3 (0.000f, 0.00f, 0.0f),
					new Vector3 (0.000f, 0.00f, 0.0f)
				},
				{
					new Vector3 ( -1.100f, -0.54f, 2.39f),
					new Vector3 (-0.160f, -0.54f, 2.57f),
					new Vector3 (0.870f, -0.54f, 2.21f),
					new Vector3 (0.000f, 0.00f, 0.0f)
				},
				{
					new Vector3 ( -1.180f, -0.54f, 2.10f),
					new Vector3 (-0.620f, -0.54f, 2.44f),
					new Vector3 ( 0.200f, -0.54f, 2.44f),
					new Vector3 ( 0.740f, -0.54f, 2.10f)
				}
			};

			// Same layout as arrChrPos, read by the same [count - 1, index] lookup. Only the 3D
			// branch applies these values.
			arrChrRtt = new Vector3[ , ]{
				{
					new Vector3 (0.000f, 180.00f, 0.0f),
					new Vector3 (0.000f, 0.00f, 0.0f),
					new Vector3 (0.000f, 0.00f, 0.0f),
					new Vector3 (0.000f, 0.00f, 0.0f)
				},
				{
					new Vector3 (0.000f, 153.00f, 0.0f),
					new Vector3 (0.000f, 214.00f, 0.0f),
					new Vector3 (0.000f, 0.00f, 0.0f),
					new Vector3 (0.000f, 0.00f, 0.0f)
				},
				{
					new Vector3 (0.000f, 153.00f, 0.0f),
					new Vector3 (0.000f, 180.00f, 0.0f),
					new Vector3 (0.000f, 214.00f, 0.0f),
					new Vector3 (0.000f, 0.00f, 0.0f)
				},
				{
					new Vector3 (0.000f, 153.00f, 0.0f),
					new Vector3 (0.000f, 164.00f, 0.0f),
					new Vector3 (0.000f, 190.00f, 0.0f),
					new Vector3 (0.000f, 214.00f, 0.0f)
				}
			};
		}

		protected override void OnStart()
		{
			base.OnStart();

			// The background path is built from the book sequence; for example, sequence 12 gives
			// books/bk_12/image/ plus cntt.bgImg under the local file root. The image is then
			// fitted into TheaterView/bg at 1245 by 637 with border fitting.
			string t_path = "books/bk_" + App.Inst.dataMgr.crntBookSeq + "/image/"; 
			string t_imgNm = cntt.bgImg;

			Util.ImageFitter.SetFitType(Util.FITTYPE.FIT_BORDER);
			Util.ImageFitter.LoadImage ( 
				CmdMngr.instance.GetLocalFilePath() + t_path + t_imgNm, 
				mainCanvas.transform.Find("Body").Find("TheaterView").Find("bg").gameObject, 1245, 637); 
		}

		/// <summary>
		/// Entry point once the base class has fetched the sounds; everything after it is driven by
		/// the talker popup.
		/// </summary>
		protected override void FetchSoundDone()
		{
			Debug.Log("BaseSntncstudyMngr.FetchSoundDone.0");

			DrawQuizView();
		}

		#endregion ----- 게임 라이프사이클 (Game Life Cycle) ----- 


		/// <summary>
		/// Setting crntSelIdx to -1 makes the PLAYQUIZ branch of NextGameState compute -1 + 1 = 0,
		/// so the pass starts at the first item.
		/// </summary>
		protected override void CallbackReadyPopupDone(int s_idx = 0)
		{
			Debug.Log("LearnCnvrQuizMngr.CallbackReadyPopupDone.0.1");
			gameState = GAME_STATE.PLAYQUIZ;
			crntSelIdx = -1;
			NextGameState();
		}

		/// <summary>
		/// Starts item 0 directly instead of going through NextGameState. crntSelIdx is -1, so
		/// PlayQuizItem has no earlier item to release.
		/// </summary>
		private void CallbackRewindPopupDone(int s_idx = 0)
		{
			Debug.Log("LearnCnvrQuizMngr.CallbackRewindPopupDone.0");

			gameState = GAME_STATE.PLAYREWIND;
			crntSelIdx = -1;
			PlayQuizItem(0);
		}

		/// <summary>
		/// YES reopens the talker popup for another pass. NO and any other value fall through to
		/// the result popup.
		/// </summary>
		private void CallbackMorePracticeDone(int s_idx)
		{
			switch (s_idx)
			{
			case  PopupNotice.YES:
					PopupMngr.DrawChrSelPopup(App.Inst.dataMgr.GetCurrentCategory(), cntt.arrTalker, false, CallbackSelTalkerPopupDone);
					break;
				case  PopupNotice.NO:
				default:
					DrawResultPopup();
					break;
			}
		}


		protected void DrawQuizView()
		{
			// Both description flags are reset so the bottom sentence starts in main-sentence
			// form.
			isViewDscrptn = false;
			isViewDscrptnOnce = false;
			cstmHeader.transform.GetComponent<CnvrstudyHeader>().UpdateDscriptionBtnState(isViewDscrptn, isViewDscrptnOnce);
			cstmHeader.transform.GetComponent<CnvrstudyHeader>().SetVisibleTalkerGroup(true);
			cstmHeader.transform.GetComponent<CnvrstudyHeader>().InitTalkerInfo(cntt.arrTalker);
			cstmHeader.transform.GetComponent<CnvrstudyHeader>().SetActiveState(CmdDef.CONVERSATION_STATE.ACTIVESTT_NONE);

			// Builds two parallel lists in display order: the parsed main sentence and the parsed
			// description sentence of quiz arrQzOrder[m]. Index m means the same quiz in both
			// lists and in arrAllMnSntncItm.
			arrAllMnSntncObj = new List<List<QstnObj>>();
			arrAllMnSntncDscObj = new List<List<QstnObj>>();
			List<QstnObj> t_arrMnSntnc = new List<QstnObj>();

			Debug.Log("LearnCnvrQuizMngr.DrawQuizView.0   cntt.arrQz.Count: " + cntt.arrQz.Count);
			for(int m=0; m<cntt.arrQz.Count; m++)
			{
				
				t_arrMnSntnc = Quiz.MakeQuestionList( cntt.arrQz[arrQzOrder[m].qzIdx].p1_mainSntnc );
				
				arrAllMnSntncObj.Add(t_arrMnSntnc);

				t_arrMnSntnc = Quiz.MakeQuestionList( cntt.arrQz[arrQzOrder[m].qzIdx].p3_mainSntncDsc );

				arrAllMnSntncDscObj.Add(t_arrMnSntnc);

				Debug.Log("LearnCnvrQuizMngr.DrawQuizView.1.2.for   m: " + m + "  arrQzOrder[m].qzIdx: " + arrQzOrder[m].qzIdx 
					+ "  p1_mainSntnc: " + cntt.arrQz[m].p1_mainSntnc + "  p3_mainSntncDsc: " + cntt.arrQz[m].p3_mainSntncDsc);

				// Registers each quiz's parsed sentence with studyLog under the quiz's no, which
				// later GetLog calls look up.
				string t_mnSntnc = Quiz.GetParsedSentence(arrAllMnSntncObj[m]);
				studyLog.InitAdminLabel(cntt.arrQz[arrQzOrder[m].qzIdx].no, t_mnSntnc);
			}

			arrAllMnSntncItm = new List<GameObject>();

			for (int i = 0; i < arrAllMnSntncObj.Count; i++)
			{
				GameObject t_mnSntncItm = Instantiate(brdAnswrItm) as GameObject;
				t_mnSntncItm.name = "SntncLftItm" + i;
				t_mnSntncItm.transform.SetParent(content.transform.Find("AnswrBoard"));
				SetObjPosition(t_mnSntncItm, new Vector3(0f, 0f, 0f));

				// A for-loop variable is shared across iterations in C#, so the lambda captures
				// this per-iteration copy; capturing i would give every button the final count.
				int temp_i = i;
				t_mnSntncItm.transform.Find("ActiveBtn").GetComponent<Button>().onClick.AddListener(() => StartCoroutine(OnClickLeftQzItem(temp_i, t_mnSntncItm.transform.Find("ActiveBtn").gameObject)));

				t_mnSntncItm.transform.GetComponent<CsSntncLftItm>().SetWordItemList(arrAllMnSntncObj[i], 16);
				t_mnSntncItm.transform.GetComponent<CsSntncLftItm>().SetDrawGrade(false);

				arrAllMnSntncItm.Add(t_mnSntncItm);
				// The name label shows at most 8 characters of the talker's name; a 12-character
				// name shows its first 8, and a 5-character name shows in full. The index
				// subtracts 1 because p5_tlkrNo is one-based.
				int t_len = 2;
				t_len = Mathf.Min(8, cntt.arrTalker[cntt.arrQz[arrQzOrder[i].qzIdx].p5_tlkrNo - 1].name.Length);
				t_mnSntncItm.transform.Find("ActiveBtn").transform.Find("nameIcon").GetComponent<UnityEngine.UI.Text>().text 
					= cntt.arrTalker[cntt.arrQz[arrQzOrder[i].qzIdx].p5_tlkrNo - 1].name.Substring(0, t_len);
				t_mnSntncItm.transform.Find("ActiveBtn").transform.Find("nameIcon").gameObject.SetActive(true);

				// Each item's background color is chosen by talker index, so all lines of one
				// talker share a color.
				Color32 t_tlkrClr = CtgrClrMngr.GetTalkerColor( cntt.arrQz[arrQzOrder[i].qzIdx].p5_tlkrNo - 1 );
				t_mnSntncItm.transform.GetComponent<CsSntncLftItm>().SetBGColor( t_tlkrClr );
			}

			Debug.Log("LearnCnvrQuizMngr.DrawQuizView.2.1  FPS: " + GameManager.GetFrameRate() );
			// Low-performance devices start in 2D. The user can still switch with modeChngBtn.
			if (GameManager.IsLowerPerformance())
			{
				ChangeCharacterViewMode( false );
			}
			else
			{
				ChangeCharacterViewMode( true );
			}
			modeChngBtn.SetActive(true);
			Debug.Log("LearnCnvrQuizMngr.DrawQuizView.2.2  FPS: " + GameManager.GetFrameRate() );

			// Playback flags are reset and sounds stopped before the talker popup opens. Its
			// callback, CallbackSelTalkerPopupDone, starts the first pass.
			crntSelIdx = -1;
			isOnPlay = false;
			isOnPaused = false;
			isOnRecording = false;
			SoundManager.instance.StopBookSound();
			SoundManager.instance.StopRecordedSound();

			PopupMngr.DrawChrSelPopup(
				App.Inst.dataMgr.GetCurrentCategory(), cntt.arrTalker, false, CallbackSelTalkerPopupDone);
		}

		private void ClearCharacterAll()
		{
			int i;

			// The character objects are destroyed and the lists replaced, so rebuilt characters
			// are indexed again from 0 in talker order.
			for (i = chrObjLst.Count - 1; i >= 0; i--)
			{
				Destroy(chrObjLst[i]);
			}
			chrObjLst = new List<GameObject>();

			for (i = chrAnmLst.Count - 1; i >= 0; i--)
			{
				Destroy(chrAnmLst[i]);
			}
			chrAnmLst = new List<Animator>();
		}

		private void OnClickTheaterModeChange()
		{
			ChangeCharacterViewMode( !is3DView );
		}

		/// <summary>
		/// Rebuilds one character per talker for the requested mode. StartTalkerAction and the
		/// other action methods index chrObjLst by talker index, so both branches add characters in
		/// cntt.arrTalker order.
		/// </summary>
		private void ChangeCharacterViewMode(bool s_is3D)
		{
			is3DView = s_is3D;
			ClearCharacterAll();

			if (is3DView)
			{
				GameObject t_chr;
				Animator t_chrAnim;
				int boyCnt = 0;
				int girlCnt = 0;
				string t_chrNm = "";
				int t_chrIdx = 0;

				// The prefab is chosen by sex and whether age is under 20. Young characters
				// alternate between variants 1 and 2 per sex: boyCnt++ % 2 + 1 gives 1, 2, 1 for
				// the first, second and third boy. Adults use variant 1.
				for (int m = 0; m < cntt.arrTalker.Count; m++)
				{
					if ( cntt.arrTalker[m].isMale )
					{
						if ( cntt.arrTalker[m].age < 20 )
						{
							t_chrIdx = boyCnt++ % 2 + 1;
							t_chrNm = "Chr3D_Boy_" + t_chrIdx;
						}
						else
						{
							t_chrIdx = 1;
							t_chrNm = "Chr3D_Man_" + t_chrIdx;
						}
					}
					else
					{
						if ( cntt.arrTalker[m].age < 20 )
						{
							t_chrIdx = girlCnt++ % 2 + 1;
							t_chrNm = "Chr3D_Girl_" + t_chrIdx;
						}
						else
						{
							t_chrIdx = 1;
							t_chrNm = "Chr3D_Woman_" + t_chrIdx;
						}
					}
					Debug.Log("LearnCnvrQuizMngr.DrawQuizView.2.for  m: " + m + "  t_chrNm: " + t_chrNm );

					// Loaded from Resources under prefeb/Character/. The Animator comes from the
					// prefab's AvatarObj component.
					t_chr = Instantiate( Resources.Load( "prefeb/Character/" + t_chrNm ) as GameObject );
					chrObjLst.Add( t_chr );

					t_chrAnim = t_chr.transform.GetComponent<AvatarObj>().anim;
					chrAnmLst.Add( t_chrAnim );

					// 3D characters live under the character camera's root child, positioned from
					// the table row for the current talker count.
					t_chr.transform.SetParent( chr3DCamera.transform.Find("root") );

					Vector3 t_chrPos = arrChrPos[ cntt.arrTalker.Count - 1, m ];
					Vector3 t_chrRtt = arrChrRtt[ cntt.arrTalker.Count - 1, m ];

					SetObjPosition(t_chr, t_chrPos);
					SetObjRotation(t_chr, t_chrRtt);
				}
				// The label names the mode the button switches to, not the current one.
				modeChngBtn.transform.Find("labelTxt").GetComponent<Text>().text = "2D 대화"; 
			}
			else
			{
				GameObject t_chr;
				int boyCnt = 0;
				int girlCnt = 0;
				string t_chrNm = "";
				int t_chrIdx = 0;

				for (int m = 0; m < cntt.arrTalker.Count; m++)
				{
					if ( cntt.arrTalker[m].isMale )
					{
						if ( cntt.arrTalker[m].age < 20 )
						{
							t_chrIdx = boyCnt++ % 2 + 1;
							t_chrNm = "Chr2D_Boy_" + t_chrIdx;
						}
						else
						{
							t_chrIdx = 1;
							t_chrNm = "Chr2D_Man_" + t_chrIdx;
						}
					}
					else
					{
						if ( cntt.arrTalker[m].age < 20 )
						{
							t_chrIdx = girlCnt++ % 2 + 1;
							t_chrNm = "Chr2D_Girl_" + t_chrIdx;
						}
						else
						{
							t_chrIdx = 1;
							t_chrNm = "Chr2D_Woman_" + t_chrIdx;
						}
					}
					Debug.Log("LearnCnvrQuizMngr.DrawQuizView.4.for  m: " + m + "  t_chrNm: " + t_chrNm );

					// 2D characters are placed in the theater view's Chr2DView child instead of
					// under the camera.
					t_chr = Instantiate( Resources.Load( "prefeb/Character/" + t_chrNm ) as GameObject );
					chrObjLst.Add( t_chr );

					t_chr.transform.SetParent( theaterVw.transform.Find("Chr2DView") );

					Vector3 t_chrPos = arrChrPos[ cntt.arrTalker.Count - 1, m ];
					Vector3 t_chrRtt = arrChrRtt[ cntt.arrTalker.Count - 1, m ];

					// 2D positions reuse the 3D table, scaled into canvas units. For example,
					// (-0.16, -0.54, 2.57) becomes x = -64 + 100 = 36, y = -54 + 75 = 21, z = 257.
					t_chrPos.x = t_chrPos.x * 400 + 100;
					t_chrPos.y = t_chrPos.y * 100 + 75;
					t_chrPos.z = t_chrPos.z * 100;

					SetObjPosition(t_chr, t_chrPos);
				}
				modeChngBtn.transform.Find("labelTxt").GetComponent<Text>().text = "3D 대화"; 
			}

			Debug.Log("LearnCnvrQuizMngr.ChangeCharacterViewMode.4  is3DView: " + is3DView + "  FPS: " + GameManager.GetFrameRate() );
		}

		private void DrawQuizBottomView(int s_idx)
		{
			// The bottom item is created once and reused for every quiz; later calls only refill
			// its sentence.
			if (btmSntncItm == null)
			{
				btmSntncItm = Instantiate(sntncBtmItm) as GameObject;
				btmSntncItm.name = "SntncBtmItm";
				btmSntncItm.transform.SetParent(contentBottom.transform);
				SetObjPosition(btmSntncItm, new Vector3(113f, 0f, 0f));
				btmSntncItm.GetComponent<RectTransform>().sizeDelta = new Vector2 (1150f, 116f);
				btmSntncCmpnt = btmSntncItm.transform.GetComponent<CsSntncBttmItm>();
				btmSntncCmpnt.SetActiveColor( crntSelTalkerFrmClr );
				btmSntncCmpnt.SetActiveButtonPosition( new Vector2 ( -40f, -contentBottom.transform.GetComponent<RectTransform>().rect.height / 2) );
			}

			SetBottomSentence(s_idx);
		}

		private void SetBottomSentence(int s_idx)
		{
			Debug.Log("LearnCnvrQuizMngr.SetBottomSentence.0  s_idx: " + s_idx + "  isViewDscrptn: " + isViewDscrptn );

			btmSntncCmpnt.ClearItemAll();

			float mrgnX = 0f;
			float mrgnY = 60f;
			// Words wrap within the width of the bottom item template, using a 60-unit row height.
			Vector2 t_itmRange = new Vector2 (sntncBtmItm.transform.GetComponent<RectTransform>().rect.width - mrgnX, mrgnY);
			float t_itmsHeight = 0f;

			Vector2 t_itmPnt = new Vector2(0, 0);

			List<List<QstnObj>> t_arrMnSntncObj = null;
			// Either description flag switches the source to the description list; only both false
			// shows the main sentence.
			if(isViewDscrptn == false && isViewDscrptnOnce == false)
			{
				t_arrMnSntncObj = arrAllMnSntncObj;
			}
			else
			{
				t_arrMnSntncObj = arrAllMnSntncDscObj;
			}

			List<GameObject> t_arrMnSntnc = MakeMainSentenceItem(t_arrMnSntncObj[s_idx], brdAnswrBlckItm, null);

			btmSntncCmpnt.SetWordItemList(t_arrMnSntnc, t_arrMnSntncObj[s_idx]);
			t_itmsHeight = OnSetSentenceArrange(btmSntncCmpnt.arrWordItm, t_itmRange, t_itmPnt, CmdDef.ALIGN_TYPE.LEFT, sntncAcntClr, sntncNrmClr);

			// Centers the arranged rows vertically in contentBottom: y = -((H - itemsHeight + 60)
			// / 2). For example, H = 200 and itemsHeight = 60 give -100.
			float t_sntncPosY = -((contentBottom.transform.GetComponent<RectTransform>().rect.height - t_itmsHeight + mrgnY) / 2);
			btmSntncCmpnt.SetActiveBasePosition(new Vector2 ( 40f, t_sntncPosY ));

			Debug.Log("LearnCnvrQuizMngr.SetBottomSentence.2 before   [0].mask localY: " + btmSntncCmpnt.arrWordItm[0].transform.localPosition.y  
				+ "  contentBottomH: " + contentBottom.transform.GetComponent<RectTransform>().rect.height + "  t_sntncPosY: " + t_sntncPosY );

			// A second row is built from the same blocks, laid out with the mask colors and placed
			// at the same base position so it lines up word by word with the visible row.
			btmSntncCmpnt.SetWordMaskItemList(MakeMainSentenceItem(t_arrMnSntncObj[s_idx], brdAnswrBlckItm, null), t_arrMnSntncObj[s_idx]);
			t_itmsHeight = OnSetSentenceArrange(btmSntncCmpnt.arrWordMaskItm, t_itmRange, t_itmPnt, CmdDef.ALIGN_TYPE.LEFT, maskAcntClr, maskNrmClr);

			btmSntncCmpnt.SetActiveMaskPosition( new Vector2 ( 40f, t_sntncPosY ) );

			{
				btmSntncCmpnt.ArrangeMask( blckMaskRect, maskAcntClr, maskNrmClr );
			}

			Debug.Log("LearnCnvrQuizMngr.SetBottomSentence.3 after   [0].mask localY: " + btmSntncCmpnt.arrWordMaskItm[0].transform.localPosition.y);

		}


		/// <summary>
		/// Advances the quiz state machine. Each state either starts the next item through
		/// OnSelectQuiz, opens a popup whose callback re-enters the flow, or recurses once
		/// (PLAYQUIZ to READY_FOR_REWIND).
		/// </summary>
		private void NextGameState()
		{
			Category t_ctgr = App.Inst.dataMgr.GetCurrentCategory();
			Debug.Log("LearnCnvrQuizMngr.NextGameState.0  gameStage: " + gameState + "  t_ctgr.ctgrNo: " + t_ctgr.ctgrNo + "  crntSelIdx: " + crntSelIdx);

			int t_arrSize = 0;
			int t_checkVoiceCount = 0;

			switch (gameState)
			{
				// Starts a recording pass for crntSelTalkerIdx: the left items are disabled and
				// released, the header count starts at 0, and the selected talker's lines are
				// framed.
				case GAME_STATE.READY_FOR_PLAY:
					Debug.Log("LearnCnvrQuizMngr.NextGameState.READY_FOR_PLAY   cntt.arrQz.Count: " + cntt.arrQz.Count + "  arrAllMnSntncItm.Count: " + arrAllMnSntncItm.Count);

					gameState = GAME_STATE.PLAYQUIZ; 

					latestProcessQzIdx = 0;
					crntSelIdx = 0;
					isStudyDone = false;

					header.transform.Find("Result").gameObject.SetActive(false);
					header.transform.Find("Menu").gameObject.SetActive(true);
					header.transform.Find("StageBtn").gameObject.SetActive(true);
					header.transform.GetComponent<CsCnttHeader>().SetCurrentQuizCount(0);

					cstmHeader.transform.GetComponent<CnvrstudyHeader>().OnSetTalkerIdx(crntSelTalkerIdx);
					cstmHeader.transform.GetComponent<CnvrstudyHeader>().SetActiveState(CmdDef.CONVERSATION_STATE.ACTIVESTT_RECORD_ONE);

					t_arrSize = cntt.arrQz.Count;
					t_checkVoiceCount = 0;
					for (int m = 0; m < t_arrSize; m++)
					{
						arrAllMnSntncItm[m].transform.GetComponent<CsSntncLftItm>().SetEnabledStatus( false );
						arrAllMnSntncItm[m].transform.GetComponent<CsSntncLftItm>().SetStatus_Released();
						if ( cntt.arrQz[arrQzOrder[m].qzIdx].p5_tlkrNo == crntSelTalkerIdx + 1 )
						{
							t_checkVoiceCount++;
							arrAllMnSntncItm[m].transform.GetComponent<CsSntncLftItm>().SetFrameColor( crntSelTalkerFrmClr );
						}
						else
						{
							arrAllMnSntncItm[m].transform.GetComponent<CsSntncLftItm>().SetFrameColor( nrmTalkerFrmClr );
						}
					}

					// Scores are re-initialized for items with no voice log or a score of 0 or
					// below, so kept recordings survive. The grade is then drawn only where
					// HasRecordedVoice holds.
					for (int m = 0; m < t_arrSize; m++)
					{
						if (studyLog.GetLog(cntt.arrQz[arrQzOrder[m].qzIdx].no).voiceLog == null || studyLog.GetLog(cntt.arrQz[arrQzOrder[m].qzIdx].no).score <= 0)
						{
							Debug.Log("LearnCnvrQuizMngr.NextGameState.1.for  m: " + m + "  InitScore()");
							studyLog.InitScore(arrQzOrder[m].qzIdx);
						}
					}
					{
						for (int m = 0; m < cntt.arrQz.Count; m++)
						{
							arrAllMnSntncItm[m].transform.GetComponent<CsSntncLftItm>().SetDrawGrade( HasRecordedVoice(m) );
						}
					}

					StopAllTalkerAction();
					// The Ready popup's callback sets PLAYQUIZ and selects item 0.
					PopupMngr.DrawReadyPopup( "Ready...", WAIT_READY_POPUP_TIME, CallbackReadyPopupDone );
					break;
				// Demonstration ends by returning to talker selection.
				case GAME_STATE.DEMONSTRATION: 
					gameState = GAME_STATE.PLAYQUIZ;
					StopAllTalkerAction();
					PopupMngr.DrawChrSelPopup(t_ctgr, cntt.arrTalker, false, CallbackSelTalkerPopupDone);
					break;
				case GAME_STATE.PLAYQUIZ:
					Debug.Log("LearnCnvrQuizMngr.NextGameState.PLAYQUIZ.0   crntSelIdx: " + crntSelIdx + "  cntt.arrQz.Count: " + cntt.arrQz.Count );

					// With 5 quizzes and crntSelIdx 4, 4 + 1 = 5 is not below 5, so the pass ends
					// here instead of selecting another item.
					if ((crntSelIdx + 1) < cntt.arrQz.Count)
					{
						OnSelectQuiz(crntSelIdx + 1);
						break;
					}
					isStudyDone = true;

					// At the end of the pass, the talker recorded flags are updated, the header
					// switches to the Result button, and the recursive call runs READY_FOR_REWIND
					// immediately.
					gameState = GAME_STATE.READY_FOR_REWIND;
					List<bool> t_arrTlkrCheck = GetTalkerRecordedCheckList();
					cstmHeader.transform.GetComponent<CnvrstudyHeader>().UpdateTalkerRecorded( t_arrTlkrCheck );
					Debug.Log("LearnCnvrQuizMngr.NextGameState.PLAYQUIZ   cntt.arrQz.Count: " + cntt.arrQz.Count + "  arrAllMnSntncItm.Count: " + arrAllMnSntncItm.Count);
					header.transform.Find("Result").gameObject.SetActive(true);
					header.transform.Find("Menu").gameObject.SetActive(false);
					header.transform.Find("StageBtn").gameObject.SetActive(false);
					NextGameState();
					break;
				// Prepares playback of the whole conversation: the header count becomes the full
				// count, all items are released, and the header shows whether only own lines or
				// all lines play recordings.
				case GAME_STATE.READY_FOR_REWIND:
					latestProcessQzIdx = 0;
					crntSelIdx = 0;

					header.transform.GetComponent<CsCnttHeader>().SetCurrentQuizCount(cntt.arrQz.Count);

					cstmHeader.transform.GetComponent<CnvrstudyHeader>().OnSetTalkerIdx(crntSelTalkerIdx);

					t_arrSize = cntt.arrQz.Count;
					for (int m = 0; m < t_arrSize; m++)
					{
						arrAllMnSntncItm[m].transform.GetComponent<CsSntncLftItm>().SetEnabledStatus( false );
						arrAllMnSntncItm[m].transform.GetComponent<CsSntncLftItm>().SetStatus_Released();
					}

					if (isRewindAll == false)
					{
						cstmHeader.transform.GetComponent<CnvrstudyHeader>().SetActiveState(CmdDef.CONVERSATION_STATE.ACTIVESTT_REWIND_ONE);
					}
					else
					{
						cstmHeader.transform.GetComponent<CnvrstudyHeader>().SetActiveState(CmdDef.CONVERSATION_STATE.ACTIVESTT_REWIND_ALL);
					}

					StopAllTalkerAction();

					PopupMngr.DrawReadyPopup( "Rewind", WAIT_READY_POPUP_TIME, CallbackRewindPopupDone );
					break;
				case GAME_STATE.PLAYREWIND:
					Debug.Log("LearnCnvrQuizMngr.NextGameState.PLAYREWIND");
					// Same advance rule as PLAYQUIZ. At the end, if the base IsAllQuizDone holds,
					// the More Practice question opens; otherwise talker selection reopens.
					if ((crntSelIdx + 1) < cntt.arrQz.Count)
					{
						OnSelectQuiz(crntSelIdx + 1);
						break;
					}
					if(IsAllQuizDone())
					{
						gameState = GAME_STATE.RESULT;
						PopupMngr.DrawNoticePopup("More Practice", "다른 캐릭터로도 연습 해 보시겠어요?", POPUPSTYLE.YES_NO, CallbackMorePracticeDone);
					}
					else
					{
						PopupMngr.DrawChrSelPopup(t_ctgr, cntt.arrTalker, true, CallbackSelTalkerPopupDone);
					}
					break;
				// RESULT hands off to the base OnQuizAniDone.
				case GAME_STATE.RESULT:
					OnQuizAniDone();
					break;
			}
		}

		private void PlayQuizItem(int s_idx)
		{
			Debug.Log("LearnCnvrQuizMngr.PlayQuizItem.0  s_idx: " + s_idx + "  crntSelIdx: " + crntSelIdx );
			// The previous item must be released first while crntSelIdx still points to it,
			// because ReleaseQuizItem sets crntSelIdx to -1.
			ReleaseQuizItem(crntSelIdx);

			// Cancels pending coroutines and Invokes so a previous item's completion callback
			// cannot fire while this item plays.
			StopProcessingCoroutine();
			CancelInvoke();
			SoundManager.instance.StopBookSound();
			SoundManager.instance.StopRecordedSound();
			isOnPlay = false;

			isViewDscrptnOnce = false;
			cstmHeader.transform.GetComponent<CnvrstudyHeader>().UpdateDscriptionBtnState(isViewDscrptn, isViewDscrptnOnce);

			// An index at or beyond the count only stops playback, and crntSelIdx stays -1.
			if (s_idx < cntt.arrQz.Count)
			{
				crntSelIdx = s_idx;
				latestProcessQzIdx = Math.Max(latestProcessQzIdx, crntSelIdx);
				crntSndProcessTm = 0f;

				arrAllMnSntncItm[crntSelIdx].transform.GetComponent<CsSntncLftItm>().SetStatus_Focused();

				DrawQuizBottomView(crntSelIdx);

				// Resizes content so the last item fits with 100 units below it: height = -(lastY
				// - itemH - 100). For example, lastY -900 and itemH 80 give 1080.
				if (arrAllMnSntncItm.Count > 0)
				{
					float t_itmPntY = arrAllMnSntncItm[arrAllMnSntncItm.Count - 1].transform.localPosition.y;
					float t_itmH = arrAllMnSntncItm[arrAllMnSntncItm.Count - 1].transform.GetComponent<ICsSntncItm>().GetItemHeight();
					Vector2 t_itmRange = new Vector2 (content.transform.GetComponent<RectTransform>().rect.width, t_itmH);
					content.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(t_itmRange.x, (t_itmPntY - t_itmH - 100) * (-1));

					Debug.Log("LearnCnvrQuizMngr.PlayQuizItem.1   t_itmPntY: " + t_itmPntY + "  t_itmRange: " + t_itmRange 
						+ "  answrBoardY: " + content.transform.Find("AnswrBoard").GetComponent<RectTransform>().sizeDelta.y);
				}

				// Speaking time is the clip length divided by the current speed, so 3.0 s at speed
				// 1.5 gives 2.0 s. Without a clip it falls back to 0.1 s per character, so a
				// 40-character sentence gives 4.0 s.
				if (SoundManager.instance.FindBookSound(App.Inst.dataMgr.crntBookSeq
					, cntt.arrQz[arrQzOrder[s_idx].qzIdx].p2_mainSntncSpk) != null)
				{
					// 세션 목록에서 찾았으면, 재생구간을 세팅한다.
					bkSpeakTime = SoundManager.instance.GetCurrentBookSoundLength(
						cntt.arrQz[arrQzOrder[s_idx].qzIdx].p2_mainSntncSpk) / BaseCnttMngr.arrVoiceSpeed[crntVoiceSpeedIdx];
				}
				else
				{
					bkSpeakTime = cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p1_mainSntnc.Length * 0.1f;
				}
				// 0.8 s of slack is added before the completion callback; recording recomputes
				// this value in OnPlayRecording.
				sndProcessWaitTm = bkSpeakTime + 0.8f; 

				Debug.Log("LearnCnvrQuizMngr.PlayQuizItem.2  gameState: " + gameState + "  s_idx: " + s_idx + "  crntSelIdx: " + crntSelIdx  + "  remainSndPlayTm: " + bkSpeakTime
					+ "  arrQzOrder[].qzIdx: " + arrQzOrder[s_idx].qzIdx
					+ "  spk: " + cntt.arrQz[arrQzOrder[s_idx].qzIdx].p2_mainSntncSpk + "  mnsntnc: " + cntt.arrQz[arrQzOrder[s_idx].qzIdx].p1_mainSntnc );

				// In the quiz pass, the selected talker's lines are recorded; other lines play the
				// book voice with their blanks drawn.
				if (gameState == GAME_STATE.PLAYQUIZ)
				{
					if ( IsCurrentSelectedTalker() )
					{
						PlayRecording();
					}
					else
					{
						PlayBookSpeak(crntSelIdx);
						DrawSentenceBlank(crntSelIdx);
					}
				}
				else if (gameState == GAME_STATE.PLAYREWIND || gameState == GAME_STATE.RESULT)
				{
					Debug.Log("LearnCnvrQuizMngr.PlayQuizItem.3  crntSelIdx: " + crntSelIdx  + "  crntSelTalkerIdx: " + crntSelTalkerIdx 
						+ "  talkerIdx: " + (cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p5_tlkrNo - 1) );

					// In rewind or result, own lines (or every line when isRewindAll is set) play
					// the stored recording if it has a score above 0, and otherwise the book
					// voice. Other talkers' lines play the book voice.
					if ( isRewindAll || IsCurrentSelectedTalker() )
					{
						if ( HasRecordedVoice(crntSelIdx) )
						{
							btmSntncCmpnt.SetStatus_RecordedSpeakReady();
							PlayRecordedSpeak(crntSelIdx);
						}
						else
						{
							btmSntncCmpnt.SetStatus_BookSpeakReady();
							PlayBookSpeak(crntSelIdx);
						}
					}
					else
					{
						PlayBookSpeak(crntSelIdx);
					}
					DrawSentenceBlank(crntSelIdx);
				}

				Debug.Log("LearnCnvrQuizMngr.PlayQuizItem.4   [0].mask localY: " + btmSntncCmpnt.arrWordMaskItm[0].transform.localPosition.y);
			}
		}

		override protected void PlayBookSpeak(int s_itmIdx)
		{
			StopProcessingCoroutine();
			CancelInvoke();
			Debug.Log("LearnCnvrQuizMngr.PlayBookSpeak.0  s_itmIdx: " + s_itmIdx);

			OnPlayBookSpeak(s_itmIdx);
		}

		/// <summary>
		/// Animates the talker, scrolls the left board to the item, and starts the book clip if
		/// found. With no clip, sounds are stopped and only the timer and the Invoke run, so the
		/// flow still advances after sndProcessWaitTm.
		/// </summary>
		private void OnPlayBookSpeak(int s_itmIdx)
		{
			StartTalkerAction(s_itmIdx);

			MainBoardScrollTo(s_itmIdx, 120f, true);

			if (SoundManager.instance.FindBookSound(App.Inst.dataMgr.crntBookSeq
				, cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p2_mainSntncSpk) != null)
			{
				SoundManager.instance.OnCrntBookSoundPlay(cntt.arrQz[arrQzOrder[s_itmIdx].qzIdx].p2_mainSntncSpk, BaseCnttMngr.arrVoiceSpeed[crntVoiceSpeedIdx]);
			}
			else
			{
				SoundManager.instance.StopBookSound();
				SoundManager.instance.StopRecordedSound();
			}

			isOnPlay = true;
			isOnPaused = false;
			isOnRecording = false;
			Invoke("OnPlayBookSpeakDone", sndProcessWaitTm);

			btmSntncCmpnt.SetLimitTime(bkSpeakTime);
			btmSntncCmpnt.SetStatus_BookSpeakingActive();
		}

		/// <summary>
		/// Completion handler for both book and recorded playback, since OnPlayRecordedSpeakDone
		/// forwards here. In RESULT or other states it only resets the talker and the bottom
		/// status, without advancing.
		/// </summary>
		private void OnPlayBookSpeakDone()
		{
			Debug.Log("LearnCnvrQuizMngr.OnPlayBookSpeakDone.0  gameState: " + gameState + "  crntSelIdx: " + crntSelIdx + "  cntt.arrQz.Count: " + cntt.arrQz.Count);

			StopTalkerAction(crntSelIdx);
			btmSntncCmpnt.SetStatus_BookSpeakReady();

			header.transform.GetComponent<CsCnttHeader>().SetCurrentQuizCount(latestProcessQzIdx + 1);

			if (gameState == GAME_STATE.DEMONSTRATION || gameState == GAME_STATE.PLAYREWIND)
			{
				NextGameState();
				return;
			}
			if (gameState == GAME_STATE.PLAYQUIZ)
			{
				Debug.Log("LearnCnvrQuizMngr.OnPlayBookSpeakDone.2  crntSelIdx: " + crntSelIdx);

				// Another talker's line, or an own line without a scored recording, is marked done
				// with grade 0 so the pass can continue.
				if (HasRecordedVoice(crntSelIdx) == false)
				{
					OnQuizDone();
					arrAllMnSntncItm[crntSelIdx].transform.GetComponent<CsSntncLftItm>().SetGrade(false, 0f);
				}

				header.transform.GetComponent<CsCnttHeader>().SetCurrentQuizCount(studyLog.GetDoneCount());
				arrAllMnSntncItm[crntSelIdx].transform.GetComponent<CsSntncLftItm>().SetDrawGrade( true );

				NextGameState();
			}
		}

		private void PlayRecording()
		{
			Debug.Log("LearnCnvrQuizMngr.PlayRecording.0");

			StopProcessingCoroutine();
			CancelInvoke();

			coroutineOnPlayRecordingReady = OnPlayRecordingReady();
			StartCoroutine(coroutineOnPlayRecordingReady);
		}

		/// <summary>
		/// First stage of recording: hides the active button and shows the ready state, waits
		/// WAIT_PLAYRECORDING_TIME, then starts the capture stage under the same handle.
		/// </summary>
		private IEnumerator OnPlayRecordingReady()
		{
			btmSntncCmpnt.SetVisibleActiveBtn( false );
			btmSntncCmpnt.SetStatus_RecordReady();

			yield return new WaitForSeconds(WAIT_PLAYRECORDING_TIME);

			coroutineOnPlayRecordingReady = OnPlayRecording();
			StartCoroutine(coroutineOnPlayRecordingReady);
		}

		private IEnumerator OnPlayRecording()
		{
			SoundManager.instance.StopBookSound();
			SoundManager.instance.StopRecordedSound();
			SoundManager.instance.OnEffectSoundPlay("eff_quizobj_touch", 0.3f);

			yield return new WaitForSeconds(0.3f);

			//타이머
			if ( bkSpeakTime >= 3.5f )
			{
				sndProcessWaitTm = bkSpeakTime + 0.2f;
			} 
			else
			{
				sndProcessWaitTm = bkSpeakTime + 1.2f;
			} 

			StartTalkerAction(crntSelIdx);

			//설정값정보 
			string t_dir = CmdMngr.instance.GetFileRecordPath() + "books/bk_" + App.Inst.dataMgr.crntBookSeq + "/record/"; 
			string t_crntNm = App.Inst.dataMgr.MakeCurrentRecordFileNameOfQuiz(
				cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].no
					, 0
			); 

			isOnPlay = false; 
			isOnPaused = false; 
			// isOnRecording lets Update run the bottom timer and lets the active icon call
			// StopRecording.
			isOnRecording = true; 

			crntSndProcessTm = 0;

			//오디오믹서 음소거
			EventMngr.TriggerEvent(EventMngr.SOUNDCONTROL_DISABLED);

			btmSntncCmpnt.SetLimitTime(bkSpeakTime);
			btmSntncCmpnt.SetStatus_RecordingActive();

			Debug.Log("LearnCnvrQuizMngr.OnPlayRecording.1  wait for recording.   sndProcessWaitTm: " + sndProcessWaitTm);

			int t_recTime = (int)Mathf.Ceil(sndProcessWaitTm);
			float _speechSpeed = 1.0f;
			float t_crntTime = 0;
			Debug.Log("LearnCnvrQuizMngr.PlayRecord.0  bkSpeakTime: " + bkSpeakTime  + "  t_recTime: " + t_recTime + "  t_recTime: " + t_recTime);

			App.Inst.audioMgr.RecordVoice(t_recTime);

			// Waits t_recTime seconds of scaled frame time before stopping capture, since
			// deltaTime follows Time.timeScale.
			while (t_crntTime < t_recTime)
			{
				t_crntTime += Time.deltaTime * _speechSpeed;
				yield return null;
			}

			App.Inst.audioMgr.StopRecordVoice();
			// 녹음 종료 후 파일 저장

			coroutineOnStopRecorded = OnStopRecorded();
			StartCoroutine(coroutineOnStopRecorded);
		}

		/// <summary>
		/// Final stage of recording, also reached from StopRecording: saves the clip under the
		/// quiz's no, transcribes it, scores it against the main sentence, and shows the grade.
		/// </summary>
		private IEnumerator OnStopRecorded()
		{
			StopTalkerAction(crntSelIdx);

			//설정값정보 
			string t_dir = CmdMngr.instance.GetFileRecordPath() + "books/bk_" + App.Inst.dataMgr.crntBookSeq + "/record/"; 
			string t_crntNm = App.Inst.dataMgr.MakeCurrentRecordFileNameOfQuiz(
				cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].no
					, 0
			); 

			AudioClip t_audioClip = App.Inst.audioMgr.GetRecordAudioClip();
			MicRecord micRecordScript = this.MicRecord.GetComponent<MicRecord>();
			micRecordScript.SaveAudioclip(t_dir, t_crntNm, t_audioClip);

			SoundManager.instance.OnEffectSoundPlay("eff_quizobj_touch", 1.0f);

			//본문과 일치 문자열 체크
			arrMnSntncObj = Quiz.MakeQuestionList(cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p1_mainSntnc);
			string t_mnSntnc = Quiz.GetParsedSentence(arrMnSntncObj); 
			bool t_isSpeechRecognizeDone = false;
			List<AI_Transcript> arrTrnsData = new List<AI_Transcript>();

			// The callback adds one transcript with confidence 1. The coroutine stays in the wait
			// loop below until the callback runs, and only that first transcript is scored.
			App.Inst.speechRecognizeMgr.StartProcessing(t_audioClip, (string resTxt) =>
			{
				t_isSpeechRecognizeDone = true;

				AI_Transcript _trnsScrpt = new AI_Transcript();
				_trnsScrpt.transcript = resTxt;
				_trnsScrpt.confidence = 1;
				arrTrnsData.Add(_trnsScrpt);
			});

			while (t_isSpeechRecognizeDone == false) {
				yield return null;
			}
			// The expected text is the parsed main sentence, not the description sentence,
			// whatever the description mode.
			VoiceLog t_resVLog = SpeechRecognitionAnalysis.VoiceMaxMatchAnalysis(t_mnSntnc, arrTrnsData[0].transcript);
			t_resVLog.orgnSntnc = t_mnSntnc;
			t_resVLog.listValueData = arrTrnsData;

			isOnPlay = false; 
			isOnPaused = false; 
			isOnRecording = false; 

			Debug.Log("LearnCnvrQuizMngr.OnPlayRecording.2  recording is done.  sndProcessWaitTm: " + sndProcessWaitTm);

			btmSntncCmpnt.SetVisibleActiveBtn( false );
			btmSntncCmpnt.SetStatus_WaitRecording();

			isOnRecording = false;

			try
			{
				if (t_resVLog != null)
				{
					// The stored voice log keeps its own clip from DuplicateAudioClip, which
					// PlayRecordedSpeak later plays in rewind.
					t_resVLog.audioClip = App.Inst.audioMgr.DuplicateAudioClip();
				}
				else
				{
					t_resVLog = new VoiceLog();
				}
				int t_missCnt = CheckSentenceMatch(t_resVLog);
				// Each unmatched blank costs 8 accuracy points; with 3 blanks and 2 recognized, 1
				// miss gives -8.
				t_resVLog.accuracy -= t_missCnt * 8;
				//this CheckBlank service must be done before OnQuizCorrect. 

				Debug.Log("LearnCnvrQuizMngr.OnRecordingDone.1   t_missCnt: " + t_missCnt + "  t_resVLog.accuracy: " + t_resVLog.accuracy);
				OnQuizCorrect("", t_resVLog);

				// The grade is accuracy rounded to 2 places, and the same value is shown on the
				// left item and the bottom item.
				float t_grd = NumberUtil.RoundPosition(t_resVLog.accuracy, 2);
				arrAllMnSntncItm[crntSelIdx].GetComponent<CsSntncLftItm>().SetGrade(true, t_grd);
				arrAllMnSntncItm[crntSelIdx].GetComponent<CsSntncLftItm>().SetDrawGrade( true );
				header.transform.GetComponent<CsCnttHeader>().SetCurrentQuizCount(studyLog.GetDoneCount());

				btmSntncCmpnt.SetGrade( t_grd );
				btmSntncCmpnt.SetStatus_RecordedSpeakReady();

				// Only the quiz pass moves on automatically after a recording; a recording made in
				// any other state waits for the user.
				if (gameState == GAME_STATE.PLAYQUIZ)
				{
					Invoke("NextGameState", WAIT_VIEW_SCORE_TIME);
				}
			}
			catch (Exception e)
			{
				// An error here is logged with book, unit, lesson and item index; no grade is
				// shown and NextGameState is not scheduled.
				Debug.LogException(e);
				string t_log = ("LearnCnvrQuizMngr.OnRecordingDone.error   e: " + e);
				CstmDebug.RegistBugLog("E704", t_log 
					+ "           bookSeq: " + App.Inst.dataMgr.crntBookSeq + "  unit: " + App.Inst.dataMgr.crntUnitNo
					+ "  lesson: " + App.Inst.dataMgr.crntLssnNo + "  V.1  crntSelIdx: " + crntSelIdx, true);
			}
			
			yield return null;
		}

		/// <summary>
		/// Plays the stored recording of item s_idx and schedules OnPlayRecordedSpeakDone after the
		/// clip's returned length. The delay is 1.0 s when the item has no scored recording.
		/// </summary>
		private void PlayRecordedSpeak(int s_idx)
		{
			StopProcessingCoroutine();
			CancelInvoke();

			EventMngr.TriggerEvent(EventMngr.SOUNDCONTROL_DISABLED);

			SoundManager.instance.StopBookSound();
			SoundManager.instance.StopRecordedSound();

			crntSelIdx = s_idx;
			StartTalkerAction(crntSelIdx);

			isOnPlay = true; 
			isOnPaused = false; 
			isOnRecording = false; 

			float t_sndTime = 1.0f;

			if ( HasRecordedVoice(crntSelIdx) )
			{
				t_sndTime = SoundManager.instance.PlayRecordedSound( studyLog.GetLog(cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].no).voiceLog.audioClip );
			}

			Invoke("OnPlayRecordedSpeakDone", t_sndTime);

			btmSntncCmpnt.SetLimitTime(t_sndTime);

			// Shows the stored score while the recording plays.
			float t_score = studyLog.GetLog(cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].no).score;
			Debug.Log("LearnCnvrQuizMngr.PlayRecordedSpeak.1  t_score: " + t_score);
			btmSntncCmpnt.SetGrade( t_score );

			btmSntncCmpnt.SetStatus_RecordedSpeakingActive();
		}

		private void OnPlayRecordedSpeakDone()
		{
			OnPlayBookSpeakDone();
		}

		private void StopRecording()
		{
			StopProcessingCoroutine();
			CancelInvoke();

			StopTalkerAction(crntSelIdx);
			// The recording coroutine is stopped before its own StopRecordVoice, so the recording
			// ends here. Scoring runs on whatever the recorder has captured so far.
			App.Inst.audioMgr.StopRecordVoice();
			coroutineOnStopRecorded = OnStopRecorded();
			StartCoroutine(coroutineOnStopRecorded);
		}


		/// <summary>
		/// Does nothing when no item is selected. Cancelling the Invoke keeps the completion from
		/// firing during the pause, and clearing isOnPlay stops Update's timer.
		/// </summary>
		private void PauseSpeak()
		{
			Debug.Log("LearnCnvrQuizMngr.PauseSpeak.1  crntSelIdx: " + crntSelIdx);
			if (crntSelIdx >= 0)
			{
				StopProcessingCoroutine();
				CancelInvoke();

				isOnPlay = false; 
				isOnPaused = true; 

				PauseTalkerAction();
				{
					SoundManager.instance.OnBookSoundPause();
					SoundManager.instance.OnRecordedSoundPause();
					EventMngr.TriggerEvent(EventMngr.ONSOUNDCONTROL_PAUSED);
				}
				btmSntncCmpnt.SetStatus_PauseSpeaking();
			}
		}

		/// <summary>
		/// Reschedules completion for the remaining time. For example, with a wait of 4.0 s and 1.5
		/// s elapsed, OnPlayBookSpeakDone fires after 2.5 s.
		/// </summary>
		private void ResumeSpeak()
		{
			Debug.Log("LearnCnvrQuizMngr.ResumeSpeak.1  crntSelIdx: " + crntSelIdx);

			if (crntSelIdx >= 0)
			{
				StopProcessingCoroutine();
				CancelInvoke();

				isOnPlay = true; 
				isOnPaused = false; 

				ResumeTalkerAction();
				{
					SoundManager.instance.OnBookSoundResume();
					SoundManager.instance.OnRecordedSoundResume();
					EventMngr.TriggerEvent(EventMngr.ONSOUNDCONTROL_RESUMED);
				}

				Invoke("OnPlayBookSpeakDone", sndProcessWaitTm - crntSndProcessTm);
				if (gameState == GAME_STATE.PLAYQUIZ)
				{
					btmSntncCmpnt.SetStatus_BookSpeakingActive();
					return;
				}
				// The bottom status follows the same choice PlayQuizItem made: recorded playback
				// in rewind or result when a scored recording exists, book speaking otherwise.
				if ( gameState == GAME_STATE.PLAYREWIND || gameState == GAME_STATE.RESULT )
				{
					if (HasRecordedVoice(crntSelIdx))
					{
						btmSntncCmpnt.SetStatus_RecordedSpeakingActive();
						return;
					}
					btmSntncCmpnt.SetStatus_BookSpeakingActive();
					return;
				}
				btmSntncCmpnt.SetStatus_BookSpeakingActive();
			}
		}

		/// <summary>
		/// 녹음 결과 중 본문과 일치하는 문자열이 있는지 체크 
		/// </summary>
		/// <returns>The sentence match.</returns>
		/// <param name="s_vcLog">incomed data of recording</param>
		private int CheckSentenceMatch(VoiceLog s_vcLog)
		{
			// Collects the text of BLANK blocks in sentence order. Their position in this list is
			// the blank ordinal that SentenceMatchAnalysis reports.
			List<string> t_blnkSntncLst = new List<string>();
			int t_arrCount = arrAllMnSntncObj[crntSelIdx].Count;
			int m;
			for (m = 0; m < t_arrCount; m++)
			{
				if (arrAllMnSntncObj[crntSelIdx][m].blkTp == QSTNBLOCK_TYPE.BLANK)
				{
					t_blnkSntncLst.Add(arrAllMnSntncObj[crntSelIdx][m].sntnc);
				}
			}
			Debug.Log("LearnCnvrQuizMngr.CheckSentenceMatch.1  t_blnkSntncLst: " + t_blnkSntncLst + "  s_vcLog.listValueData: " + s_vcLog.listValueData);
			string[] t_matchIdxLst = new string[0];
			
			{
				bool[] t_blnkCheck = new bool[t_arrCount];
				// The result is a comma-separated list of matched blank ordinals. For blocks
				// [text, BLANK, text, BLANK] and the result "1", ordinal 1 is block 3, so
				// t_blnkCheck[3] is true and the method returns 2 - 1 = 1 miss.
				string t_matchIdxStr = SpeechRecognitionAnalysis.SentenceMatchAnalysis(t_blnkSntncLst, s_vcLog.listValueData);

				// An empty result leaves every flag false and returns the full blank count. A
				// non-numeric entry makes int.Parse throw, which OnStopRecorded's catch logs.
				if (t_matchIdxStr.Length > 0)
				{
					t_matchIdxLst = t_matchIdxStr.Split(',');
					Debug.Log("LearnCnvrQuizMngr.CheckSentenceMatch.1  t_matchIdxStr: " + t_matchIdxStr + "  t_matchIdxStr.Len: " + t_matchIdxStr.Length + "  t_matchIdxLst.Len: " + t_matchIdxLst.Length);

					int crntBlnkIdx = 0;
					for (m = 0; m < t_arrCount; m++)
					{
						t_blnkCheck[m] = false;
						if ( arrAllMnSntncObj[crntSelIdx][m].blkTp == QSTNBLOCK_TYPE.BLANK )
						{
							for (int j = 0, jLen = t_matchIdxLst.Length; j < jLen; j++)
							{
								if (int.Parse(t_matchIdxLst[j]) == crntBlnkIdx)
								{
									t_blnkCheck[m] = true;
									break;
								}
							}
							crntBlnkIdx++;
						}
					}
					SoundManager.instance.OnEffectSoundPlay("eff_quiz_correct", 1.0f);
				}
				// Stored per item so DrawSentenceBlank can redraw recognized blanks when the item
				// is played again.
				arrBlankSolved[crntSelIdx] = t_blnkCheck;

				// Recognized words are colored and enlarged only when the main sentence is shown,
				// since block indexes refer to the main sentence.
				if(isViewDscrptn == false && isViewDscrptnOnce == false )
				{
					for (m = 0; m < t_arrCount; m++)
					{
						if ( arrAllMnSntncObj[crntSelIdx][m].blkTp == QSTNBLOCK_TYPE.BLANK && t_blnkCheck[m] )
						{
							btmSntncCmpnt.SetWordColor(m, new Color32(68, 229, 80, 255) ) ;
							StartCoroutine(MotionEffect.MotionEff_Bigger(btmSntncCmpnt.arrWordItm[m], 1, 1.0f, 1.2f));
						}
					}
					btmSntncCmpnt.SetWordBlankDraw(t_blnkCheck);
				}
			}
			return t_blnkSntncLst.Count - t_matchIdxLst.Length; 
		}

		/// <summary>
		/// 빈칸 칠하기 
		/// </summary>
		/// <param name="s_idx">index of Array of sentence</param>
		private void DrawSentenceBlank(int s_idx)
		{
			// Description text has different blocks, so blanks are drawn only for the main
			// sentence.
			if(isViewDscrptn == true || isViewDscrptnOnce == true)
			{
				return;
			}

			List<QstnObj> t_arrMnSntncObj = arrAllMnSntncObj[s_idx]; 
			int size = t_arrMnSntncObj.Count; 
			int i;
			bool[] ableMask = new bool[size];
			// Every BLANK block is masked. It gets the solved color if CheckSentenceMatch
			// recognized it, and otherwise the unsolved color, including items never scored.
			for (i = 0; i < size; i++)
			{
				if(t_arrMnSntncObj[i].blkTp == QSTNBLOCK_TYPE.BLANK)
				{
					ableMask[i] = true;
					if(arrBlankSolved[s_idx] != null)
					{
						if(arrBlankSolved[s_idx][i])
						{
							btmSntncCmpnt.SetWordColor(i, new Color32(68, 229, 80, 255) ) ;
						}
						else
						{
							btmSntncCmpnt.SetWordColor(i, new Color32(229, 229, 68, 255) ) ;
						}
					}
					else
					{
						Debug.Log("LearnCnvrQuizMngr.DrawSentenceBlank.3.for  m: " + i + "  btmSntncCmpnt: " + btmSntncCmpnt);
						btmSntncCmpnt.SetWordColor(i, new Color32(229, 229, 68, 255) ) ;
					}
				}
			}
			btmSntncCmpnt.SetWordBlankDraw(ableMask);
		}

		#region 버튼 클릭 이벤트 처리 
		private IEnumerator OnClickLeftQzItem(int s_idx, GameObject gameObject)
		{
			Debug.Log("LearnCnvrQuizMngr.OnClickLeftQzItem.0  s_idx: " + s_idx + "  gameObject: " + gameObject);
			// Items past latestProcessQzIdx are ignored, so the user cannot jump ahead of the
			// current pass.
			if (s_idx > latestProcessQzIdx)
			{
				yield return null;
			}
			else
			{
				if (gameObject != null)
				{
					yield return StartCoroutine(MotionEffect.MotionEffect_1(gameObject, 1, 0.1f, 1.0f));
				}
				else
				{
					yield return new WaitForSeconds(0.1f);
				}

				OnSelectQuiz(s_idx);
			}
		}


		/// <summary>
		/// The description stays on until the none listener runs, unlike the once mode. Each of
		/// these three listeners redraws the bottom sentence only when an item is selected.
		/// </summary>
		private void OnChangedDescriptionDrawEverListener()
		{
			Debug.Log("BaseCnttMngr.OnChangedDescriptionDrawEverListener.0  crnt isViewDscrptn: " + isViewDscrptn);
			isViewDscrptn = true;
			isViewDscrptnOnce = false;

			if(crntSelIdx >= 0)
			{
				SetBottomSentence(crntSelIdx);
			}
		}

		/// <summary>
		/// PlayQuizItem clears isViewDscrptnOnce, so the description shows only until the next item
		/// starts.
		/// </summary>
		private void OnChangedDescriptionDrawOnceListener()
		{
			Debug.Log("LearnCnvrQuizMngr.OnChangedDescriptionDrawOnceListener.0");
			isViewDscrptn = false;
			isViewDscrptnOnce = true;

			if(crntSelIdx >= 0)
			{
				SetBottomSentence(crntSelIdx);
			}
		}

		private void OnChangedDescriptionDrawNoneListener()
		{
			Debug.Log("LearnCnvrQuizMngr.OnChangedDescriptionDrawNoneListener.0");
			isViewDscrptn = false;
			isViewDscrptnOnce = false;

			{		
				if(crntSelIdx >= 0)
				{
					SetBottomSentence(crntSelIdx);
				}
			}
		}

		/// <summary>
		/// One icon acts by state in priority order: playing pauses, paused resumes, and recording
		/// stops, the last only in the quiz pass.
		/// </summary>
		private void OnSentenceBottomActiveIconListener()
		{
			Debug.Log("LearnCnvrQuizMngr.OnSentenceBottomActiveIconListener.0  gameState: " + gameState);
			if (gameState == GAME_STATE.PLAYQUIZ)
			{
				if (isOnPlay)
				{
					PauseSpeak();
				}
				else if (isOnPaused)
				{
					ResumeSpeak();
				}
				else if (isOnRecording)
				{
					StopRecording();
				}
			}
			else if (gameState == GAME_STATE.PLAYREWIND || gameState == GAME_STATE.RESULT)
			{
				if (isOnPlay)
				{
					PauseSpeak();
				}
				else if (isOnPaused)
				{
					ResumeSpeak();
				}
			}
		}

		private void OnChangedStatePlaySpeedListener()
		{
			// Cycles through the speeds; with 3 speeds, index 2 wraps to 0. The new speed applies
			// when PlayQuizItem next computes bkSpeakTime.
			crntVoiceSpeedIdx = (crntVoiceSpeedIdx + 1) % arrVoiceSpeed.Length;
			cstmHeader.transform.GetComponent<CnvrstudyHeader>().UpdateDescriptionSpeedState(arrVoiceSpeed[crntVoiceSpeedIdx]);
		}

		/// <summary>
		/// A negative index is ignored. true starts a recording pass through READY_FOR_PLAY; false
		/// keeps existing recordings and goes to READY_FOR_REWIND.
		/// </summary>
		private void OnChangeTalker(int s_selIdx, bool s_isPlaySpeak)
		{
			Debug.Log("LearnCnvrQuizMngr.OnChangeTalker.0  s_selIdx: " + s_selIdx);

			if (s_selIdx < 0)
			{
				return;
			}
			crntSelTalkerIdx = s_selIdx;

			isOnPlay = false;

			if(s_isPlaySpeak == true)
			{
				gameState = GAME_STATE.READY_FOR_PLAY;
				NextGameState();
			}
			else
			{
				gameState = GAME_STATE.READY_FOR_REWIND;
				NextGameState();
			}
			Debug.Log("LearnCnvrQuizMngr.CallbackSelTalkerPopupDone.1.1");

		}

		private void ClearScoreOfTargetTalker(int s_talkerIdx)
		{
			int t_len = cntt.arrQz.Count;
			// Re-initializes the scores of every line whose one-based p5_tlkrNo equals s_talkerIdx
			// + 1, so HasRecordedVoice then reports them as unrecorded.
			for (int m = 0; m < t_len; m++)
			{
				if ( cntt.arrQz[arrQzOrder[m].qzIdx].p5_tlkrNo == s_talkerIdx + 1 )
				{
					studyLog.InitScore(arrQzOrder[m].qzIdx);
				}
			}
		}

		private void ClearScoreOfNoneRecordedAll()
		{
			int t_len = cntt.arrQz.Count;
			for (int m = 0; m < t_len; m++)
			{
				if ( studyLog.GetLog(cntt.arrQz[arrQzOrder[m].qzIdx].no).voiceLog == null )
				{
					studyLog.InitScore(arrQzOrder[m].qzIdx);
				}
			}
		}

		private List<bool> GetTalkerRecordedCheckList()
		{
			// One flag per talker, set when any of that talker's lines has a voice log, whatever
			// its score.
			List<bool> t_arrTlkrCheck = new List<bool>();
			int t_len = cntt.arrTalker.Count;
			for (int n = 0; n < t_len; n++)
			{
				t_arrTlkrCheck.Add( false );
			}

			t_len = cntt.arrQz.Count;
			for (int m = 0; m < t_len; m++)
			{
				if ( studyLog.GetLog(cntt.arrQz[arrQzOrder[m].qzIdx].no).voiceLog != null )
				{
					t_arrTlkrCheck[cntt.arrQz[arrQzOrder[m].qzIdx].p5_tlkrNo - 1] = true;
				}
			}

			return t_arrTlkrCheck;
		}

		private bool IsCurrentSelectedTalker()
		{
			// False when either index is unset, so callers treat the line as another talker's
			// line.
			if ( crntSelTalkerIdx < 0 || crntSelIdx < 0 ) return false;

			if ( crntSelTalkerIdx == ( cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p5_tlkrNo - 1 ) )
			{
				return true;
			}

			return false;
		}

		private bool HasRecordedVoice(int s_idx)
		{
			// A line counts as recorded only with a voice log and a score above 0; a recording
			// that scored 0 counts as unrecorded.
			if ( s_idx < 0 ) return false;

			if ( studyLog.GetLog(cntt.arrQz[arrQzOrder[s_idx].qzIdx].no).voiceLog != null 
				&& studyLog.GetLog(cntt.arrQz[arrQzOrder[s_idx].qzIdx].no).score > 0 )
			{
				return true;
			}

			return false;
		}

		private bool HasAnyRecordedOfTargetTalker(int s_talkerIdx)
		{
			int t_len = cntt.arrQz.Count;
			for (int m = 0; m < t_len; m++)
			{
				if ( cntt.arrQz[arrQzOrder[m].qzIdx].p5_tlkrNo == s_talkerIdx + 1 && HasRecordedVoice(m) )
				{
					return true;
				}
			}

			return false;
		}

		private bool HasAnyRecordedOfAnyTalker()
		{
			int t_len = cntt.arrTalker.Count;
			for (int n = 0; n < t_len; n++)
			{
				if ( HasAnyRecordedOfTargetTalker( n ))
				{
					return true;
				}
			}

			return false;
		}


		protected void ReleaseQuizItem(int s_idx)
		{
			Debug.Log("LearnCnvrQuizMngr.ReleaseQuizItem.0  s_idx: " + s_idx);
			if ( arrAllMnSntncItm != null && s_idx >= 0 && s_idx <= arrAllMnSntncItm.Count ) 
			{
				arrAllMnSntncItm[s_idx].transform.GetComponent<CsSntncLftItm>().SetStatus_Released();
			}

			int t_len = 0;
			for (int m = 0; m < arrAllMnSntncItm.Count; m++)
			{
				t_len = Mathf.Min(2, cntt.arrTalker[cntt.arrQz[m].p5_tlkrNo - 1].name.Length);
				string t_talkerNm = cntt.arrTalker[cntt.arrQz[m].p5_tlkrNo - 1].name.Substring(0, t_len);
			}

			// Resets the item's talker and shows its grade only when its log is done. crntSelIdx
			// is then -1, so callers must select an item again.
			if ( s_idx >= 0 )
			{
				StopTalkerAction(s_idx);
				if(studyLog.GetLog(cntt.arrQz[arrQzOrder[s_idx].qzIdx].no).isDone)
				{
					arrAllMnSntncItm[s_idx].transform.GetComponent<CsSntncLftItm>().SetDrawGrade( true );
				}
				else
				{
					arrAllMnSntncItm[s_idx].transform.GetComponent<CsSntncLftItm>().SetDrawGrade( false );
				}
			}
			crntSelIdx = -1;
		}

		#endregion 버튼 클릭 이벤트 처리 


		protected override void Update()
		{
			// The timer runs while playing or recording. At the end, only isOnPlay is cleared;
			// isOnRecording stays set until OnStopRecorded clears it.
			if (isOnPlay || isOnRecording) 
			{
				OnUpdateTimer(crntSndProcessTm, Time.deltaTime);

				crntSndProcessTm += Time.deltaTime;

				if (crntSndProcessTm >= sndProcessWaitTm)
				{
					isOnPlay = false;
					crntSndProcessTm = sndProcessWaitTm;
				}
			}
		}

		/// <summary>
		/// Forwards each frame's elapsed time to the bottom item's timer display, only while an
		/// item is selected.
		/// </summary>
		protected void OnUpdateTimer(float s_prvTm, float s_deltaTm)
		{
			if (crntSelIdx >= 0)
			{
				CsSntncBttmItm t_itemBaseComp = btmSntncItm.GetComponent<CsSntncBttmItm>();
				if (t_itemBaseComp != null) {
					t_itemBaseComp.OnUpdateTimer(s_prvTm, s_deltaTm);
				}
			}
		}

		#region event handling
		public override void OnEnable()
		{
			base.OnEnable();
			// These registrations are paired with the StopListening calls in OnDisable, so a
			// disabled manager gets no header or bottom-item events.
			EventMngr.StartListening(CnvrstudyHeader.ONCHANGED_DESCRIPTION_EVER_STATE, OnChangedDescriptionDrawEverListener);
			EventMngr.StartListening(CnvrstudyHeader.ONCHANGED_DESCRIPTION_ONCE_STATE, OnChangedDescriptionDrawOnceListener);
			EventMngr.StartListening(CnvrstudyHeader.ONCHANGED_DESCRIPTION_NONE_STATE, OnChangedDescriptionDrawNoneListener);
			EventMngr.StartListening(CsSntncBttmItm.ONCLICK_ACTIVEICON, OnSentenceBottomActiveIconListener);
			EventMngr.StartListening(SntncstudyHeader.CHANGE_SENTENCEPLAY_SPEED, OnChangedStatePlaySpeedListener);
		}

		public override void OnDisable()
		{
			base.OnDisable();
			EventMngr.StopListening(CnvrstudyHeader.ONCHANGED_DESCRIPTION_EVER_STATE, OnChangedDescriptionDrawEverListener);
			EventMngr.StopListening(CnvrstudyHeader.ONCHANGED_DESCRIPTION_ONCE_STATE, OnChangedDescriptionDrawOnceListener);
			EventMngr.StopListening(CnvrstudyHeader.ONCHANGED_DESCRIPTION_NONE_STATE, OnChangedDescriptionDrawNoneListener);
			EventMngr.StopListening(CsSntncBttmItm.ONCLICK_ACTIVEICON, OnSentenceBottomActiveIconListener);
			EventMngr.StopListening(SntncstudyHeader.CHANGE_SENTENCEPLAY_SPEED, OnChangedStatePlaySpeedListener);
		}
		#endregion event handling



		protected bool IsCorrect()
		{
			return false;
		}

		protected override void DrawResultPopup()
		{
			base.DrawResultPopup();
		}

		protected override void CallbackResultPopupDone(int s_selNo)
		{
			base.CallbackResultPopupDone(s_selNo);
		}

		/// <summary>
		/// 선택된 quiz 를 선택함
		/// </summary>
		/// <param name="s_idx"> 재생할 대본 index </param>
		private void OnSelectQuiz(int s_idx)
		{
			Debug.Log("LearnCnvrQuizMngr.OnSelectQuiz.0");

			// Selecting the current item again restarts it unless a recording is in progress; any
			// other item restarts through PlayQuizItem.
			if (s_idx == crntSelIdx)
			{
				if (isOnRecording == false)
				{
					PlayQuizItem(s_idx);
				}
			}
			else
			{
				PlayQuizItem(s_idx);
			}
		}


		private void StartTalkerAction(int s_itmIdx)
		{
			// 멈춰 있을 수 있으니, 재생모드를 무조건 일단 재생으로 바꾸자.
			ResumeTalkerAction();

			// The talker index comes from the item's one-based p5_tlkrNo. In 3D, the Animator's
			// State is set to 1.
			int t_tlkrIdx = cntt.arrQz[arrQzOrder[s_itmIdx].qzIdx].p5_tlkrNo - 1;

			if (is3DView)
			{
				Debug.Log("LearnCnvrQuizMngr.StartTalkerAction.1  t_chrIdx: " + t_tlkrIdx + "  chrAnmLst.Count: " + chrAnmLst.Count);
				chrAnmLst[t_tlkrIdx].SetInteger("State", 1);
			}

			Transform t_chr = chrObjLst[t_tlkrIdx].GetComponent<Transform>();

			// The value passed is 1.1 divided by the current x scale; StopTalkerAction passes 1.0
			// divided by it, so the two differ only in the numerator.
			float t_scale = 1.1f / t_chr.localScale.x;
			StartCoroutine( MotionEffect.MotionEff_ScaleTo(chrObjLst[t_tlkrIdx], 0.8f, t_scale) );
		}

		private void PauseTalkerAction()
		{
			// Pausing sets every Animator's speed to 0 and resuming sets it back to 1. Both act
			// only in 3D, since 2D characters have no Animators in chrAnmLst.
			if (is3DView && chrAnmLst != null)
			{
				int t_arrSize = chrAnmLst.Count;
				for (int m = 0; m < t_arrSize; m++)
				{
					chrAnmLst[m].speed = 0.0f;
				}
			}
		}

		private void ResumeTalkerAction()
		{
			if (is3DView && chrAnmLst != null)
			{
				int t_arrSize = chrAnmLst.Count;
				for (int m = 0; m < t_arrSize; m++)
				{
					chrAnmLst[m].speed = 1.0f;
				}
			}
		}

		/// <summary>
		/// Reverses StartTalkerAction for the item's talker: in 3D the State returns to 0, and both
		/// modes pass the 1.0 scale value.
		/// </summary>
		private void StopTalkerAction(int s_itmIdx)
		{
			int t_tlkrIdx = cntt.arrQz[arrQzOrder[s_itmIdx].qzIdx].p5_tlkrNo - 1;

			if (is3DView)
			{
				Debug.Log("LearnCnvrQuizMngr.StopTalkerAction.1  t_chrIdx: " + t_tlkrIdx);
				chrAnmLst[t_tlkrIdx].SetInteger("State", 0);
			}

			Transform t_chr = chrObjLst[t_tlkrIdx].GetComponent<Transform>();

			float t_scale = 1.0f / t_chr.localScale.x;
			StartCoroutine( MotionEffect.MotionEff_ScaleTo(chrObjLst[t_tlkrIdx], 0.8f, t_scale) );
		}

		/// <summary>
		/// Resets every character, not only the current talker, before popups and new passes.
		/// </summary>
		private void StopAllTalkerAction()
		{
			int t_arrSize = 0;
			if (is3DView && chrAnmLst != null)
			{
				t_arrSize = chrAnmLst.Count;
				for (int m = 0; m < t_arrSize; m++)
				{
					chrAnmLst[m].SetInteger("State", 0);
				}
			}

			t_arrSize = chrObjLst.Count;
			for (int m = 0; m < t_arrSize; m++)
			{
				Transform t_chr = chrObjLst[m].GetComponent<Transform>();
				float t_scale = 1.0f / t_chr.localScale.x;
				StartCoroutine( MotionEffect.MotionEff_ScaleTo(chrObjLst[m], 0.8f, t_scale) );
			}
		}

		/// <summary>
		/// Stops only the coroutines held in these fields, so callers pair it with CancelInvoke to
		/// drop pending completion callbacks too.
		/// </summary>
		private void StopProcessingCoroutine()
		{
			if (coroutinePlayRecording != null) StopCoroutine( coroutinePlayRecording );
			if (coroutineOnPlayRecordingReady != null) StopCoroutine( coroutineOnPlayRecordingReady );
			if (coroutineOnStopRecorded != null) StopCoroutine( coroutineOnStopRecorded );
		}

		#region cstm-header listener

		protected override void OnPlayMainSentenceSoundListener()
		{
			Debug.Log("LearnCnvrQuizMngr.OnPlayMainSentenceSound.0  crntSelIdx: " + crntSelIdx);

			// Replays the selected item through the normal PlayQuizItem path.
			PlayQuizItem(crntSelIdx);
		}

		protected override void OnPlayMainSentenceSkipListener()
		{
			Debug.Log("LearnCnvrQuizMngr.OnPlayMainSentenceSkipListener.0");
		}

		/// <summary>
		/// Stops everything, then reuses the talker-selection callback with the current talker, so
		/// the re-record question appears when that talker has scored recordings.
		/// </summary>
		protected override void OnPlayMainSentenceRecordListener()
		{
			Debug.Log("LearnCnvrQuizMngr.OnPlayMainSentenceRecordListener.0");

			ReleaseQuizItem(crntSelIdx);

			StopProcessingCoroutine();
			CancelInvoke();
			SoundManager.instance.StopBookSound();
			SoundManager.instance.StopRecordedSound();

			CallbackSelTalkerPopupDone( crntSelTalkerIdx );
		}

		protected override void OnPlayMainSentenceRewindListener()
		{
			Debug.Log("LearnCnvrQuizMngr.OnPlayMainSentenceRewindListener.0");

			// Rewinds with recordings played only for the selected talker's lines.
			isRewindAll = false;
			cstmHeader.transform.GetComponent<CnvrstudyHeader>().SetActiveState(CmdDef.CONVERSATION_STATE.ACTIVESTT_REWIND_ONE);
			StopProcessingCoroutine();
			CancelInvoke();
			SoundManager.instance.StopBookSound();
			SoundManager.instance.StopRecordedSound();

			gameState = GAME_STATE.READY_FOR_REWIND;
			NextGameState();
		}

		protected override void OnPlayMainSentenceRewindAllListener()
		{
			Debug.Log("LearnCnvrQuizMngr.OnPlayMainSentenceRewindAllListener.0");

			StopProcessingCoroutine();
			CancelInvoke();
			SoundManager.instance.StopBookSound();
			SoundManager.instance.StopRecordedSound();

			// Rewinds with recordings played for every talker's lines.
			isRewindAll = true;
			cstmHeader.transform.GetComponent<CnvrstudyHeader>().SetActiveState(CmdDef.CONVERSATION_STATE.ACTIVESTT_REWIND_ALL);
			gameState = GAME_STATE.READY_FOR_REWIND;
			NextGameState();
		}

		protected override void ChangeSelTalkerListener(string param = "")
		{
			int t_no = 0;
			// A param that fails to parse leaves t_no at 0, which selects the first talker.
			int.TryParse(param, out t_no);

			CallbackSelTalkerPopupDone( t_no );
		}



		#endregion cstm-header listener

		#region quiz manager listener handling

		private void CallbackSelTalkerPopupDone(int s_selIdx)
		{
			ReleaseQuizItem(crntSelIdx);

			StopProcessingCoroutine();
			CancelInvoke();
			SoundManager.instance.StopBookSound();
			SoundManager.instance.StopRecordedSound();

			nextSelTalkerIdx = s_selIdx;

			Debug.Log("LearnCnvrQuizMngr.CallbackSelTalkerPopupDone.0  crntSelTalkerIdx: " + crntSelTalkerIdx + "  nextSelTalkerIdx: " + nextSelTalkerIdx);

			// A talker with scored recordings gets a question first; otherwise the recording pass
			// starts directly.
			if ( HasAnyRecordedOfTargetTalker(nextSelTalkerIdx) )
			{
				PopupMngr.DrawNoticePopup( "캐릭터 선택", "선택하신 캐릭터의 녹음 내용 있습니다. \n녹음을 새로 할까요?", POPUPSTYLE.YES_NO, CalballRecordClearPopup );
			}
			else
			{
				OnChangeTalker(nextSelTalkerIdx, true);
			}
		}

		private void CalballRecordClearPopup( int s_no )
		{
			// 녹음을 지운다.
			if ( s_no == PopupNotice.YES )
			{
				ClearScoreOfTargetTalker(nextSelTalkerIdx);
				OnChangeTalker(nextSelTalkerIdx, true);
			}
			else if ( s_no == PopupNotice.NO )
			{
				OnChangeTalker(nextSelTalkerIdx, false);
			}
		}

		/// <summary>
		/// The global sound-control resume and pause events map to the same ResumeSpeak and
		/// PauseSpeak used by the bottom icon.
		/// </summary>
		protected override void OnSoundControlResumeListener()
		{
			Debug.Log("LearnCnvrQuizMngr.OnSoundControlResumeListener.0");
			ResumeSpeak();
		}

		protected override void OnSoundControlPauseListener()
		{
			Debug.Log("LearnCnvrQuizMngr.OnSoundControlPauseListener.0");
			PauseSpeak();
		}

		protected override void OnPopupDrawSelTalkerListener()
		{
			Debug.Log("LearnCnvrQuizMngr.OnPopupDrawSelTalkerListener.0");

			// Opens talker selection on request, with the same callback as the other talker
			// popups.
			PopupMngr.DrawChrSelPopup(
				App.Inst.dataMgr.GetCurrentCategory(), cntt.arrTalker, true, CallbackSelTalkerPopupDone);
		}

		#endregion quiz manager listener handling


		private void DrawCharacterCamera()
		{
			if(chr3DCamera != null)
			{
				chr3DCamera.enabled = true;
			}
		}

	}

}
