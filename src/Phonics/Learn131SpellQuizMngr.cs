/*
 * Adapts the base spelling quiz. At wake it hides five header controls and recolors the header.
 * Before each quiz selection it turns every main-sentence block into a blank and then hands over
 * to the base selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Phonics
{
    public class Learn131SpellQuizMngr : LearnSpellQuizMngr
    {
        /// <summary>
        /// Use this for initialization
        /// </summary>
        protected override void Awake()
        {
            // The base setup runs first, and the header's children are changed afterwards.
            base.Awake();

            header.transform.Find("TrashCan").gameObject.SetActive(false);
            header.transform.Find("Speaker").gameObject.SetActive(false);
            header.transform.Find("Repeat").gameObject.SetActive(false);
            header.transform.Find("VwDscrptn").gameObject.SetActive(false);
            header.transform.Find("SndCtrl").gameObject.SetActive(false);

            header.transform.Find("Menu").transform.Find("bg").GetComponent<Image>().color = CtgrClrMngr.colorBlueSub1;
            header.transform.Find("bg").GetComponent<Image>().color = new Color32(0, 54, 95, 255);
        }

        protected override float SetCrntSelectQuizPrivate()
        {
            int i = 0;
            for (i = 0; i < arrMnSntncObj.Count; i++)
            {
                // Set before the base call so the base selection sees every block as BLANK,
                // whatever type the block had for the previous quiz.
                arrMnSntncObj[i].blkTp = QSTNBLOCK_TYPE.BLANK;
            }

            Debug.Log("Learn131SpellQuizMngr.SetCrntSelectQuizPrivate.0  crntSelIdx: " + crntSelIdx + "  arrQzOrder[crntSelIdx].qzIdx: " + arrQzOrder[crntSelIdx].qzIdx);

            return base.SetCrntSelectQuizPrivate();
        }
    }
}
