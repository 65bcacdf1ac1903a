/*
 * Shows the whole seconds left on a countdown label.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Phonics{
	public class CsTimer : MonoBehaviour {
		public GameObject secTxt;
		float limitSec;

		// Use this for initialization
		void Start () {
			
		}
		public void initUI(float s_limitSec) {
			limitSec = s_limitSec;
			Debug.Log("CsTimer.Start.1   limitSec: " + limitSec);
		}

		public void OnUpdateTimer(float s_crntTm, float s_deltaTm){
			// Rounds up but never shows more than floor(limit): a limit of 30.5 at time 0 shows
			// 30, and at time 29.2 shows 2.
			int dspSec = Mathf.Min(Mathf.FloorToInt(limitSec), Mathf.CeilToInt((limitSec - s_crntTm)));
			secTxt.GetComponent<UnityEngine.UI.Text>().text = dspSec + "";
		}
	}
}
