/*
 * Runs a Unity drag-and-drop word quiz. A press hit-tests the cursor against the draggable answer
 * blocks. The first unfinished, active block under the cursor is hidden, and one shared proxy
 * object (dragAnswrItm) follows the cursor in its place. On release, the proxy's word is compared
 * with whichever ready, unfinished question block lies under the cursor: a match marks both blocks
 * done, while a miss on such a block costs one trial. The mouse handlers share isMouseDown,
 * crntDragItmIdx and dragObjCoroutine and expect the order down, drag, up; virtual hooks let
 * subclasses decide when a quiz or turn is finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace Phonics
{
	public class BaseDragCnttMngr : BaseCnttMngr
	{
		protected int maxDragableAnswrCnt = 30;
		protected int minDragableAnswrCnt = 4;
		protected int minWrongAnswrCnt;
		/// <summary>
		/// Source blocks hit-tested on press; crntDragItmIdx indexes into this list.
		/// </summary>
		protected List<GameObject> arrDragableAnswrItm = new List<GameObject>();
		protected int crntTurnIdx;
		public GameObject effCorrect = null;
		public GameObject effWrong = null;
		public GameObject effBlockCorrect = null;
		public GameObject effBlockFail = null;
		public GameObject dragAnswrItm = null;
		protected Vector3 screenPoint;
		protected Vector3 offset;
		/// <summary>
		/// Blocks a second press from starting another pick; only OnMouseUp clears it.
		/// </summary>
		private bool isMouseDown;
		/// <summary>
		/// -1 means no drag is active, and OnMouseDrag and OnMouseUp then do nothing past their
		/// guards.
		/// </summary>
		protected int crntDragItmIdx;
		protected int crctQstnItmIdx;
		/// <summary>
		/// Proxy scale captured in OnStart; Effect_OnMouseUp restores it, undoing the shrink
		/// applied by Effect_DragItemSelect.
		/// </summary>
		protected Vector3 dragObjScaleInfo;
		protected Vector3 dragObjColorInfo;
		/// <summary>
		/// Motion effect running on the proxy after a pick; OnMouseUp stops it so it does not
		/// outlive the drag.
		/// </summary>
		protected IEnumerator dragObjCoroutine = null;

		/// <summary>
		/// Reads the proxy scale only after InitQuiz has run, so the value restored on every
		/// release is the scale the proxy has at that point.
		/// </summary>
		protected override void OnStart()
		{
			Debug.Log( "BaseDragCnttMngr.OnStart.0" );

			header.transform.GetComponent<CsCnttHeader>().InitUsable( CsCnttHeader.USE_QUIZCOUNT | CsCnttHeader.USE_TRIAL | CsCnttHeader.USE_SCOREPANE );

			base.OnStart();

			dragAnswrItm.SetActive( false );

			if ( effBlockCorrect != null ) {
				effBlockCorrect.GetComponent<ParticleSystem>().Stop();
			}

			InitQuiz();

			dragObjScaleInfo = dragAnswrItm.transform.localScale;
			dragObjColorInfo = Vector3.one;
		}

		protected virtual void OnInitQuizAni()
		{
			Debug.Log( "BaseDragCnttMngr.OnInitQuizAni.0" );
		}

		/// <summary>
		/// Default: any matching drop solves the whole quiz.
		/// </summary>
		protected virtual bool IsCorrect()
		{
			return true;
		}

		/// <summary>
		/// Default: every partial match advances to the next turn.
		/// </summary>
		protected virtual bool IsFinishedTurn()
		{
			return true;
		}

		protected virtual void SetQuizTurn( int s_idx )
		{
		}

		protected virtual void OnCorrectAni()
		{
		}

		protected virtual void EffFail_Ward()
		{
		}

		protected virtual void EffCorrect_Ward()
		{
		}

		/// <summary>
		/// Default time-over handling goes straight to the next quiz.
		/// </summary>
		protected virtual void OnTimeoverAni()
		{
			Debug.Log( "BaseDragCnttMngr.OnTimeoverAni.0" );

			NextQuiz();
		}

		#region Quiz
		/// <summary>
		/// Records the question as wrong with an empty word; unlike a wrong drop, it does not
		/// reduce remainTrialCnt.
		/// </summary>
		protected void OnTimeOver()
		{
			Debug.Log( "BaseDragCnttMngr.OnTimeOver.0" );

			OnQuizWrong( false, "" );

			OnTimeoverAni();
		}
		#endregion

		#region ObjectAction

		/// <summary>
		/// Unity calls this on a press over the object's collider; the flag makes repeated presses
		/// before a release do nothing.
		/// </summary>
		protected virtual void OnMouseDown()
		{			
			Debug.Log( "BaseDragCnttMngr.OnMouseDown.0  isMouseDown: " + isMouseDown );
			if ( isMouseDown ) {
				return;
			}
			isMouseDown	=	true;

			StartCoroutine( OnMouseDownAfter() );
		}

		protected IEnumerator OnMouseDownAfter()
		{
			Debug.Log( "BaseDragCnttMngr.OnMouseDownAfter.0" + "  remainTrialCnt: " + remainTrialCnt + "  isOnPlay: " + isOnPlay + "  crntDragItmIdx: " + crntDragItmIdx );

			// Reset before the guards, so a rejected press or a press that hits nothing leaves no
			// drag active.
			crntDragItmIdx	=	-1;//To avoid overlap of clicking command.

			if ( remainTrialCnt <= 0 || isOnPlay == false ) {
				yield break;
			}

			// Using the canvas plane distance as screen z makes ScreenToWorldPoint place the proxy
			// on the canvas plane.
			float t_nearDist	=	mainCanvas.GetComponent<Canvas>().planeDistance;

			Vector2 t_itmSz = new Vector2();

			Vector2 t_refScrnRsltn = mainCanvas.transform.GetComponent<CanvasScaler>().referenceResolution;
			// Block sizes are in reference-resolution units, so this scales them to pixels. With a
			// reference width of 1280 and a 2560-pixel screen the factor is 2, and a 100-wide
			// block covers 100 pixels on each side of its centre.
			float t_scrnScaleW	=	Screen.width / t_refScrnRsltn.x;
			float t_scrnScaleH	=	Screen.height / t_refScrnRsltn.y;
			Vector3 t_cursorPnt = new Vector3( Input.mousePosition.x, Input.mousePosition.y, t_nearDist );
			Debug.Log ( "BaseDragCnttMngr.OnMouseDownAfter.0.1  t_cursorPnt: " + t_cursorPnt + "  t_scrnScaleW: " + t_scrnScaleW + "  t_scrnScaleH: " + t_scrnScaleH );

			dragAnswrItm.SetActive( false );

			for ( int q=0 ; q<arrDragableAnswrItm.Count ; q++ ) {
				GameObject t_answrItm	=	arrDragableAnswrItm[ q ];

				t_itmSz.x	=	t_answrItm.transform.GetComponent<CsBlockItm>().GetBlockSize().x;
				t_itmSz.y	=	t_answrItm.transform.GetComponent<CsBlockItm>().GetBlockSize().y;

				t_itmSz.x	*=	t_scrnScaleW;
				t_itmSz.y	*=	t_scrnScaleH;

				Vector3 t_scrnPnt	=	Camera.main.WorldToScreenPoint( t_answrItm.transform.position );
				Vector3 t_scrnLclPnt	=	Camera.main.WorldToScreenPoint( t_answrItm.transform.localPosition );

				Debug.Log ( "BaseDragCnttMngr.OnMouseDownAfter.1  m: " + q + "  nearClipPlane: " + Camera.main.nearClipPlane + "  t_cursorPnt: " + t_cursorPnt + "  t_scrnPnt: " + t_scrnPnt + "  t_itmSz: " + t_itmSz );
				Debug.Log ( "BaseDragCnttMngr.OnMouseDownAfter.1.1  m: " + q + "  word: " + t_answrItm.transform.GetComponent<CsBlockItm>().word + "  t_answrItm.activeSelf: " + t_answrItm.activeSelf );

				// Axis-aligned rectangle test centred on the block's screen position. Finished or
				// inactive blocks are skipped, and the first hit in list order wins.
				if ( t_cursorPnt.x >= t_scrnPnt.x - ( t_itmSz.x / 2f ) && t_cursorPnt.x <= t_scrnPnt.x + ( t_itmSz.x / 2f ) && t_cursorPnt.y >= t_scrnPnt.y - ( t_itmSz.y / 2f ) && t_cursorPnt.y <= t_scrnPnt.y + ( t_itmSz.y / 2f ) && t_answrItm.transform.GetComponent<CsBlockItm>().isDone == false && t_answrItm.activeSelf == true ) {

					Debug.Log ( "BaseDragCnttMngr.OnMouseDownAfter.2  t_cursorPnt.x: " + t_cursorPnt.x + "  t_scrnPnt: " + t_scrnPnt + "  t_gmObj: " + t_answrItm.transform.position + "  t_itmSz.x: " + t_itmSz.x + "  t_scrnLclPnt: " + t_scrnLclPnt + "  word: " + t_answrItm.transform.GetComponent<CsBlockItm>().word );

					Effect_DragItemSelect();

					crntDragItmIdx	=	q;

					OnMouseDownUpdate( t_answrItm.transform.GetComponent<CsBlockItm>().word );

					// The source block is hidden while the proxy stands in for it at the cursor.
					t_answrItm.SetActive( false );

					offset = t_answrItm.transform.position - Camera.main.ScreenToWorldPoint( new Vector3( Input.mousePosition.x, Input.mousePosition.y, t_nearDist ) );

					Vector3 curScreenPoint	=	Camera.main.ScreenToWorldPoint( t_cursorPnt );

					dragAnswrItm.transform.position =	curScreenPoint;

					dragAnswrItm.SetActive( true );

					Debug.Log ( "BaseDragCnttMngr.OnMouseDownAfter.for  m: " + q + "  nearClipPlane: " + Camera.main.nearClipPlane + "  planeDistance: " + mainCanvas.GetComponent<Canvas>().planeDistance + "   t_cursorPnt: " + t_cursorPnt + "  t_scrnPnt: " + t_scrnPnt + "  offset: " + offset );

					dragObjCoroutine = MotionEffect.MotionEffect_1( dragAnswrItm, 0, 2f , 1f );
					// Waits for the motion effect, which OnMouseUp may stop early; the break
					// afterwards ensures only one block is picked.
					yield return StartCoroutine( dragObjCoroutine );

					break;
				}
			}
		}

		/// <summary>
		/// Moves the proxy to the cursor on the canvas plane every frame the button is held.
		/// </summary>
		protected void OnMouseDrag()
		{
			if ( remainTrialCnt <= 0 || isOnPlay == false || crntDragItmIdx < 0 ) {
				return;
			}

			float t_nearDist	=	mainCanvas.GetComponent<Canvas>().planeDistance;
			Vector3 t_cursorPnt = new Vector3( Input.mousePosition.x, Input.mousePosition.y, t_nearDist );

			Vector3 curScreenPoint	=	Camera.main.ScreenToWorldPoint( t_cursorPnt );

			dragAnswrItm.transform.position = curScreenPoint;
		}

		/// <summary>
		/// Clears the press flag and restores the scale before the guards, so both happen even when
		/// nothing was picked.
		/// </summary>
		protected virtual void OnMouseUp()
		{
			Debug.Log ( "BaseDragCnttMngr.OnMouseUp.0" + "  dragObjCoroutine: " + dragObjCoroutine + "  crntDragItmIdx: " + crntDragItmIdx );
			isMouseDown	=	false;
			if ( dragObjCoroutine != null ) {
				StopCoroutine( dragObjCoroutine );
			}

			Effect_OnMouseUp();

			if ( remainTrialCnt <= 0 || isOnPlay == false || crntDragItmIdx < 0 ) {
				Debug.Log ( "BaseDragCnttMngr.OnMouseUp.0.1  remainTrialCnt: " + remainTrialCnt + "  isOnPlay: " + isOnPlay + "  crntDragItmIdx: " + crntDragItmIdx + "  so return." );
				return;
			}

			float t_nearDist	=	mainCanvas.GetComponent<Canvas>().planeDistance;

			Vector2 t_refScrnRsltn = mainCanvas.transform.GetComponent<CanvasScaler>().referenceResolution;
			float t_scrnScaleW	=	Screen.width / t_refScrnRsltn.x;
			float t_scrnScaleH	=	Screen.height / t_refScrnRsltn.y;
			Vector3 t_cursorPnt = new Vector3( Input.mousePosition.x, Input.mousePosition.y, t_nearDist );

			Vector2 t_itmSz = new Vector2();

			Debug.Log ( "BaseDragCnttMngr.OnMouseUp.1  t_cursorPnt: " + t_cursorPnt + "  offset: " + offset + "  dragAnswrItm.transform.position: " + dragAnswrItm.transform.position + "  arrQstnItm.Count: " + arrQstnItm.Count );

			int q = 0;

			// The hidden source block, as opposed to the proxy dragAnswrItm.
			GameObject t_dragAnswrItm = arrDragableAnswrItm[ crntDragItmIdx ];

			Debug.Log ( "BaseDragCnttMngr.OnMouseUp.1.0.1  crntSelIdx: " + crntSelIdx + "  arrQzOrder[ crntSelIdx ].qzIdx: " + arrQzOrder[ crntSelIdx ].qzIdx + "  quiz: " + cntt.arrQz[ arrQzOrder[ crntSelIdx ].qzIdx ] );

			bool isCrctDragPos = false;

			// Only question blocks that report ready and are not done can receive a drop.
			for ( q=0 ; q<arrQstnItm.Count ; q++ ) {
				GameObject t_qstnItm	=	null;

				t_qstnItm = arrQstnItm[ q ];

				t_itmSz = new Vector2( t_qstnItm.GetComponent<CsBlockItm>().GetBlockSize().x, t_qstnItm.GetComponent<CsBlockItm>().GetBlockSize().y );

				t_itmSz.x	*=	t_scrnScaleW;
				t_itmSz.y	*=	t_scrnScaleH;

				var t_scrnPnt = Camera.main.WorldToScreenPoint( arrQstnItm[ q ].transform.position );

				if ( t_cursorPnt.x >= t_scrnPnt.x - ( t_itmSz.x / 2f ) && t_cursorPnt.x <= t_scrnPnt.x + ( t_itmSz.x / 2f ) && t_cursorPnt.y >= t_scrnPnt.y - ( t_itmSz.y / 2f ) && t_cursorPnt.y <= t_scrnPnt.y + ( t_itmSz.y / 2f ) && t_qstnItm.transform.GetComponent<CsBlockItm>().GetIsReady() == true && t_qstnItm.transform.GetComponent<CsBlockItm>().isDone == false ) {
					// Marks that the drop landed on an eligible block. The loop continues after a
					// word mismatch, so a later overlapping block with the right word can still
					// match.
					isCrctDragPos	=	true;

					Debug.Log ( "BaseDragCnttMngr.OnMouseUp.for.2  collision!   boardWord: " + t_qstnItm.transform.GetComponent<CsBlockItm>().word + "  dragWord: " + dragAnswrItm.transform.GetComponent<CsBlockItm>().word );

					// Compares against the proxy's word, not the source block's.
					if ( t_qstnItm.transform.GetComponent<CsBlockItm>().word.Equals( dragAnswrItm.transform.GetComponent<CsBlockItm>().word ) == true ) {
						crctQstnItmIdx	=	q;

						OnMouseUpUpdate( t_qstnItm );

						dragAnswrItm.SetActive( false );

						t_dragAnswrItm.transform.GetComponent<CsBlockItm>().isDone									=	true;
						t_qstnItm.transform.GetComponent<CsBlockItm>().isDone									=	true;

						Debug.Log ( "BaseDragCnttMngr.OnMouseUp.for.2.2  correct!!!   word: " + t_qstnItm.transform.GetComponent<CsBlockItm>().word );

						// A solved quiz returns here, before the trial penalty and the restore at
						// the end.
						if ( IsCorrect() ) {
							Debug.Log ( "BaseDragCnttMngr.OnMouseUp.3.1  quiz solved!!!" );

							SoundManager.instance.StopBookSound();

							OnQuizCorrect( dragAnswrItm.transform.GetComponent<CsBlockItm>().word );

							OnCorrectAni();

							return;
						}
						else {
							Debug.Log ( "BaseDragCnttMngr.OnMouseUp.3.2  remain for targeting." );

							SoundManager.instance.OnEffectSoundPlay( "eff_part_correct", 1f );

							// For a partial match, the turn advances when the subclass reports the
							// turn finished; otherwise the correct-effect hook runs.
							if ( IsFinishedTurn() ) {
								SetQuizTurn( crntTurnIdx + 1 );
							}
							else {
								Debug.Log ( "BaseDragCnttMngr.OnMouseUp.4  correct!" );
								EffCorrect_Ward();
							}
						}

						Debug.Log ( "BaseDragCnttMngr.OnMouseUp.5." );

						return;
					}
				}
			}

			// The drop hit an eligible block but no word matched, which costs one trial and
			// updates the header count.
			if ( isCrctDragPos ) {
				OnQuizWrong( false, dragAnswrItm.transform.GetComponent<CsBlockItm>().word );

				--remainTrialCnt;

				header.transform.GetComponent<CsCnttHeader>().SetTrialCount( remainTrialCnt );

				SoundManager.instance.OnEffectSoundPlay( "eff_trial_minus", 1f );

				// With no trials left, the wrong animation plays and execution falls through to
				// reshow the source block.
				if ( remainTrialCnt <= 0 ) {
					OnWrongAni( false );
				}
				else {
					if ( t_dragAnswrItm != null ) {
						// This branch returns early, leaving the source block hidden and the proxy
						// shown.
						StartCoroutine( "EffFail_Ward", t_dragAnswrItm );
						return;
					}
				}
			}

			// Reached when the drop hits no eligible block or the last trial was just used: the
			// source block reappears and the proxy hides.
			t_dragAnswrItm.SetActive( true );
			dragAnswrItm.SetActive( false );
		}

		protected void Effect_DragItemSelect()
		{
			SoundManager.instance.OnEffectSoundPlay( "eff_potionpickup", 1f );

			// The 5% shrink is undone on release by Effect_OnMouseUp; the isMouseDown guard
			// prevents repeated shrinking without a release.
			dragAnswrItm.transform.localScale *= 0.95f;
		}

		protected void Effect_OnMouseDrag()
		{
		}

		protected void Effect_OnMouseUp()
		{
			dragAnswrItm.transform.localScale	=	dragObjScaleInfo;
		}

		/// <summary>
		/// Hook given the picked block's word right after the pick and before the proxy is shown.
		/// </summary>
		protected virtual void OnMouseDownUpdate( string s_word )
		{
		}

		/// <summary>
		/// Hook given the matched question block before both blocks are marked done.
		/// </summary>
		protected virtual void OnMouseUpUpdate( GameObject s_qstnItm )
		{
		}
		#endregion
	}	
}
