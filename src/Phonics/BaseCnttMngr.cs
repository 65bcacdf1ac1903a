/*
 * Runs one round of sentence quiz study in a Unity scene: it waits for configuration, student and
 * book data, builds an optionally shuffled play order over the current content's quizzes,
 * prefetches their sounds and then hands each selected quiz to overridable hooks that draw and
 * grade it. OnQuizCorrect, OnQuizWrong and OnQuizDone record each outcome in studyLog, and
 * OnQuizAniDone then moves to the next quiz, sends an unfinished quiz to the back of the order, or
 * ends the round. Ending the round either uploads the study log and moves to the next sub-step, or
 * shows a result popup whose choice is stored and later decides where to navigate once the upload
 * succeeds. The shared state is the play order arrQzOrder with its cursor crntSelIdx, the studyLog
 * that every header counter is read from, and the flags isOnPlay and isStudyDone. InitQuiz must
 * run before any quiz is selected, and event listeners are bound in OnEnable and unbound in
 * OnDisable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Phonics;
using Util;

namespace Phonics
{
    /// <summary>
    /// 한문장 학습(시창) 기본 컨트롤러
    /// </summary>
    public class BaseCnttMngr : MonoBehaviour, ICstmEventDispatcher
    {
        //신규테스트
        public int localTestBookSeq = 10001;
        public int localTestUnitNo = 1;
        public int localTestLssnNo = 1;
        public int localTestCtgrNo = 1;
        public int localTestStepNo = 1;
        public int localTestStepSubNo = 1;

        //상태
        protected GAME_STATE gameState;

        /// <summary>
        /// OnStart looks for a child named Panel under mainCanvas and tints it as the category
        /// background; if there is no Panel child, that step is skipped.
        /// </summary>
        public GameObject mainCanvas;
        /// <summary>
        /// The scroll area whose RectTransform height UpdateContentHeight resizes to fit the
        /// laid-out sentence and description items.
        /// </summary>
        public GameObject content;
        /// <summary>
        /// Must contain children named Menu and Result that have Button components, StageBtn when
        /// the final result popup is reached, and a CsCnttHeader component that receives every
        /// counter update; a Speaker child is optional.
        /// </summary>
        public GameObject header;

        //개별 오브젝트
        public GameObject qstnGrp;
        public GameObject brdAnswrItm;

        //현재 진행중인 퀴즈 인덱스
        protected int crntSelIdx;

        //결과팝업 종료 번호
        protected int selRsltPopDoneNo;

        //컨텐츠
        protected Content cntt;
        //[{1 mainSntnc}, {2 mainSntncSpk}, {3 answers}, {4 answersSpk}, {5 dscrptn}, {6 dscrptnSpk1}, {7 dscrptnSpk2}, {8 dscrptnSpk3}, {9 dscrptnMvImgSq}, {10 crrctSpk1}, {11 crrctSpk2}, {12 crrctSpk3}, {13 mvUlr}]
        
        //정답 리스트
        protected List<string> arrMnSntnc;
        //퀴즈 순서 리스트
        protected List<QzOrder> arrQzOrder;

        /// <summary>
        /// InitQuiz reads this once; when true the play order is shuffled, so UseShuffleQuiz has to
        /// be called before InitQuiz to change the result.
        /// </summary>
        protected bool isUseShuffle = true;

        //트라이 정보 --------------------------
        //퀴즈 허용 시도횟수
        protected int trialCnt = 1;

        //스튜이로그
        protected CnttStudyLog studyLog;

        //음원파일 패치 관련
        protected int remainFetchSoundCnt;
        /// <summary>
        /// Created once in Awake and started by InitQuiz after the fetch counter has been set; it
        /// calls FetchSoundDone once the counter is zero or below.
        /// </summary>
        private IEnumerator coroutineFetchSound; //음원 패치 확인 코루틴

        //문제 객체
        protected List<QstnObj> arrQstnObj;
        //문제 아이템 리스트
        protected List<GameObject> arrQstnItm;

        //메인문장 객체
        protected List<QstnObj> arrMnSntncObj;
        //메인문장 아이템
        protected List<GameObject> arrMnSntncItm;

        //메인문장 설명
        protected List<GameObject> arrMnSntncDscItm;

        protected int cnttVer;
        /// <summary>
        /// Multiplier from the current book that is applied to the step's limit_time; e.g. a
        /// limit_time of 45 with a timeRate of 1.1 gives 49.5, which InitQuiz rounds up to a
        /// limitSec of 50.
        /// </summary>
        protected float timeRate;

        //문제 구성 ----------------------------
        //제한 시간(초)
        protected int limitSec = 100;

        /// <summary>
        /// Cached from the step table in InitQuiz; GetCurrentHintLevelForTime and
        /// GetCurrentHintLevelForCount read the same settings again from dataMgr instead of using
        /// these copies.
        /// </summary>
        protected string hintForCondition;
        protected float hintForTime;
        protected int hintForWrongCnt;
        /// <summary>
        /// Set to false in InitQuiz and to true after Update triggers the first time-based hint;
        /// SetSelectQuizCommon does not reset it for each quiz.
        /// </summary>
        protected bool isHintUsed;

        protected int cnttRepeatCnt;

        protected int missionCycle;

        /// <summary>
        /// Reset to trialCnt each time a quiz is selected, and shown in the header.
        /// </summary>
        protected int remainTrialCnt; //남아있는 트라이 횟수

        protected float bkSpeakTime = 0;
        /// <summary>
        /// Playback rates indexed by crntVoiceSpeedIdx, so that index must stay between 0 and 2;
        /// index 1 plays the sentence at 1.2 times normal speed.
        /// </summary>
        protected static float[] arrVoiceSpeed = { 1f, 1.2f, 0.8f };
        protected int crntVoiceSpeedIdx;
        
        /// <summary>
        /// While true, Update adds frame time to crntSndProcessTm and checks the time hint;
        /// selecting a quiz sets it, correct and done outcomes clear it, and the wrong-animation
        /// hooks switch it off and back on.
        /// </summary>
        protected bool isOnPlay = false;
        protected bool isOnPaused = false;
        protected bool isOnRecording = false;

        /// <summary>
        /// Guards OnQuizAniDone so that the final result popup is drawn only once; ResultMenu
        /// clears it so the popup can be drawn again.
        /// </summary>
        protected bool isStudyDone;

        /// <summary>
        /// Seconds spent on the current quiz while isOnPlay is true; it is reset on selection and
        /// passed to every studyLog.UpdateLog call as the elapsed time.
        /// </summary>
        protected float crntSndProcessTm; //컨텐츠 진행중 시간

        //고객 설정 옵션
        //기본값: true
        protected bool isViewSentence = true;
        /// <summary>
        /// The description-change event toggles this flag and SetDescriptionListener sets it
        /// directly; both raise ONCHANGED_DESCRIPTIONDRAW_STATE so the drawing hook can react.
        /// </summary>
        protected bool isViewDscrptn = false;

        protected float dscrptnMarginH = 30;
        /// <summary>
        /// Applied to every main sentence block in MakeMainSentenceItem, and therefore affects the
        /// widths that line wrapping measures.
        /// </summary>
        protected int mainSntncFontSize = 48;

        /// <summary>
        /// Default accent and normal text colors that the shorter OnSetMainSentenceArrange overload
        /// passes to the layout.
        /// </summary>
        protected Color sntncAcntClr = new Color(1, 0.6f, 0.7f, 1);
        protected Color sntncNrmClr = new Color(1, 1, 1, 1);

        protected Color maskAcntClr = new Color(0.1f, 1f, 0.1f, 1);
        protected Color maskNrmClr = new Color(0.4f, 1f, 0.9f, 1);

        /// <summary>
        /// Grade sprites loaded from Resources/Grade in Awake and keyed by their upper-cased names,
        /// so lookups must use upper-case keys.
        /// </summary>
        private Dictionary<string, Sprite> dictionarySpriteGrade_XL;
        /// <summary>
        /// Awake overwrites this with the popupEffect prefab loaded from Resources, replacing any
        /// value assigned in the inspector.
        /// </summary>
        public GameObject popupEffect;

        /// <summary>
        /// Runs before Start: it prepares the fetch-wait enumerator, loads the grade sprites and
        /// wires up the header buttons. Dictionary.Add throws if two sprites share a name after
        /// upper-casing, so sprite names under Grade must differ by more than letter case.
        /// </summary>
        protected virtual void Awake()
        {
            Debug.Log("BaseCnttMngr.Awake.0.0");

            coroutineFetchSound = WaitForFetchDone();

            dictionarySpriteGrade_XL = new Dictionary<string, Sprite>();

            Object[] loaded_sprites = Resources.LoadAll("Grade");
            foreach (Object loaded_sprite in loaded_sprites)
            {
                Sprite spritePart = loaded_sprite as Sprite;
                if (spritePart != null)
                {
                    dictionarySpriteGrade_XL.Add(spritePart.name.ToUpper(), spritePart);
                }
            }
            
            // The Menu and Result handlers look the child up again at click time and pass it to
            // the coroutine only so the pressed button can be animated before the action runs.
            header.transform.Find("Menu").GetComponent<Button>().onClick.AddListener(delegate {
                StartCoroutine(BackToMenu(header.transform.Find("Menu").gameObject));
            });
            header.transform.Find("Menu").gameObject.SetActive(true);

            header.transform.Find("Result").GetComponent<Button>().onClick.AddListener(delegate {
                StartCoroutine(ResultMenu(header.transform.Find("Result").gameObject));
            });
            // Result stays hidden until OnQuizAniDone reaches the final result popup, which shows
            // Result and hides Menu.
            header.transform.Find("Result").gameObject.SetActive(false);

            // Speaker is optional; when it is present it replays the current quiz's main sentence,
            // which reads arrQzOrder and therefore needs a quiz to have been selected first.
            if(header.transform.Find("Speaker") != null)
            {
                header.transform.Find("Speaker").GetComponent<Button>().onClick.AddListener(delegate {
                    BookSoundPlay();
                });
            }

            popupEffect = (GameObject)Resources.Load("popupEffect");

            ChangeCanvasOption.ChangeScreenMatch();
        }

        /// <summary>
        /// If configuration is already ready, the loading sequence in Create is skipped and OnStart
        /// is called immediately.
        /// </summary>
        protected virtual void Start()
        {
            Debug.Log("BaseCnttMngr.Start.0  GameManager.instance.  IsReady(): " + GameManager.Instance.IsReadyToSystemCheck().ToString() +
                "  IsReadyToConfigCheck: " + GameManager.Instance.IsReadyToConfigCheck.ToString());

            if (!GameManager.Instance.IsReadyToConfigCheck)
            {
                StartCoroutine(Create());
            }
            else
            {
                OnStart();
            }
            
            Debug.Log("BaseCnttMngr.Start.1");
        }

        /// <summary>
        /// Loads data in a fixed order. It polls every 0.01 s until configuration is ready, sends
        /// the student update command, polls until the to-do list is ready, requests the book's
        /// content list, and then polls until the current book reports IsLoaded. None of these
        /// waits has a timeout, so a flag that never turns true keeps the coroutine polling until
        /// the component is disabled.
        /// </summary>
        private IEnumerator Create()
        {
            Debug.Log("BaseCnttMngr.Create.0");
            while (!GameManager.Instance.IsReadyToConfigCheck)
            {
                Debug.Log("BaseCnttMngr.Create.1.while.IsReadyToConfigCheck");
                yield return new WaitForSeconds(0.01f);
            }

            Debug.Log("BaseCnttMngr.Create.2.1  ready is done.   CmdMngr.INIT_MYINFO call.");

            //학생 정보 업데이트
            CmdMngr.instance.SendCommand("020201");
            // Waits on GameManager's to-do list flag before requesting the book content.
            while (!GameManager.Instance.IsReadyToTODOListCheck)
            {
                Debug.Log("BaseCnttMngr.Create.2.while.IsReadyToContentCheck");
                yield return new WaitForSeconds(0.01f);
            }

            Debug.Log("BaseCnttMngr.Create.3.0.0.0");

            //도서의 컨텐츠 리스트업
            string sendData = "{\"class_id\":\"" + App.Inst.dataMgr.userInfo.GetCrntStudyClass().studyClssId +
                "\", \"book_seq\":" + App.Inst.dataMgr.crntBookSeq + "}";
            // The JSON body is built by string concatenation: class_id is quoted as a string and
            // book_seq is written as a bare number, e.g. {"class_id":"A1", "book_seq":10001}.
            CmdMngr.instance.SendCommand("020203", sendData);

            BookData t_book;
            // GetCurrentBook is called on every pass, so the loop notices a book object that is
            // replaced as well as one that finishes loading in place.
            do
            {
                t_book = App.Inst.dataMgr.GetCurrentBook();
                yield return new WaitForSeconds(0.01f);
            } while (!t_book.IsLoaded);
            Debug.Log("BaseCnttMngr.Create.4  book Is loaded");

            // Yielding a value other than a wait instruction delays OnStart by one frame after the
            // book has loaded.
            yield return true;

            OnStart();
        }

        /// <summary>
        /// Destroys every main sentence block GameObject and leaves a new empty list, so it also
        /// works on first use while the list is still null.
        /// </summary>
        protected void ClearMainSentenceItem()
        {
            int i = 0;
            if (arrMnSntncItm != null)
            {
                for (i = 0; i < arrMnSntncItm.Count; i++)
                {
                    UnityEngine.Object.Destroy(arrMnSntncItm[i]);
                }
                
                arrMnSntncItm.Clear();
            }

            arrMnSntncItm = new List<GameObject>();
        }

        /// <summary>
        /// Same teardown for the description items, leaving arrMnSntncDscItm as a new empty list.
        /// </summary>
        protected void ClearMainSentenceDscItem()
        {
            int i = 0;
            if (arrMnSntncDscItm != null)
            {
                for (i = 0; i < arrMnSntncDscItm.Count; i++)
                {
                    UnityEngine.Object.Destroy(arrMnSntncDscItm[i]);
                }
                arrMnSntncDscItm.Clear();
            }

            arrMnSntncDscItm = new List<GameObject>();
        }

        //메인 바우처가 온 이후 시작
        protected virtual void OnStart()
        {
            // Reached either directly from Start or at the end of Create, so it runs after
            // configuration is ready and, in the Create path, after the book has loaded; the base
            // version only applies category colors to the optional Panel and to the header.
            Debug.Log("BaseCnttMngr.OnStart.0");

            if (mainCanvas.transform.Find("Panel") != null) CtgrClrMngr.InitCatagoryColor(mainCanvas.transform.Find("Panel").gameObject, CTGROBJ_TYPE.OBJTP_BACKGROUND, App.Inst.dataMgr.crntCtgrNo);
            CtgrClrMngr.InitCatagoryColor(header, CTGROBJ_TYPE.OBJTP_HEADER_BG, App.Inst.dataMgr.crntCtgrNo);
        }

        /// <summary>
        /// Prepares a round for the current category, step and sub-step. It reads limits and hint
        /// rules from the step table, initialises the header counters, builds and optionally
        /// shuffles the play order, creates a fresh study log, and starts sound prefetching, whose
        /// completion leads to the Ready popup and CallbackReadyPopupDone.
        /// </summary>
        protected void InitQuiz()
        {
            Debug.Log("BaseCnttMngr.InitQuiz.0   crntCtgrNo: " + App.Inst.dataMgr.crntCtgrNo + 
                " stepNo: " + App.Inst.dataMgr.crntStepNo + "  crntStepSubNo: " + App.Inst.dataMgr.crntStepSubNo);

            CtgrStepData t_ctgrStep = App.Inst.tableMgr.Find<CtgrStepDataTable>().Find(
                App.Inst.dataMgr.crntCtgrNo, App.Inst.dataMgr.crntStepNo, App.Inst.dataMgr.crntStepSubNo);
            
            BookData t_bookData = App.Inst.dataMgr.GetCurrentBook();
            Category t_ctgrInfo = App.Inst.dataMgr.GetCurrentCategory();
            cntt = App.Inst.dataMgr.GetCurrentContent();
            cnttVer = t_bookData.cnttVer;
            this.timeRate = t_bookData.timeRate;

            // trialCnt is forced to at least 1, which also keeps the division in
            // GetCurrentHintLevelForCount away from zero.
            trialCnt = Mathf.Max(1, t_ctgrStep.trial_cnt);
            // Example: a limit_time of 60 with a timeRate of 1.2 gives 72.0, so limitSec is 72; 45
            // with 1.1 gives 49.5, which is rounded up to 50.
            limitSec = Mathf.CeilToInt((float)t_ctgrStep.limit_time * timeRate);

            hintForCondition = t_ctgrStep.hintfor_cndtn;
            hintForTime = t_ctgrStep.hintfor_time;
            hintForWrongCnt = t_ctgrStep.hintfor_wrongcnt;
            isHintUsed = false;

            isStudyDone = false;

            Debug.Log("BaseCnttMngr.InitQuiz.2   cntt.arrQz.Count: " + cntt.arrQz.Count);

            CsCnttHeader csCnttHeader = header.transform.GetComponent<CsCnttHeader>();
            csCnttHeader.InitTotalQuizCount(cntt.arrQz.Count);
            csCnttHeader.InitTrialCount(trialCnt);
            CtgrInfoData t_ctgInfoData = App.Inst.tableMgr.Find<CtgrInfoDataTable>().Find(App.Inst.dataMgr.crntCtgrNo);
            csCnttHeader.InitCategoryStepInfo(t_ctgInfoData.ctgrNick, App.Inst.dataMgr.crntStepNo);
            
            // Without study work info, all of the header's repeat counts are set to zero.
            StudyInfo t_studyInfo = App.Inst.dataMgr.GetCurrentStudyWorkInfo();
            if (t_studyInfo != null)
            {
                Debug.Log("BaseCnttMngr.InitQuiz.3   t_studyInfo" +
                    "\t\tstudyCnt: " + t_studyInfo.clssWrkCnt +
                    "  missionCnt: " + t_studyInfo.mssnWrkCnt +
                    "  arrStudyLog.Count: " + t_studyInfo.arrClssWrkLog.Count +
                    "  arrMissionLog.Count: " + t_studyInfo.arrMssnWrkLog.Count);

                header.transform.GetComponent<CsCnttHeader>().initRepeatCount(t_studyInfo.clssWrkCnt, t_studyInfo.arrClssWrkLog.Count, 
                    t_studyInfo.mssnWrkCnt, t_studyInfo.arrMssnWrkLog.Count);
            }
            else
            {
                header.transform.GetComponent<CsCnttHeader>().initRepeatCount(0, 0, 0, 0);
            }
            
            header.transform.GetComponent<CsCnttHeader>().InitScorePane();

            //정답 리스트를 뷰 출력을 위해 업데이트 함.
            InitAnswerList();                                                           

            // The order list holds positions into cntt.arrQz, starting as 0 to n-1, e.g.
            // [0,1,2,3]; the methods that act on the current quiz reach it through
            // arrQzOrder[crntSelIdx].qzIdx.
            arrQzOrder = new List<QzOrder>();
            int i = 0;
            for (i = 0; i < cntt.arrQz.Count; i++)
            {
                QzOrder t_qzOrder = new QzOrder();
                t_qzOrder.qzIdx = i;
                arrQzOrder.Add(t_qzOrder);
            }

            // Shuffling reorders only the QzOrder entries; cntt.arrQz keeps its original order.
            if (isUseShuffle) ArrayUtil.Shuffle(arrQzOrder);

            //메시지 카운트 0 처리
            studyLog = new CnttStudyLog();
            studyLog.Init(cntt.arrQz);

            // Each non-empty main sentence sound and each non-empty p10 sound adds one to the
            // counter, and each FETCH_SOUNDFILE_DONE event subtracts one. With no sounds the
            // counter stays at 0 and the wait ends at once; three quizzes that each have both
            // sounds give a count of 6.
            remainFetchSoundCnt = 0;
            for (i = 0; i < cntt.arrQz.Count; i++)
            {
                if (!cntt.arrQz[i].p2_mainSntncSpk.Equals(""))
                {
                    SoundManager.instance.FetchBookSoundResource(App.Inst.dataMgr.GetCurrentBook().bookSeq, cntt.arrQz[i].p2_mainSntncSpk);
                    remainFetchSoundCnt++;
                }
                if (!cntt.arrQz[i].p10_crntSpk.Equals(""))
                {
                    SoundManager.instance.FetchBookSoundResource(App.Inst.dataMgr.GetCurrentBook().bookSeq, cntt.arrQz[i].p10_crntSpk);
                    remainFetchSoundCnt++;
                }
            }

            // The enumerator was created in Awake, so it begins polling here with the counter
            // already set.
            StartCoroutine(coroutineFetchSound);
        }

        /// <summary>
        /// Polls every 0.01 s while sounds are still outstanding; a counter that falls below zero
        /// also ends the wait, because only values above zero keep it looping.
        /// </summary>
        private IEnumerator WaitForFetchDone()
        {
            Debug.Log("BaseCnttMngr.WaitForFetchDone.0   remainFetchSoundCnt: " + remainFetchSoundCnt);
            while (remainFetchSoundCnt > 0)
            {
                yield return new WaitForSeconds(0.01f);
            }

            FetchSoundDone();
        }

        /// <summary>
        /// Shows a Ready popup for 2.4 seconds; its callback, CallbackReadyPopupDone, is the next
        /// hook in the start sequence.
        /// </summary>
        protected virtual void FetchSoundDone()
        {
            PopupMngr.DrawReadyPopup("Ready...", 2.4f, CallbackReadyPopupDone);
        }

        /// <summary>
        /// The base version only logs and ignores the index the popup passes.
        /// </summary>
        protected virtual void CallbackReadyPopupDone(int s_idx)
        {
            Debug.Log("BaseCnttMngr.CallbackReadyPopupDone.0");
        }

        /// <summary>
        /// s_idx is a position in arrQzOrder, not in cntt.arrQz. This method resets per-quiz timing
        /// and trials, starts the play timer, stops any book sound, refreshes the header counts,
        /// parses the quiz's main sentence into QstnObj blocks, labels the quiz's log with the
        /// parsed text and its allowed trials, and clears the previous sentence and description
        /// items. Drawing the new items is left to SetCrntSelectQuizPrivate.
        /// </summary>
        protected void SetSelectQuizCommon(int s_idx)
        {
            Debug.Log("BaseCnttMngr.SetSelectQuizCommon0   s_idx: " + s_idx + "  arrQzOrder.Count: " + arrQzOrder.Count);

            //퀴즈 순서 인덱스
            crntSelIdx = s_idx;
            
            crntSndProcessTm = 0;

            remainTrialCnt = trialCnt;
            isOnPlay = true;

            SoundManager.instance.StopBookSound();
            UpdateQuizDoneCount();
            header.transform.GetComponent<CsCnttHeader>().SetTrialCount(remainTrialCnt);

            //문제 객체
            arrQstnObj = new List<QstnObj>();
            //문제 아이템 리스트
            arrQstnItm = new List<GameObject>();

            
            //3. Main sentence ---------------------- {1mainSntnc, 2mainSntncSpk, 3answer, 4answerSpk, 5dscrptn, 6dscrptnSpk1, 7dscrptnSpk2, 8dscrptnSpk3, 9dscrptnMvImgSq, 10crrctSpk1, 11crrctSpk2, 12crrctSpk3, 13mvUlr}
            arrMnSntncObj = new List<QstnObj>();
            // The parsed blocks carry a block type that the layout reads later and may rewrite to
            // SPACE or NEWLINE.
            arrMnSntncObj = Quiz.MakeQuestionList(cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p1_mainSntnc);

            string t_mnSntnc = Quiz.GetParsedSentence(arrMnSntncObj);
            // Logs are looked up by the quiz's no field rather than by its position in either
            // list.
            studyLog.InitAdminLabel(cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].no, t_mnSntnc);
            studyLog.GetLog(cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].no).enableTrialCnt = trialCnt;


            //메인 문장
            ClearMainSentenceItem(); //메인 문장 아이템 플러쉬
            ClearMainSentenceDscItem();
        }

        /// <summary>
        /// Hook that NextQuiz and the retry path in OnQuizAniDone call right after
        /// SetSelectQuizCommon; the base returns 0, and neither caller uses the return value.
        /// </summary>
        protected virtual float SetCrntSelectQuizPrivate()
        {          
            return 0;
        }

        /// <summary>
        /// Builds a Unity rich-text string by wrapping each block's text in a color tag: ACCENT
        /// blocks get the accent color and every other block type gets the normal color. Example:
        /// cat (ACCENT) followed by sat (normal) gives
        /// &lt;color=A&gt;cat&lt;/color&gt;&lt;color=N&gt;sat&lt;/color&gt;, where A and N are
        /// ColorUtil's hex strings. An empty list returns an empty string.
        /// </summary>
        public string MakeActiveSentence(List<QstnObj> s_arrQstnObj, Color s_acntClr, Color s_nrmClr)
        {
            string acntHexClr = ColorUtil.ColorToHex(s_acntClr);
            string nrmHexClr = ColorUtil.ColorToHex(s_nrmClr);

            string acntClr0 = "<color=" + acntHexClr + ">";
            string nrmClr0 = "<color=" + nrmHexClr + ">";

            int i = 0;
            string str = "";
            for (i = 0; i < s_arrQstnObj.Count; i++)
            {
                if (s_arrQstnObj[i].blkTp == QSTNBLOCK_TYPE.ACCENT)
                {
                    str += acntClr0 + s_arrQstnObj[i].sntnc + "</color>";
                }
                else
                {
                    str += nrmClr0 + s_arrQstnObj[i].sntnc + "</color>";
                }
            }

            return str;
        }

        /// <summary>
        /// Instantiates one prefab per block without a parent, applies the main sentence font size,
        /// sets the word and marks each item as not done. When s_arrIsBlnkDraw is given it needs at
        /// least as many entries as s_arrQstn, and entry i decides whether block i is drawn blank;
        /// without it, no block is blank. The caller owns the returned objects and must parent and
        /// store them, e.g. in arrMnSntncItm, before the clear and layout methods can see them.
        /// </summary>
        protected virtual List<GameObject> MakeMainSentenceItem(List<QstnObj> s_arrQstn, GameObject s_itmPrefeb, bool[] s_arrIsBlnkDraw = null)
        {
            int i;
            List<GameObject> arrOutputItm = new List<GameObject>();
            GameObject t_itm = null;

            for (i = 0; i < s_arrQstn.Count; i++)
            {
                t_itm = Instantiate(s_itmPrefeb);
                t_itm.transform.GetComponent<CsBlockItm>().SetWordFontSize(mainSntncFontSize);
                if (s_arrIsBlnkDraw == null)
                {
                    //마스크
                    t_itm.transform.GetComponent<CsBlockItm>().SetWord(s_arrQstn[i], 1, false);
                }
                else
                {
                    t_itm.transform.GetComponent<CsBlockItm>().SetWord(s_arrQstn[i], 1, s_arrIsBlnkDraw[i]);
                }

                t_itm.transform.GetComponent<CsBlockItm>().isDone = false;

                arrOutputItm.Add(t_itm);
            }

            return arrOutputItm;
        }

        /// <summary>
        /// Passes the same accent and normal color pair to every block item.
        /// </summary>
        protected void SetSentenceWordColor(List<GameObject> s_arrMnSntncItm, Color s_acntClr, Color s_nrmClr)
        {
            for (int i = 0; i < s_arrMnSntncItm.Count; i++)
            {
                s_arrMnSntncItm[i].transform.GetComponent<CsBlockItm>().SetWordColor(s_acntClr, s_nrmClr);
            }
        }

        /// <summary>
        /// Lays out arrMnSntncItm with the default sentence colors and returns the total height
        /// computed by OnSetSentenceArrange.
        /// </summary>
        protected virtual float OnSetMainSentenceArrange(Vector2 s_size, Vector2 s_startPnt, ALIGN_TYPE s_alignType)
        {
            return OnSetSentenceArrange(arrMnSntncItm, s_size, s_startPnt, s_alignType, sntncAcntClr, sntncNrmClr);
        }

        /// <summary>
        /// Same as the default overload, but with colors chosen by the caller.
        /// </summary>
        protected virtual float OnSetMainSentenceArrange(Vector2 s_size, Vector2 s_startPnt, ALIGN_TYPE s_alignType, Color s_acntClr, Color s_nrmClr)
        {
            return OnSetSentenceArrange(arrMnSntncItm, s_size, s_startPnt, s_alignType, s_acntClr, s_nrmClr);
        }

        /// <summary>
        /// Works in two passes. The first walks the items, measures widths and records each line's
        /// last item index and width; the second places every item of each line using the alignment
        /// margin and a y that drops by lineH per line, and the method returns lineH times the
        /// number of lines. Newline items are rewritten to NEWLINE and space items to SPACE.
        /// s_startPnt.x only indents the first line for wrapping and width measurement; placement
        /// of every line starts from x 0 plus the alignment margin.
        /// </summary>
        protected float OnSetSentenceArrange(List<GameObject> s_arrSntncItm, Vector2 s_size, Vector2 s_startPnt, ALIGN_TYPE s_alignType, Color s_acntClr, Color s_nrmClr)
        {
            float contentH = 0;

            float startX = s_startPnt.x;
            float stageW = s_size.x;
            float lineH = s_size.y;

            float wordW = 0f;

            SetSentenceWordColor(s_arrSntncItm, s_acntClr, s_nrmClr);

            int i, j;
            Vector3 _vctr;

            //문장 길이 측정
            List<int> arrWordLigateIdx = new List<int>();
            List<float> arrRndrWidth = new List<float>();
            arrWordLigateIdx.Add(-1);
            arrRndrWidth.Add(0f);

            string sntnc = "";

            // rndrWidth is the width of the word being built since the last space, startX is the
            // width already committed to the line, and nextRndrIdx is the first item of that
            // pending word.
            float rndrWidth = 0f;
            int nextRndrIdx = 0;

            for (i = 0; i < s_arrSntncItm.Count; i++)
            {
                wordW = 0f;
                string w_char = s_arrSntncItm[i].transform.GetComponent<CsBlockItm>().word;
                bool isSlice = false;
     
                // A newline text item or a NEWLINE block ends the line at that item; the pending
                // width is dropped, and the newline item is later placed with zero width.
                if (w_char.Equals("\n") || s_arrSntncItm[i].transform.GetComponent<CsBlockItm>().qstnObj.blkTp == QSTNBLOCK_TYPE.NEWLINE)
                {
                    isSlice = true;

                    s_arrSntncItm[i].transform.GetComponent<CsBlockItm>().qstnObj.blkTp = QSTNBLOCK_TYPE.NEWLINE;
                    wordW = 0f;
            
                    rndrWidth = 0f;
                    nextRndrIdx = i + 1;
                }
                else
                {
                    rndrWidth += s_arrSntncItm[i].transform.GetComponent<CsBlockItm>().GetWordWidth();
                    sntnc += w_char;

                    if (startX + rndrWidth >= stageW)
                    {
                        isSlice = true;
                    }
                    else if (w_char.Equals(" "))
                    {
                        s_arrSntncItm[i].transform.GetComponent<CsBlockItm>().qstnObj.blkTp = QSTNBLOCK_TYPE.SPACE;

                        // A space that fits commits the pending word and the space itself to the
                        // line, and marks the next item as the start of a new pending word.
                        startX += rndrWidth;
                        rndrWidth = 0f;

                        nextRndrIdx = i + 1;
                    }
                }

                if (isSlice)
                {
                    arrWordLigateIdx.Add(nextRndrIdx - 1);
                    arrRndrWidth.Add(startX);

                    startX = 0;
                }
            }

            // After the loop i equals the item count, so the last line ends at the final item with
            // committed plus pending width; in the example that is item 4 at width 0 + 120 = 120.
            // With no items, this adds a line ending at -1, which places nothing.
            arrWordLigateIdx.Add(i - 1);
            arrRndrWidth.Add(startX + rndrWidth);

            //정렬
            for (i = 0; i < arrWordLigateIdx.Count - 1; i++)
            {
                float marginX = GetLeftMarginOfAlign(stageW, arrRndrWidth[i + 1], s_alignType);

                startX = 0;
                for (j = arrWordLigateIdx[i] + 1; j <= arrWordLigateIdx[i + 1]; j++)
                {
                    wordW = 0f;
                    if (s_arrSntncItm[j].transform.GetComponent<CsBlockItm>().qstnObj.blkTp != QSTNBLOCK_TYPE.NEWLINE)
                    {
                        wordW = s_arrSntncItm[j].transform.GetComponent<CsBlockItm>().GetWordWidth();
                    }
                    _vctr = new Vector3(startX + wordW / 2 + marginX, s_startPnt.y + lineH * i * -1, 0);

                    SetObjPosition(s_arrSntncItm[j], _vctr);

                    startX += wordW;
                }
            }

            // i equals the number of lines here, so two lines with a lineH of 60 return 120.
            contentH = lineH * i;

            return contentH;
        }

        /// <summary>
        /// Returns the x offset that aligns a line of width s_targetW inside s_stageW: 0 for LEFT,
        /// half of the spare width for CENTER and all of it for RIGHT, with 0 for any other value.
        /// With a stage of 300 and a line of 220 that gives 0, 40 or 80; a line wider than the
        /// stage gives a negative margin.
        /// </summary>
        protected float GetLeftMarginOfAlign(float s_stageW, float s_targetW, ALIGN_TYPE s_alignType)
        {
            float targetX = 0f;
            switch (s_alignType)
            {
                case ALIGN_TYPE.LEFT:
                    targetX = 0f;

                    break;
                case ALIGN_TYPE.CENTER:
                    targetX = (s_stageW - s_targetW) / 2;

                    break;
                case ALIGN_TYPE.RIGHT:
                    targetX = (s_stageW - s_targetW);

                    break;
            }

            return targetX;
        }

       

        /// <summary>
        /// Returns the lowest item bottom, taken as localPosition.y minus the Word Text's preferred
        /// height, starting from 0 so the result is never above 0. Example: an item at y -200 with
        /// a height of 60 gives -260.
        /// </summary>
        protected float GetMainSentenceBottom()
        {
            float minH = 0;
            for (int i = 0; i < arrMnSntncItm.Count; i++)
            {
                float itmH = arrMnSntncItm[i].transform.Find("Word").gameObject.transform.GetComponent<Text>()
                    .preferredHeight;
                float itmY = arrMnSntncItm[i].transform.localPosition.y;

                minH = Mathf.Min(itmH * -1 + itmY, minH);
            }

            return minH;
        }

        /// <summary>
        /// Same measurement for the description items; with no items, both methods return 0.
        /// </summary>
        protected float GetMainSentenceDscriptionBottom()
        {
            float minH = 0;
            for (int i = 0; i < arrMnSntncDscItm.Count; i++)
            {
                float itmW = arrMnSntncDscItm[i].transform.Find("Word").gameObject.transform.GetComponent<Text>().preferredWidth;
                float itmH = arrMnSntncDscItm[i].transform.Find("Word").gameObject.transform.GetComponent<Text>().preferredHeight;
                float itmY = arrMnSntncDscItm[i].transform.localPosition.y;

                minH = Mathf.Min(itmH * - 1 + itmY, minH);
            }

            return minH;
        }

        /// <summary>
        /// Sets the content rect's height to the lower of the two bottoms plus 70 units of padding,
        /// keeping its width; e.g. bottoms of -260 and -300 give a height of 370. It reads the
        /// items' current positions, so it must run after both item lists have been laid out.
        /// </summary>
        protected void UpdateContentHeight()
        {
            float minH = Mathf.Min(GetMainSentenceBottom(), GetMainSentenceDscriptionBottom());

            content.transform.GetComponent<RectTransform>().sizeDelta
                = new Vector2(content.transform.GetComponent<RectTransform>().rect.width, minH * -1 + 70f);
        }

        /// <summary>
        /// Collects every quiz's raw main sentence in content order, unaffected by the shuffle of
        /// the play order.
        /// </summary>
        protected virtual void InitAnswerList()
        {
            //정답 리스트
            arrMnSntnc = new List<string>();

            for (int i = 0; i < cntt.arrQz.Count; i++)
            {
                arrMnSntnc.Add(cntt.arrQz[i].p1_mainSntnc);
            }
        }

        /// <summary>
        /// Records a correct answer without a voice log.
        /// </summary>
        protected void OnQuizCorrect(string s_value)
        {
            OnQuizCorrect(s_value, null);
        }

        /// <summary>
        /// Stops the play timer, records the current quiz as answered with the elapsed time, the
        /// answer value and the optional voice log, and then refreshes the header counts.
        /// </summary>
        protected void OnQuizCorrect(string s_value, AI.VoiceLog s_voiceLog)
        {
            isOnPlay = false;
            Debug.Log("BaseCnttMngr.OnQuizCorrect.0   crntSelIdx: " + crntSelIdx + "  qzIdx: " + arrQzOrder[crntSelIdx].qzIdx
                + "  no: " + cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].no
                + " s_value: " + s_value);

            studyLog.UpdateLog(cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].no, crntSndProcessTm, true, true, s_value, s_voiceLog);

            UpdateQuizDoneCount();
        }

        /// <summary>
        /// Adds one wrong answer to the quiz's log before updating it, so the stored count includes
        /// this attempt; s_isDone is passed for both status flags, and the play timer keeps
        /// running.
        /// </summary>
        protected void OnQuizWrong(bool s_isDone, string s_value)
        {
            studyLog.GetLog(cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].no).wrongCnt++;

            studyLog.UpdateLog(cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].no, crntSndProcessTm, s_isDone, s_isDone, s_value);

            UpdateQuizDoneCount();

            Debug.Log("BaseCnttMngr.OnQuizWrong.0   crntSelIdx: " + crntSelIdx + "  qzIdx: " + arrQzOrder[crntSelIdx].qzIdx
                + "  no: " + cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].no
                + " s_isDone: " + s_isDone + "  s_value: " + s_value);
        }

        /// <summary>
        /// Records the quiz as finished without a correct answer, using an empty value, and stops
        /// the timer.
        /// </summary>
        protected void OnQuizDone()
        {
            isOnPlay = false;

            Debug.Log("BaseCnttMngr.OnQuizDone.0   crntSelIdx: " + crntSelIdx + "  qzIdx: " + arrQzOrder[crntSelIdx].qzIdx
                + "  no: " + cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].no);
            studyLog.UpdateLog(cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].no, crntSndProcessTm, false, true, "");

            UpdateQuizDoneCount();
        }

        /// <summary>
        /// The study log decides whether all quizzes are done; the logged counts are for
        /// information only.
        /// </summary>
        protected virtual bool IsAllQuizDone()
        {
            Debug.Log("BaseCnttMngr.IsAllQuizDone.0  cntt.arrQz.Coun: " + cntt.arrQz.Count + "  GetSolvedCount: " + studyLog.GetSolvedCount());
            return studyLog.IsAllQuizDone();
        }

        /// <summary>
        /// Lets an override pause the timer during a wrong-answer animation; OnWrongAniDone starts
        /// it again.
        /// </summary>
        protected virtual void OnWrongAni(bool s_IsOnPlay)
        {
            isOnPlay = s_IsOnPlay;
            Debug.Log("BaseCnttMngr.OnWrongAni.0  s_IsOnPlay: " + s_IsOnPlay);
        }

        protected virtual void OnWrongAniDone()
        {
            isOnPlay = true;
        }

        /// <summary>
        /// Uses the current quiz's log to decide what follows its animation. A finished quiz moves
        /// on to the next one in order, or, once all quizzes are finished, either uploads the log
        /// for the next sub-step or shows the final result popup. An unfinished quiz is moved to
        /// the back, and the quiz now at the same position is selected.
        /// </summary>
        protected virtual void OnQuizAniDone()
        {
            Debug.Log("BaseCnttMngr.OnQuizAniDone.0  crntSelIdx: " + crntSelIdx);
            Debug.Log("BaseCnttMngr.OnQuizAniDone.1  IsAllQuizSolved: " + IsAllQuizDone());
            Debug.Log("BaseCnttMngr.OnQuizAniDone.2  arrQzOrder[crntSelIdx].qzIdx: " + arrQzOrder[crntSelIdx].qzIdx);
            if (studyLog.GetLog(cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].no).isDone)
            {
                if (!IsAllQuizDone())
                {
                    //다음 문제
                    Debug.Log("BaseCnttMngr.OnQuizAniDone.3  NextQuiz.");
                    // Unfinished quizzes are moved behind the cursor, so every position before
                    // crntSelIdx holds a finished quiz and the next position is the next one to
                    // play.
                    NextQuiz();
                }
                else
                {
                    //다음 서브스텝
                    int nextStepSubNo = App.Inst.dataMgr.GetNextSubStep();
                    Debug.Log("BaseCnttMngr.OnQuizAniDone.4   crntSelIdx: " + crntSelIdx + "  t_nextSubStepNo:" + nextStepSubNo);

                    // A positive next sub-step uploads the log and lets
                    // OnRegistStudyLogDoneListener move to that sub-step; selRsltPopDoneNo is not
                    // consulted on that path.
                    if (nextStepSubNo > 0)
                    {
                        RegistStudyLog();

                    }
                    else
                    {
                        //퀴즈 완료
                        if (!isStudyDone)
                        {
                            isStudyDone = true;
                            header.transform.Find("Result").gameObject.SetActive(true);
                            header.transform.Find("Menu").gameObject.SetActive(false);
                            header.transform.Find("StageBtn").gameObject.SetActive(false);
                            DrawResultPopup();
                        }
                    }
                }
            }
            else
            {
                // Example: the order [A,B,C,D] with crntSelIdx 1 on unfinished B becomes
                // [A,C,D,B], so index 1 now selects C; if B was already last, it is selected
                // again.
                ShiftCurrentQuiz();
                SetSelectQuizCommon(crntSelIdx);
                SetCrntSelectQuizPrivate();
            }
        }

        /// <summary>
        /// Stamps the log with the local time as a 14-digit yyyyMMddHHmmss string, adds it to the
        /// current study info under the current work type, sends it as JSON and shows a dim popup
        /// for the done or error listeners to close. The result comes back as
        /// REGIST_STUDY_LOG_DONE, a command error or a response timeout.
        /// </summary>
        private void RegistStudyLog()
        {
            System.Globalization.CultureInfo provider = System.Globalization.CultureInfo.InvariantCulture;
            studyLog.logDatetime = System.DateTime.Now.ToString("yyyyMMddHHmmss");

            //로그 등록
            StudyInfo t_stdInfo = App.Inst.dataMgr.GetCurrentStudyWorkInfo();
            Debug.Log("BaseCnttMngr.RegistStudyLog.0  t_stdInfo: " + t_stdInfo + "  studyLog.logDatetime: " + studyLog.logDatetime);

            t_stdInfo.AddStudyLog(studyLog, App.Inst.dataMgr.crntStdWorkTp);
            string jsonString = Parse_REGIST_STUDY_LOG.MakeJsonString(studyLog, t_stdInfo, App.Inst.dataMgr.userInfo.GetCrntStudyClass().studyClssId,
                                    App.Inst.dataMgr.crntDueDate, App.Inst.dataMgr.crntStdWorkTp);
            CmdMngr.instance.SendCommand("030101", jsonString);

            //dim on
            PopupMngr.DrawDimPopup(false);

            // Also hands the same JSON to CstmDebug, together with the current book, unit, lesson,
            // category, step, sub-step and work type.
            CstmDebug.RegistStudyLog(App.Inst.dataMgr.crntBookSeq, App.Inst.dataMgr.crntUnitNo, App.Inst.dataMgr.crntLssnNo, App.Inst.dataMgr.crntCtgrNo,
                App.Inst.dataMgr.crntStepNo, App.Inst.dataMgr.crntStepSubNo, App.Inst.dataMgr.crntStdWorkTp, jsonString);
        }

        /// <summary>
        /// Shows the study result popup using the step's score_tp; the user's choice comes back
        /// through CallbackResultPopupDone.
        /// </summary>
        protected virtual void DrawResultPopup()
        {
            Debug.Log("BaseCnttMngr.DrawResultPopup.0");

            CtgrStepData t_ctgrStep = App.Inst.tableMgr.Find<CtgrStepDataTable>().Find(
                App.Inst.dataMgr.crntCtgrNo, App.Inst.dataMgr.crntStepNo, App.Inst.dataMgr.crntStepSubNo);

            PopupMngr.DrawStudyResultPopup(App.Inst.dataMgr.GetCurrentStudyWorkInfo(), studyLog, t_ctgrStep.score_tp, CallbackResultPopupDone);
        }

        //팝업 종료 -> selNo 1: 다음 스텝, 2: 현재 미션 리트라이, 3: 처음으로, 4: close
        protected virtual void CallbackResultPopupDone(int s_selNo)
        {
            // Stores the choice for OnRegistStudyLogDoneListener, which routes once the upload
            // succeeds; choices 1 to 3 all upload first, while 4 does nothing further here.
            Debug.Log("BaseCnttMngr.CallbackResultPopupDone.0  s_selNo: " + s_selNo);

            selRsltPopDoneNo = s_selNo;

            switch (s_selNo)
            {
                case 1: //다음 스텝
                    RegistStudyLog();
                    break;
                case 2: //현재 미션 리트라이
                    RegistStudyLog();
                    break;
                case 3: //처음으로
                    RegistStudyLog();
                    break;
                case 4: //close
                    break;
            }
        }

        /**
         * 퀴즈를 뒤로 보낸다.
         */
        protected virtual void ShiftCurrentQuiz()
        {
            // Builds a new order in which the current entry is removed from its place and appended
            // at the end, keeping every other entry in its relative order; crntSelIdx is not
            // changed.
            List<QzOrder> t_arrQzOrder = new List<QzOrder>();

            int i = 0;
            for (i = 0; i < crntSelIdx; i++)
            {
                t_arrQzOrder.Add(arrQzOrder[i]);
            }

            for (i = crntSelIdx + 1; i < arrQzOrder.Count; i++)
            {
                t_arrQzOrder.Add(arrQzOrder[i]);
            }

            t_arrQzOrder.Add(arrQzOrder[crntSelIdx]);
            arrQzOrder = t_arrQzOrder;
        }

        /// <summary>
        /// Moves the cursor forward by one and sets up that quiz; callers must make sure another
        /// quiz remains, because crntSelIdx + 1 past the end makes the arrQzOrder access throw.
        /// </summary>
        protected virtual void NextQuiz()
        {
            //보기 리스트 초기화
            Debug.Log("BaseCnttMngr.NextQuiz.0.0");

            //퀴즈 순서 인덱스
            SetSelectQuizCommon(crntSelIdx + 1);
            
            SetCrntSelectQuizPrivate();

        }



        //회차 완료, 다음으로 넘어가기
        protected void NextStep()
        {
            // Stops all sounds and navigates by work type. Type 1 returns to the current step
            // while class or mission work remains (e.g. 1 class and 0 mission remaining gives 1 >
            // 0), and otherwise goes to the next step, as it also does when there is no study
            // info. Type 3 goes to the next step, and other types do not navigate.
            Debug.Log("BaseCnttMngr.NextStep.0.0");

            SoundManager.instance.StopSoundAll();
            switch (App.Inst.dataMgr.crntStdWorkTp)
            {
                case 1:
                    StudyInfo t_studyInfo = App.Inst.dataMgr.GetCurrentStudyWorkInfo();
                    if (t_studyInfo != null)
                    {
                        Debug.Log("BaseCnttMngr.NextStep.1.0.0   t_studyInfo" +
                                "\t\tstudyCnt: " + t_studyInfo.clssWrkCnt +
                                "  missionCnt: " + t_studyInfo.mssnWrkCnt +
                                "  arrStudyLog.Count: " + t_studyInfo.arrClssWrkLog.Count +
                                "  arrMissionLog.Count: " + t_studyInfo.arrMssnWrkLog.Count);
                        if (t_studyInfo.GetRemainClassWorkCount() + t_studyInfo.GetRemainMissionWorkCount() > 0)
                        {
                            SceneManagers.instance.MoveTargetStep(App.Inst.dataMgr.crntCtgrNo, App.Inst.dataMgr.crntStepNo);
                        } else
                        {
                            SceneManagers.instance.NextStep();
                        }
                    } else
                    {
                        SceneManagers.instance.NextStep();
                    }
                    break;
                case 3:
					SceneManagers.instance.NextStep();
					break;
            }
        
        }

        /// <summary>
        /// Leaves for the menu without stopping sounds itself; both shown callers stop them first.
        /// </summary>
        protected void BackToMenu()
        {
            Debug.Log("BaseCnttMngr.BackToMenu.0");
            SceneManagers.instance.BackToMenu();
        }

        /// <summary>
        /// Button handler: it stops sounds, plays the touch effect and waits for the press
        /// animation before leaving; a null object skips the effect and the animation.
        /// </summary>
        protected IEnumerator BackToMenu(GameObject gameObject)
        {
            SoundManager.instance.StopSoundAll();

            if (gameObject != null)
            {
                SoundManager.instance.OnEffectSoundPlay("eff_menu_touch", 1.0f);
                yield return StartCoroutine(MotionEffect.MotionEffect_1(gameObject, 1, 0.1f, 1f));
            }
            
            BackToMenu();
        }

        /// <summary>
        /// Repeats the end-of-study decision: clearing isStudyDone lets OnQuizAniDone draw the
        /// result popup again, as long as the current quiz's log is still done and all quizzes are
        /// done.
        /// </summary>
        protected IEnumerator ResultMenu(GameObject gameObject)
        {
            Debug.Log("BaseCnttMngr.ResultMenu.0");
            SoundManager.instance.StopSoundAll();

            if (gameObject != null)
            {
                yield return StartCoroutine(MotionEffect.MotionEffect_1(gameObject, 1, 0.1f, 1f));
            }

            isStudyDone = false;
            OnQuizAniDone();
        }

        /// <summary>
        /// On each frame while playing, advances crntSndProcessTm and, until a hint has been used,
        /// asks for the time-based hint level; the first positive level calls UseHint and blocks
        /// any further time hints.
        /// </summary>
        protected virtual void Update()
        {
            if (isOnPlay == true)
            {
                crntSndProcessTm += Time.deltaTime;

                if (isHintUsed == false)
                {
                    int t_hintCnt = GetCurrentHintLevelForTime(crntSndProcessTm);

                    if (t_hintCnt > 0)
                    {
                        UseHint(t_hintCnt);
                        isHintUsed = true;

                    }

                }

            }
        }

        /// <summary>
        /// Empty hook that receives the hint level.
        /// </summary>
        protected virtual void UseHint(int s_hintCnt)
        {
            
        }

        /// <summary>
        /// Pushes the solved, wrong and tried counts from the study log to the header; the solved
        /// count feeds both the progress counter and the score pane.
        /// </summary>
        protected void UpdateQuizDoneCount()
        {
            //정답
            int t_solvedCnt = studyLog.GetSolvedCount();
            header.transform.GetComponent<CsCnttHeader>().SetCurrentQuizCount(t_solvedCnt);
            header.transform.GetComponent<CsCnttHeader>().SetScorePaneCorrectCount(t_solvedCnt);

            //오답
            int t_wrongCnt = studyLog.GetWrongOfMaxTried();
            header.transform.GetComponent<CsCnttHeader>().SetScorePaneWrongCountOfMaxTried(t_wrongCnt);

            //시도
            int t_triedCnt = studyLog.GetTriedCount();
            header.transform.GetComponent<CsCnttHeader>().SetScorePaneTriedCount(t_triedCnt);
        }

        /// <summary>
        /// The base animator state callbacks only log.
        /// </summary>
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            Debug.Log("BaseCnttMngr.OnStateEnter.0");
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            Debug.Log("BaseCnttMngr.OnStateExit.0");
        }

        /// <summary>
        /// Plays the current quiz's main sentence at the selected voice speed; it reads arrQzOrder,
        /// so a quiz must have been selected first.
        /// </summary>
        protected void BookSoundPlay()
        {
            SoundManager.instance.OnCrntBookSoundPlay(cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p2_mainSntncSpk,
                arrVoiceSpeed[crntVoiceSpeedIdx]);
            Debug.Log("BaseCnttMngr.BookSoundPlay.0");
        }

        /// <summary>
        /// Resets the local scale to 1 before placing, so items end up laid out at unit scale
        /// whatever scale they had after instantiation.
        /// </summary>
        protected void SetObjPosition(GameObject _obj, Vector3 s_vctr)
        {
            _obj.transform.localScale = new Vector3(1, 1, 1);
            _obj.transform.localPosition = s_vctr;
        }

        /// <summary>
        /// Sets the world rotation from Euler angles given in degrees.
        /// </summary>
        protected void SetObjRotation(GameObject _obj, Vector3 s_vctr)
        {
            Quaternion t_rotate = Quaternion.Euler(s_vctr);
            _obj.transform.rotation = t_rotate;
        }

        /// <summary>
        /// Only affects the next InitQuiz, which reads isUseShuffle when it builds the order.
        /// </summary>
        protected void UseShuffleQuiz(bool s_flag)
        {
            isUseShuffle = s_flag;
        }

        //틀린 횟수로 힌트 레벨 측정
        protected int GetCurrentHintLevelForCount()
        {
            // The log is fetched by qzIdx, the quiz's position in cntt.arrQz, whereas the outcome
            // methods address logs by the quiz's no. Under the count condition the level is
            // wrongCnt / trialCnt + 1 - hintfor_wrongcnt, using integer division and floored at 0;
            // e.g. 5 wrong answers with 2 trials and a threshold of 2 give 2 + 1 - 2 = 1, while 1
            // wrong answer gives 0 + 1 - 2, clamped to 0.
            QzLog t_qzLog = studyLog.arrQzLog[arrQzOrder[crntSelIdx].qzIdx];
            CtgrStepData t_ctgrStepSub = App.Inst.dataMgr.GetCurrentCategoryStepSubInfo();

            
            Debug.Log("BaseCnttMngr.GetCurrentHintLevelForCount.0  crntSelIdx: " + crntSelIdx + "  condition: " + t_ctgrStepSub.hintfor_cndtn +
                "  t_qzLog.wrongCnt: " + t_qzLog.wrongCnt);

            if (t_ctgrStepSub.hintfor_cndtn.Equals(CtgrStepData.HINTCONDITION_COUNT))
            {
                return Mathf.Max(0, t_qzLog.wrongCnt / trialCnt + 1 - t_ctgrStepSub.hintfor_wrongcnt);
            }

            return 0;
        }

        //몇초 이후에 힌트 레벨 측정
        protected int GetCurrentHintLevelForTime(float s_time)
        {
            // Reads the sub-step's hint rule on every call. Under the time condition it returns
            // level 1 once s_time reaches hintfor_time, e.g. a threshold of 5 triggers on the
            // first frame at 5 s or later; otherwise, or under any other condition, it returns 0.
            CtgrStepData t_ctgrStepSub = App.Inst.dataMgr.GetCurrentCategoryStepSubInfo();

            if (t_ctgrStepSub.hintfor_cndtn.Equals(CtgrStepData.HINTCONDITION_TIME))
            {
                if (s_time - t_ctgrStepSub.hintfor_time >= 0) return 1;
            }

            return 0;
        }

        #region Event

        /// <summary>
        /// Registers every listener; delegates bound to the virtual handlers dispatch to overrides.
        /// Each registration here has a matching removal in OnDisable, so an override of either
        /// method has to keep the two lists in step and call the base.
        /// </summary>
        public virtual void OnEnable()
        {
            Debug.Log("BaseCnttMngr.OnEnable.0");
            EventMngr.StartListening(EventMngr.CHECK_CONFIG_READY, OnCheckConfigReadyListener);
            EventMngr.StartListening(EventMngr.CHECK_TODOLIST_READY, OnCheckTODOListReadyListener);
            
            EventMngr.StartListening(EventMngr.INIT_LOGIN_DONE, OnLoginDoneListener); //로그인
            EventMngr.StartListening(EventMngr.POPUP_DRAWN, OnPopupDrawnListener);
            EventMngr.StartListening(EventMngr.POPUP_DRAW_SELTALKER, OnPopupDrawSelTalkerListener);
            EventMngr.StartListening(EventMngr.POPUP_CLOSED, OnPopupClosedListener);
            EventMngr.StartListening(EventMngr.FETCH_SOUNDFILE_DONE, OnFetchSoundfileDoneListener);

            EventMngr.StartListening(EventMngr.CHANGE_DESCRIPTIONDRAW_STATE, ChangeDescriptionListener);
            EventMngr.StartListening(EventMngr.ONCHANGED_DESCRIPTIONDRAW_STATE, OnChangedDescriptionListener);

            ExtEventMngr.StartListening(ExtEventMngr.CHANGE_SELTALKER, ChangeSelTalkerListener);
            ExtEventMngr.StartListening(ExtEventMngr.ONCHANGE_SELTALKER, OnChangeSelTalkerListener);
            
            EventMngr.StartListening(EventMngr.PLAY_QUIZMAINSENTENCE_SOUND, OnPlayMainSentenceSoundListener);
            EventMngr.StartListening(EventMngr.PLAY_QUIZMAINSENTENCE_SKIP, OnPlayMainSentenceSkipListener);
            EventMngr.StartListening(EventMngr.PLAY_QUIZMAINSENTENCE_RECORD, OnPlayMainSentenceRecordListener);
            EventMngr.StartListening(EventMngr.PLAY_QUIZMAINSENTENCE_REWIND, OnPlayMainSentenceRewindListener);
            EventMngr.StartListening(EventMngr.PLAY_QUIZMAINSENTENCE_REWINDALL, OnPlayMainSentenceRewindAllListener);

            EventMngr.StartListening(EventMngr.SOUNDCONTROL_RESUME, OnSoundControlResumeListener);
            EventMngr.StartListening(EventMngr.SOUNDCONTROL_PAUSE, OnSoundControlPauseListener);
            EventMngr.StartListening(EventMngr.REGIST_STUDY_LOG_DONE, OnRegistStudyLogDoneListener);
            EventMngr.StartListening(EventMngr.ERROR_NETWORK_FAILED, OnErrorNetworkFailedListener);
            ExtEventMngr.StartListening(ExtEventMngr.TIMEOUT_COMMANDRESPONSE, OnTimeoutOfCommandResponse);
            ExtEventMngr.StartListening(ExtEventMngr.ERROR_COMMAND, OnErrorCommandListener);
        }

        /// <summary>
        /// Removes the same listeners and stops every coroutine on this component, including the
        /// loading sequence in Create and the sound fetch wait.
        /// </summary>
        public virtual void OnDisable()
        {
            Debug.Log("BaseCnttMngr.OnDisable.0"); 
            
            EventMngr.StopListening(EventMngr.CHECK_CONFIG_READY, OnCheckConfigReadyListener);
            EventMngr.StopListening(EventMngr.CHECK_TODOLIST_READY, OnCheckTODOListReadyListener);
            EventMngr.StopListening(EventMngr.INIT_LOGIN_DONE, OnLoginDoneListener);
            EventMngr.StopListening(EventMngr.POPUP_DRAWN, OnPopupDrawnListener);
            EventMngr.StopListening(EventMngr.POPUP_DRAW_SELTALKER, OnPopupDrawSelTalkerListener);
            EventMngr.StopListening(EventMngr.POPUP_CLOSED, OnPopupClosedListener);
            EventMngr.StopListening(EventMngr.FETCH_SOUNDFILE_DONE, OnFetchSoundfileDoneListener);

            EventMngr.StopListening(EventMngr.CHANGE_DESCRIPTIONDRAW_STATE, ChangeDescriptionListener);
            EventMngr.StopListening(EventMngr.ONCHANGED_DESCRIPTIONDRAW_STATE, OnChangedDescriptionListener);

            ExtEventMngr.StopListening(ExtEventMngr.CHANGE_SELTALKER, ChangeSelTalkerListener);
            ExtEventMngr.StopListening(ExtEventMngr.ONCHANGE_SELTALKER, OnChangeSelTalkerListener);

            EventMngr.StopListening(EventMngr.PLAY_QUIZMAINSENTENCE_SOUND, OnPlayMainSentenceSoundListener);
            EventMngr.StopListening(EventMngr.PLAY_QUIZMAINSENTENCE_SKIP, OnPlayMainSentenceSkipListener);
            EventMngr.StopListening(EventMngr.PLAY_QUIZMAINSENTENCE_RECORD, OnPlayMainSentenceRecordListener);
            EventMngr.StopListening(EventMngr.PLAY_QUIZMAINSENTENCE_REWIND, OnPlayMainSentenceRewindListener);
            EventMngr.StopListening(EventMngr.PLAY_QUIZMAINSENTENCE_REWINDALL, OnPlayMainSentenceRewindAllListener);

            EventMngr.StopListening(EventMngr.SOUNDCONTROL_RESUME, OnSoundControlResumeListener);
            EventMngr.StopListening(EventMngr.SOUNDCONTROL_PAUSE, OnSoundControlPauseListener);
            EventMngr.StopListening(EventMngr.REGIST_STUDY_LOG_DONE, OnRegistStudyLogDoneListener);
            EventMngr.StopListening(EventMngr.ERROR_NETWORK_FAILED, OnErrorNetworkFailedListener);
            ExtEventMngr.StopListening(ExtEventMngr.TIMEOUT_COMMANDRESPONSE, OnTimeoutOfCommandResponse);
            ExtEventMngr.StopListening(ExtEventMngr.ERROR_COMMAND, OnErrorCommandListener);

            StopAllCoroutines();
        }

        protected virtual void OnErrorNetworkFailedListener()
        {
            
        }

        /// <summary>
        /// Plays the current quiz's main sentence at the selected voice speed, as BookSoundPlay
        /// does.
        /// </summary>
        protected virtual void OnPlayMainSentenceSoundListener()
        {
            
            Debug.Log("BaseCnttMngr.OnPlayMainSentenceSound.0  crntSelIdx: " + crntSelIdx + "  qzIdx: " + arrQzOrder[crntSelIdx].qzIdx);
            SoundManager.instance.OnCrntBookSoundPlay(cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p2_mainSntncSpk,
                arrVoiceSpeed[crntVoiceSpeedIdx]);
        }

        protected virtual void OnPlayMainSentenceSkipListener()
        {
            Debug.Log("BaseCnttMngr.OnPlayMainSentenceSkipListener.0");
        }

        protected virtual void OnPlayMainSentenceRecordListener()
        {
            Debug.Log("BaseCnttMngr.OnPlayMainSentenceRecordListener.0");
        }

        protected virtual void OnPlayMainSentenceRewindListener()
        {
            Debug.Log("BaseCnttMngr.OnPlayMainSentenceRewindListener.0");
        }

        protected virtual void OnPlayMainSentenceRewindAllListener()
        {
            Debug.Log("BaseCnttMngr.OnPlayMainSentenceRewindAllListener.0");
        }

        protected virtual void OnSoundControlResumeListener()
        {

        }

        protected virtual void OnSoundControlPauseListener()
        {

        }

        protected virtual void OnCheckConfigReadyListener()
        {
            Debug.Log("BaseCnttMngr.OnCheckConfigReadyListener.0");
        }

        protected virtual void OnLoginDoneListener()
        {
            Debug.Log("BaseCnttMngr.OnLoginDoneListener.0");
        }

        protected virtual void OnPopupDrawnListener()
        {
            Debug.Log("BaseCnttMngr.OnPopupDrawnListener.0");
        }

        protected virtual void OnPopupDrawSelTalkerListener()
        {
            Debug.Log("BaseCnttMngr.OnPopupDrawSelTalkerListener.0");
        }

        protected virtual void OnPopupClosedListener()
        {
            Debug.Log("BaseCnttMngr.OnPopupClosedListener.0");
        }

        protected virtual void OnCheckTODOListReadyListener()
        {
            Debug.Log("BaseCnttMngr.OnCheckTODOListReadyListener.0");
        }

        /// <summary>
        /// Counterpart of the increments in InitQuiz: each fetch-done event lowers the count that
        /// WaitForFetchDone polls.
        /// </summary>
        protected virtual void OnFetchSoundfileDoneListener()
        {
            remainFetchSoundCnt--;
        }

        /// <summary>
        /// Only a timeout on the study log command that RegistStudyLog sends raises the yes/no
        /// retry notice; other timeouts are ignored here.
        /// </summary>
        private void OnTimeoutOfCommandResponse(string s_apiCode)
        {
            //p030101_registStudyLog
            if (s_apiCode.Equals("030101"))
            {
                PopupMngr.DrawNoticePopup("Error", "죄송합니다.\n점수 기록에 시간이 조금 걸리네요.\n\n다시 시도할까요?", 
                                POPUPSTYLE.YES_NO, CallbackRegistStudyLogFailPopupDone);
            }
        }

        /// <summary>
        /// Runs after a successful upload and also when the user declines a retry. It cancels
        /// pending Invoke calls on this component and closes the dim popup. It then moves to the
        /// next sub-step if there is one, or otherwise routes by the stored result choice: 1 goes
        /// to the next step, 2 to the current step again, 3 to the menu, and 4 does nothing.
        /// </summary>
        protected virtual void OnRegistStudyLogDoneListener()
        {
            Debug.Log("BaseCnttMngr.OnRegistStudyLogDoneListener.0");

            CancelInvoke();
            PopupMngr.ClosePopup(POPUPNAME.DIM);

            int t_nextStepSubNo = App.Inst.dataMgr.GetNextSubStep();
            Debug.Log("BaseCnttMngr.OnRegistStudyLogDoneListener.1   t_nextSubStepNo:" + t_nextStepSubNo);

            if (t_nextStepSubNo > 0)
            {
                SceneManagers.instance.MoveTargetStepSub(t_nextStepSubNo);
            }
            else
            {     
                switch (selRsltPopDoneNo)
                {
                    case 1: //다음스텝
                            NextStep();
                            break;
                    case 2: //단계
                            SceneManagers.instance.MoveTargetStep(App.Inst.dataMgr.crntCtgrNo, App.Inst.dataMgr.crntStepNo);
                            break;
                    case 3: //처음으로
                            SoundManager.instance.StopSoundAll();
                            BackToMenu();
                            break;
                    case 4:
                            break;
                }
            }
        }

        /// <summary>
        /// Any command error cancels pending Invoke calls and closes the dim popup; only a study
        /// log failure offers the retry notice.
        /// </summary>
        protected virtual void OnErrorCommandListener(string param = "")
        {
            Debug.Log("BaseCnttMngr.OnErrorCommandListener.0  crnt param: " + param);

            CancelInvoke();
            PopupMngr.ClosePopup(POPUPNAME.DIM);

            if (param.Equals(EventMngr.REGIST_STUDY_LOG_FAIL))
            {
                PopupMngr.DrawNoticePopup("Error", "죄송합니다.\n연결 상태가 좋지 않아서 점수 기록에 실패 했습니다.\n\n다시 시도할까요?",
                                            POPUPSTYLE.YES_NO, CallbackRegistStudyLogFailPopupDone);
            }
        }

    /**
     *  EventMngr.REGIST_STUDY_LOG_FAIL 실패 후 팝업 입력값
     *  1: yes
     *  2: no
     */
    private void CallbackRegistStudyLogFailPopupDone(int s_no)
        {
            // 1 sends the log again, 2 continues with the same routing as a successful upload, and
            // other values do nothing.
            if (s_no == 1 || s_no == 1)
            {
                //재시도
                RegistStudyLog();
            } else if (s_no == 2)
            {
                OnRegistStudyLogDoneListener();
            }
        }

        /// <summary>
        /// 팝업 최종 응답
        /// </summary>
        /// <param name="s_no"></param>
        private void CallbackRegistStudyLogEndPopupDone(int s_no)
        {
            // Continues the routing whatever the popup's answer.
            OnRegistStudyLogDoneListener();
        }

        //피드백 재생 제한
        protected void SetDescriptionListener(bool s_isView)
        {
            // Sets the description flag instead of toggling it, and announces the change with the
            // same event that ChangeDescriptionListener raises.
            Debug.Log("BaseCnttMngr.SetDescriptionListener.0  crnt s_isView: " + s_isView);

            isViewDscrptn = s_isView;
            EventMngr.TriggerEvent(EventMngr.ONCHANGED_DESCRIPTIONDRAW_STATE);
        }

        /// <summary>
        /// Toggle driven by CHANGE_DESCRIPTIONDRAW_STATE; e.g. false becomes true, and
        /// ONCHANGED_DESCRIPTIONDRAW_STATE then reaches OnChangedDescriptionListener.
        /// </summary>
        protected void ChangeDescriptionListener()
        {
            isViewDscrptn = !isViewDscrptn;
            EventMngr.TriggerEvent(EventMngr.ONCHANGED_DESCRIPTIONDRAW_STATE);
        }

        protected virtual void OnChangedDescriptionListener()
        {
            Debug.Log("BaseCnttMngr.OnChangedDescriptionListener.0");
        }

        //학습 모드 선택 보드
        protected virtual void ChangeSelTalkerListener(string param = "")
        {
            // The base hooks for the talker selection events only log their parameter.
            Debug.Log("BaseCnttMngr.ChangeSelTalkerListener.0  param: " + param);
            
        }

        protected virtual void OnChangeSelTalkerListener(string param = "")
        {
            Debug.Log("BaseCnttMngr.OnChangeSelTalkerListener.0  param: " + param);
        }

        #endregion
    }
}
