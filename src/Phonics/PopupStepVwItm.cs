using UnityEngine;
using UnityEngine.UI;


namespace Phonics
{ 
    /// <summary>
    /// 스텝 팝업 항목 UI.
    /// 항목 한 줄 분량.
    /// </summary>
    public class PopupStepVwItm : UIBase
    {
        public Image bg = null;
        public Image focusImg = null;
        public Text label = null;
        public GameObject gradeGrp = null;

        /// <summary>
        /// Only the Image is toggled; the focus GameObject stays active.
        /// </summary>
        public void SetFocus(bool s_flag)
        { 
            focusImg.enabled = s_flag;
        }



    }
}
