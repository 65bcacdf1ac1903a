/*
 * Runs a spelling quiz in which each blank in a sentence is split into one block per character,
 * and the player fills the blocks in order. Typed keys read in OnGUI, text polled from an
 * on-screen TouchScreenKeyboard in Update, and hints all pass one character at a time into
 * KeyboardInput. SetQuizTurn deals letters in turns of four: the five draggable answer items get
 * the turn's letters plus distractor letters, shuffled, and only the next unfinished letter is
 * made ready. KeyboardInput accepts a character only if it equals that ready letter and an unused
 * answer item carries it; it then finishes the quiz, opens the next turn or readies the next
 * letter, and any other character costs a trial. arrQstnObj and arrQstnItm are filled in step, so
 * one index names both a letter and its block, and crntTurnIdx times four is the current turn's
 * first index.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Runtime.InteropServices; // for DllImport

using UnityEngine;
using UnityEngine.UI;

using Util;

namespace Phonics
{
    public class LearnSpellQuizMngr : BaseTouchCnttMngr
    {
        /// <summary>
        /// Labels for the five draggable items in the current turn. The turn's correct letters come
        /// first, then the distractors, and the list is then shuffled; entry m ends up on
        /// arrDragableAnswrItm[m].
        /// </summary>
        protected List<string> arrTotalSmpl;

        /// <summary>
        /// Keys that OnGUI listens for. The first 26 entries must stay the lowercase letters,
        /// because OnGUI treats any index below 26 as a letter that caps lock or shift can raise.
        /// Later entries pass through unchanged, or through the shift table.
        /// </summary>
        protected List<string> arrSpellSmall = new List<string> { "a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "l", "m", "n", "o", "p", "q", "r", "s", "t", "u", "v", "w", "x", "y", "z",
            "/", "1", "2", "3", "4", "5", "6", "7", "8", "9", "0", ".", ",", "'", ";", "-", "`", " " };
        protected List<string> arrSpellBig = new List<string> { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };

        /// <summary>
        /// Shaken as the whole-screen effect in OnWrongAni. The per-item fail shake uses a separate
        /// CameraShaker on dragAnswrItm.
        /// </summary>
        protected CameraShaker shaker;


        /// <summary>
        /// Update turns this label on whenever the key state check reads as on. Outside Windows
        /// that check never runs, so the label stays hidden.
        /// </summary>
        private GameObject capsLockObj;



        private List<bool> arrDragableItmVisible = new List<bool>();

 
		/// <summary>
		/// Animators whose integer parameter "state" is set to 0 during the wrong-answer animation
		/// and back to 1 when it ends.
		/// </summary>
		public Animator[] chrAniParameter;



        protected GameObject AnswrBoard;
        /// <summary>
        /// Resting local position of the answer board, read once in Awake. SetCrntSelectQuizPrivate
        /// measures each quiz's offset from this point, so offsets from earlier quizzes do not add
        /// up.
        /// </summary>
        protected Vector2 answrBoardStandPoint = new Vector2(0f, 0f);
        /// <summary>
        /// Position that ReleaseKeyboard restores after the keyboard layout moved and squeezed the
        /// board. It is captured once in Awake and never refreshed.
        /// </summary>
        protected Vector3 answrboardCrntPos;


        /// <summary>
        /// Stays null when the scene has no KeyboardBtn under the answer board. Every keyboard UI
        /// step is then skipped, either by a null check on this field or because it is only
        /// reachable through this button's click.
        /// </summary>
        protected GameObject keyboardBtn;
        protected GameObject QzText_Keyboard;
        protected GameObject Dim_Keyboard;
        /// <summary>
        /// The open on-screen keyboard, or null when none is open. Update polls it each frame and
        /// ReleaseKeyboard drops it.
        /// </summary>
        protected TouchScreenKeyboard keyboard;

        /// <summary>
        /// Keyboard text as seen on the previous frame; Update compares lengths to spot a newly
        /// typed character. It must be cleared on release. Otherwise a fresh keyboard, which starts
        /// empty, would give no input until its text grew past the old length.
        /// </summary>
        private string keybardStr = "";

        #region DllImport

        /// <summary>
        /// This is a user32 import, so it only resolves on Windows. Update and OnGUI call it every
        /// frame, but only when running on Windows.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        public static extern short GetKeyState(int keyCode);

        #endregion DllImport

        protected override void Awake()
        {
            Debug.Log("LearnSpellQuizMngr.Awake.0");


            base.Awake();

            shaker = Camera.main.GetComponent<CameraShaker>();

            // Captures the board's rest point before any quiz moves it.
            answrBoardStandPoint = content.transform.Find("AnswrBoard").GetComponent<RectTransform>().localPosition;

            capsLockObj = content.transform.Find("QzBoard").Find("CapsLockLbl").gameObject;
            // Hidden until Update sees the key state as on.
            capsLockObj.SetActive(false);


            // 랜덤 문제출제 ON/OFF
            UseShuffleQuiz(false);


            AnswrBoard = mainCanvas.transform.Find("Body").transform.Find("Content").transform.Find("AnswrBoard").gameObject;
            answrboardCrntPos = new Vector3(AnswrBoard.transform.localPosition.x, AnswrBoard.transform.localPosition.y, AnswrBoard.transform.localPosition.z);
            // The keyboard UI is wired only when the scene provides a KeyboardBtn. Its question
            // text and dim canvases start disabled until OnClickKeyboardBtn shows them.
            if (AnswrBoard.transform.Find("KeyboardBtn") != null) {


                keyboardBtn = AnswrBoard.transform.Find("KeyboardBtn").gameObject;
                keyboardBtn.SetActive(false);
                // The click runs as a coroutine so the button's press motion finishes before the
                // keyboard opens.
                keyboardBtn.GetComponent<Button>().onClick.AddListener(() => StartCoroutine(OnClickKeyboardBtn()));

                QzText_Keyboard = mainCanvas.transform.Find("QzText_Keyboard").gameObject;
                QzText_Keyboard.GetComponent<Canvas>().enabled = false;
                Dim_Keyboard = mainCanvas.transform.Find("Dim_Keyboard").gameObject;
                Dim_Keyboard.GetComponent<Canvas>().enabled = false;
            }



            // Five slots, one of them reserved for a wrong letter, give four correct letters per
            // turn. SetQuizTurn, IsFinishedTurn and GetCurrentTurnSpellIdx all derive the turn
            // size as maxDragableAnswrCnt - minWrongAnswrCnt, so changing these values changes the
            // turn size everywhere.
            maxDragableAnswrCnt = 5;
            minDragableAnswrCnt = 5;
            minWrongAnswrCnt = 1;

            arrDragableAnswrItm = new List<GameObject>();
            // The scene must hold children spellAnswr_0 up to spellAnswr_4. Transform.Find returns
            // null for a missing one, and reading gameObject from it then throws.
            for (int m = 0; m < maxDragableAnswrCnt; m++) {

                var dragItm = mainCanvas.transform.Find("Body").Find("AnswrBtn").Find("spellAnswr_" + m).gameObject;
                // Records each item's start point, which MoveToOriginPoint in SetQuizTurn returns
                // it to.
                dragItm.transform.GetComponent<CsBlockItm>().InitOriginPoint();
                arrDragableAnswrItm.Add(dragItm);
            }
        }

        protected override void Start()
        {
            base.Start();
        }

        protected override void OnStart()
        {
            base.OnStart();
        }




        /// <summary>
        /// Runs after the ready popup closes. It selects quiz 0 through the shared path, then
        /// builds this quiz's spelling board.
        /// </summary>
        protected override void CallbackReadyPopupDone( int s_idx )
        {
            Debug.Log("LearnSpellQuizMngr.CallbackReadyPopupDone.0");


            // 제일 앞의 퀴즈 블럭을 회색으로 처리
            SetSelectQuizCommon(0);


            // i. 문제 텍스트 입력 ( " 은 따옴표 인용으로 인해 replace 처리로 변경 )
            SetCrntSelectQuizPrivate();
        }

 

        /// <summary>
        /// Rebuilds the answer board for the selected quiz. It reads arrMnSntncObj as the sentence
        /// pieces, then replaces it with a list where each BLANK piece becomes one BLANK object per
        /// character; a blank "cat" becomes c, a, t. Only those character objects go into
        /// arrQstnObj and arrQstnItm, in order. Non-blank pieces stay whole and are for display
        /// only. Returns the board's rect height after layout.
        /// </summary>
        protected override float SetCrntSelectQuizPrivate()
        {
            Debug.Log("LearnSpellQuizMngr.SetCrntSelectQuizPrivate.0  crntSelIdx: " + crntSelIdx);

            Debug.Log("LearnSpellQuizMngr.SetCrntSelectQuizPrivate.1  arrQzOrder[crntSelIdx].qzIdx: " + arrQzOrder[crntSelIdx].qzIdx);
            Debug.Log("LearnSpellQuizMngr.SetCrntSelectQuizPrivate.2  p3_mainSntncDsc: " + cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p3_mainSntncDsc + "  p1: " + cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p1_mainSntnc);

            // Every quiz starts at turn 0, which the SetQuizTurn call below relies on.
            crntTurnIdx = 0;



            content.transform.Find("QzBoard").transform.Find("QzText").GetComponent<Text>().text = cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p3_mainSntncDsc;


            // 문제정답 초기화
            var arrCurrQzObj = arrMnSntncObj;
            // A new list is assigned, and the loop reads only the captured arrCurrQzObj, so the
            // loop never sees its own additions.
            arrMnSntncObj = new List<QstnObj>();


            GameObject t_answrItm = null;

            for (int m = 0; m < arrCurrQzObj.Count; m++) {
                var _qstnObj = arrCurrQzObj[m];

                // blank일 경우
                if (arrCurrQzObj[m].blkTp == QSTNBLOCK_TYPE.BLANK) {

                    
                    var _snm = arrCurrQzObj[m].sntnc;
                    // Each character of the blank becomes its own block that must be typed,
                    // including spaces and punctuation.
                    for (int n = 0; n < _snm.Length; n++) {

                        var _qstnObj1 = new QstnObj(_snm[n].ToString(), QSTNBLOCK_TYPE.BLANK);
                        t_answrItm = Instantiate(brdAnswrItm);
                        t_answrItm.transform.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 1f);
                        t_answrItm.transform.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 1f);
                        t_answrItm.transform.SetParent(content.transform.Find("AnswrBoard"));


                        // Letter blocks use a larger font and margin (80) than fixed text blocks
                        // (72).
                        t_answrItm.transform.GetComponent<CsBlockItm>().SetWordFontSize(80);
                        t_answrItm.transform.GetComponent<CsBlockItm>().SetBlockMargin(80f, 40f);
                        t_answrItm.transform.GetComponent<CsBlockItm>().SetWord(_qstnObj1, (int)FONT_TYPE.ANSWR, false);

                        t_answrItm.transform.GetComponent<CsBlockItm>().isDone = false;
                        // Letters start unready, and SetQuizTurn readies only the one to type
                        // next.
                        t_answrItm.transform.GetComponent<CsBlockItm>().SetIsReady(false);



                        arrMnSntncObj.Add(_qstnObj1); 
                        arrQstnObj.Add(_qstnObj1);
                        arrMnSntncItm.Add(t_answrItm);
                        arrQstnItm.Add(t_answrItm);
                    }
                }
                // blank가 아닐 경우
                else {


                    t_answrItm = Instantiate(brdAnswrItm);
                    t_answrItm.transform.SetParent(content.transform.Find("AnswrBoard"));
                    t_answrItm.transform.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 1f);
                    t_answrItm.transform.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 1f);

                    t_answrItm.transform.GetComponent<CsBlockItm>().SetWordFontSize(72);
                    t_answrItm.transform.GetComponent<CsBlockItm>().SetBlockMargin(72f, 40f);
                    t_answrItm.transform.GetComponent<CsBlockItm>().SetWord(_qstnObj.sntnc, arrCurrQzObj[m].blkTp, (int)FONT_TYPE.QSTN, false);

                    t_answrItm.transform.GetComponent<CsBlockItm>().isDone = false;
                    // Fixed text is ready at once. It is never added to arrQstnItm, so
                    // KeyboardInput never asks for it.
                    t_answrItm.transform.GetComponent<CsBlockItm>().SetIsReady(true);
                    Debug.Log("LearnSpellQuizMngr.SetSelectQuiz.3.1  m: " + m + "  word: " + t_answrItm.transform.GetComponent<CsBlockItm>().word);



                    arrMnSntncObj.Add(_qstnObj);
                    arrMnSntncItm.Add(t_answrItm);
                }
            }




            // Row width is the board's rect width times its x scale, and 80 is passed as the row
            // height.
            var t_size = new Vector2( content.transform.Find("AnswrBoard").GetComponent<RectTransform>().rect.width * content.transform.Find("AnswrBoard").GetComponent<RectTransform>().localScale.x, 80f);
            Vector2 t_margin = new Vector2(0f, -80f);
            Debug.Log("LearnSpellQuizMngr.SetCrntSelectQuizPrivate.3.0   t_size.x: " + t_size.x);
            // Places the blocks of arrMnSntncItm across the board and returns the content height
            // used.
            var t_cnttHeight = OnSetMainSentenceArrange(t_size, t_margin, ALIGN_TYPE.CENTER, new Color(1f, 0.1f, 0.1f, 1f), new Color(0f, 0f, 0f, 1f));


            var t_answrBoardSz = content.transform.Find("AnswrBoard").Find("Bg").GetComponent<RectTransform>().sizeDelta;
            // The background is the content height plus 59 of padding; a height of 80 gives 139.
            t_answrBoardSz.y = t_cnttHeight + 59f;
            Debug.Log("LearnSpellQuizMngr.SetCrntSelectQuizPrivate.4.0   t_cnttHeight: " + t_cnttHeight + "  t_answrBoardSz x: " + t_answrBoardSz.x + "  y: " + t_answrBoardSz.y);
            content.transform.Find("AnswrBoard").Find("Bg").GetComponent<RectTransform>().sizeDelta = t_answrBoardSz;





            Vector2 t_answrboardCrntPos = content.transform.Find("AnswrBoard").GetComponent<RectTransform>().localPosition;
            // Raises the board by how far the content exceeds 80. A height of 80 leaves it at the
            // rest point; 160 moves it 80 higher in local y.
            t_answrboardCrntPos.y = answrBoardStandPoint.y + (t_cnttHeight - 80);
            content.transform.Find("AnswrBoard").GetComponent<RectTransform>().localPosition = t_answrboardCrntPos;



            Debug.Log("LearnSpellQuizMngr.SetCrntSelectQuizPrivate.5.0   arrQstnObj.Count: " + arrQstnObj.Count + "  t_cnttHeight: " + t_cnttHeight + "  answrBoardStandPoint.y: " + answrBoardStandPoint.y + "  t_answrboardCrntPos.y: " + t_answrboardCrntPos.y);


            // Deals turn 0 into the answer items and readies its first letter.
            SetQuizTurn( crntTurnIdx );



            OnInitQuizAni();



            if( keyboardBtn != null) {
                keyboardBtn.SetActive(true);
            }

            // Hints run last, after the board and the first turn exist, because UseHint works by
            // feeding letters through KeyboardInput.
            var t_hintCnt = GetCurrentHintLevelForCount();
            if( t_hintCnt > 0 ) {
                UseHint(t_hintCnt);
            }

            return content.transform.Find("AnswrBoard").GetComponent<RectTransform>().rect.height;
        }

        
        /// <summary>
        /// Starts turn s_idx. The turn covers arrQstnObj from s_idx*4, capped at four letters, so
        /// 10 letters give turns of 4, 4 and 2.
        /// </summary>
        protected override void SetQuizTurn( int s_idx )
        {
            this.crntTurnIdx = s_idx;


            GameObject t_answrItm = null;



            // total item
            int t_maxAnswrCnt = maxDragableAnswrCnt - minWrongAnswrCnt;
            int maxCrctAnswrCnt = Mathf.Min(t_maxAnswrCnt, arrQstnObj.Count - crntTurnIdx * t_maxAnswrCnt);
            Debug.Log("LearnSpellQuizMngr.SetQuizTurn.0.0.0  crnt done count: " + (crntTurnIdx * t_maxAnswrCnt) + "  match count of this turn : " + (maxCrctAnswrCnt + (crntTurnIdx * t_maxAnswrCnt)) + "  arrQstnItm.Count: " + arrQstnItm.Count);
            // Unreadies every letter from the turn's start to the end of the list, including later
            // turns, so that exactly one letter can then be readied.
            for (int m = crntTurnIdx * t_maxAnswrCnt; m < arrQstnItm.Count; m++) {
                arrQstnItm[m].transform.GetComponent<CsBlockItm>().SetIsReady(false);

            }
            

            SetCurrentTurnSpellReady();





            // drag item
            arrTotalSmpl = new List<string>();

            for (int m = 0; m < maxCrctAnswrCnt; m++) {
                // The turn's correct letters fill the first maxCrctAnswrCnt labels.
                arrTotalSmpl.Add(arrQstnObj[m + crntTurnIdx * t_maxAnswrCnt].sntnc);
            }

            List<string> _alphabet = new List<string>() { "a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "l", "m", "n", "o", "p", "q", "r", "s", "t", "u", "v", "w", "x", "y", "z" };
            // Requests 5 - maxCrctAnswrCnt distractors from lowercase a to z, excluding this
            // turn's letters. That is 1 in a full turn, or 3 when only 2 letters remain.
            var  answrExcptLst = ArrayUtil.GetExceptWordList(arrTotalSmpl, _alphabet, maxDragableAnswrCnt - maxCrctAnswrCnt, false);

            for (int m = maxCrctAnswrCnt; m < maxDragableAnswrCnt; m++) {
                // Fills the free slots from the distractor list in reverse. With three needed it
                // reads indexes 2, 1 and 0, so the list must hold at least that many entries.
                arrTotalSmpl.Add(answrExcptLst[maxDragableAnswrCnt - m - 1]);
            }

            // Shuffled so the correct letters are not always in the first slots.
            ArrayUtil.Shuffle(arrTotalSmpl);




            // All five items are relabelled, reset and re-shown, including items hidden after a
            // match in the previous turn.
            for (int m = 0; m < this.maxDragableAnswrCnt; m++) {
                t_answrItm = arrDragableAnswrItm[m];

                // #getWord
                t_answrItm.transform.GetComponent<CsBlockItm>().SetWord(arrTotalSmpl[m], QSTNBLOCK_TYPE.NORMAL, (int)FONT_TYPE.ANSWR, false);
                t_answrItm.transform.GetComponent<CsBlockItm>().isDone = false;
                t_answrItm.transform.GetComponent<CsBlockItm>().SetIsReady(true);

                t_answrItm.SetActive(true);

                Debug.Log("LearnSpellQuizMngr.SetQuizTurn.5   m: " + m + "  word: " + t_answrItm.transform.GetComponent<CsBlockItm>().word);
            }

            Sprite _potion = null;
            // potion image 순서를, 표지판 상단 색상별 rainbow 순.
            for (int m = 0; m < arrDragableAnswrItm.Count; m++) {
                // Each item returns to its start point, then its potion sprite is picked from its
                // letter's SPELL_TYPE. Unlisted types get the same sprite as SPELLTP_ETC.
                arrDragableAnswrItm[m].transform.GetComponent<CsBlockItm>().MoveToOriginPoint();

                switch (Quiz.CheckSpellType(arrDragableAnswrItm[m].transform.GetComponent<CsBlockItm>().word)) {
                    case SPELL_TYPE.SPELLTP_VOWEL:
                        _potion = Resources.Load<Sprite>("Scn/Content/SpellQuiz/Dictation_potion_01");
                        break;

                    case SPELL_TYPE.SPELLTP_CONSONANT:
                        _potion = Resources.Load<Sprite>("Scn/Content/SpellQuiz/Dictation_potion_03");
                        break;

                    case SPELL_TYPE.SPELLTP_CONSONANT_SPCL: // sm, sn, sch
                        _potion = Resources.Load<Sprite>("Scn/Content/SpellQuiz/Dictation_potion_02");
                        break;

                    case SPELL_TYPE.SPELLTP_NUMBER:
                        _potion = Resources.Load<Sprite>("Scn/Content/SpellQuiz/Dictation_potion_04");
                        break;

                    case SPELL_TYPE.SPELLTP_ETC:
                    default:
                        _potion = Resources.Load<Sprite>("Scn/Content/SpellQuiz/Dictation_potion_05"); 
                        break;
                }

                arrDragableAnswrItm[m].transform.Find("potion").transform.GetComponent<Image>().sprite = _potion;

            }
            // The dragged copy always gets the ETC sprite, whatever word it shows.
            _potion = Resources.Load<Sprite>("Scn/Content/SpellQuiz/Dictation_potion_05");
            dragAnswrItm.transform.Find("potion").transform.GetComponent<Image>().sprite = _potion;
        }

        /// <summary>
        /// Reads physical key presses. Only an event equal to a KeyboardEvent built from a listed
        /// key is acted on, and each such event sends at most one character to KeyboardInput before
        /// returning.
        /// </summary>
        private void OnGUI()
        {
            // Enter and return are only logged and add no input.
            if (Event.current.Equals(Event.KeyboardEvent("[enter]"))) {
                Debug.Log("LearnSpellQuizMngr.OnGUI.1   KeyboardEvent enter");
            }

            if (Event.current.Equals(Event.KeyboardEvent("return"))) {
                Debug.Log("LearnSpellQuizMngr.OnGUI.3   KeyboardEvent return");
            }

            string s_str = null;

            bool capslockTp = false;
            // The key state is read through user32 only in Windows players and the editor. Masking
            // with 0xffff counts the key as on when either its toggled bit or its pressed bit is
            // set. Elsewhere capslockTp stays false, so letters arrive lowercase unless shifted.
            if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor) && (GetKeyState(0x14) & 0xffff) != 0) capslockTp = true;


            // First pass: keys pressed without modifiers.
            for (int m = 0; m < arrSpellSmall.Count; m++) {

                if (Event.current.Equals(Event.KeyboardEvent(arrSpellSmall[m]))) {
                    Debug.Log("LearnSpellQuizMngr.OnGUI.5   Event.current.keyCode: " + Event.current.keyCode + "  ToString: " + Event.current.keyCode.ToString() + "  is same / : " + (Event.current.keyCode.ToString() == "/") + "  arrSpellSmall[m]: " + arrSpellSmall[m]);

                    // Indices below 26 are letters: lowercase, or uppercase while caps lock reads
                    // on. Digits and symbols pass through unchanged.
                    if (m < 26) {
                        if (!capslockTp) {
                            s_str = arrSpellSmall[m];
                        }
                        else {
                            s_str = arrSpellSmall[m].ToUpper();
                        }
                    }
                    else {
                        s_str = arrSpellSmall[m];
                    }


                    this.KeyboardInput(s_str);
                    return;
                }
            }


            // Second pass: the "#" prefix means shift in KeyboardEvent strings, so these match the
            // same keys held with shift.
            for (int m = 0; m < arrSpellSmall.Count; m++) {

                if (Event.current.Equals(Event.KeyboardEvent("#" + arrSpellSmall[m]))) {
                    Debug.Log("LearnSpellQuizMngr.OnGUI.6   shift pressed   Event.current.keyCode: " + Event.current.keyCode + "  ToString: " + Event.current.keyCode.ToString() + "  is same / : " + (Event.current.keyCode.ToString() == "/") + "  arrSpellSmall[m]: " + arrSpellSmall[m]);


                    // Shifted digits and symbols map as on a US layout; for example, shift+1 gives
                    // "!" and shift+' gives a double quote.
                    if (arrSpellSmall[m] == "/") {
                        s_str = "?";
                    }
                    else if (arrSpellSmall[m] == "1") {
                        s_str = "!";
                    }
                    else if (arrSpellSmall[m] == "2") {
                        s_str = "@";
                    }
                    else if (arrSpellSmall[m] == "3") {
                        s_str = "#";
                    }
                    else if (arrSpellSmall[m] == "4") {
                        s_str = "$";
                    }
                    else if (arrSpellSmall[m] == "5") {
                        s_str = "%";
                    }
                    else if (arrSpellSmall[m] == "6") {
                        s_str = "^";
                    }
                    else if (arrSpellSmall[m] == "7") {
                        s_str = "&";
                    }
                    else if (arrSpellSmall[m] == "8") {
                        s_str = "*";
                    }
                    else if (arrSpellSmall[m] == "9") {
                        s_str = "(";
                    }
                    else if (arrSpellSmall[m] == "0") {
                        s_str = ")";
                    }
                    else if (arrSpellSmall[m] == "'") {
                        s_str = "\"";
                    }
                    else if (arrSpellSmall[m] == ",") {
                        s_str = "<";
                    }
                    else if (arrSpellSmall[m] == ".") {
                        s_str = ">";
                    }
                    else if (arrSpellSmall[m] == ";") {
                        s_str = ":";
                    }
                    else if (arrSpellSmall[m] == "-") {
                        s_str = "_";
                    }
                    else if (arrSpellSmall[m] == "`") {
                        s_str = "~";
                    }
                    else if (arrSpellSmall[m] == " ") {
                        s_str = " ";
                    }
                    else if (!capslockTp) {
                        s_str = arrSpellSmall[m].ToUpper();
                    }
                    else {
                        s_str = arrSpellSmall[m];
                    }

                    this.KeyboardInput(s_str);
                    return;
                }
            }

        }

        /// <summary>
        /// Checks one character against the board. The outer loop acts only on the first letter
        /// that is ready and not done, and a mismatch with it breaks out to the wrong path.
        /// Matching is exact and case sensitive, so "A" does not fill an "a" block.
        /// </summary>
        private void KeyboardInput( string s_str )
        {
            Debug.Log("LearnSpellQuizMngr.KeyboardInput.0   isOnPlay: " + isOnPlay + "  s_str: " + s_str);
            // Input is ignored, and no trial is spent, once trials run out or while isOnPlay is
            // false, as during EffFail_Ward's 1.3 second pause.
            if (remainTrialCnt <= 0 || !isOnPlay) return;

            GameObject t_qstnItem;
            GameObject t_answrItem = null;
            for (int m = 0; m < arrQstnItm.Count; m++) {
                t_qstnItem = arrQstnItm[m];

                Debug.Log("LearnSpellQuizMngr.KeyboardInput.for.1.2   word: " + t_qstnItem.transform.GetComponent<CsBlockItm>().word + "  isDone: " + t_qstnItem.transform.GetComponent<CsBlockItm>().isDone);
                if (!t_qstnItem.transform.GetComponent<CsBlockItm>().GetIsReady() || t_qstnItem.transform.GetComponent<CsBlockItm>().isDone) continue;


                if (!s_str.Equals(t_qstnItem.transform.GetComponent<CsBlockItm>().word)) break;

                crctQstnItmIdx = m;


                // The letter must also be carried by an unused answer item, and a match uses that
                // item up.
                for ( int n = 0; n < arrDragableAnswrItm.Count; n++) {
                    t_answrItem = arrDragableAnswrItm[n];

                    Debug.Log("LearnSpellQuizMngr.KeyboardInput.for.1.2   word: " + t_answrItem.transform.GetComponent<CsBlockItm>().word + "  isDone: " + t_answrItem.transform.GetComponent<CsBlockItm>().isDone);
                    if (!s_str.Equals(t_answrItem.transform.GetComponent<CsBlockItm>().word) || t_answrItem.transform.GetComponent<CsBlockItm>().isDone) continue;

                    // Redraws the letter block as a shown NORMAL block before it is marked done.
                    OnMouseUpUpdate(t_qstnItem);

                    crntDragItmIdx = n;
                    t_answrItem.transform.GetComponent<CsBlockItm>().isDone = true;
                    t_qstnItem.transform.GetComponent<CsBlockItm>().isDone = true;
                    t_answrItem.SetActive(false);

                    Debug.Log("LearnSpellQuizMngr.KeyboardInput.for.2  correct!!!   word: " + t_qstnItem.transform.GetComponent<CsBlockItm>().word);

                    StartCoroutine(MotionEffect.MotionEff_Bigger(t_qstnItem, 1, 0.2f, 2f));


                    // Order matters here. The whole-quiz check runs first, then the turn check.
                    // Only a letter that finishes neither one readies the next letter, through
                    // EffCorrect_Ward.
                    if (IsCorrect()) {
                        Debug.Log("LearnSpellQuizMngr.KeyboardInput.3  quiz solved!!!");
                        
                        OnQuizCorrect(s_str);
                        OnCorrectAni();
                    }
                    else {


                        SoundManager.instance.OnEffectSoundPlay("eff_part_correct", 1f);
                        if (IsFinishedTurn()) {
                            SetQuizTurn(crntTurnIdx + 1);
                        }
                        else {
                            Debug.Log("LearnSpellQuizMngr.KeyboardInput.4  correct!");

                            EffCorrect_Ward();
                        }
                    }


                    return;
                }

                // Reached when the letter matched but no unused answer item carries it. Control
                // falls through to the wrong path.
                break;
            }

            // Wrong path, also reached when no letter is ready at all. Each wrong character costs
            // one trial.
            OnQuizWrong(false, s_str);
            remainTrialCnt--;
            header.transform.GetComponent<CsCnttHeader>().SetTrialCount(remainTrialCnt);

            SoundManager.instance.OnEffectSoundPlay("eff_part_fail", 1f);

            if (remainTrialCnt <= 0) {
                OnWrongAni(false);
            }
            else {
                // t_answrItem is non-null only if the answer-item search ran, and then it holds
                // the last item examined. That item is re-shown after the fail shake.
                if (t_answrItem != null) {
                    StartCoroutine("EffFail_Ward", t_answrItem);
                }
            }

            
        }

        protected override void OnInitQuizAni()
        {
            Debug.Log("LearnSpellQuizMngr.OnInitQuizAni.0");

            // Hides Character3 at the start of each quiz.
            mainCanvas.transform.Find("Chr").transform.Find("Character3").gameObject.SetActive(false);
        }

        /// #O: IsCorrect
        protected override bool IsCorrect()
        {
            // Only letter blocks count; fixed text blocks are not checked. With no letters at all
            // this returns true.
            for (int m = 0; m < arrQstnItm.Count; m++) {
                if (!arrQstnItm[m].transform.GetComponent<CsBlockItm>().isDone) return false;
            }

            return true;
        }


        /// <summary>
        /// True once every letter in the current turn's slice is done; turn 1 of 10 letters checks
        /// indexes 4 to 7.
        /// </summary>
        protected override bool IsFinishedTurn()
        {
            int t_maxCrctAnswrCnt = maxDragableAnswrCnt - minWrongAnswrCnt;
            int size = Mathf.Min(t_maxCrctAnswrCnt, arrQstnObj.Count - crntTurnIdx * t_maxCrctAnswrCnt);
            Debug.Log("LearnSpellQuizMngr.IsFinishedTurn.0  t_maxCrctAnswrCnt: " + t_maxCrctAnswrCnt + "  t_size: " + size);
            for (int m = 0; m < size; m++) {
                if (!arrQstnItm[m + crntTurnIdx * t_maxCrctAnswrCnt].transform.GetComponent<CsBlockItm>().isDone) return false;
            }

            return true;
        }




        /// <summary>
        /// Returns the index of the first unfinished letter in the current turn, or one past the
        /// slice when all are done. For example, turn 0 with all four letters done gives 4, the
        /// start of turn 1. It first moves dragAnswrItm off screen, which every caller gets as a
        /// side effect.
        /// </summary>
        int GetCurrentTurnSpellIdx() {
            // 화살표 그리기 전에 제거
            // #dragAnswrItm
            dragAnswrItm.transform.GetComponent<CsBlockItm>().OutScreen();

            int t_maxCrctAnswrCnt = maxDragableAnswrCnt - minWrongAnswrCnt;
            int size = Mathf.Min(t_maxCrctAnswrCnt, arrQstnObj.Count - crntTurnIdx * t_maxCrctAnswrCnt);
            Debug.Log("LearnSpellQuizMngr.IsFinishedTurn.0  crntTurnIdx: " + crntTurnIdx + "  t_maxCrctAnswrCnt: " + t_maxCrctAnswrCnt + "  arrQstnObj.Count: " + arrQstnObj.Count + "  t_size: " + size);
            for (int m = 0; m < size; m++) {
                if (!arrQstnItm[m + crntTurnIdx * t_maxCrctAnswrCnt].transform.GetComponent<CsBlockItm>().isDone) {

                    return m + crntTurnIdx * t_maxCrctAnswrCnt;
                }
            }

            return  size + crntTurnIdx * t_maxCrctAnswrCnt;
        }

        void SetCurrentTurnSpellReady() {
            int _controlIdx = GetCurrentTurnSpellIdx();

            // The index exists in arrQstnItm whenever some letter is still unfinished. That holds
            // on every path here, except a quiz whose blanks have no letters.
            arrQstnItm[_controlIdx].transform.GetComponent<CsBlockItm>().SetIsReady(true);
        }



        /// <summary>
        /// Finishes a solved quiz. ReleaseKeyboard re-shows keyboardBtn, so the button is hidden
        /// again right after. With the step's sound option on, the sentence audio starts at 1.3 s
        /// and OnQuizAniDone waits for it; a 2.5 s clip gives 1.3 + 2.5 + 0.2 = 4.0 s. Without it,
        /// OnQuizAniDone fires after 0.6 s.
        /// </summary>
        protected override void OnCorrectAni()
        {
            Debug.Log("LearnSpellQuizMngr.OnCorrectAni.0");


            ReleaseKeyboard();

            if( keyboardBtn != null) keyboardBtn.SetActive(false);


            effCorrect.transform.GetComponent<ParticleSystem>().Play();
            FlashEffect.Play();


            SoundManager.instance.OnEffectSoundPlay("eff_quiz_correct", 1f);

            float _delay = 0.0f;

            if (App.Inst.dataMgr.IsStepSoundOptionTrue(App.Inst.dataMgr.crntCtgrNo, App.Inst.dataMgr.crntStepNo))
            {
                _delay = 1.3f;
                // Invoke looks methods up by name, so renaming OnPlayMainSentenceSoundListener or
                // OnQuizAniDone would leave these calls with no target.
                Invoke("OnPlayMainSentenceSoundListener", _delay);
                _delay += SoundManager.instance.GetBookSoundTime(App.Inst.dataMgr.crntBookSeq, cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p2_mainSntncSpk) + 0.2f;
            }
            else
            {
                _delay = 0.6f;
            }

            Invoke("OnQuizAniDone", _delay);
        }

        /// <summary>
        /// Runs once the last trial is spent. It closes the keyboard, shakes the camera and sets
        /// the characters to state 0. After 2 s, OnWrongAniDone restores state 1 and finishes
        /// through OnQuizAniDone.
        /// </summary>
        protected override void OnWrongAni(bool s_IsOnPlay)
        {
            Debug.Log("LearnSpellQuizMngr.OnWrongAni.0  s_IsOnPlay: " + s_IsOnPlay);

            base.OnWrongAni( s_IsOnPlay );

            ReleaseKeyboard();

            if (keyboardBtn != null) keyboardBtn.SetActive(false);

            effWrong.transform.GetComponent<ParticleSystem>().Play();
            shaker.Shake();


            SoundManager.instance.OnEffectSoundPlay("eff_quiz_fail_bomb_big", 1f);


			for (int m = 0; m < chrAniParameter.Length; m++) {
				chrAniParameter[m].SetInteger("state", 0);
			}


			Invoke( "OnWrongAniDone", 2f );
		}
        protected override void OnWrongAniDone()
        {
            base.OnWrongAniDone();

			for (int m = 0; m < chrAniParameter.Length; m++) {
				chrAniParameter[m].SetInteger("state", 1);
			}

			OnQuizAniDone();
		}


        /// <summary>
        /// Opens the on-screen keyboard once the button's press motion has run. The board moves to
        /// a fixed spot and its x scale drops to 0.9. The question text is copied into
        /// QzText_Keyboard, which is shown together with the dim layer. ReleaseKeyboard undoes each
        /// of these steps.
        /// </summary>
        protected IEnumerator OnClickKeyboardBtn()
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch", 1f);
            yield return StartCoroutine(MotionEffect.MotionEffect_1(keyboardBtn, 1, 0.1f, 1f));



            AnswrBoard.transform.localPosition = new Vector3(675, -20f, 0);
            AnswrBoard.transform.localScale = new Vector3(.9f, 1, 1);



            // Opens an empty URL-type keyboard with autocorrection, multiline and secure off, and
            // alert on.
            keyboard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.URL, false, false, false, true);
            Debug.Log("BaseDragCnttMngr.OnClickKeyboardBtn.0  keyboard.done: " + keyboard.done);
            Dim_Keyboard.GetComponent<Canvas>().enabled = true;
            QzText_Keyboard.GetComponent<Canvas>().enabled = true;
            QzText_Keyboard.transform.Find("Text").GetComponent<Text>().text = mainCanvas.transform.Find("Body").transform.Find("Content").transform.Find("QzBoard").transform.Find("QzText").GetComponent<Text>().text;

            keyboardBtn.SetActive(false);
        }
        protected void ReleaseKeyboard()
        {
            // Does nothing when the scene has no KeyboardBtn. Clearing keybardStr here lets Update
            // detect the first character typed into the next keyboard.
            if (keyboardBtn != null) {
                keyboard = null;
                keybardStr = "";
                QzText_Keyboard.GetComponent<Canvas>().enabled = false;
                Dim_Keyboard.GetComponent<Canvas>().enabled = false;

                // Restores the Awake position, not the height offset applied per quiz in
                // SetCrntSelectQuizPrivate.
                AnswrBoard.transform.localPosition = new Vector3(answrboardCrntPos.x, answrboardCrntPos.y, answrboardCrntPos.z);
                AnswrBoard.transform.localScale = new Vector3(1, 1, 1);

                keyboardBtn.SetActive(true);
            }
        }

        protected override void OnMouseUp()
        {
            base.OnMouseUp();

            Debug.Log("LearnSpellQuizMngr.OnMouseUp.1  keyboard: " + keyboard);
        }

        protected override void Update()
        {
            base.Update();


            bool capslockTp = false;
            // Same key state check as in OnGUI, re-read each frame to drive capsLockObj.
            if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor) && (GetKeyState(0x14) & 0xffff) != 0) capslockTp = true;

            Debug.Log( "LearnSpellQuizMngr.Update.0");


            Debug.Log("LearnSpellQuizMngr.Update.1");
            this.capsLockObj.SetActive(capslockTp);


            // While the keyboard is active, text longer than last frame's sends only its last
            // character; "ca" becoming "cat" sends "t". Deletions send nothing, and several
            // characters added in one frame send only the last.
            if (keyboard != null) {
                if (keyboard.active) {

                    string _string = "";
                    string rsltSpell = "";

                    _string = "done: " + keyboard.done + "  status: " + keyboard.status + "  active: " + keyboard.active + "  text: " + keyboard.text;


                    Debug.Log("LearnSpellQuizMngr.Update.2");
                    if (keybardStr.Length < keyboard.text.Length) {
                        rsltSpell = keyboard.text[keyboard.text.Length - 1].ToString();
                        KeyboardInput(rsltSpell);
                    }
                    // Stored on every active frame, so a deletion shortens the baseline and the
                    // next typed character is still noticed.
                    keybardStr = keyboard.text;



                    Debug.Log("LearnSpellQuizMngr.Update.3  keyboard.done   t_str: " + _string + "  t_rsltSpell: " + rsltSpell);
                }
                else {
                    // Once the keyboard is no longer active, the layout is restored and keyboard
                    // becomes null, which stops the polling.
                    ReleaseKeyboard();
                }

            }
        }


        protected override void OnTimeoverAni()
        {
            Debug.Log("LearnSpellQuizMngr.OnTimeoverAni.0");


            // On timeout the game moves straight to the next quiz, with no animation.
            NextQuiz();
        }





        /// <summary>
        /// Hints fill letters by feeding correct input through KeyboardInput. The candidate list is
        /// taken again before each hint, so blocks opened by the hint's own input are included.
        /// </summary>
        protected override void UseHint( int s_hintCnt )
        {
            Debug.Log("LearnSpellQuizMngr.UseHint.0  s_hintCnt: " + s_hintCnt);

            var t_arrQstnObj = new List<QstnObj>();

            // Gives at most one fewer hint than there are letters, so hints alone never solve the
            // quiz; 3 letters with 5 hints gives 2. With no letters the count is negative and no
            // hint runs.
            int t_minValue = Mathf.Min(s_hintCnt, arrQstnItm.Count - 1);
            for (int m = 0; m < t_minValue; m++) {
                t_arrQstnObj.Clear();
                for (int n = 0; n < arrQstnItm.Count; n++) {
                    if (!arrQstnItm[n].transform.GetComponent<CsBlockItm>().isDone && arrQstnItm[n].transform.GetComponent<CsBlockItm>().GetIsReady()) {
                        t_arrQstnObj.Add(arrQstnItm[n].transform.GetComponent<CsBlockItm>().qstnObj);
                    }
                }
                if (t_arrQstnObj.Count > 0) {
                    int t_rand = 0;
                    Debug.Log("LearnSpellQuizMngr.UseHint.0  t_rand: " + t_rand + "  t_arrQstnObj.Count: " + t_arrQstnObj.Count );
                    // Index 0 is always taken, so each hint fills the letter currently expected,
                    // in order. It takes the normal path, so it also uses up the matching answer
                    // item and can advance the turn.
                    KeyboardInput(t_arrQstnObj[t_rand].sntnc);
                    t_arrQstnObj.RemoveAt(t_rand);
                }
            }
        }

        ///---------------------
        /// Effect
        ///---------------------

        protected override void OnMouseDownUpdate(string s_word)
        {
            // #getWord
            dragAnswrItm.transform.GetComponent<CsBlockItm>().SetWord(s_word , QSTNBLOCK_TYPE.NORMAL, (int)FONT_TYPE.ANSWR, false);
        }
        /// <summary>
        /// Redraws the question block with its own word as a NORMAL block in the answer font,
        /// turning the blank into a shown letter.
        /// </summary>
        protected override void OnMouseUpUpdate(GameObject s_qstnItm)
        {
            // #getWord
            s_qstnItm.transform.GetComponent<CsBlockItm>().SetWord(s_qstnItm.transform.GetComponent<CsBlockItm>().word , QSTNBLOCK_TYPE.NORMAL, (int)FONT_TYPE.ANSWR, false);
        }

        /// <summary>
        /// Started by name from KeyboardInput, so renaming it breaks that call. It pauses input
        /// through isOnPlay while dragAnswrItm shakes, then re-shows the given answer item and
        /// hides the dragged copy.
        /// </summary>
        private IEnumerator EffFail_Ward(GameObject t_answrItm )
        {
            isOnPlay = false;

            effBlockFail.transform.position = dragAnswrItm.transform.position;
            effBlockFail.GetComponent<ParticleSystem>().Play();



            Transform[] ts = new Transform[1] { dragAnswrItm.transform };
            // Points the CameraShaker on dragAnswrItm at that item's own transform, so only the
            // item shakes, not the view.
            dragAnswrItm.GetComponent<CameraShaker>().targets = ts;
            dragAnswrItm.GetComponent<CameraShaker>().shakeDuration = 1.2f;

            dragAnswrItm.GetComponent<CameraShaker>().ShakeHorizontal();


            // Waits slightly longer than the 1.2 s shake, so the shake ends before play resumes.
            yield return new WaitForSeconds( 1.3f );
            
            t_answrItm.SetActive( true );
            dragAnswrItm.SetActive( false ); 

            isOnPlay = true;
        }
        
        protected override void EffCorrect_Ward()
        {
            Debug.Log( "LearnSpellQuizMngr.EffCorrect_Ward.0   crntDragItmIdx: " + crntDragItmIdx + "  arrMnSntncItm[crctQstnItmIdx]: " + arrMnSntncItm[crctQstnItmIdx] + "  crctQstnItmIdx: " + crctQstnItmIdx + "  arrQstnItm[crctQstnItmIdx]: " + arrQstnItm[crctQstnItmIdx] + "  effBlockCorrect: " + effBlockCorrect);
            Debug.Log("LearnSpellQuizMngr.EffCorrect_Ward.1   crctQstnItmIdx: " + crctQstnItmIdx + "  arrQstnItm[crctQstnItmIdx]: " + arrQstnItm[crctQstnItmIdx] + "  effBlockCorrect: " + effBlockCorrect);

            // crctQstnItmIdx, set in KeyboardInput, picks the block to enlarge. This runs only
            // after a correct letter that finishes neither the quiz nor the turn, and then the
            // next letter is readied.
            StartCoroutine(MotionEffect.MotionEff_Bigger(arrQstnItm[crctQstnItmIdx], 1, 0.2f, 2f));
            // 라인 드로잉 전에 실행
            SetCurrentTurnSpellReady();
        }
    }
}
