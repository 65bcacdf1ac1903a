/*
 * Turns buttons named Btn_0 to Btn_{n-1} into a single-selection strip. A click outlines the
 * chosen button, hides the other outlines and passes the index to one outside listener.
 * crntSelBtnIdx starts at -1, so no outline shows until OnSelectSheet is called or a button is
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Phonics{
	public class CsSheetUI : MonoBehaviour { 
		int manyBtnUsed;
		MyIntEvent outterNoticeEvent;
		UnityAction<int> outterNoticeListener;
		private int crntSelBtnIdx = -1;
		GameObject btnGrp;

		void Awake () {
		}
		public void InitUI(GameObject s_btnGrp, int s_many, UnityAction<int> s_listener){
			StartListeningNotice(s_listener);
			manyBtnUsed = s_many;
			btnGrp = s_btnGrp;
			int idx = 0;
			for(idx=0; idx<manyBtnUsed; idx++){
				// Copied on each iteration, so each delegate keeps its own index rather than the
				// shared loop variable.
				int idxOf = idx;
				btnGrp.transform.Find("Btn_"+idx).GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate(){OnClickButton(idxOf);});
			}
			UpdateFocus();
		}

		public void OnSelectSheet(int s_idx){
			crntSelBtnIdx = s_idx;
			UpdateFocus();
		}


		private void StopListening(){
			if(outterNoticeEvent != null){
				outterNoticeEvent.RemoveListener(outterNoticeListener);
			}
			outterNoticeListener = null;
			outterNoticeEvent = null;
		}

		private void StartListeningNotice(UnityAction<int> s_listener){
			// Any earlier listener is detached first; a null listener leaves no event, so clicks
			// then only move the outline.
			StopListening();
			outterNoticeListener = s_listener;
			if (outterNoticeListener != null)
			{
				outterNoticeEvent = new MyIntEvent();
				outterNoticeEvent.AddListener(outterNoticeListener);
			}
		}
		private void OnClickButton(int s_idx){
			OnSelectSheet(s_idx);
			if(outterNoticeEvent != null){
				outterNoticeEvent.Invoke(s_idx);
			}
		}
		private void UpdateFocus(){
			int idx = 0;
			for (idx = 0; idx < manyBtnUsed; idx++) {
				if(idx != crntSelBtnIdx){
					btnGrp.transform.Find("Btn_"+idx).Find("Outline").gameObject.SetActive(false);
				}else{
					btnGrp.transform.Find("Btn_"+idx).Find("Outline").gameObject.SetActive(true);
				}
			}
		}
	}
}
