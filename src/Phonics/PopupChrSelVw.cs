using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class PopupChrSelVw : ModePopBase
    {
        List<GameObject> arrChrItm;
        GameObject chrSelItm;
        GameObject cancelBtn;
        GameObject dimArea;


        void Awake()
        {
            Debug.Log("PopupChrSelVw.Awake.0.0.0  popupVw: " + popupVw);
        }


        //=========================================== 공통 처리
        public override void OnCreate()
        {
            cancelBtn = panelTransform.Find("CancelBtn").gameObject;
#if UNITY_EDITOR
            cancelBtn.GetComponent<Button>().onClick.AddListener(() => OnClickCancelButton());
#else
		    cancelBtn.GetComponent<Button>().onClick.AddListener(() => OnClickCancelButton());
#endif

            dimArea = popupVw.transform.Find("Dim").gameObject;

            Debug.Log("PopupChrSelVw.WaitPopupResourceReady.end  isReady true");
        }


        void SetCancelEnable(bool s_flag)
        {
            if (dimArea != null)
            {
                if (s_flag)
                {
                    dimArea.GetComponent<Button>().onClick.AddListener(() => StepPopupBackButton());
                }
                else
                {
                    dimArea.GetComponent<Button>().onClick.AddListener(() => StepPopupBackButton());
                }
            }
        }

        void StepPopupBackButton()
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch", 1.0f);
#if UNITY_EDITOR
            if (this.outterEvent != null)
            {
                this.outterEvent.Invoke(-1);
            }
#else
		    if (this.outterEvent != null) {
			    this.outterEvent.Invoke(-1);
		    }
#endif
        }

        void OnClickCancelButton()
        {
#if UNITY_EDITOR
            if (this.outterEvent != null)
            {
                this.outterEvent.Invoke(-1);
            }
#else
		    if (this.outterEvent != null) {
			    this.outterEvent.Invoke(-1);
		    }
#endif
        }

        public void InitUI(Category s_ctgr, List<Talker> s_talkerLst, bool s_isCancelEnable)
        {
            Debug.Log("PopupChrSelVw.InitUI.0   s_ctgr.ctgrNo: " + s_ctgr.ctgrNo + "  s_talkerLst.Count: " + s_talkerLst.Count);

            //****************** 공통
            CtgrClr colors = CtgrClrMngr.GetCatagoryColor(s_ctgr.ctgrNo);

            CreatePopUp();

            panelTransform.Find("bg").GetComponent<Image>().color = colors.mainColor;
            panelTransform.Find("head").Find("Question").Find("bg").GetComponent<Image>().color = colors.subColor1;
            panelTransform.Find("CancelBtn").Find("bg").GetComponent<Image>().color = colors.subColor1;

            panelTransform.Find("head").transform.Find("BookInfo_bg").transform.Find("BookOutline_mask").transform.Find("BookImage").GetComponent<Image>().sprite = LoadTitleFromExternal();

            ClearItemList();

            //****************** 각 영역에 설정
            GameObject body = panelTransform.Find("body").gameObject;
            float bodyWt = panelTransform.Find("body").transform.GetComponent<RectTransform>().rect.width;

            float cardWt = 256;

            float runMovePos = ((s_talkerLst.Count - 1) * cardWt) / 2;

            for (int i = 0; s_talkerLst.Count > i; i++)
            {
                chrSelItm = (GameObject)Resources.Load("prefeb/Popup/PopupChrSelVwItm");
                GameObject _chrSelItm = (GameObject)Instantiate(chrSelItm);
                _chrSelItm.transform.SetParent(body.transform);

                Color32 colr_ = CtgrClrMngr.GetTalkerColor(i);
                _chrSelItm.transform.Find("ActiveBtn").Find("dimBG").GetComponent<Image>().color = colr_;

                _chrSelItm.transform.Find("ActiveBtn").Find("nameIcon").GetComponent<Text>().text = s_talkerLst[i].name;

                Vector3 itmVctr = new Vector3(i * cardWt - runMovePos, 0, 0);
                SetObjPosition(_chrSelItm, itmVctr);

                int tempIdx = i;

                _chrSelItm.GetComponent<Button>().onClick.AddListener(() => StartCoroutine(OnClickChrItem(tempIdx, _chrSelItm)));
                arrChrItm.Add(_chrSelItm);
            }

            cancelBtn.SetActive(s_isCancelEnable);
        }

        Sprite LoadTitleFromExternal()
        {
            BookData bd = App.Inst.dataMgr.GetBookInfoBySeq(App.Inst.dataMgr.crntBookSeq);

            string localPath = "books/title/";

            string fileNm = "bk_" + bd.textbook_no + ".jpg";
            byte[] fileData = ResourceSave.ReadFileFromExternal(CmdMngr.instance.GetLocalFilePath() + localPath + fileNm);

            Texture2D tex = new Texture2D(250, 300);
            if (fileData != null && fileData.Length > 250)
            {
                tex.LoadImage(fileData);
            }
            else
            {
                localPath = "franchise/Logo_image";
                tex = Resources.Load(localPath, typeof(Texture2D)) as Texture2D;
            }

            return Sprite.Create(tex, new Rect(Vector2.zero, new Vector2(tex.width, tex.height)), Vector2.zero);
        }


        void ClearItemList()
        {
            if (arrChrItm != null)
            {

                for (int i = arrChrItm.Count - 1; i >= 0; i--)
                {
                    arrChrItm[i].GetComponent<Button>().onClick.RemoveAllListeners();
                    Destroy(arrChrItm[i]);
                }
            }
            arrChrItm = new List<GameObject>();
        }

        void CreatePopUp()
        {
            Canvas cv = popupVw.GetComponent<Canvas>();
            cv.renderMode = RenderMode.ScreenSpaceCamera;
            cv.worldCamera = Camera.main;
        }

        void SetPopBackgroundSprite(string backgroundImg, string roundImg)
        {
            Image bgImg = panelTransform.transform.Find("bg").GetComponent<Image>();
            bgImg.sprite = Resources.Load<Sprite>(backgroundImg);

            Image jumpBtnBg1 = panelTransform.Find("head").transform.Find("Back").GetComponent<Image>();
            jumpBtnBg1.sprite = Resources.Load<Sprite>(roundImg);

            Image jumpBtnBg2 = panelTransform.Find("head").transform.Find("Question").GetComponent<Image>();
            jumpBtnBg2.sprite = Resources.Load<Sprite>(roundImg);
        }

        void SetObjPosition(GameObject _obj, Vector3 s_vctr)
        {
            _obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            _obj.transform.localPosition = s_vctr;
        }

        //***************** 채워넣기 영역
        IEnumerator OnClickChrItem(int s_talkerIdx, GameObject gameObject)
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch", 1.0f);
            yield return StartCoroutine(Util.MotionEffect.MotionEffect_1(gameObject, 1, 0.1f, 1.0f));

            Debug.Log("PopupChrSelVw.OnClickChrItem.1   s_talkerIdx: " + s_talkerIdx);

#if UNITY_EDITOR
            if (this.outterEvent != null)
            {
                this.outterEvent.Invoke(s_talkerIdx);
            }
#else
		    if (this.outterEvent != null) {
			    this.outterEvent.Invoke(s_talkerIdx);
		    }
#endif
        }
    }
}
