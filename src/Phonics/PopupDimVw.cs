using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class PopupDimVw : ModePopBase
    {
        GameObject cancelBtn;


        void Awake()
        {
            Debug.Log("PopupDimVw.Awake.0.0.0  popupVw: " + popupVw);
        }


        //=========================================== 공통 처리
        public override void OnCreate()
        {
            cancelBtn = panelTransform.Find("CancelBtn").gameObject;
#if UNITY_EDITOR
            cancelBtn.GetComponent<Button>().onClick.AddListener(() => OnClickCancelButton());
#else
		    cancelBtn.GetComponent<Button>().onClick.AddListener(()=>	OnClickCancelButton());
#endif

            Debug.Log("PopupDimVw.OnCreate.end  isReady true");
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

        public void InitUI(bool s_isCancelEnable)
        {
            cancelBtn.SetActive(s_isCancelEnable);
        }
        //============================================ 공통 처리 끝

        //***************** 채워넣기 영역
        public void DrawPopup()
        {
            popupVw.SetActive(true);
        }
    }
}
