/*
 * One category row of the step sound-option popup. It shows the title object that matches its
 * category number and holds step toggle items instantiated under stepGrp. Events bubble up in two
 * hops: each step item reports (stepNo, isOn) through innerEvent, and OnClickStepOptionStep adds
 * the row's category number and forwards (category, step, isOn) to the listener given by
 * SetListener. Create must run before AddStep so that innerEvent exists when the steps subscribe
 * to it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Newtonsoft.Json;
using UnityEngine.EventSystems;

namespace Phonics
{
    public class PopupStepOptionItm : UIBase
    {

        /// <summary>
        /// Stays -1 until SetCategoryNo is called; it is the category number sent with every
        /// forwarded toggle event.
        /// </summary>
        private int _ctgrNo = -1;
        public GameObject stepGrp;
        public List<GameObject> ctgrLst = new List<GameObject>();
        private List<GameObject> _stepLst = new List<GameObject>();

        //------------------------------------------------
        private UnityEvent<int, bool> innerEvent;
        private UnityEvent<int, int, bool> outterEvent;

        // 이벤트 연결
        public override void Create()
        {
            innerEvent = new UnityEvent<int, bool>();
            innerEvent.AddListener(OnClickStepOptionStep);
        }

        // 삭제
        public override void Delete()
        {
            for (int l = 0; l < _stepLst.Count; l++)
            {
                _stepLst[l].transform.GetComponent<PopupStepOptionStepItm>().Delete();
                Object.Destroy(_stepLst[l]);
            }
            innerEvent.RemoveAllListeners();
            // The list is replaced so the row can be filled again, but innerEvent has lost its
            // listener, so Create must run again before new steps report anything.
            _stepLst = new List<GameObject>();
        }

        public void SetListener(UnityEvent<int, int, bool> s_event)
        {
            outterEvent = s_event;
        }

        // 카테고리 번호 지정
        public void SetCategoryNo(int s_no)
        {
            _ctgrNo = s_no;
            UpdateCategoryItem();
        }

        public int GetCategoryNo()
        {
            return _ctgrNo;
        }

        // 카테고리 타이틀 갱신
        public void UpdateCategoryItem()
        {
            for (int l = 0; l < ctgrLst.Count; l++)
            {
                // Matching is by object name: with _ctgrNo 3 only the child named "3" is shown,
                // and every other title is hidden.
                ctgrLst[l].SetActive(ctgrLst[l].name == _ctgrNo.ToString() ? true : false);
            }
        }

        // 포닉스운동, 첫소리운동.... 추가
        public void AddStep(int s_stepNo, bool s_flag = true, bool s_isStatic = false)
        {
            GameObject t_obj = Object.Instantiate<GameObject>((GameObject)Resources.Load("prefeb/Popup/PopupStepOptionStepItm"));
            t_obj.transform.GetComponent<PopupStepOptionStepItm>().Create();
            t_obj.transform.GetComponent<PopupStepOptionStepItm>().SetStepNo(s_stepNo);
            if (s_isStatic)
            {
                // Static steps get no listener, so toggling them raises no event.
                t_obj.transform.GetComponent<PopupStepOptionStepItm>().SetStatic();
            }
            else
            {
                t_obj.transform.GetComponent<PopupStepOptionStepItm>().SetListener(innerEvent);
            }

            // This is set after the listener is attached. If it changes the toggle's state,
            // Unity's Toggle raises onValueChanged and the loaded value is reported up the chain.
            t_obj.transform.GetComponent<PopupStepOptionStepItm>().IsOn = s_flag;


            t_obj.transform.SetParent(stepGrp.transform, false);
            _stepLst.Add(t_obj);
        }

        // 전체 또는 각각의 스탭 선택시 호출되는 이벤트
        private void OnClickStepOptionStep(int s_no, bool s_flag)
        {
            if (outterEvent != null)
            {
                outterEvent.Invoke(_ctgrNo, s_no, s_flag);
            }

        }
    }
}
