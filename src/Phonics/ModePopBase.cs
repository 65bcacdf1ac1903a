/*
 * Loads a popup prefab from Resources, makes a hidden instance of it, finds that instance's
 * "Panel" child, and after a short coroutine delay marks itself ready and calls the virtual
 * OnCreate hook. Subclasses override OnCreate, InitUI and DrawPopup. DrawPopup shows the view.
 * ClosePopup destroys the view and resets the prefab, the view and the ready flag, so the next
 * Create loads everything again. One int listener at a time can be attached; it is held in a fresh
 * MyIntEvent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


namespace Phonics
{
    public class ModePopBase : MonoBehaviour, ICstmPopup
    {
        private static ModePopBase _instance;


        /// <summary>
        /// Stays false from Create until the WaitPopupResourceReady coroutine finishes, and
        /// ClosePopup sets it back to false.
        /// </summary>
        protected bool _isReady = false;

        protected GameObject popupVw;

        protected Transform panelTransform;

        void Awake()
        {
            UnityEngine.Debug.Log( "ModePopBase.Awake.0.0.0  popupPrefeb: " + popupPrefeb + "  popupVw: " + popupVw);
        }

        GameObject popupPrefeb;

        public void Create(string s_prefebNm)
        {

            UnityEngine.Debug.Log("ModePopBase.Create.0.0.0   s_prefebNm: " + s_prefebNm);
            // The prefab is loaded only once per open cycle, because ClosePopup nulls it so that
            // the next Create loads it again.
            if (popupPrefeb == null)
            {
                UnityEngine.Debug.Log("ModePopBase.Create.0.0.1  create popupPrefeb.");
                popupPrefeb = (GameObject)UnityEngine.Resources.Load(s_prefebNm);
            }

            UnityEngine.Debug.Log("ModePopBase.Create.1  popupPrefeb: " + popupPrefeb + "  popupVw: " + popupVw);
            // A second Create call before ClosePopup reuses the existing instance instead of
            // making another one.
            if (popupVw == null)
            {
                popupVw = Instantiate(popupPrefeb);
            }

            // The instance stays hidden until DrawPopup activates it.
            popupVw.SetActive(false);

            UnityEngine.Debug.Log("ModePopBase.Create.2  popupPrefeb: " + popupPrefeb + "  popupVw: " + popupVw + "  panelTransform: " + panelTransform);

            // Transform.Find with a plain name looks only at direct children, and it gives null
            // when no child is named "Panel".
            panelTransform = popupVw.transform.Find("Panel");
            UnityEngine.Debug.Log("ModePopBase.Create.3  panelTransform: " + panelTransform);

            // Readiness comes later, so _isReady is still false when Create returns; callers poll
            // IsReady or rely on OnCreate.
            StartCoroutine(WaitPopupResourceReady());
        }


        public GameObject GetPopupView()
        {
            return popupVw;
        }

        

        IEnumerator WaitPopupResourceReady()
        {

            Debug.Log("ModePopBase.WaitPopupResourceReady.0.0");

            // WaitForSeconds uses scaled time, so with Time.timeScale at 0 this wait, and
            // therefore OnCreate, never completes.
            yield return new WaitForSeconds(0.01f);

            _isReady = true;
            Debug.Log("ModePopBase.WaitPopupResourceReady.end  isReady true");

            OnCreate();
        }

        /// <summary>
        /// Needs Create to have run first, since popupVw is used directly. Destroy is followed by
        /// UnloadUnusedAssets so the loaded prefab can be released once nothing references it.
        /// </summary>
        public virtual void ClosePopup()
        {
            Debug.Log("ModePopBase.ClosePopup");
            popupVw.SetActive(false);
            Destroy(popupVw);
            Resources.UnloadUnusedAssets();
            popupPrefeb = null;
            popupVw = null;
            _isReady = false;
        }

        public bool IsReady()
        {
            return _isReady;
        }


        /// <summary>
        /// Protected so subclasses can Invoke it; it stays null until StartListening is called.
        /// </summary>
        protected MyIntEvent outterEvent;

        private UnityAction<int> outterListener;

        /// <summary>
        /// Calling StopListening first means only the newest listener is kept; each call builds a
        /// new MyIntEvent.
        /// </summary>
        public void StartListening(UnityAction<int> s_listener)
        {
            StopListening();
            outterListener = s_listener;

            outterEvent = new MyIntEvent();
            outterEvent.AddListener(outterListener);
        }
        public void StopListening()
        {
            if (outterEvent != null)
                outterEvent.RemoveListener(outterListener);
            outterListener = null;
            outterEvent = null;
        }



        public Transform GetPanelTransform() { return panelTransform; }


        public virtual void OnEnable()
        {
            UnityEngine.Debug.Log("ModePopBase.OnEnable.0");
        }

        public virtual void OnDisable()
        {
            UnityEngine.Debug.Log("ModePopBase.OnDisable.0");
        }

        public virtual void OnCreate()
        {
            UnityEngine.Debug.Log("ModePopBase.OnCreate.0");
        }
        public virtual void InitUI()
        {
            UnityEngine.Debug.Log("ModePopBase.InitUI.0");
        }
        /// <summary>
        /// Needs Create to have run first; otherwise popupVw is null.
        /// </summary>
        public virtual void DrawPopup()
        {
            popupVw.SetActive(true);
        }
    }
}
