/*
 * Animates a burning rope as a countdown: rope segment images are hidden or partly filled by
 * elapsed time, and a fire image moves to the burning end. initUI must run first with the limit in
 * seconds. OnUpdateTimer then takes the previous elapsed time and the frame delta and rebuilds the
 * whole rope from their sum on each call.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class CsRope : MonoBehaviour
    {
        public Image m_imgFire;
        public Image[] m_aimgRope;
        /// <summary>
        /// Relative burn length of each segment, 8 units in total; m_aimgRope must hold at least
        /// this many images since both are indexed together.
        /// </summary>
        private float[] m_flRopeTime = { 2, 1, 3, 1, 1};
        private int m_nIndex = 0;
        private float ropeTmRate = 1f;
        private float limitSec;
        // Start is called before the first frame update
        void Start()
        {
            Debug.Log("CsRope.Start.0   rope pos: " + m_aimgRope[0].transform.localPosition.ToString()+ "  x: " + m_aimgRope[0].transform.localPosition.x.ToString());
        }

        public void initUI(float s_limitSec)
        {
            ropeTmRate = 0;
            float t_ropeTotalTm = 0f;
            for (int i = 0; i < m_flRopeTime.Length; i++)
            {
                t_ropeTotalTm += m_flRopeTime[i];
                m_aimgRope[i].enabled = true;
                m_aimgRope[i].fillAmount = 1f;
            }
            limitSec = s_limitSec;
            // Seconds per rope unit, e.g. a 16 s limit over 8 units gives 2, so each unit burns in
            // 2 s.
            ropeTmRate = limitSec / t_ropeTotalTm;
            Debug.Log("CsRope.Start.1   limitSec: " + limitSec.ToString() + "  t_ropeTotalTm: " + t_ropeTotalTm.ToString());
        }

        public void OnUpdateTimer(float s_prvTm, float s_deltaTm)
        {
            // Elapsed time in rope units: with rate 2 and 6 s elapsed this is 3, so segment 0 (2
            // units) and segment 1 (1 unit) burn out and segment 2 starts full.
            float t_tm = (s_prvTm + s_deltaTm) / ropeTmRate;
            int i = 0;
            // Every segment is re-enabled first, so only the segments burned at this time end up
            // hidden.
            for (i = 0; i < m_flRopeTime.Length; i++)
            {
                m_aimgRope[i].enabled = true;
            }
            for (i = 0; i < m_flRopeTime.Length; i++)
            {
                if (t_tm >= m_flRopeTime[i])
                {
                    m_aimgRope[i].enabled = false;
                    t_tm -= m_flRopeTime[i];
                }
                else
                {
                    // The first unfinished segment shrinks by its burned fraction and gets the
                    // fire, and the loop stops, so later segments stay whole; once all are burned
                    // the fire is not moved.
                    m_aimgRope[i].fillAmount = 1f - t_tm / m_flRopeTime[i];
                    float t_x = 0f;
                    float t_y = 0f;
                    // Each case moves the fire along the segment by its fill: fill 1 shifts it
                    // half the preferred size from the segment position and 0.5 not at all, with a
                    // sign and fixed pixel offsets per segment.
                    switch (i)
                    {
                        case 0:
                            t_x = m_aimgRope[i].transform.localPosition.x + m_aimgRope[i].preferredWidth * (m_aimgRope[i].fillAmount - 0.5f) - 10;
                            t_y = m_aimgRope[i].transform.localPosition.y + m_imgFire.preferredHeight / 2 + 10;
                            break;
                        case 1:
                            t_x = m_aimgRope[i].transform.localPosition.x - m_imgFire.preferredWidth / 2 + 10;
                            t_y = m_aimgRope[i].transform.localPosition.y - m_aimgRope[i].preferredHeight * (m_aimgRope[i].fillAmount - 0.5f) + 60;
                            break;
                        case 2:
                            t_x = m_aimgRope[i].transform.localPosition.x - m_aimgRope[i].preferredWidth * (m_aimgRope[i].fillAmount - 0.5f) + -15;
                            t_y = m_aimgRope[i].transform.localPosition.y + m_imgFire.preferredHeight / 2 + 10;
                            break;
                        case 3:
                            t_x = m_aimgRope[i].transform.localPosition.x - m_imgFire.preferredWidth / 2 + 20;
                            t_y = m_aimgRope[i].transform.localPosition.y + m_aimgRope[i].preferredHeight  * (m_aimgRope[i].fillAmount - 0.5f) + 80;
                            break;
                        case 4:
                            t_x = m_aimgRope[i].transform.localPosition.x + m_aimgRope[i].preferredWidth * (m_aimgRope[i].fillAmount - 0.5f) - 20;
                            t_y = m_aimgRope[i].transform.localPosition.y + m_aimgRope[i].preferredHeight * (m_aimgRope[i].fillAmount - 0.5f) + 80;
                            break;
                    }
                    m_imgFire.transform.localPosition = new Vector3(t_x, t_y);
                    break;
                }
            }
        }
    }
}
