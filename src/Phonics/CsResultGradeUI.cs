/*
 * Fills a result card that is passed in as s_gameObj, not the component's own object, with
 * remaining class and mission counters, a grade sprite, up to three stars and an optional
 * timestamp. The card is graded only when a log exists; otherwise the timestamp and grade are
 * hidden. A finished card picks its sprite by score type and grade index, while an unfinished one
 * shows the in-progress sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Phonics{
	public class CsResultGradeUI: MonoBehaviour { 

		void Awake () {
		}

		public void InitUI(GameObject s_gameObj, int s_scoreTp, int s_gradeIdx, bool s_isExistLog, bool s_isDoneAll, int s_remainClssWorkCnt, int s_remainMssnWorkCnt, string s_logDatetime){
			// Each counter badge appears only for a positive remaining count; zero or a negative
			// count hides it.
			if (0 < s_remainClssWorkCnt) {
				s_gameObj.transform.Find ("Class").Find ("Text").GetComponent<UnityEngine.UI.Text> ().text = ("" + s_remainClssWorkCnt);
				s_gameObj.transform.Find ("Class").gameObject.SetActive (true);
			} else {
				s_gameObj.transform.Find ("Class").gameObject.SetActive (false);
			}
			if (0 < s_remainMssnWorkCnt) {
				s_gameObj.transform.Find ("Mission").Find ("Text").GetComponent<UnityEngine.UI.Text> ().text = ("" + s_remainMssnWorkCnt);
				s_gameObj.transform.Find ("Mission").gameObject.SetActive (true);
			} else {
				s_gameObj.transform.Find ("Mission").gameObject.SetActive (false);
			}
			// Stars are reset first, so a reused card does not keep stars from an earlier call.
			s_gameObj.transform.Find ("Deco").Find ("Star1").gameObject.SetActive (false);
			s_gameObj.transform.Find ("Deco").Find ("Star2").gameObject.SetActive (false);
			s_gameObj.transform.Find ("Deco").Find ("Star3").gameObject.SetActive (false);
			if (s_isExistLog) {
				// "0" and the empty string both count as no time and hide the stamp.
				if (s_logDatetime != "0" && s_logDatetime != "") {
					s_gameObj.transform.Find ("TimeStamp").gameObject.SetActive (true);
					s_gameObj.transform.Find ("TimeStamp").Find ("Text").GetComponent<UnityEngine.UI.Text> ().text = GetDisplayLogDatetime(s_logDatetime);
				} else {
					s_gameObj.transform.Find ("TimeStamp").gameObject.SetActive (false);
				}
				Sprite img = null;
				if (s_isDoneAll) {
					switch (s_scoreTp) {
					// Grade indices 0 to 3 map to S, A, B and C. Any other index gives D for
					// quizzes, and the pass sprite for voice-record and read-only types; unknown
					// score types always get the pass sprite.
					case CtgrStepData.SCORETYPE_QUIZ: 
						switch (s_gradeIdx) {
						case 0: img = Resources.Load<Sprite>("Grade/Grade_blueS_S"); break;
						case 1: img = Resources.Load<Sprite>("Grade/Grade_blueA_S"); break;
						case 2: img = Resources.Load<Sprite>("Grade/Grade_blueB_S"); break;
						case 3: img = Resources.Load<Sprite>("Grade/Grade_blueC_S"); break;
						default: img = Resources.Load<Sprite>("Grade/Grade_blueD_S"); break;
						} 
						break;
					case CtgrStepData.SCORETYPE_VOICERECORD: 
					case CtgrStepData.SCORETYPE_READONLY:
						switch (s_gradeIdx) {
						case 0: img = Resources.Load<Sprite>("Grade/Grade_blueS_S"); break;
						case 1: img = Resources.Load<Sprite>("Grade/Grade_blueA_S"); break;
						case 2: img = Resources.Load<Sprite>("Grade/Grade_blueB_S"); break;
						case 3: img = Resources.Load<Sprite>("Grade/Grade_blueC_S"); break;
						default: img = Resources.Load<Sprite>("Grade/Grade_pass_S"); break;
						} 	
						break;
					default:
						img = Resources.Load<Sprite>("Grade/Grade_pass_S");
						break;
					}
					// Stars need both remaining counts at zero or below; then grade 0 earns three,
					// 1 earns two, 2 earns one, and 3 or higher earns none.
					if ((s_remainClssWorkCnt <= 0) && (s_remainMssnWorkCnt <= 0)) {
						if(s_gradeIdx <= 2){
							s_gameObj.transform.Find ("Deco").Find ("Star1").gameObject.SetActive (true);
						}
						if (s_gradeIdx <= 1){
							s_gameObj.transform.Find ("Deco").Find ("Star2").gameObject.SetActive (true);
						}
						if (s_gradeIdx <= 0){
							s_gameObj.transform.Find ("Deco").Find ("Star3").gameObject.SetActive (true);
						}
					}
				} else {
					img = Resources.Load<Sprite>("Grade/Grade_doing_S");
				}
			
		
				// SetNativeSize gives the Image the loaded sprite's own pixel size.
				Image img2 = s_gameObj.transform.Find("Grade").transform.GetComponent<UnityEngine.UI.Image>();
				img2.sprite = img ;
				img2.SetNativeSize();
				s_gameObj.transform.Find ("Grade").gameObject.SetActive (true);
	

			} else {
				s_gameObj.transform.Find ("TimeStamp").gameObject.SetActive (false);
				s_gameObj.transform.Find ("Grade").gameObject.SetActive (false);
			}
		}

		public void OnDraw() {
		}

		/// <summary>
		/// Needs at least 12 characters, or Substring throws. The first four characters are
		/// skipped, and characters 4–11 are paired into "ab.cd ef:gh", so "000012345678" becomes
		/// "12.34 56:78".
		/// </summary>
		private string GetDisplayLogDatetime(string s_datetime) {
			string dt0 = s_datetime.Substring (4, 2);
			string dt1 = s_datetime.Substring (6, 2);
			string dt2 = s_datetime.Substring (8, 2);
			string dt3 = s_datetime.Substring (10, 2);
			return dt0 + "." + dt1 + " " + dt2 + ":" + dt3;
		} 
	} 
} // namespace Phonics
