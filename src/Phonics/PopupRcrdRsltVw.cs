/*
 * Shows a recording result popup: the sentence, the score as a percentage, a grade badge, and the
 * waveforms of the reference and recorded audio. OnCreate makes the canvas render through the main
 * camera, wires the Next and Retry buttons and finds the graph child. InitUI fills the text, picks
 * the grade sprite and builds both waves, and DrawPopup plays the result sound, activates the view
 * and animates the badge. A button click plays a sound and waits for its press motion to finish,
 * then sends NEXT_BUTTON or RETRY_BUTTON to outterEvent.
 */
using System.Collections;
using NLog;
using Phonics;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class PopupRcrdRsltVw : ModePopBase
    {
        public const int NEXT_BUTTON  = 1;
        public const int RETRY_BUTTON = 2;
        public const int BACK_BUTTON  = 3;


        float              crntScore;


        PopupRcrdRsltGraph chartUI;

        
        // ------------------------------------
        private void Awake() 
        {
        }


        public override void OnCreate()
        {
            // Camera.main is read once, at creation, so the canvas stays bound to whichever camera
            // was main at that moment.
            popupVw.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
            popupVw.GetComponent<Canvas>().worldCamera = Camera.main;


            // The handlers start coroutines on this component, so Unity stops them if this object
            // is deactivated before the button motion ends. In that case outterEvent is not
            // invoked.
            panelTransform.Find("NextBtn").GetComponent<Button>().onClick.AddListener(() => { StartCoroutine(OnClickNextButton()); });
            panelTransform.Find("RetryBtn").GetComponent<Button>().onClick.AddListener(() => { StartCoroutine(OnClickRetryButton()); });


            chartUI = panelTransform.Find("UIGraph").GetComponent<PopupRcrdRsltGraph>();
            Debug.Log("PopupRcrdRsltVw.OnCreate.1  chartUI: " + chartUI);
        }


        public void InitUI
        (
            float      s_score, 
            string     s_sntnc, 
            string     s_similarSntnc,
            AudioClip  s_playAudioClip, 
            AudioClip  s_recAudioClip
        )
        {
            Debug.Log("PopupRcrdRsltVw.InitUI.0  s_score: " + s_score + "  s_sntnc: " + s_sntnc + "  s_similarSntnc: " + s_similarSntnc);
            panelTransform.Find("Report").Find("eval_1").GetComponent<Text>().text = s_sntnc;


            // A score of zero or below counts as no result: the badge is hidden, TryAgain is
            // shown, and the score text becomes "--".
            if(s_score > 0)
            {
                panelTransform.Find("Report").Find("eval_3").GetComponent<Text>().text = Util.NumberUtil.RoundPosition(s_score, 2) + "%";
            
                var t_gradIdx = GradeInfo.GetGradeIdx(s_score);
                Sprite t_gradeImage = null;
                // Grade indexes 0 to 3 pick the S, A, B and C sprites by resource path. Any other
                // index falls to the D sprite through the shared default label.
                switch (t_gradIdx)
                {
                    case 0: t_gradeImage = Resources.Load<Sprite>("Grade/Grade_blueS_XL"); break;
                    case 1: t_gradeImage = Resources.Load<Sprite>("Grade/Grade_blueA_XL"); break;
                    case 2: t_gradeImage = Resources.Load<Sprite>("Grade/Grade_blueB_XL"); break;
                    case 3: t_gradeImage = Resources.Load<Sprite>("Grade/Grade_blueC_XL"); break;
                    case 4: default: t_gradeImage = Resources.Load<Sprite>("Grade/Grade_blueD_XL"); break;
                }

                panelTransform.Find("Grade").Find("StarBG").Find("Alphabet").GetComponent<Image>().sprite = t_gradeImage;
                panelTransform.Find("Grade").Find("StarBG").gameObject.SetActive(true);

                panelTransform.Find("Grade").Find("TryAgain").gameObject.SetActive(false);
            }
            else{
                panelTransform.Find("Grade").Find("StarBG").gameObject.SetActive(false);

                panelTransform.Find("Grade").Find("TryAgain").gameObject.SetActive(true);
                panelTransform.Find("Report").Find("eval_3").GetComponent<Text>().text = "--";
            }
            

            Debug.Log("PopupRcrdRsltVw.InitUI.0");
            chartUI.Show();
            // For each graph, the progress display is hidden and the spectrum cleared, and only
            // the wave is rebuilt from its clip.
            chartUI.playSoundGraph.ShowProgress(false);
            chartUI.playSoundGraph.ClearSpectrumAudioInfo();
            chartUI.playSoundGraph.BuildWaveAudioInfo(s_playAudioClip, 4, 4);
            chartUI.recordSoundGraph.ShowProgress(false);
            chartUI.recordSoundGraph.ClearSpectrumAudioInfo();
            chartUI.recordSoundGraph.BuildWaveAudioInfo(s_recAudioClip, 4, 4);
        }


        public override void DrawPopup()
        {
            Debug.Log("PopupRcrdRsltVw.DrawPopup.0");
            SoundManager.instance.OnEffectSoundPlay("eff_part_result_good", 1f);
            popupVw.SetActive(true);


            // The badge animation starts whatever the score is. When InitUI hid StarBG, it scales
            // and fades an inactive object.
            StartCoroutine(EffectGrade(panelTransform.Find("Grade").Find("StarBG").gameObject));
        }
        
        
        protected virtual IEnumerator EffectGrade(GameObject s_effItm)
        {
            var t_gradeTransform = s_effItm.GetComponent<Transform>();
            // Scale and alpha both start at 0 and grow by t_scaleSpeed (0.05) each step, so the
            // badge pops in from nothing to roughly full size and opacity.
            float t_scaleValue = 0;
            float t_scaleSpeed = 0.05f;

            Image t_gradeImage = s_effItm.GetComponent<Image>();
            float t_alphaValue = 0;

            float t_progress = 0;
            float t_progressSpeed = 1;

            // With the defaults, progress climbs 0.05 per step, giving about 20 steps. Because
            // each value is applied before it is incremented and progress is an accumulated float,
            // the last applied scale and alpha land at or just below 1. If t_progressSpeed were 2,
            // progress would climb 0.1 per step, the loop would end after about 11 steps, and
            // scale and alpha would stop near 0.5.
            while(t_progress <= 1)
            {
                t_gradeTransform.localScale = new Vector3(t_scaleValue, t_scaleValue, t_scaleValue);
                t_scaleValue += t_scaleSpeed;


                t_gradeImage.color = new Color(1, 1, 1, t_alphaValue);
                t_alphaValue += t_scaleSpeed;
                    
                // A 0.001 s wait resumes on a later frame, so each step lasts about one frame and
                // the animation's length depends on the frame rate.
                yield return new WaitForSeconds(0.001f);
                t_progress += t_scaleSpeed * t_progressSpeed;
            }
        }


        IEnumerator OnClickNextButton()
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch2", 1f);
            // Yielding the nested coroutine holds off outterEvent until the button motion has
            // finished.
            yield return StartCoroutine(Util.MotionEffect.MotionEffect_1(panelTransform.Find("NextBtn").gameObject, 1, 0.1f, 1f));
            Debug.Log("PopupRcrdRsltVw.OnClickNextButton");
            outterEvent?.Invoke(NEXT_BUTTON);
        }


        IEnumerator OnClickRetryButton()
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch2", 1f);
            yield return StartCoroutine(Util.MotionEffect.MotionEffect_1(panelTransform.Find("RetryBtn").gameObject, 1, 0.1f, 1f));
            Debug.Log("PopupRcrdRsltVw.OnClickRetryButton");
            outterEvent?.Invoke(RETRY_BUTTON);
        }
    }
}
