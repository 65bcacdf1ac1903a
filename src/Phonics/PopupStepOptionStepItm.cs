/*
 * A single step toggle inside a category row, labeled "STEP n". Create wires the toggle's value
 * change to OnStepValueChanged, which reports (step number, isOn) to the event given by
 * SetListener. SetStatic only shows the static marker image and leaves the toggle's wiring in
 * place.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Newtonsoft.Json;
using UnityEngine.EventSystems;

namespace Phonics
{
    public class PopupStepOptionStepItm : UIBase
    {
        public Text label;
        public Toggle stepTgl;
        public Image staticImg;
        private int _no = -1;

        //------------------------------------------------    
        private UnityEvent<int, bool> outterEvent;

        // 이벤트 연결
        public override void Create()
        {
            stepTgl.onValueChanged.AddListener((bool vValue) =>
            {
                OnStepValueChanged();
            });
            // The static marker starts hidden, and only SetStatic shows it.
            staticImg.gameObject.SetActive(false);
        }

        // 삭제
        public override void Delete()
        {
            stepTgl.onValueChanged.RemoveAllListeners();
        }

        public void SetListener(UnityEvent<int, bool> s_event)
        {
            outterEvent = s_event;
        }

        public void SetStepNo(int s_no)
        {
            _no = s_no;
            label.text = "STEP " + s_no.ToString();
        }

        public void SetStatic()
        {
            staticImg.gameObject.SetActive(true);
        }

        public bool IsOn
        {
            get { return stepTgl.isOn; }
            set { stepTgl.isOn = value; }
        }

        // toggle 변경 이벤트 전송
        private void OnStepValueChanged()
        {
            if (outterEvent != null)
            {
                // The step number is -1 here if SetStepNo was never called.
                outterEvent.Invoke(_no, stepTgl.isOn);
            }
        }

    }
}
