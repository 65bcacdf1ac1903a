/*
 * Debug panel behaviour that toggles a test-button group, sets guide text, and passes each debug
 * button's scene-name string to whatever handler is assigned to onClick. Visibility is driven by
 * activating or deactivating the root CanvasGroup's GameObject; Create and Delete are empty
 * virtual hooks for subclasses.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace Phonics
{

    public class UIDebug : MonoBehaviour
    {
        public GameObject testBtnGrp;
        public Text guideTxt;
        public Action<string> onClick { get; set; }
        public CanvasGroup root;

        private Action _onFinished;
        private Coroutine _cor;

        public void SetTestButtonGroup(bool s_flag)
        {
            testBtnGrp.SetActive(s_flag);
        }

        public void SetDebugGuide(string s_str)
        {
            guideTxt.text = s_str;
        }

        public void OnDebugBtnClick(string s_scnNm)
        {
            // With no handler assigned, the click is dropped silently.
            if (onClick != null)
            {
                onClick(s_scnNm);
            }
        }

        public virtual void Create()
        {

        }

        public virtual void Delete()
        {

        }

        public virtual bool IsShow()
        {
            // Both conditions must hold, so an active root faded to zero alpha counts as hidden;
            // Show and Hide change only activity, never alpha.
            return root.gameObject.activeSelf && root.alpha > 0;
        }

        public virtual void Show()
        {
            root.gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            root.gameObject.SetActive(false);
        }
    }
}
