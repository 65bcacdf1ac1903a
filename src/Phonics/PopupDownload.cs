/*
 * Drives a download popup that looks up its panel children once in OnCreate, then fills them
 * through InitUI and SetWordList. InitUI writes a done/total count into the cached text, so
 * OnCreate has to run first. SetWordList adds one row per quiz under the scroll view's content.
 * OnCreate also wires the No button, which plays a touch sound and reports 0 through outterEvent
 * when one is set.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

namespace Phonics
{
    public class PopupDownload : ModePopBase
    {
        /// <summary>
        /// OK and YES share the value 1, so a receiver cannot tell them apart by value.
        /// </summary>
        public const int OK = 1;

        public const int YES = 1;
        public const int NO = 2;

        Image     bg;
        Image     titlebg;
        Text      textPopup;

        Image     btnNobg;
        Text      textBtnNo;
        Button    btnNo;


        void Awake()
        {
            Debug.Log("PopupDownload.Awake.0.0.0  popupVw: " + this.popupVw);
        }

        //=========================================== 공통 처리
        public override void OnCreate()
        {
            Debug.Log("PopupDownload.OnCreate.0  panelTransform: " + this.panelTransform);

            bg = this.panelTransform.Find("bg").GetComponent<Image>();
            titlebg = this.panelTransform.Find("Titlebg").GetComponent<Image>();
            textPopup = this.panelTransform.Find("TextPopup").GetComponent<Text>();

            btnNobg = this.panelTransform.Find("BtnNo").GetComponent<Image>();
            textBtnNo = this.panelTransform.Find("BtnNo").Find("TextBtnNo").GetComponent<Text>();
            btnNo = this.panelTransform.Find("BtnNo").GetComponent<Button>();

            btnNo.onClick.AddListener(() => OnClickNoButton());

            Debug.Log("PopupDownload.OnCreate.end  isReady true");
        }

        /// <summary>
        /// Writes progress as plain text; for example, 3 and 10 show "3 / 10".
        /// </summary>
        public void InitUI(int s_doneCnt, int s_totalCnt)
        {
            this.textPopup.text = s_doneCnt.ToString() + " / " + s_totalCnt.ToString();
        }
        //============================================ 공통 처리 끝

        //***************** 채워넣기 영역
        public void SetWordList(List<Quiz> s_arrQz)
        {
            Debug.Log("PopupDownload.SetWordList.0  panelTransform: " + this.panelTransform);
            // Loads the row prefab once and clones it for each quiz. An empty list adds nothing,
            // and earlier rows are never removed, so repeated calls append.
            GameObject wordItm = (GameObject)Resources.Load("prefeb/Popup/PopupDownloadItm");

            for (int i = 0; i < s_arrQz.Count; i++)
            {
                GameObject _wordItm = (GameObject)Instantiate(wordItm);
                _wordItm.transform.Find("EngTxt").GetComponent<Text>().text = s_arrQz[i].p1_mainSntnc;
                _wordItm.transform.Find("KorTxt").GetComponent<Text>().text = s_arrQz[i].p3_mainSntncDsc;

                _wordItm.transform.SetParent(this.panelTransform.Find("Scroll View").Find("Viewport").Find("Content").transform);
                // Resets scale after reparenting so each row keeps unit scale under Content.
                _wordItm.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
        }

        /// <summary>
        /// Sends 0 as the result; if no event is set, only the sound plays.
        /// </summary>
        public void OnClickNoButton()
        {
            Debug.Log("PopupDownload.OnClickNoButton.0");
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch", 1.0f);
            if (this.outterEvent != null) 
            {
                this.outterEvent.Invoke(0);
            }
        }
    }
}
