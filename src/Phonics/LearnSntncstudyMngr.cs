/*
 * Runs a sentence-study lesson: after the ready popup it builds one sentence item per quiz and
 * stacks them in a scroll area. A demonstration phase then plays each sentence's book sound in
 * order, or repeats one sentence in drill mode, and a quiz phase records the learner and grades
 * the recording with speech recognition. Control passes through NextGameState, PlayQuizItem,
 * PlayBookSpeak and a delayed OnSentenceSpeakDone, which either moves the demo on or starts the
 * BookSentenceRecord coroutine. crntSelIdx, isOnPlay, isOnRecording, crntSndProcessTm and
 * sndProcessWaitTm are shared state: Update advances the timer while isOnPlay is set, and
 * pause/resume uses the elapsed time to reschedule the rest of the wait. Header buttons reach this
 * class through EventMngr listeners that OnEnable adds and OnDisable removes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

namespace Phonics
{
    public class LearnSntncstudyMngr : BaseSntncstudyMngr 
    {
        public GameObject rsltPop_Part;

        public Sprite mic;
        public Sprite speaker;

        /// <summary>
        /// Total seconds the current play or record step lasts. PlayQuizItem sets it to speak time
        /// + 0.8 and BookSentenceRecord to speak time + 0.2 or + 1.2. Update stops the timer when
        /// crntSndProcessTm reaches it, and ResumeBookSound schedules OnSentenceSpeakDone for
        /// whatever part of it remains.
        /// </summary>
        private float sndProcessWaitTm;

        // 문장공부 헤더
        public GameObject cstmHeader;

        //----- 시연단계 상태
        private SENTENCE_DEMOSTATE crntDemoStt;

        /// <summary>
        /// Highest sentence index whose demonstration has finished. It is -1 before any demo and
        /// reset to 0 when the demo starts. It limits which items can be picked during the demo (up
        /// to one past it) and decides whether an unsolved item shows its grade in ReleaseQuizItem.
        /// </summary>
        private int latestDemoProcessIdx = -1;

        #region api related methods
        /// <summary>
        /// Hides the header trash can and syncs the custom header with the starting game and demo
        /// state, with both description languages shown to match the flags DrawQuizView sets.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            header.transform.Find("TrashCan").gameObject.SetActive(false);

            cstmHeader.transform.GetComponent<SntncstudyHeader>().SetActiveState(gameState, crntDemoStt);
            cstmHeader.transform.GetComponent<SntncstudyHeader>().UpdateDscriptionBtnState(SntncstudyHeader.ONCHANGED_DESCRIPTION_STATE_BOTH);
        }
        /// <summary>
        /// Setting READY_FOR_PLAY before drawing matters: the NextGameState call at the end of
        /// DrawQuizView then enters the demonstration. s_idx is not used here.
        /// </summary>
        protected override void CallbackReadyPopupDone(int s_idx)
        {
            Debug.Log("LearnSntncstudyMngr.CallbackReadyPopupDone.0");

            gameState = GAME_STATE.READY_FOR_PLAY;

            DrawQuizView();
        }
        #endregion api related methods

        #region original methods
        // 문제 그리기
        protected void DrawQuizView()
        {
            // 문제로드
            arrAllMnSntncObj = new List<List<QstnObj>>();
            // Both parsed lists are rebuilt from scratch, so index i of each one refers to the
            // i-th quiz in cntt.arrQz, and arrAllMnSntncItm is built from them in the same order.
            arrAllMnSntncDscObj = new List<List<QstnObj>>();

            List<QstnObj> t_arrObj = new List<QstnObj>();

            Debug.Log("LearnSntncstudyMngr.DrawQuizView.0   cntt.arrQz.Count: " + cntt.arrQz.Count);

            // Parses each quiz's main sentence and its description into token lists, one pair per
            // quiz.
            for (int i = 0; i < cntt.arrQz.Count; i++)
            {
                // 문제영역
                t_arrObj = Quiz.MakeQuestionList(cntt.arrQz[i].p1_mainSntnc);
                arrAllMnSntncObj.Add(t_arrObj);

                t_arrObj = Quiz.MakeQuestionList(cntt.arrQz[i].p3_mainSntncDsc);
                arrAllMnSntncDscObj.Add(t_arrObj);

                // The flattened text of the parsed sentence becomes the admin label of the study
                // log entry for the quiz number found through arrQzOrder[i].
                string t_str = Quiz.GetParsedSentence(arrAllMnSntncObj[i]);
                studyLog.InitAdminLabel(cntt.arrQz[arrQzOrder[i].qzIdx].no, t_str);
            }

            // 문제의 메인 문장영역 생성
            arrAllMnSntncItm = new List<GameObject>();

            for (int i = 0; i < arrAllMnSntncObj.Count; i++)
            {
                // Clones the brdAnswrItm template under AnswrBoard at the origin; the arrange loop
                // below gives it its real position.
                GameObject t_mnSntncItm = Object.Instantiate(brdAnswrItm);
                t_mnSntncItm.transform.transform.SetParent(content.transform.Find("AnswrBoard"));
                SetObjPosition(t_mnSntncItm, new Vector3(0, 0, 0));


                // Copy i into a local so each listener keeps its own index; a closure over the for
                // variable would see its final value, the item count.
                int temp_i = i;
                // The item's ActiveBtn selects, pauses or resumes that sentence through
                // OnClickQzItemButton, started on this component so the StopAllCoroutines calls
                // here can cancel it.
                t_mnSntncItm.transform.Find("ActiveBtn").GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine(OnClickQzItemButton(temp_i, t_mnSntncItm.transform.Find("ActiveBtn").gameObject)); });

                // 문장단어영역
                t_mnSntncItm.transform.GetComponent<CsSntncItm>().SetWordItemList(MakeMainSentenceItem(arrAllMnSntncObj[i], brdAnswrBlckItm), arrAllMnSntncObj[i]);
                 

                // 문장단어가리기영역
                t_mnSntncItm.transform.GetComponent<CsSntncItm>().SetWordMaskItemList(MakeMainSentenceItem(arrAllMnSntncObj[i], brdAnswrBlckItm), arrAllMnSntncObj[i]);

                // 문장단어해설영역
                t_mnSntncItm.transform.GetComponent<CsSntncItm>().SetWordDscItemList(MakeMainSentenceItem(arrAllMnSntncDscObj[i], brdAnswrBlckItm), arrAllMnSntncDscObj[i]);

                // The grade stays hidden until a recording is scored or the state logic shows it.
                t_mnSntncItm.transform.GetComponent<CsSntncItm>().SetDrawGrade(false);

                // Tints the item background by the current category number.
                CtgrClrMngr.InitCatagoryColor(t_mnSntncItm, CTGROBJ_TYPE.OBJTP_SNTNCSTUDY_SNTNCITM_BG, App.Inst.dataMgr.crntCtgrNo);

                arrAllMnSntncItm.Add(t_mnSntncItm);
            }

            // arrange object;
            float t_ctPd = 200;
            // Line width is the content width minus a 200-unit left padding, and 70 is passed as
            // the second component. For example, content 1000 wide gives lines up to 800 wide,
            // with items starting 200 in.
            Vector2 vecMxSz = new Vector2(content.transform.GetComponent<RectTransform>().rect.width - t_ctPd, 70);
            Vector2 vecMnItmPos = new Vector2(t_ctPd, 0);
            Vector2 vecVcdItmPos = new Vector2(0, 0);

            // Running total of item heights, used to stack the items downward.
            float t_totHeight = 0;
            float t_hgtVal = 0;
            for (int i = 0; i < arrAllMnSntncItm.Count; i++)
            {
                // arrangement of main sentence
                vecVcdItmPos = new Vector2(0, -20);
                // Sentence words start at (0, -20) inside the item. This returned height is
                // overwritten at once: the mask copy is laid out from the same start so it sits
                // over the words, and its height is the one used for the description offset.
                t_hgtVal = OnSetSentenceArrange(arrAllMnSntncItm[i].transform.GetComponent<CsSntncItm>().arrWordItm, vecMxSz, vecVcdItmPos, ALIGN_TYPE.LEFT, sntncAcntClr, sntncNrmClr);

                // arrangement of main sentence mask;
                t_hgtVal = OnSetSentenceArrange(arrAllMnSntncItm[i].transform.GetComponent<CsSntncItm>().arrWordMaskItm, vecMxSz, vecVcdItmPos, ALIGN_TYPE.LEFT, maskAcntClr, maskNrmClr);
                // Fits the mask blocks to the arranged words using blckMaskRect and the mask
                // colours.
                arrAllMnSntncItm[i].transform.GetComponent<CsSntncItm>().ArrangeMask( blckMaskRect, maskAcntClr, maskNrmClr);

                // arrangement of main sentence description;
                vecVcdItmPos.y -= t_hgtVal + 60;
                // The description starts below the mask block plus a 60-unit gap. With a mask
                // height of 70 it starts at y = -20 - 130 = -150.
                t_hgtVal = OnSetSentenceArrange(arrAllMnSntncItm[i].transform.GetComponent<CsSntncItm>().arrWordDscItm, vecMxSz, vecVcdItmPos, ALIGN_TYPE.LEFT, sntncAcntClr, sntncNrmClr);

                // set main sentence position
                SetObjPosition(arrAllMnSntncItm[i], vecMnItmPos);

                // set main sentence item height
                t_hgtVal = arrAllMnSntncItm[i].transform.GetComponent<CsSntncItm>().GetItemHeight();

                // accumulate item height
                t_totHeight += t_hgtVal + 0;

                // Each following item is placed at minus the running total. With heights 180 and
                // 220, items sit at y 0, -180 and then -400.
                vecMnItmPos.y = t_totHeight * -1;
            }

            // Content height becomes the total stacked height so scrolling covers every item;
            // width is the capped line width.
            content.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(vecMxSz.x, vecMnItmPos.y * -1);

            // Starts with nothing selected, nothing playing or recording, and both sentence and
            // description visible.
            crntSelIdx = -1;

            isOnPlay = false;
            isOnRecording = false;
            isViewSentence = true;
            isViewDscrptn = true;
            
            SetDescriptionListener(isViewDscrptn);

            // Stops any book sound left playing before the demo starts.
            SoundManager.instance.StopBookSound();

            // Because the popup callback set READY_FOR_PLAY, this call starts the demonstration.
            NextGameState();
        }

        // state 분기
        private void NextGameState()
        {
            Debug.Log("LearnSntncstudyMngr.NextGameState.0  gameStage: " + gameState.ToString());

            // Each call moves one step on: READY_FOR_PLAY goes to DEMONSTRATION and DEMONSTRATION
            // goes to PLAYQUIZ. In PLAYQUIZ it stays and hands off to OnQuizAniDone; the rewind
            // and result states do nothing here.
            switch (gameState)
            {
                case GAME_STATE.READY_FOR_PLAY:

                    gameState = GAME_STATE.DEMONSTRATION;

                    // The demo starts with sentence 0, which the header counter also shows.
                    latestDemoProcessIdx = 0;

                    // Loops over cntt.arrQz.Count while indexing arrAllMnSntncItm, so both must
                    // have the same length, as DrawQuizView builds them. During the demo items are
                    // disabled and put in wait state.
                    for (int m = 0; m < cntt.arrQz.Count; m++)
                    {
                        arrAllMnSntncItm[m].transform.GetComponent<CsSntncItm>().SetEnabledStatus(false);
                        arrAllMnSntncItm[m].transform.GetComponent<CsSntncItm>().SetWaitStatus();
                    }

                    header.transform.GetComponent<CsCnttHeader>().SetCurrentQuizCount(latestDemoProcessIdx);
                    cstmHeader.transform.GetComponent<SntncstudyHeader>().SetActiveState(gameState, crntDemoStt);

                    PlayQuizItem(latestDemoProcessIdx);
                    break;

                case GAME_STATE.DEMONSTRATION:

                    gameState = GAME_STATE.PLAYQUIZ;

                    QzLog t_log = null;
                    // On entering the quiz, each item shows a grade only if its study log entry is
                    // already solved, so grades from earlier attempts stay visible.
                    for (int m = 0; m < cntt.arrQz.Count; m++)
                    {
                        arrAllMnSntncItm[m].transform.GetComponent<CsSntncItm>().SetWaitStatus();

                        t_log = studyLog.GetLog(cntt.arrQz[arrQzOrder[m].qzIdx].no);
                        arrAllMnSntncItm[m].transform.GetComponent<CsSntncItm>().SetDrawGrade(t_log.isSolved);
                    }

                    header.transform.GetComponent<CsCnttHeader>().SetCurrentQuizCount(0);
                    cstmHeader.transform.GetComponent<SntncstudyHeader>().SetActiveState(gameState, crntDemoStt);

                    // The quiz starts from the first item.
                    PlayQuizItem(0);
                    break;

                case GAME_STATE.PLAYQUIZ:
                    // Each finished recording ends in this call from BookSentenceRecord, which
                    // passes control to OnQuizAniDone.
                    OnQuizAniDone();
                    break;
                case GAME_STATE.READY_FOR_REWIND:
                    break;
                case GAME_STATE.PLAYREWIND:
                    break;
                case GAME_STATE.RESULT:
                    break;
            }
        }

        #region original methods
        // 말해 주세요 재생
        private void PlayQuizItem(int s_idx)
        {
            // Releasing first restores the previous item's wait state and grade and clears
            // crntSelIdx. StopAllCoroutines and CancelInvoke then drop any running recording or
            // pending OnSentenceSpeakDone, so an old timeout cannot fire for the new sentence.
            ReleaseQuizItem();

            StopAllCoroutines();
            CancelInvoke();

            // An out-of-range index, including -1, leaves nothing playing after the cleanup.
            if (s_idx >= 0 && s_idx < cntt.arrQz.Count)
            {
                crntSelIdx = s_idx;
                crntSndProcessTm = 0;

                if (SoundManager.instance.FindBookSound(App.Inst.dataMgr.crntBookSeq, cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p2_mainSntncSpk) != null)
                {
                    // Speak time is the sound length divided by the selected voice speed; for
                    // example, 4 s at speed 2.0 gives 2 s.
                    bkSpeakTime = SoundManager.instance.GetCurrentBookSoundLength(cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p2_mainSntncSpk) / BaseCnttMngr.arrVoiceSpeed[crntVoiceSpeedIdx];
                }
                else
                {
                    // Without a sound file, speak time is estimated at 0.1 s per character of the
                    // raw sentence, so 30 characters give 3 s.
                    bkSpeakTime = cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p1_mainSntnc.Length * 0.1f;
                }

                // Adds 0.8 s after playback before OnSentenceSpeakDone fires; 3 s becomes 3.8 s.
                sndProcessWaitTm = bkSpeakTime + 0.8f;

                PlayBookSpeak(crntSelIdx);
            }
        }

        /// <summary>
        /// Replays the current sentence from the start. If crntSelIdx is -1, PlayQuizItem only
        /// stops and releases, and nothing plays.
        /// </summary>
        protected override void OnPlayMainSentenceSoundListener()
        {
            Debug.Log("LearnSntncstudyMngr.OnPlayMainSentenceSound.0  crntSelIdx: " + crntSelIdx + "  qzIdx: " + (crntSelIdx >= 0 ? arrQzOrder[crntSelIdx].qzIdx.ToString() : "-"));

            PlayQuizItem(crntSelIdx);
        }
        #endregion original methods

        /// <summary>
        /// Adds to base playback a timer limit for the item, a play decoration (drill style only in
        /// a drill demo) and a delayed OnSentenceSpeakDone, so PlayQuizItem must set
        /// sndProcessWaitTm first. The item is found by crntSelIdx; PlayQuizItem passes that same
        /// value as s_itmIdx.
        /// </summary>
        protected override void PlayBookSpeak(int s_itmIdx)
        {
            base.PlayBookSpeak(s_itmIdx);

            arrAllMnSntncItm[crntSelIdx].transform.GetComponent<CsSntncItm>().SetLimitTime(bkSpeakTime);

            if (gameState == GAME_STATE.DEMONSTRATION && crntDemoStt == SENTENCE_DEMOSTATE.SENTENCESTUDY_DEMONSTRATION_DRILL)
            {
                arrAllMnSntncItm[crntSelIdx].transform.GetComponent<CsSntncItm>().SetPlayStatus(false, DECO_STATE.DECO_STATE_DRILL);
            }
            else
            {
                arrAllMnSntncItm[crntSelIdx].transform.GetComponent<CsSntncItm>().SetPlayStatus(false, DECO_STATE.DECO_STATE_NORMAL);
            }

            // The method is invoked by its name as a string, so renaming OnSentenceSpeakDone would
            // not be caught at compile time. The CancelInvoke calls in play, pause and resume
            // cancel it.
            Invoke("OnSentenceSpeakDone", sndProcessWaitTm);
        }

        #region original methods
        private void OnSentenceSpeakDone()
        {
            Debug.Log("LearnSntncstudyMngr.OnSentenceSpeakDone.0  gameState: " + gameState.ToString() + "  crntSelIdx: " + crntSelIdx + "  cntt.arrQz.Count: " + cntt.arrQz.Count);

            if (gameState == GAME_STATE.DEMONSTRATION)
            {
                // Max keeps progress from going back when the learner replays an earlier sentence:
                // with progress at 4, replaying item 1 keeps 4. The header shows how many
                // sentences have finished, which is the index + 1.
                latestDemoProcessIdx = Mathf.Max(crntSelIdx, latestDemoProcessIdx);
                header.transform.GetComponent<CsCnttHeader>().SetCurrentQuizCount(latestDemoProcessIdx + 1);

                if (crntDemoStt == SENTENCE_DEMOSTATE.SENTENCESTUDY_DEMONSTRATION_DRILL)
                {
                    // Drill mode repeats the same sentence until the mode changes or the learner
                    // picks another item.
                    PlayQuizItem(crntSelIdx);
                }
                else
                {
                    // Normal mode continues one past the furthest finished sentence, not the
                    // replayed one. After the last sentence (index 4 of 5) it moves to PLAYQUIZ.
                    if (latestDemoProcessIdx + 1 < cntt.arrQz.Count)
                    {
                        PlayQuizItem(latestDemoProcessIdx + 1);
                    }
                    else
                    {
                        Debug.Log("LearnSntncstudyMngr.OnSentenceSpeakDone.1");
                        NextGameState();
                    }
                }
            }
            else if (gameState == GAME_STATE.PLAYQUIZ)
            {
                // In the quiz, the playback is followed by recording. The coroutine sets isOnPlay
                // again and resets the timer once recording begins, after a 1.3 s lead-in.
                isOnPlay = true;
                StartCoroutine(BookSentenceRecord());
            }
        }

        /// <summary>
        /// Waits 1 s, plays a cue sound, then records for a window based on the speak time. It
        /// saves the clip, runs speech recognition, scores the result against the parsed sentence
        /// and stores it, shows the grade, and finally advances through NextGameState.
        /// </summary>
        private IEnumerator BookSentenceRecord()
        {
            yield return new WaitForSeconds(1.0f);
            SoundManager.instance.OnEffectSoundPlay("eff_quizobj_touch", 0.3f);
            yield return new WaitForSeconds(0.3f);

            // Long sentences (3.5 s or more) get 0.2 s extra and shorter ones get 1.2 s, so 2 s
            // becomes 3.2 s and 4 s becomes 4.2 s.
            if (bkSpeakTime >= 3.5f)
            {
                sndProcessWaitTm = bkSpeakTime + 0.2f;
            }
            else
            {
                sndProcessWaitTm = bkSpeakTime + 1.2f;
            }

            arrAllMnSntncItm[crntSelIdx].transform.GetComponent<CsSntncItm>().SetLimitTime(bkSpeakTime);
            arrAllMnSntncItm[crntSelIdx].transform.GetComponent<CsSntncItm>().SetRecordStatus();

            Debug.Log("LearnSntncstudyMngr.BookSentenceRecord.1  wait for recording.   sndProcessWaitTm: " + sndProcessWaitTm);

            isOnPlay = true;
            isOnRecording = true;
            // The timer is reset so Update drives the item's countdown across the recording
            // window.
            crntSndProcessTm = 0;

            // Sound controls are disabled while recording.
            EventMngr.TriggerEvent(EventMngr.SOUNDCONTROL_DISABLED);

            // The recording length is rounded up to whole seconds, so 3.2 becomes 4.
            int t_recTime = (int)Mathf.Ceil(sndProcessWaitTm);

            #region original method
            float _speechSpeed = 1.0f;
            float t_crntTime = 0.0f;

            Debug.Log("LearnCnvrQuizMngr.PlayRecord.0  bkSpeakTime: " + bkSpeakTime + "  t_recTime: " + t_recTime + "  t_recTime: " + t_recTime);

            // The recorder gets the whole-second length. The loop waits the same span by adding
            // Time.deltaTime each frame (speed fixed at 1) before stopping.
            App.Inst.audioMgr.RecordVoice(t_recTime);
            while (t_crntTime < t_recTime)
            {
                t_crntTime += Time.deltaTime * _speechSpeed;
                yield return null;
            }
            App.Inst.audioMgr.StopRecordVoice();

            // The clip is saved under the record path in books/bk_<bookSeq>/record/, with a file
            // name made from the quiz number.
            string _path = CmdMngr.instance.GetFileRecordPath() + "books/bk_" + App.Inst.dataMgr.crntBookSeq + "/record/";
            string _fileName = App.Inst.dataMgr.MakeCurrentRecordFileNameOfQuiz(cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].no);
            AudioClip t_record = App.Inst.audioMgr.GetRecordAudioClip();
            MicRecord.GetComponent<MicRecord>().SaveAudioclip(_path, _fileName, t_record);

            arrAllMnSntncItm[crntSelIdx].transform.GetComponent<CsSntncItm>().SetRecordAnalysisStatus();
            SoundManager.instance.OnEffectSoundPlay("eff_quizobj_touch", 1.0f);
            isOnPlay = false;
            #endregion original method

            Debug.Log("LearnSntncstudyMngr.BookSentenceRecord.2  recording is done.  sndProcessWaitTm: " + sndProcessWaitTm);

            // 문장을 문장객체로 분해
            arrMnSntncObj = Quiz.MakeQuestionList(cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].p1_mainSntnc);

            // 파싱된 문장텍스트 가져오기
            string t_mnSntnc = Quiz.GetParsedSentence(arrMnSntncObj);

            // Recognition reports through a callback. The coroutine checks the flag each frame and
            // goes on only once the callback has run.
            bool t_isSpeechRecognizeDone = false;
            string t_recognizedTxt = "";
            App.Inst.speechRecognizeMgr.StartProcessing(t_record, (resTxt =>
            {
                t_isSpeechRecognizeDone = true;
                t_recognizedTxt = resTxt;
            }));
            while (!t_isSpeechRecognizeDone) yield return null;

            // Compares the expected parsed sentence with the recognized text. A null result is
            // replaced below by a new VoiceLog, so the attempt is still logged.
            AI.VoiceLog t_resVLog = AI.SpeechRecognitionAnalysis.VoiceMaxMatchAnalysis(t_mnSntnc, t_recognizedTxt);
            isOnRecording = false;

            try
            {
                if (t_resVLog != null)
                {
                    // Attaches the clip from DuplicateAudioClip to the log; PlayQzRecorded later
                    // plays the clip stored there.
                    t_resVLog.audioClip = App.Inst.audioMgr.DuplicateAudioClip();
                }
                else
                {
                    t_resVLog = new AI.VoiceLog();
                    t_resVLog.audioClip = App.Inst.audioMgr.DuplicateAudioClip();
                }

                // The voice log is stored through OnQuizCorrect with an empty answer, whatever the
                // score.
                OnQuizCorrect("", t_resVLog);

                // Accuracy is rounded through RoundPosition with 2 before it is shown as the
                // item's grade.
                float t_pct = Util.NumberUtil.RoundPosition(t_resVLog.accuracy, 2);

                arrAllMnSntncItm[crntSelIdx].transform.GetComponent<CsSntncItm>().SetGrade(t_pct);
                arrAllMnSntncItm[crntSelIdx].transform.GetComponent<CsSntncItm>().SetDrawGrade(true);
                arrAllMnSntncItm[crntSelIdx].transform.GetComponent<CsSntncItm>().SetWaitStatus();

                // The local copy of the index keeps the GradeBtn closure on this item even after
                // crntSelIdx changes; clicking it plays back the learner's recording.
                int temp_i = crntSelIdx;
                arrAllMnSntncItm[temp_i].transform.Find("GradeBtn").GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine(OnClickQzRecord(temp_i, arrAllMnSntncItm[temp_i].transform.Find("GradeBtn").gameObject)); });
            }
            catch (System.Exception e)
            {
                // Any failure while logging or grading is reported with book, unit, lesson and
                // index, and the flow still reaches NextGameState.
                CstmDebug.LogException(e);

                CstmDebug.RegistBugLog(
                    "E704",
                    "LearnSntncstudyMngr.OnSentenceRecordDone.error   e: " + e + "           bookSeq: " + App.Inst.dataMgr.crntBookSeq + "  unit: " + App.Inst.dataMgr.crntUnitNo + "  lesson: " + App.Inst.dataMgr.crntLssnNo + "  V.1  crntSelIdx: " + crntSelIdx);
            }

            // In PLAYQUIZ this call hands control to OnQuizAniDone.
            NextGameState();
        }
        #endregion original methods

        // 배경 설명창 표시 예/아니오
        private void OnMouseDownQzItemBlank(int s_idx)
        {
            arrAllMnSntncItm[s_idx].transform.GetComponent<CsSntncItm>().SetIsViewSentence(true);
        }

        // 문제 선택/음성평가 듣기
        /// <summary>
        /// 문장을 선택부분.
        /// OnClickStudyBtn 함수를 호출해 멈춤/플레이 여부를 결정
        /// </summary>
        /// <returns></returns>
        private IEnumerator OnClickQzItemButton(int s_idx, GameObject gameObject)
        {
            // A null button (as NextQuiz passes) skips the press animation and waits 0.1 s
            // instead.
            if (gameObject != null)
            {
                yield return StartCoroutine(Util.MotionEffect.MotionEffect_1(gameObject, 1, 0.1f));
            }
            else
            {
                yield return new WaitForSeconds(0.1f);
            }

            // Clicking the selected item toggles pause and resume, but not while recording, so a
            // recording runs to the end.
            if (s_idx == crntSelIdx)
            {
                if (!isOnRecording)
                {
                    if (isOnPlay)
                    {
                        PauseBookSound();
                    }
                    else
                    {
                        ResumeBookSound();
                    }
                }
            }
            else
            {
                if (gameState == GAME_STATE.DEMONSTRATION)
                {
                    // During the demo, only sentences already shown or the next one can be picked;
                    // with progress 2, items 0 to 3 are allowed.
                    if (s_idx <= latestDemoProcessIdx + 1)
                    {
                        PlayQuizItem(s_idx);
                    }
                }
                else
                {
                    // Outside the demo, any item can be played.
                    PlayQuizItem(s_idx);
                }
            }
        }

        // 녹음된 파일 듣기
        private IEnumerator OnClickQzRecord(int s_idx, GameObject gameObject)
        {
            // Plays back the learner's recording for s_idx: it stops all sound, coroutines and
            // pending callbacks, disables sound controls and marks the item as playing the
            // recording.
            yield return StartCoroutine(Util.MotionEffect.MotionEffect_1(gameObject, 1, 0.1f));
            Debug.Log("LearnSntncstudyMngr.OnClickQzRecord.0  s_idx: " + s_idx + "  crntSelIdx: " + crntSelIdx);

            ReleaseQuizItem();
            StopAllCoroutines();
            CancelInvoke();
            SoundManager.instance.StopBookSound();

            EventMngr.TriggerEvent(EventMngr.SOUNDCONTROL_DISABLED);

            // ReleaseQuizItem cleared the selection, so it is set again for the playback.
            crntSelIdx = s_idx;

            arrAllMnSntncItm[crntSelIdx].transform.GetComponent<CsSntncItm>().SetPlayRecordedStatus();

            StartCoroutine(PlayQzRecorded());
        }

        // 녹음된 파일 듣기
        private IEnumerator PlayQzRecorded()
        {
            Debug.Log("LearnSntncstudyMngr.PlayQzRecorded.0  crntSelIdx: " + crntSelIdx);
            // Plays the clip stored in this quiz's voice log and waits for the length that call
            // returns. The clip exists once BookSentenceRecord has stored the log, and that is
            // also when GradeBtn gets its listener.
            float t_length = SoundManager.instance.PlayRecordedSound(studyLog.GetLog(cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].no).voiceLog.audioClip);
            yield return new WaitForSeconds(t_length);

            // After playback the item goes back to wait state and the selection is cleared.
            ReleaseQuizItem();

            StopAllCoroutines();
            CancelInvoke();
        }

        #region original methods
        // 사운드 일지정지
        private void PauseBookSound()
        {
            // assert
            if (crntSelIdx >= 0)
            {
                // Cancelling drops the pending OnSentenceSpeakDone. Clearing isOnPlay stops
                // Update, so crntSndProcessTm keeps the elapsed time for ResumeBookSound. The item
                // shows its paused state (true).
                StopAllCoroutines();
                CancelInvoke();

                isOnPlay = false;

                if (gameState == GAME_STATE.DEMONSTRATION && crntDemoStt == SENTENCE_DEMOSTATE.SENTENCESTUDY_DEMONSTRATION_DRILL)
                {
                    arrAllMnSntncItm[crntSelIdx].transform.GetComponent<CsSntncItm>().SetPlayStatus(true, DECO_STATE.DECO_STATE_DRILL);
                }
                else
                {
                    arrAllMnSntncItm[crntSelIdx].transform.GetComponent<CsSntncItm>().SetPlayStatus(true, DECO_STATE.DECO_STATE_NORMAL);
                }

                SoundManager.instance.OnBookSoundPause();

                EventMngr.TriggerEvent(EventMngr.ONSOUNDCONTROL_PAUSED);
            }
        }
        #endregion original methods

        // 사운드 이어서 플레이
        #region original methods
        private void ResumeBookSound()
        {
            // assert
            if (crntSelIdx >= 0)
            {
                // Resume expects an earlier PauseBookSound: it restarts the timer and the sound
                // from where they stopped.
                StopAllCoroutines();
                CancelInvoke();

                isOnPlay = true;

                if(gameState == GAME_STATE.DEMONSTRATION && crntDemoStt == SENTENCE_DEMOSTATE.SENTENCESTUDY_DEMONSTRATION_DRILL)
                {
                    arrAllMnSntncItm[crntSelIdx].transform.GetComponent<CsSntncItm>().SetPlayStatus(false, DECO_STATE.DECO_STATE_DRILL);
                }
                else
                {
                    arrAllMnSntncItm[crntSelIdx].transform.GetComponent<CsSntncItm>().SetPlayStatus(false, DECO_STATE.DECO_STATE_NORMAL);
                }

                SoundManager.instance.OnBookSoundResume();

                EventMngr.TriggerEvent(EventMngr.ONSOUNDCONTROL_RESUMED);

                // Schedules the rest of the wait: paused at 1.5 s of 3.8 s, it fires after 2.3 s.
                // Update's clamp keeps the delay from going below zero.
                Invoke("OnSentenceSpeakDone", sndProcessWaitTm - crntSndProcessTm);
            }
        }
        #endregion original methods
        #endregion original methods

        #region original methods
        /// <summary>
        /// Puts the selected item back in wait state and decides if its grade shows. Solved items
        /// show it; in the demo, unsolved items show it up to latestDemoProcessIdx; otherwise it is
        /// hidden.
        /// </summary>
        protected void ReleaseQuizItem()
        {
            Debug.Log("LearnSntncstudyMngr.ReleaseQuizItem.0  gameState: " + gameState + "  crntSelIdx: " + crntSelIdx);

            // assert
            if (crntSelIdx >= 0)
            {
                arrAllMnSntncItm[crntSelIdx].transform.GetComponent<CsSntncItm>().SetWaitStatus();

                if (studyLog.GetLog(cntt.arrQz[arrQzOrder[crntSelIdx].qzIdx].no).isSolved)
                {
                    arrAllMnSntncItm[crntSelIdx].transform.GetComponent<CsSntncItm>().SetDrawGrade(true);
                }
                else
                {
                    if (gameState == GAME_STATE.DEMONSTRATION)
                    {
                        if (crntSelIdx <= latestDemoProcessIdx)
                        {
                            arrAllMnSntncItm[crntSelIdx].transform.GetComponent<CsSntncItm>().SetDrawGrade(true);
                        }
                        else
                        {
                            arrAllMnSntncItm[crntSelIdx].transform.GetComponent<CsSntncItm>().SetDrawGrade(false);
                        }
                    }
                    else
                    {
                        arrAllMnSntncItm[crntSelIdx].transform.GetComponent<CsSntncItm>().SetDrawGrade(false);
                    }
                }
            }

            // Cleared even when nothing was selected, so later item updates skip the released
            // item.
            crntSelIdx = -1;
        }

        #region original methods
        // timer update
        protected override void Update()
        {
            // The timer runs only while isOnPlay is set. It passes the time elapsed before adding
            // this frame and clamps at the wait length: with a 3.8 s wait, 3.79 + 0.02 becomes 3.8
            // and playing stops.
            if (isOnPlay)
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

        // 문제재생/기록재생 시간 업데이트
        protected void OnUpdateTimer(float s_prvTm, float s_deltaTm)
        {
            // Timer ticks are ignored when nothing is selected.
            if (crntSelIdx >= 0)
            {
                arrAllMnSntncItm[crntSelIdx].transform.GetComponent<CsSntncItm>().OnUpdateTimer(s_prvTm, s_deltaTm);
            }
        }

        #endregion original methods
        #endregion original methods

        public override void OnEnable() 
        {
            base.OnEnable();

            // Each StartListening here is matched in OnDisable by StopListening with the same
            // event and method.
            EventMngr.StartListening(SntncstudyHeader.CHANGE_SENTENCESTATE_DEMONSTRATION_NORMAL, OnChangedStateDemoNormalListener);
            EventMngr.StartListening(SntncstudyHeader.CHANGE_SENTENCESTATE_DEMONSTRATION_DRILL, OnChangedStateDemoDrillListener);
            EventMngr.StartListening(SntncstudyHeader.CHANGE_SENTENCESTATE_PLAY, OnChangedStatePlayListener);
            EventMngr.StartListening(SntncstudyHeader.CHANGE_SENTENCEPLAY_SPEED, OnChangedStatePlaySpeedListener);

            EventMngr.StartListening(SntncstudyHeader.ONCHANGED_DESCRIPTION_STATE_BOTH, OnChangedDescriptionDrawBothListener);
            EventMngr.StartListening(SntncstudyHeader.ONCHANGED_DESCRIPTION_STATE_KOR, OnChangedDescriptionDrawKorListener);
            EventMngr.StartListening(SntncstudyHeader.ONCHANGED_DESCRIPTION_STATE_ENG, OnChangedDescriptionDrawEngListener);
            EventMngr.StartListening(SntncstudyHeader.ONCHANGED_DESCRIPTION_STATE_NONE, OnChangedDescriptionDrawNoneListener);
        }
        public override void OnDisable() 
        {
            base.OnDisable();

            EventMngr.StopListening(SntncstudyHeader.CHANGE_SENTENCESTATE_DEMONSTRATION_NORMAL, OnChangedStateDemoNormalListener);
            EventMngr.StopListening(SntncstudyHeader.CHANGE_SENTENCESTATE_DEMONSTRATION_DRILL, OnChangedStateDemoDrillListener);
            EventMngr.StopListening(SntncstudyHeader.CHANGE_SENTENCESTATE_PLAY, OnChangedStatePlayListener);
            EventMngr.StopListening(SntncstudyHeader.CHANGE_SENTENCEPLAY_SPEED, OnChangedStatePlaySpeedListener);

            EventMngr.StopListening(SntncstudyHeader.ONCHANGED_DESCRIPTION_STATE_BOTH, OnChangedDescriptionDrawBothListener);
            EventMngr.StopListening(SntncstudyHeader.ONCHANGED_DESCRIPTION_STATE_KOR, OnChangedDescriptionDrawKorListener);
            EventMngr.StopListening(SntncstudyHeader.ONCHANGED_DESCRIPTION_STATE_ENG, OnChangedDescriptionDrawEngListener);
            EventMngr.StopListening(SntncstudyHeader.ONCHANGED_DESCRIPTION_STATE_NONE, OnChangedDescriptionDrawNoneListener);
        }

        #region original methods
        private void OnChangedStateDemoNormalListener()
        {
            Debug.Log("LearnSntncstudyMngr.OnChangedStateDemoNormalListener.0");

            // In the demo this restarts the current sentence in normal mode. From any other state
            // the demo starts over at sentence 0; in the demo with nothing selected, nothing
            // plays.
            crntDemoStt = SENTENCE_DEMOSTATE.SENTENCESTUDY_DEMONSTRATION_NORMAL;

            if (gameState == GAME_STATE.DEMONSTRATION)
            {
                cstmHeader.transform.GetComponent<SntncstudyHeader>().SetActiveState(gameState, crntDemoStt);
                PlayQuizItem(crntSelIdx);
            }
            else
            {
                gameState = GAME_STATE.READY_FOR_PLAY;
                NextGameState();
            }
        }
        private void OnChangedStateDemoDrillListener()
        {
            Debug.Log("LearnSntncstudyMngr.OnChangedStateDemoDrillListener.0");

            // Same flow as the normal-mode listener, but in drill mode, so OnSentenceSpeakDone
            // repeats the sentence instead of moving on.
            crntDemoStt = SENTENCE_DEMOSTATE.SENTENCESTUDY_DEMONSTRATION_DRILL;

            if (gameState == GAME_STATE.DEMONSTRATION)
            {
                cstmHeader.transform.GetComponent<SntncstudyHeader>().SetActiveState(gameState, crntDemoStt);
                PlayQuizItem(crntSelIdx);
            }
            else
            {
                gameState = GAME_STATE.READY_FOR_PLAY;
                NextGameState();
            }
        }
        private void OnChangedStatePlayListener()
        {
            Debug.Log("LearnSntncstudyMngr.OnChangedStatePlayListener.0");

            // next game state
            gameState = GAME_STATE.DEMONSTRATION;
            // Forcing DEMONSTRATION makes this call jump straight to the quiz from any state.
            NextGameState();

            // If the state is not PLAYQUIZ after that step, the lesson falls back to a fresh
            // demonstration.
            if (gameState != GAME_STATE.PLAYQUIZ)
            {
                gameState = GAME_STATE.READY_FOR_PLAY;
                NextGameState();
            }
        }

        // play speed
        private void OnChangedStatePlaySpeedListener()
        {
            // Cycles through the speeds and wraps to the first: with 3 speeds, index 2 goes to 0.
            // The new speed applies when PlayQuizItem next computes bkSpeakTime.
            crntVoiceSpeedIdx = (crntVoiceSpeedIdx + 1) % BaseCnttMngr.arrVoiceSpeed.Length;
            cstmHeader.transform.GetComponent<SntncstudyHeader>().UpdateDescriptionSpeedState(BaseCnttMngr.arrVoiceSpeed[crntVoiceSpeedIdx]);
        }

        // Description Draw State. draw Kor,Eng both
        private void OnChangedDescriptionDrawBothListener()
        {
            // The four description listeners set the flags as sentence/description: Both
            // true/true, Kor false/true, Eng true/false, None false/false. Each then raises the
            // shared draw event, and OnChangedDescriptionListener applies the flags to every item.
            Debug.Log("LearnSntncstudyMngr.OnChangedDescriptionDrawBothListener.0  crnt isViewDscrptn: " + isViewDscrptn);

            isViewSentence = true;
            isViewDscrptn = true;

            EventMngr.TriggerEvent(EventMngr.ONCHANGED_DESCRIPTIONDRAW_STATE);
        }

        // Description Draw State. draw Kor only
        private void OnChangedDescriptionDrawKorListener()
        {
            Debug.Log("LearnSntncstudyMngr.OnChangedDescriptionDrawKorListener.0");

            isViewSentence = false;
            isViewDscrptn = true;

            EventMngr.TriggerEvent(EventMngr.ONCHANGED_DESCRIPTIONDRAW_STATE);
        }

        // Description Draw State. draw Eng only
        private void OnChangedDescriptionDrawEngListener()
        {
            Debug.Log("LearnSntncstudyMngr.OnChangedDescriptionDrawEngListener.0");

            isViewSentence = true;
            isViewDscrptn = false;

            EventMngr.TriggerEvent(EventMngr.ONCHANGED_DESCRIPTIONDRAW_STATE);
        }

        // Description Draw State. 
        private void OnChangedDescriptionDrawNoneListener()
        {
            Debug.Log("LearnSntncstudyMngr.OnChangedDescriptionDrawNoneListener.0");

            isViewSentence = false;
            isViewDscrptn = false;

            EventMngr.TriggerEvent(EventMngr.ONCHANGED_DESCRIPTIONDRAW_STATE);
        }

        #endregion original methods

        // 정답/오답 체크
        protected bool IsCorrect()
        {
            return false;
        }

        // 결과창
        protected override void DrawResultPopup()
        {
            try
            {
                // Looks up the step data by current category, step and sub-step to get the score
                // type for the result popup. Any exception in the lookup or popup is logged with
                // context instead of being thrown.
                CtgrStepData t_ctgrStepData = App.Inst.tableMgr.Find<CtgrStepDataTable>().Find(App.Inst.dataMgr.crntCtgrNo, App.Inst.dataMgr.crntStepNo, App.Inst.dataMgr.crntStepSubNo);
                PopupMngr.DrawStudyResultPopup(App.Inst.dataMgr.GetCurrentStudyWorkInfo(), studyLog, t_ctgrStepData.score_tp, CallbackResultPopupDone);
            }
            catch (System.Exception e)
            {
                CstmDebug.LogException(e);
                CstmDebug.RegistBugLog(
                    "E704",
                    "LearnSntncstudyMngr.DrawResultPopup  e: " + e + "           bookSeq: " + App.Inst.dataMgr.crntBookSeq + "  unit: " + App.Inst.dataMgr.crntUnitNo + "  lesson: " + App.Inst.dataMgr.crntLssnNo + "  V.1  crntSelIdx: " + crntSelIdx);
            }
        }

        // 현재 문제 이후의 또 다른 문제 실행.
        protected override void NextQuiz()
        {
            Debug.Log("LearnSntncstudyMngr.NextQuiz.0");

            // Searches forward from the item after the current one, then wraps from 0 up to it,
            // for the first quiz not done. If every quiz is done, nothing happens; with crntSelIdx
            // at -1 the first loop covers every item.
            for (int i = crntSelIdx + 1; i < cntt.arrQz.Count; i++)
            {
                if (!studyLog.GetLog(cntt.arrQz[arrQzOrder[i].qzIdx].no).isDone)
                {
                    Debug.Log("LearnSntncstudyMngr.NextQuiz.1  m: " + i);
                    StartCoroutine(OnClickQzItemButton(arrQzOrder[i].qzIdx, null));
                    return;
                }
            }

            for (int i = 0; i < crntSelIdx; i++)
            {
                if (!studyLog.GetLog(cntt.arrQz[arrQzOrder[i].qzIdx].no).isDone)
                {
                    StartCoroutine(OnClickQzItemButton(arrQzOrder[i].qzIdx, null));
                    return;
                }
            }
        }

        protected override void OnChangedDescriptionListener()
        {
            Debug.Log("LearnSntncstudyMngr.OnChangedDescriptionListener.0");

            int i = 0;

            // Counts by arrAllMnSntncObj while indexing arrAllMnSntncItm; DrawQuizView gives both
            // the same length.
            for ( i = 0; i < arrAllMnSntncObj.Count; i++)
            {
                arrAllMnSntncItm[i].transform.GetComponent<CsSntncItm>().SetIsViewDescription(isViewDscrptn);
                arrAllMnSntncItm[i].transform.GetComponent<CsSntncItm>().SetIsViewSentence(isViewSentence);
            }
        }

        // when sound control clicked; Button
        protected override void OnSoundControlResumeListener()
        {
            // The header resume button shares ResumeBookSound with item clicks.
            Debug.Log("LearnSntncstudyMngr.OnSoundControlResumeListener.0");

            ResumeBookSound();
        }

        // when sound control clicked; Button
        protected override void OnSoundControlPauseListener()
        {
            // The header pause button shares PauseBookSound with item clicks.
            Debug.Log("LearnSntncstudyMngr.OnSoundControlPauseListener.0");

            PauseBookSound();
        }
    }
}
