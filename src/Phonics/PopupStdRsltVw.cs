/*
 * Shows the result popup at the end of a study step. OnCreate renders the popup canvas through the
 * main camera and wires the Back, Next, Retry and Cancel buttons. InitUI fills in the quiz or
 * voice-record report from a study log and stores a grade index. DrawPopup then plays a sound,
 * applies the current category's colors, shows the grade sprite in that category's color,
 * activates the view and starts the grade animation. InitUI has to run before DrawPopup, because
 * DrawPopup reads the stored grade, which is 0 (the S sprite) until InitUI sets it. Each button
 * click plays a touch sound, waits for a press motion, then passes one of the button constants to
 * outterEvent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    /// <summary>
    /// 퀴즈 결과 팝업.
    /// </summary>
    public class PopupStdRsltVw : ModePopBase
    {
        // 팝업창 닫기 사유를 전달하는 기준 값 정의.
        public const int NEXT_BUTTON    = 1;
        /// <summary>
        /// These are the values the button handlers pass to outterEvent, so the listener can tell
        /// which button closed the popup.
        /// </summary>
        public const int RETRY_BUTTON   = 2;
        public const int BACK_BUTTON    = 3;
        public const int CANCEL_BUTTON  = 4;


        /// <summary>
        /// DrawPopup passes this to EffectGrade, and nothing in this class changes it from 0.
        /// </summary>
        private int crntGradeIdx = 0;
        public Image dim;
        /// <summary>
        /// This is the grade index stored by InitUI from the average score. DrawPopup reads it to
        /// choose the category-colored grade sprite.
        /// </summary>
        private int grade;

        void Awake()
        {
            Debug.Log("PopupStdRsltVw.Awake.0.0.0  popupVw: " + popupVw);
        }

        

        public override void OnCreate()
        {
            Debug.Log("PopupStdRsltVw.OnCreate.end  isReady true");

            // This renders the canvas through Camera.main instead of as an overlay, so the popup
            // is placed and sorted by that camera.
            popupVw.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
            popupVw.GetComponent<Canvas>().worldCamera = Camera.main;


            // Buttons are found by fixed child names under "Panel". If a child is renamed in the
            // prefab, Find returns null and the chained GetComponent call throws. Each listener
            // starts a coroutine so the press motion can finish before the result is reported.
            Button t_backBtn = popupVw.transform.Find("Panel").Find("BackBtn").GetComponent<Button>();
            t_backBtn.onClick.AddListener(() =>
            {
                StartCoroutine(OnClickBackButton());
            });
            

            
            Button t_nextBtn = popupVw.transform.Find("Panel").Find("NextBtn").GetComponent<Button>();
            t_nextBtn.onClick.AddListener(() =>
            {
                StartCoroutine(OnClickNextButton());
            });

            Button t_retryBtn = popupVw.transform.Find("Panel").Find("RetryBtn").GetComponent<Button>();
            t_retryBtn.onClick.AddListener(() =>
            {
                StartCoroutine(OnClickRetryButton());
            });

            Button t_cancelBtn = popupVw.transform.Find("Panel").Find("CancelBtn").GetComponent<Button>();
            t_cancelBtn.onClick.AddListener(() =>
            {
                // The Cancel listener looks up the button object at click time and passes it in.
                // The other handlers find their button inside the coroutine.
                StartCoroutine(OnClickCancelButton(popupVw.transform.Find("Panel").Find("CancelBtn").gameObject));
            });
        }



        /// <summary>
        /// 결과 패널 UI 출력.
        /// </summary>
        public void InitUI(StudyInfo s_stdInfo, CnttStudyLog s_stdLog, int s_scoreTp)
        {
            // 학습 평균 스코어 확인.
            float t_avrScore = 0.0f;

            // Both report panels are hidden first so that only the one for this score type
            // appears. For SCORETYPE_READONLY neither is shown and the average stays 0.
            popupVw.transform.Find("Panel").Find("RcrdReport").gameObject.SetActive(false);
            popupVw.transform.Find("Panel").Find("QzReport").gameObject.SetActive(false);


            // 콘텐츠 유형에 따른 세부 정보 출력.
            switch (s_scoreTp)
            {
                case CtgrStepData.SCORETYPE_QUIZ:
                    t_avrScore = s_stdLog.GetQuizAverageScore();

                    popupVw.transform.Find("Panel").Find("QzReport").Find("ttlQzCntTxt").GetComponent<Text>().text = s_stdLog.arrQzLog.Count.ToString();
                    // The spend time is cut to two decimals by scaling, rounding and unscaling.
                    // For example, 12.3456 becomes 1234.56, rounds to 1235, and is shown as
                    // "12.35Sec".
                    popupVw.transform.Find("Panel").Find("QzReport").Find("useTimeTxt").GetComponent<Text>().text = ((Mathf.Round(s_stdLog.ttlSpendTm * 100f) / 100f).ToString() + "Sec");
                    // The trial count field shows the total number of wrong answers, not the
                    // number of attempts.
                    popupVw.transform.Find("Panel").Find("QzReport").Find("trialCntTxt").GetComponent<Text>().text = s_stdLog.ttlWrongCnt.ToString();
                    // Accuracy and score both show the same unformatted average.
                    popupVw.transform.Find("Panel").Find("QzReport").Find("accuracyTxt").GetComponent<Text>().text = t_avrScore.ToString();
                    popupVw.transform.Find("Panel").Find("QzReport").Find("scoreTxt").GetComponent<Text>().text = t_avrScore.ToString();
                    popupVw.transform.Find("Panel").Find("QzReport").gameObject.SetActive(true);
                    // Cancel is hidden for quiz results but shown for voice-record and read-only
                    // results.
                    popupVw.transform.Find("Panel").Find("CancelBtn").gameObject.SetActive(false);
                    break;
                case CtgrStepData.SCORETYPE_VOICERECORD:
                    t_avrScore = s_stdLog.GetVoiceAverageScore();    

                    // An average of 0 or below is treated as every word having been skipped. A
                    // positive average is passed through Util.NumberUtil.RoundPosition with 2 and
                    // shown with a percent sign.
                    if (t_avrScore > 0)
                    {
                        Debug.Log("PopupStdRsltVw.InitUI.SCORETYPE_VOICERECORD  t_avrScore: " + t_avrScore.ToString() + "  RoundPos2: " + Util.NumberUtil.RoundPosition(t_avrScore, 2).ToString());
                        popupVw.transform.Find("Panel").Find("RcrdReport").Find("TextAccuracy").GetComponent<Text>().text = "정확도  " + Util.NumberUtil.RoundPosition(t_avrScore, 2).ToString() + "%";
                    }
                    else
                    {
                        popupVw.transform.Find("Panel").Find("RcrdReport").Find("TextAccuracy").GetComponent<Text>().text = "You skip all words.";
                    }

                    popupVw.transform.Find("Panel").Find("RcrdReport").gameObject.SetActive(true);
                    popupVw.transform.Find("Panel").Find("CancelBtn").gameObject.SetActive(true);
                    break;
                case CtgrStepData.SCORETYPE_READONLY:
                    popupVw.transform.Find("Panel").Find("CancelBtn").gameObject.SetActive(true);
                    break;
            }


            // 평균값으로 그레이드 표현.
            int t_gradeIdx = GradeInfo.GetGradeIdx(t_avrScore);

            // Stored for DrawPopup, which replaces the pink sprite set below with one in the
            // current category's color.
            grade = t_gradeIdx;

            Sprite t_gradeSprite;
            // Indexes 0 to 3 map to the S, A, B and C sprites. Index 4 and any other value fall
            // through to D.
            switch (t_gradeIdx)
            {
                case 0:
                    t_gradeSprite = Resources.Load<Sprite>("Grade/Grade_pinkS_XL");
                    break;
                case 1:
                    t_gradeSprite = Resources.Load<Sprite>("Grade/Grade_pinkA_XL");
                    break;
                case 2:
                    t_gradeSprite = Resources.Load<Sprite>("Grade/Grade_pinkB_XL");
                    break;
                case 3:
                    t_gradeSprite = Resources.Load<Sprite>("Grade/Grade_pinkC_XL");
                    break;
                case 4:
                default:
                    t_gradeSprite = Resources.Load<Sprite>("Grade/Grade_pinkD_XL");
                    break;
            }


            Debug.Log("PopupStdRsltVw.InitUI.1   t_gradeIdx: " + t_gradeIdx + "  t_avrScore: " + t_avrScore);
            popupVw.transform.Find("Panel").Find("Star").Find("Grade").GetComponent<Image>().sprite = t_gradeSprite;


            // Any index below 4 counts as a pass and shows PassImg. Index 4 and above show TryImg
            // instead.
            if (t_gradeIdx < 4)
            {
                popupVw.transform.Find("Panel").Find("PassIcon").Find("PassImg").gameObject.SetActive(true);
                popupVw.transform.Find("Panel").Find("PassIcon").Find("TryImg").gameObject.SetActive(false);
            }
            else
            {
                popupVw.transform.Find("Panel").Find("PassIcon").Find("PassImg").gameObject.SetActive(false);
                popupVw.transform.Find("Panel").Find("PassIcon").Find("TryImg").gameObject.SetActive(true);
            }

            // Next 버튼 켜기.
            popupVw.transform.Find("Panel").Find("NextBtn").gameObject.SetActive(true);
        }


        /// <summary>
        /// 업데이트.
        /// </summary>
        public override void DrawPopup()
        {
            // The result sound plays the same way whatever grade was reached.
            SoundManager.instance.OnEffectSoundPlay("eff_study_result_good", 1.0f);



            Debug.Log("PopupStdRsltVw.DrawPopup.0  crntCtgrNo: " + App.Inst.dataMgr.crntCtgrNo);
            // This recolors the popup's objects for the current category number.
            CtgrClrMngr.InitCatagoryColor(popupVw, CTGROBJ_TYPE.OBJTP_POPUP_STDRSLTVW, App.Inst.dataMgr.crntCtgrNo);


            // Category numbers 1 to 4 supply the color part of the sprite path. For example,
            // category 3 with grade 1 loads "Grade/Grade_purpleA_XL".
            string t_ctgrColer = "";
            if (1 == App.Inst.dataMgr.crntCtgrNo) t_ctgrColer = "blue";
            else if (2 == App.Inst.dataMgr.crntCtgrNo) t_ctgrColer = "pink";
            else if (3 == App.Inst.dataMgr.crntCtgrNo) t_ctgrColer = "purple";
            else if (4 == App.Inst.dataMgr.crntCtgrNo) t_ctgrColer = "orange";


            Sprite t_gradeSprite;
            // This uses the same index-to-letter mapping as InitUI, with 4 and anything unmatched
            // falling to D.
            switch (grade)
            {
                case 0:
                    t_gradeSprite = Resources.Load<Sprite>("Grade/Grade_" + t_ctgrColer + "S_XL");
                    break;
                case 1:
                    t_gradeSprite = Resources.Load<Sprite>("Grade/Grade_" + t_ctgrColer + "A_XL");
                    break;
                case 2:
                    t_gradeSprite = Resources.Load<Sprite>("Grade/Grade_" + t_ctgrColer + "B_XL");
                    break;
                case 3:
                    t_gradeSprite = Resources.Load<Sprite>("Grade/Grade_"  + t_ctgrColer + "C_XL");
                    break;
                case 4:
                default:
                    t_gradeSprite = Resources.Load<Sprite>("Grade/Grade_" + t_ctgrColer + "D_XL");
                    break;
            }


            popupVw.transform.Find("Panel").Find("Star").Find("Grade").GetComponent<Image>().sprite = t_gradeSprite;

            // The view is activated only after the final sprite is assigned, so the grade image
            // appears in the category color.
            popupVw.SetActive(true);

            // Starts the grade pop-in animation. The coroutine runs on this component, so
            // disabling it stops the animation.
            StartCoroutine(EffectGrade(crntGradeIdx));
        }



        /// <summary>
        /// Grows and fades in the grade image together. Scale and alpha both start at 0 and rise by
        /// 0.05 each step, while progress also rises by 0.05 (speed 1). The loop therefore runs
        /// about twenty steps and ends with scale and alpha near 1. Every branch of the switch is
        /// identical, so the grade index does not change the motion.
        /// </summary>
        protected virtual IEnumerator EffectGrade(int s_gradeIdx)
        {
            // This is the same Grade child whose sprite InitUI and DrawPopup set.
            Transform t_gradeTransform = popupVw.transform.Find("Panel").transform.Find("Star").transform.Find("Grade").GetComponent<Transform>();
            float scale = 0.0f;
            float t_scaleSpeed = 0.05f;
            Image t_gradeImage = popupVw.transform.Find("Panel").transform.Find("Star").transform.Find("Grade").GetComponent<Image>();
            float alphaValue = 0.0f;
            float t_progress = 0f;
            float t_progressSpeed = 1f;

            switch (s_gradeIdx)
            {
                case 0:
                    while (t_progress <= 1)
                    {
                        t_gradeTransform.localScale = new Vector3(scale, scale, scale);
                        scale += t_scaleSpeed;


                        Color c = new Color(1f, 1f, 1f, alphaValue);
                        t_gradeImage.color = c;
                        alphaValue += t_scaleSpeed;



                        // WaitForSeconds resumes no earlier than the next frame, so each step
                        // effectively takes at least a frame and the total duration depends on
                        // frame rate.
                        yield return new WaitForSeconds(0.001f);
                        t_progress += t_scaleSpeed * t_progressSpeed;
                    }
                    break;
                case 1:
                    while (t_progress <= 1)
                    {
                        t_gradeTransform.localScale = new Vector3(scale, scale, scale);
                        scale += t_scaleSpeed;


                        Color c = new Color(1f, 1f, 1f, alphaValue);
                        t_gradeImage.color = c;
                        alphaValue += t_scaleSpeed;



                        yield return new WaitForSeconds(0.001f);
                        t_progress += t_scaleSpeed * t_progressSpeed;
                    }
                    break;
                case 2:
                    while (t_progress <= 1)
                    {
                        t_gradeTransform.localScale = new Vector3(scale, scale, scale);
                        scale += t_scaleSpeed;


                        Color c = new Color(1f, 1f, 1f, alphaValue);
                        t_gradeImage.color = c;
                        alphaValue += t_scaleSpeed;



                        yield return new WaitForSeconds(0.001f);
                        t_progress += t_scaleSpeed * t_progressSpeed;
                    }
                    break;
                case 3:
                    while (t_progress <= 1)
                    {
                        t_gradeTransform.localScale = new Vector3(scale, scale, scale);
                        scale += t_scaleSpeed;


                        Color c = new Color(1f, 1f, 1f, alphaValue);
                        t_gradeImage.color = c;
                        alphaValue += t_scaleSpeed;



                        yield return new WaitForSeconds(0.001f);
                        t_progress += t_scaleSpeed * t_progressSpeed;
                    }
                    break;
                case 4:
                default:
                    while (t_progress <= 1)
                    {
                        t_gradeTransform.localScale = new Vector3(scale, scale, scale);
                        scale += t_scaleSpeed;


                        Color c = new Color(1f, 1f, 1f, alphaValue);
                        t_gradeImage.color = c;
                        alphaValue += t_scaleSpeed;



                        yield return new WaitForSeconds(0.001f);
                        t_progress += t_scaleSpeed * t_progressSpeed;
                    }
                    break;
            }
        }

        /// <summary>
        /// Plays the touch sound and waits for the Next button's press motion to finish before
        /// reporting NEXT_BUTTON. If no listener is set, the click only animates.
        /// </summary>
        IEnumerator OnClickNextButton()
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch", 1.0f);

            yield return StartCoroutine(Util.MotionEffect.MotionEffect_1(popupVw.transform.Find("Panel").Find("NextBtn").gameObject, 1, 0.1f, 1f));

            Debug.Log("PopupStdRsltVw.OnClickNextButton");
            if (outterEvent != null)
                outterEvent.Invoke(PopupStdRsltVw.NEXT_BUTTON);
        }

        /// <summary>
        /// Same sequence as Next, but it animates RetryBtn and reports RETRY_BUTTON.
        /// </summary>
        IEnumerator OnClickRetryButton()
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch", 1.0f);

            yield return StartCoroutine(Util.MotionEffect.MotionEffect_1(popupVw.transform.Find("Panel").Find("RetryBtn").gameObject, 1, 0.1f, 1f));

            Debug.Log("PopupStdRsltVw.OnClickRetryButton");
            if (outterEvent != null)
                outterEvent.Invoke(PopupStdRsltVw.RETRY_BUTTON);
        }

        /// <summary>
        /// Same sequence as Next, but it animates BackBtn and reports BACK_BUTTON.
        /// </summary>
        IEnumerator OnClickBackButton()
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch", 1.0f);

            yield return StartCoroutine(Util.MotionEffect.MotionEffect_1(popupVw.transform.Find("Panel").Find("BackBtn").gameObject, 1, 0.1f, 1f));

            Debug.Log("PopupStdRsltVw.OnClickBackButton");
            if (outterEvent != null)
                outterEvent.Invoke(PopupStdRsltVw.BACK_BUTTON);
        }

        /// <summary>
        /// Same sequence, but it animates the object passed in from the Cancel listener and reports
        /// CANCEL_BUTTON.
        /// </summary>
        IEnumerator OnClickCancelButton(GameObject s_gameObj)
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch", 1.0f);

            yield return StartCoroutine(Util.MotionEffect.MotionEffect_1(s_gameObj, 1, 0.1f, 1f));

            Debug.Log("PopupStdRsltVw.OnClickCancelButton");
            if (outterEvent != null)
                outterEvent.Invoke(PopupStdRsltVw.CANCEL_BUTTON);
        }
    }
}
