/*
 * Shows a notice popup in one of three layouts: a single OK button, a YES/NO pair, or a wait text
 * with no buttons. OnCreate finds the child UI elements by name under panelTransform and wires the
 * button clicks. InitUI then stores the title, body and style, and DrawPopup reads that stored
 * style to choose which elements are visible before it turns popupVw on. Because InitUI writes to
 * fields that OnCreate fills, InitUI must run after OnCreate and before DrawPopup. Every button
 * goes through OnClickSelectButton, which plays a touch sound and passes the selection code to
 * outterEvent.
 */
using Phonics;
using UnityEngine;
using UnityEngine.UI;


namespace Phonics
{
    public class PopupNotice : ModePopBase
    {
        public const int CANCEL = -1;
        /// <summary>
        /// OK and YES share the value 1, so a listener on outterEvent gets the same code from
        /// either button and can't tell them apart.
        /// </summary>
        public const int OK = 1;
        public const int YES = 1;
        public const int NO = 2;


        Image      bg;
        Image      titlebg;
        Text       textTitle;
        Text       textPopup;
        InputField textMsg;
        Image      btnOkbg;
        Image      btnYesbg;
        Image      btnNobg;
        Text       textBtnOk;
        Text       textBtnYes;
        Text       textBtnNo;
        Button     btnOk;
        Button     btnYes;
        Button     btnNo;
        Text       waitTxt;


        /// <summary>
        /// Set only by InitUI and read only by DrawPopup, so a style change takes effect on the
        /// next DrawPopup call.
        /// </summary>
        POPUPSTYLE crntPopStype;
        
        
        // ------------------------------------
        private void Awake() 
        {
            Debug.Log("PopupNotice.Awake.0.0.0  popupVw: " + popupVw);
        }


        public override void OnCreate()
        {
            Debug.Log("PopupNotice.OnCreate.0  isReady: " + _isReady);


            // set popup
            bg         = panelTransform.Find(nameof(bg)).GetComponent<Image>();
            titlebg    = panelTransform.Find("Titlebg").GetComponent<Image>();
            textTitle  = panelTransform.Find("Titlebg").Find("TextTitle").GetComponent<Text>();
            // The body goes into an InputField found under bg, not directly under panelTransform,
            // so moving TextMsg out of bg in the hierarchy breaks this lookup.
            textMsg     = bg.transform.Find("TextMsg").GetComponent<InputField>();
            btnOkbg    = panelTransform.Find("BtnOk").GetComponent<Image>();
            btnYesbg   = panelTransform.Find("BtnYes").GetComponent<Image>();
            btnNobg    = panelTransform.Find("BtnNo").GetComponent<Image>();
            textBtnOk  = panelTransform.Find("BtnOk").Find("TextBtnOk").GetComponent<Text>();
            textBtnYes = panelTransform.Find("BtnYes").Find("TextBtnYes").GetComponent<Text>();
            textBtnNo  = panelTransform.Find("BtnNo").Find("TextBtnNo").GetComponent<Text>();
            btnOk      = panelTransform.Find("BtnOk").GetComponent<Button>();
            btnYes     = panelTransform.Find("BtnYes").GetComponent<Button>();
            btnNo      = panelTransform.Find("BtnNo").GetComponent<Button>();
            waitTxt    = panelTransform.Find("WaitTxt").GetComponent<Text>();


            // Each call to OnCreate adds one more listener to each button, so running it a second
            // time on the same instance would send every click to outterEvent twice.
            btnOk.onClick.AddListener(() => { OnClickOKButton(); });
            btnYes.onClick.AddListener(() => { OnClickYesButton(); });
            btnNo.onClick.AddListener(() => { OnClickNoButton(); });


            Debug.Log("PopupNotice.OnCreate.end  isReady: " + _isReady);
        }


        public void InitUI(string _head, string _body, POPUPSTYLE s_style)
        {
            textTitle.text = _head;
            textMsg.text   = _body;
            crntPopStype = s_style;
        }
        

        public void OnClickOKButton()
        {
            OnClickSelectButton(OK);
        }


        public void OnClickYesButton()
        {
            OnClickSelectButton(YES);
        }


        public void OnClickNoButton()
        {
            OnClickSelectButton(NO);
        }


        public void OnClickSelectButton(int s_selNo)
        {
            Debug.Log("PopupNotice.OnClickSelectButton.0  s_selNo: " + s_selNo);
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch", 1f);
            // The popup is not hidden here. With no subscriber, a click only plays the sound.
            outterEvent?.Invoke(s_selNo);
        }


        public override void DrawPopup()
        {
            // A style that matches none of the three cases leaves the buttons as they are and
            // never activates popupVw.
            switch(crntPopStype)
            {
                case POPUPSTYLE.OK:
                    OkayPopupNotice();
                    break;

                case POPUPSTYLE.YES_NO:
                    YesNoPopupNotice();
                    break;

                case POPUPSTYLE.DIM:
                    DimPopupNotice();
                    break;
            }
        }


        void OkayPopupNotice()
        {
            btnYes.gameObject.SetActive(false);
            btnNo.gameObject.SetActive(false);
            btnOk.gameObject.SetActive(true);
            waitTxt.gameObject.SetActive(false);


            // The buttons are switched before the view is turned on, so the popup first appears
            // already showing the right layout.
            popupVw.SetActive(true);
        }


        void YesNoPopupNotice()
        {
            btnOk.gameObject.SetActive(false);
            btnYes.gameObject.SetActive(true);
            btnNo.gameObject.SetActive(true);
            waitTxt.gameObject.SetActive(false);


            // Only the YES/NO labels are rewritten on each draw. The OK label keeps whatever text
            // it had in the scene.
            textBtnYes.text = "YES";
            textBtnNo.text = "NO";


            popupVw.SetActive(true);
        }


        void DimPopupNotice()
        {
            btnOk.gameObject.SetActive(false);
            btnYes.gameObject.SetActive(false);
            btnNo.gameObject.SetActive(false);
            // This layout has no active button, so nothing here ever sends a selection code. The
            // popup stays up until other code hides popupVw.
            waitTxt.gameObject.SetActive(true);


            popupVw.SetActive(true);
        }
    }
}
