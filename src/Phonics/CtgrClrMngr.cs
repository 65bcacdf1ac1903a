/*
 * Supplies the color palette for study categories and for conversation speakers through a single
 * MonoBehaviour that survives scene loads. The instance property either finds a manager in the
 * scene or builds one on a new GameObject. Either way, it makes sure Create has filled the speaker
 * color list before returning it. The static category helpers pick a main color and three sub
 * colors by category number. They either return these colors in a CtgrClr or paint them onto named
 * Image children of a given object, and each object type decides which child gets which color.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class CtgrClrMngr : MonoBehaviour
    {
        /// <summary>
        /// The lookup is lazy: when the cached reference is missing, the scene is searched first,
        /// and a container is built only if nothing is found. Unity's bool test on a destroyed
        /// object also counts as missing, so a destroyed manager is replaced on the next access.
        /// </summary>
        public static CtgrClrMngr instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = FindObjectOfType(typeof(CtgrClrMngr)) as CtgrClrMngr;
                    // A manager placed in the scene may not have run Create yet. Calling it here
                    // fills the talker list before any color lookup reads it.
                    if (_instance != null && !_instance.isReady)
                        _instance.Create();
                    if (_instance == null)
                    {
                        GameObject container = new GameObject();
                        container.name = "CtgrClrMngrContainer";
                        Debug.Log("CtgrClrMngr.instance.get a.2  _instance: " + _instance);
                        _instance = container.AddComponent(typeof(CtgrClrMngr)) as CtgrClrMngr;
                        // Create runs for a container built here; a manager found in the scene
                        // runs Create above if it is not ready yet.
                        _instance.Create();

                        Debug.Log("CtgrClrMngr.instance.get  a.3  _instance: " + _instance + "  ! is false: " + (_instance != null));
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Cached reference used by every static helper; only the getter assigns it.
        /// </summary>
        private static CtgrClrMngr _instance = null;

        /// <summary>
        /// Set once Create has filled the talker list, so a found manager is not prepared again on
        /// a later lookup.
        /// </summary>
        public bool isReady;

        //----------------------------------------------------------
        private List<Color32> cnvrTalkerLst = new List<Color32>();

        /// <summary>
        /// Color32 values convert implicitly to Color with each channel divided by 255, e.g. 205
        /// becomes about 0.804. Each category has a main color here and three sub colors below.
        /// </summary>
        public static Color colorBlueMain = new Color32(0, 123, 205, 255);
        public static Color colorPinkMain = new Color32(216, 108, 165, 255);
        public static Color colorPurpleMain = new Color32(104, 114, 211, 255);
        public static Color colorOrangeMain = new Color32(207, 117, 34, 255);
        public static Color colorGreenMain = new Color32(50, 205, 50, 255);

        /// <summary>
        /// Sub1 is the darker shade that InitCatagoryColor uses for buttons, word items, answer and
        /// block backgrounds, and header buttons.
        /// </summary>
        public static Color colorBlueSub1 = new Color32(11, 52, 131, 255);
        public static Color colorPinkSub1 = new Color32(133, 0, 84, 255);
        public static Color colorPurpleSub1 = new Color32(59, 30, 117, 255);
        public static Color colorOrangeSub1 = new Color32(113, 71, 33, 255);
        public static Color colorGreenSub1 = new Color32(34, 139, 34, 255);

        /// <summary>
        /// Sub2 is used only for the header's own background.
        /// </summary>
        public static Color colorBlueSub2 = new Color32(0, 54, 99, 255);
        public static Color colorPinkSub2 = new Color32(108, 54, 82, 255);
        public static Color colorPurpleSub2 = new Color32(52, 57, 105, 255);
        public static Color colorOrangeSub2 = new Color32(103, 58, 17, 255);
        public static Color colorGreenSub2 = new Color32(69, 114, 66, 255);

        /// <summary>
        /// Sub3 tints the result popup's title bar; its channel values match the categoryColor set
        /// below.
        /// </summary>
        public static Color colorBlueSub3 = new Color32(0, 135, 225, 255);
        public static Color colorPinkSub3 = new Color32(236, 118, 180, 255);
        public static Color colorPurpleSub3 = new Color32(114, 124, 231, 255);
        public static Color colorOrangeSub3 = new Color32(227, 130, 37, 255);
        public static Color colorGreenSub3 = new Color32(55, 225, 55, 255);

        /// <summary>
        /// These have the same channel values as the matching Sub3 colors.
        /// </summary>
        public static Color categoryColorBlue = new Color32(0, 135, 225, 255);
        public static Color categoryColorPink = new Color32(236, 118, 180, 255);
        public static Color categoryColorPurple = new Color32(114, 124, 231, 255);
        public static Color categoryColorOrange = new Color32(227, 130, 37, 255);
        public static Color categoryColorGreen = new Color32(55, 225, 55, 255);

        // text talker 
        public static Color32 cnvrTalkerColorYellow = new Color32(255, 215, 000, 255);
        /// <summary>
        /// Create adds the speaker colors to the list in the order yellow, red, blue, green, so
        /// index 0 is yellow. The green here has the same channels as colorGreenMain.
        /// </summary>
        public static Color32 cnvrTalkerColorRed = new Color32(220, 20, 60, 255);
        public static Color32 cnvrTalkerColorBlue = new Color32(000, 191, 255, 255);
        public static Color32 cnvrTalkerColorGreen = new Color32(50, 205, 50, 255);

        private void Awake()
        {
            Debug.Log("CtgrClrMngr.Awake.a.0  start");

            // Reading instance inside Awake triggers the lazy lookup, so a manager is cached and
            // prepared early. If another manager is already cached, this one does not run Create,
            // and all lookups go through the cached one.
            Debug.Log("CtgrClrMngr.Awake.a.1  instance: " + instance);

            if (instance == null)
            {
                Debug.Log("CtgrClrMngr.Awake.a.2  instance is null    try instance: " + instance);
            }

            // Keeps this object across scene loads so the cached static reference stays valid.
            DontDestroyOnLoad(this);
        }

        private void Create()
        {
            // The list is rebuilt from scratch, so calling this again does not duplicate colors;
            // the adding order fixes which index maps to which speaker.
            cnvrTalkerLst = new List<Color32>();
            cnvrTalkerLst.Add(cnvrTalkerColorYellow);
            cnvrTalkerLst.Add(cnvrTalkerColorRed);
            cnvrTalkerLst.Add(cnvrTalkerColorBlue);
            cnvrTalkerLst.Add(cnvrTalkerColorGreen);

            isReady = true;
        }

        public static void AddListCnvrTalker()
        {
        }

        public static Color32 GetTalkerColor(int s_idx)
        {
            // Indices wrap around the four colors, e.g. 5 % 4 = 1 gives red. A negative index
            // gives a negative remainder, which is out of range, so callers must pass zero or
            // more.
            return instance.cnvrTalkerLst[s_idx % instance.cnvrTalkerLst.Count];
        }

        public static CtgrClr GetCatagoryColor(int s_ctgrNo)
        {
            // For a category number outside the five cases, the new CtgrClr is returned without
            // any color assigned.
            CtgrClr retVal = new CtgrClr();
            switch (s_ctgrNo)
            {
                case (int)CTGR_TYPE.CTGRTP_STUDY:
                    {
                        retVal.mainColor = colorBlueMain;
                        retVal.subColor1 = colorBlueSub1;
                        retVal.subColor2 = colorBlueSub2;
                        retVal.subColor3 = colorBlueSub3;
                        break;
                    }
                case (int)CTGR_TYPE.CTGRTP_REMEMBER:
                    {
                        retVal.mainColor = colorPinkMain;
                        retVal.subColor1 = colorPinkSub1;
                        retVal.subColor2 = colorPinkSub2;
                        retVal.subColor3 = colorPinkSub3;
                        break;
                    }
                case (int)CTGR_TYPE.CTGRTP_CONVERSATION:
                    {
                        retVal.mainColor = colorPurpleMain;
                        retVal.subColor1 = colorPurpleSub1;
                        retVal.subColor2 = colorPurpleSub2;
                        retVal.subColor3 = colorPurpleSub3;
                        break;
                    }
                case (int)CTGR_TYPE.CTGRTP_READTALK:
                    {
                        retVal.mainColor = colorOrangeMain;
                        retVal.subColor1 = colorOrangeSub1;
                        retVal.subColor2 = colorOrangeSub2;
                        retVal.subColor3 = colorOrangeSub3;
                        break;
                    }
                case (int)CTGR_TYPE.CTGRTP_BRAXXXXXXXXXXXXXXXRY:
                    {
                        retVal.mainColor = colorGreenMain;
                        retVal.subColor1 = colorGreenSub1;
                        retVal.subColor2 = colorGreenSub2;
                        retVal.subColor3 = colorGreenSub3;
                        break;
                    }
            }

            return retVal;
        }

        public static void InitCatagoryColor(GameObject s_obj, CTGROBJ_TYPE s_objTp, int s_ctgrNo)
        {
            // A null object is ignored.
            if (s_obj == null)
                return;

            //  기본 노말 컬러를 셋팅해 둔다.             
            Color32 t_colorMain = new Color32(255, 255, 255, 255);
            Color32 t_colorSub1 = new Color32(255, 255, 255, 255);
            Color32 t_colorSub2 = new Color32(255, 255, 255, 255);
            Color32 t_colorSub3 = new Color32(255, 255, 255, 255);

            // A category number that matches no case keeps the white defaults set above, so the
            // object is painted white.
            switch (s_ctgrNo)
            {
                case (int)CTGR_TYPE.CTGRTP_STUDY:
                    {
                        t_colorMain = colorBlueMain;
                        t_colorSub1 = colorBlueSub1;
                        t_colorSub2 = colorBlueSub2;
                        t_colorSub3 = colorBlueSub3;
                        break;
                    }
                case (int)CTGR_TYPE.CTGRTP_REMEMBER:
                    {
                        t_colorMain = colorPinkMain;
                        t_colorSub1 = colorPinkSub1;
                        t_colorSub2 = colorPinkSub2;
                        t_colorSub3 = colorPinkSub3;
                        break;
                    }
                case (int)CTGR_TYPE.CTGRTP_CONVERSATION:
                    {
                        t_colorMain = colorPurpleMain;
                        t_colorSub1 = colorPurpleSub1;
                        t_colorSub2 = colorPurpleSub2;
                        t_colorSub3 = colorPurpleSub3;
                        break;
                    }
                case (int)CTGR_TYPE.CTGRTP_READTALK:
                    {
                        t_colorMain = colorOrangeMain;
                        t_colorSub1 = colorOrangeSub1;
                        t_colorSub2 = colorOrangeSub2;
                        t_colorSub3 = colorOrangeSub3;
                        break;
                    }
                case (int)CTGR_TYPE.CTGRTP_BRAXXXXXXXXXXXXXXXRY:
                    {
                        t_colorMain = colorGreenMain;
                        t_colorSub1 = colorGreenSub1;
                        t_colorSub2 = colorGreenSub2;
                        t_colorSub3 = colorGreenSub3;
                        break;
                    }
            }
            // The object type decides which children get tinted. Find and GetComponent results are
            // used directly, so each named child path and its Image must exist unless a check
            // below returns early.
            switch (s_objTp)
            {
                case CTGROBJ_TYPE.OBJTP_POPUP_STDRSLTVW:
                    {
                        // The popup's Panel holds the background, which gets the main color;
                        // BackBtn, NextBtn, RetryBtn and CancelBtn, whose bg children get Sub1;
                        // and Titlebg, which gets Sub3.
                        s_obj.transform.Find("Panel").transform.Find("bg").GetComponent<Image>().color = t_colorMain;
                        s_obj.transform.Find("Panel").transform.Find("BackBtn").transform.Find("bg").GetComponent<Image>().color = t_colorSub1;
                        s_obj.transform.Find("Panel").transform.Find("NextBtn").transform.Find("bg").GetComponent<Image>().color = t_colorSub1;
                        s_obj.transform.Find("Panel").transform.Find("RetryBtn").transform.Find("bg").GetComponent<Image>().color = t_colorSub1;
                        s_obj.transform.Find("Panel").transform.Find("CancelBtn").transform.Find("bg").GetComponent<Image>().color = t_colorSub1;
                        s_obj.transform.Find("Panel").transform.Find("Titlebg").GetComponent<Image>().color = t_colorSub3;
                        break;
                    }
                case CTGROBJ_TYPE.OBJTP_BACKGROUND:
                    {
                        // An object without a bg child is left unchanged; the same check guards
                        // the three Sub1 background cases below.
                        if (s_obj.transform.Find("bg") == null)
                            return;

                        s_obj.transform.Find("bg").GetComponent<Image>().color = t_colorMain;

                        break;
                    }
                case CTGROBJ_TYPE.OBJTP_WORDITEM_READY:
                    {
                        // A word item tints its own Image: the main color while ready, Sub1 once
                        // done.
                        s_obj.GetComponent<Image>().color = t_colorMain;
                        break;
                    }
                case CTGROBJ_TYPE.OBJTP_WORDITEM_DONE:
                    {
                        s_obj.GetComponent<Image>().color = t_colorSub1;
                        break;
                    }
                case CTGROBJ_TYPE.OBJTP_OBJCTVSTUDY_ANSWRBTN_BG:
                    {
                        if (s_obj.transform.Find("bg") == null)
                            return;

                        s_obj.transform.Find("bg").GetComponent<Image>().color = t_colorSub1;

                        break;
                    }
                case CTGROBJ_TYPE.OBJTP_OBJCTVSTUDY_OBJANSWR_BG:
                    {
                        if (s_obj.transform.Find("bg") == null)
                            return;

                        s_obj.transform.Find("bg").GetComponent<Image>().color = t_colorSub1;

                        break;
                    }
                case CTGROBJ_TYPE.OBJTP_BLCKTCHSTUDY_BLOCKITM_BG:
                    {
                        if (s_obj.transform.Find("bg") == null)
                            return;

                        s_obj.transform.Find("bg").GetComponent<Image>().color = t_colorSub1;

                        break;
                    }
                case CTGROBJ_TYPE.OBJTP_SNTNCSTUDY_SNTNCITM_BG:
                    {
                        // Only activeBG is checked, so ActiveBtn and ActiveBlank must exist; both
                        // activeBG and ActiveBlank get Sub1.
                        if (s_obj.transform.Find("ActiveBtn").Find("activeBG") == null)
                            return;

                        s_obj.transform.Find("ActiveBtn").Find("activeBG").GetComponent<Image>().color = t_colorSub1;

                        s_obj.transform.Find("ActiveBlank").GetComponent<Image>().color = t_colorSub1;
                        break;
                    }
                case CTGROBJ_TYPE.OBJTP_HEADER_BG:
                    {
                        // The header's button backgrounds get Sub1 and its own bg gets Sub2. None
                        // of these paths is checked, so every named child must exist.
                        s_obj.transform.Find("Menu").Find("bg").GetComponent<Image>().color = t_colorSub1;
                        s_obj.transform.Find("Result").Find("bg").GetComponent<Image>().color = t_colorSub1;

                        s_obj.transform.Find("Speaker").Find("bg").GetComponent<Image>().color = t_colorSub1;

                        s_obj.transform.Find("VwDscrptn").Find("bg").GetComponent<Image>().color = t_colorSub1;
                        s_obj.transform.Find("SndCtrl").Find("ResumeBtn").Find("bg").GetComponent<Image>().color = t_colorSub1;
                        s_obj.transform.Find("SndCtrl").Find("PauseBtn").Find("bg").GetComponent<Image>().color = t_colorSub1;

                        s_obj.transform.Find("bg").GetComponent<Image>().color = t_colorSub2;

                        break;
                    }
                // Sentence items and object types not listed are left unchanged.
                case CTGROBJ_TYPE.OBJTP_SENTENCEITEM:
                default:
                    {
                        break;
                    }

            }
        }
    }
}
