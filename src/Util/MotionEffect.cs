/*
 * Animates GameObjects from coroutines, by easing their local scale toward targets or by fading
 * the colour and alpha of their CanvasRenderers. Each animation is an iterator whose body runs
 * only when it is enumerated, typically through StartCoroutine. The scale-in-out animation is the
 * only tracked one. MotionEffect_1 looks up tarEff1Lst by target object and motion string, stops
 * any copy already running, and starts a fresh coroutine on a singleton host that is found or
 * created on first use. When that coroutine ends it nulls its slot in the list, and AddObj later
 * refills the slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Util
{
    public class MotionEffect : MonoBehaviour
    {
        /// <summary>
        /// Checked with Unity's bool conversion, so a destroyed host counts as missing and is
        /// looked up or rebuilt again.
        /// </summary>
        private static MotionEffect _instance = null;

        private static int nextSeq = 1;
        /// <summary>
        /// Slots may hold null. Deleting an entry nulls its slot instead of removing it, so the
        /// indexes of the other entries stay stable.
        /// </summary>
        public static List<MEffBuffer> tarEff1Lst = new List<MEffBuffer>();
        private static GameObject buffObj = null;

        //ㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡ
        public static MotionEffect instance
        {
            // Searches the scene for an existing host before creating a new GameObject, so the
            // search runs only while the cached reference is missing or destroyed.
            get
            {
                if (!_instance)
                {
                    _instance = (MotionEffect)FindObjectOfType(typeof(MotionEffect));
                    if (!_instance)
                    {
                        GameObject containerObject = new GameObject();
                        containerObject.name = "MotionEffect";
                        _instance = containerObject.AddComponent(typeof(MotionEffect)) as MotionEffect;
                        _instance.Create();
                    }
                }

                return _instance;
            }
        }

        private void Create()
        {
        }

        //ㅡㅡㅡㅡㅡ
        public static MEffBuffer GetMotionEffBufferByObj(GameObject s_obj, string s_motionTp, List<MEffBuffer> s_lst)
        {
            // Linear scan that returns the first match and skips null slots. An entry matches only
            // when both the object and the motion string match, so one object can hold entries for
            // several motion types.
            for (int i = 0; i < s_lst.Count; i++)
            {
                if (s_lst[i] == null) continue;

                if (s_lst[i].tarObj.Equals(s_obj) && s_lst[i].motionTp.Equals(s_motionTp)) return s_lst[i];
            }

            return null;
        }
        //ㅡㅡㅡㅡㅡ
        public static int GetMotionEffBufferIdxByObj(GameObject s_obj, string s_motionTp, List<MEffBuffer> s_lst)
        {
            // Same match rule as GetMotionEffBufferByObj, but it returns the slot index, or -1
            // when nothing matches.
            for (int i = 0; i < s_lst.Count; i++)
            {
                if (s_lst[i] == null) continue;

                if (s_lst[i].tarObj.Equals(s_obj) && s_lst[i].motionTp.Equals(s_motionTp)) return i;
            }

            return -1;
        }

        /// <summary>
        /// Reuses the first null slot that finished animations left behind, so the list grows only
        /// when every slot is occupied.
        /// </summary>
        public static void AddObj(MEffBuffer s_MEffB, List<MEffBuffer> s_lst)
        {
            //NULL을 찾았으면 그곳에 저장합니다.
            for (int i = 0; i < s_lst.Count; i++)
            {
                if (s_lst[i] == null)
                {
                    s_lst[i] = s_MEffB;
                    return;
                }
            }

            //NULL을 못 찾으면 그냥 뒤에 붙입니다.
            s_lst.Add(s_MEffB);
        }
        /// <summary>
        /// An object with no matching entry leaves the list untouched.
        /// </summary>
        public static void DelObjByObj(GameObject s_obj, string s_motionTp, List<MEffBuffer> s_lst)
        {
            int t_idx = GetMotionEffBufferIdxByObj(s_obj, s_motionTp, s_lst);

            if (t_idx >= 0) s_lst[t_idx] = null;
        }
        //ㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡ
        //ㅡㅡㅡㅡㅡ
        //대상 객체가 0.9배로 작아졌다가 원래 크기로 돌아오기를 반복시킵니다.
        static IEnumerator OnMotionEffect_ScaleInOut(GameObject s_tarObj, Vector3 s_orgnScale, int _count=0, float _seconds = 1.0f, float _speed = 1.0f)
        {
            // The transform is captured once. The null checks below rely on Unity's overloaded
            // comparison, which lets the loop keep running harmlessly if the target is destroyed
            // mid-animation.
            Transform transform = s_tarObj.transform;
            List<Vector3> listvec3 = new List<Vector3>();
            Vector3 v3Tmp;

            v3Tmp = new Vector3();


            // Builds the targets from the recorded original scale, not the current one. For an
            // original of (2,2,2) the targets are (1.8,1.8,1.8) and then (2,2,2).
            Vector3 t_scl = new Vector3(s_orgnScale.x, s_orgnScale.y, s_orgnScale.z);
            v3Tmp = new Vector3(t_scl.x * .9f, t_scl.y * .9f, t_scl.z * .9f);
            listvec3.Add(v3Tmp);

            v3Tmp = new Vector3(t_scl.x, t_scl.y, t_scl.z);
            listvec3.Add(v3Tmp);


            float currentTime = 0f;
            // A count of 0 or below still plays one shrink-and-return cycle.
            _count = Mathf.Max(1, _count);

            for (int j = 0; j < _count; j++)
            {
                for (int i = 0; i < listvec3.Count; i++)
                {
                    // Each target gets an equal share of _seconds in scaled time, and _speed
                    // stretches time. With _seconds 1, two targets and _speed 2, each step lasts
                    // about 0.25 real seconds at timeScale 1.
                    while (currentTime < _seconds / listvec3.Count)
                    {
                        currentTime += Time.deltaTime * Time.timeScale * _speed;

                        if (transform != null)
                        {
                            // The lerp starts from the current scale each frame, which eases
                            // toward the target rather than moving linearly. Its factor is
                            // currentTime/(_seconds*Count), so with _seconds 1 it reaches only
                            // about 0.25 by the end of a step.
                            transform.localScale = Vector3.Lerp(transform.localScale, listvec3[i], currentTime / _seconds / listvec3.Count);
                        }

                        yield return null;
                    }
                    if (transform != null)
                    {
                        // A lerp factor of 1 returns the target exactly, which snaps away what the
                        // eased frames left short.
                        transform.localScale = Vector3.Lerp(transform.localScale, listvec3[i], 1);
                    }
                    currentTime = 0f;
                }
            }

            // Leaves the object at its original scale even if the loop ended early.
            if (transform != null) { transform.localScale = listvec3[listvec3.Count - 1]; }

            // Frees the tracking slot, so the next MotionEffect_1 call records the scale the
            // object has then.
            DelObjByObj(s_tarObj, "MOTION_SCALEINOUT", tarEff1Lst);
        }
        //대상 객체의 크기를 0.9배 1로 애니메이션 _count만큼
        public static IEnumerator MotionEffect_1(GameObject gameObject, int _count = 0, float _seconds = 1.0f, float _speed = 1.0f)
        {
            // Nothing happens when the target is null.
            if (gameObject == null) yield break;
            if (gameObject != null)
            {
                Transform transform = gameObject.GetComponent<Transform>();
                List<Vector3> listvec3 = new List<Vector3>();
                MEffBuffer t_MEffBuff = null;


                //같은 타겟의 같은 모션이 있는지 확인합니다.
                t_MEffBuff = MotionEffect.GetMotionEffBufferByObj(gameObject, "MOTION_SCALEINOUT", tarEff1Lst);
                // If an animation is already running on this object, it is stopped and its
                // recorded original scale is kept. This makes the restart aim at the true size
                // rather than a half-shrunk one.
                if (t_MEffBuff != null)
                {
                    instance.StopCoroutine(t_MEffBuff.coroutineFunc);
                }
                else
                {
                    t_MEffBuff = new MEffBuffer();
                    t_MEffBuff.tarObj = gameObject;
                    // The original scale is captured only when the entry is first registered.
                    t_MEffBuff.orgnVctr = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
                    t_MEffBuff.motionTp = "MOTION_SCALEINOUT";

                    MotionEffect.AddObj(t_MEffBuff, tarEff1Lst);
                }

                // The new coroutine runs on the singleton host, so it outlives the caller.
                // MotionEffect_1 itself finishes on its first MoveNext.
                t_MEffBuff.coroutineFunc = OnMotionEffect_ScaleInOut(gameObject, t_MEffBuff.orgnVctr, _count, _seconds, _speed);
                instance.StartCoroutine(t_MEffBuff.coroutineFunc);
            }
        }
        //======= 삭제.
        //제자리에서 투명해지는 삭제모션
        public static IEnumerator MotionEffect_Disappear(GameObject gameObject, float _seconds = 0.5f)
        {
            if (gameObject == null) yield break;


            Transform transform = gameObject.GetComponent<Transform>();

            //색상 지정
            List<uint> t_clrLst = new List<uint>();
            // The loop splits each packed entry, taking the low 24 bits as the RGB target and the
            // top 8 bits as the alpha. The second entry therefore ends with alpha 0.
            t_clrLst.Add(0xFFFFFF00);
            t_clrLst.Add(0x00FFFFFF); //투명한 색으로.


            float currentTime = 0f;
            // The fade runs as two phases of _seconds/2 each, played in list order.
            for (int i = 0; i < t_clrLst.Count; i++)
            {
                //모션 시작 전, FROM, TO 급을 미리 색상별로 만든다.
                uint t_dstInt24 = t_clrLst[i] & 0x00FFFFFF;
                uint t_dstAlpha = t_clrLst[i] >> 24;
                // The target RGB is stored as a single integer in x, so Vector3.Lerp interpolates
                // the packed number, not each channel separately. The alpha, from 0 to 255, is
                // stored in y.
                Vector3 t_dstVctr = new Vector3
                    (
                    (float)(t_dstInt24),
                    (float)(t_dstAlpha),         //예: FF00 0000   ==> FF.
                    0
                    );

                // GetComponentsInChildren includes the target itself. The renderers are gathered
                // once per phase, so renderers added during a phase are not faded until the next
                // one.
                Component[] t_arrCmpnt = gameObject.GetComponentsInChildren<CanvasRenderer>();

                while (currentTime < _seconds / t_clrLst.Count)
                {
                    currentTime += Time.deltaTime * Time.timeScale;

                    // Each frame the current colour comes from the root's own CanvasRenderer, so
                    // the root must have one. Every child is then set from the root's colour
                    // rather than from its own.
                    uint t_clrCur = ColorUtil.ColorToInt32(gameObject.GetComponent<CanvasRenderer>().GetColor());
                    uint t_curInt24 = (t_clrCur & 0x00FFFFFF);
                    uint t_curAlpha = t_clrCur >> 24;
                    Vector3 t_curVctr = new Vector3
                        (
                        (float)(t_curInt24),
                        (float)(t_curAlpha),           //예: FF.
                        0
                        );

                    Vector3 t_srcDstVctr = Vector3.Lerp(t_curVctr, t_dstVctr, currentTime / _seconds / t_clrLst.Count);


                    Color t_color = ColorUtil.ToRGB((uint)t_srcDstVctr.x);

                    foreach (CanvasRenderer t_cv in t_arrCmpnt)
                    {
                        // Converts the interpolated 0–255 alpha into Unity's 0–1 range.
                        t_color.a = (uint)t_srcDstVctr.y / 255f;

                        t_cv.SetColor(t_color);
                    }
                    yield return null;
                }

                // Ends the phase with every renderer set exactly to the phase target.
                foreach (CanvasRenderer t_cv in t_arrCmpnt)
                {
                    Color t_color = ColorUtil.ToRGB(t_dstInt24);


                    t_color.a = t_dstAlpha / 255f;

                    t_cv.SetColor(t_color);
                }

                currentTime = 0f;
            }
        }
        //----------------
        static public IEnumerator MotionEff_Bigger(GameObject gameObject, int _count = 0, float _seconds = 0.5f, float _scale = 1.4f)
        {
            if (gameObject == null) yield break;

            Transform transform = gameObject.GetComponent<Transform>();

            //주어진 스케일(n)에 따라 n배 커지는 좌표(s1)와, 원래 좌표(s2)를 만든다.
            List<Vector3> listvec3 = new List<Vector3>();
            Vector3 v3Tmp;

            v3Tmp = new Vector3();

            // Both targets come from the scale at call time, for example 1 with _scale 1.4 gives
            // 1.4 and then 1. Nothing is tracked, so a second call made mid-animation takes the
            // enlarged scale as its base.
            v3Tmp = new Vector3(transform.localScale.x*_scale, transform.localScale.y * _scale, transform.localScale.z * _scale);
            listvec3.Add(v3Tmp);

            v3Tmp = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
            listvec3.Add(v3Tmp);


            float currentTime = 0f;
            // The default _count of 0 still plays one grow-and-return pulse.
            _count = Mathf.Max(1, _count);

            for (int j = 0; j < _count; j++)
            {
                for (int i = 0; i < listvec3.Count; i++)
                {
                    // Unlike the scale-in-out animation, time here is not multiplied by any speed
                    // factor.
                    while (currentTime < _seconds / listvec3.Count)
                    {
                        currentTime += Time.deltaTime * Time.timeScale;

                        transform.localScale = Vector3.Lerp(transform.localScale, listvec3[i], currentTime / _seconds / listvec3.Count);

                        yield return null;
                    }

                    // Snaps exactly onto the target before the next step starts.
                    transform.localScale = Vector3.Lerp(transform.localScale, listvec3[i], 1);
                    currentTime = 0f;
                }
            }
        }

        static public IEnumerator MotionEff_ScaleTo(GameObject gameObject, float _seconds = 0.5f, float _scale = 1.4f)
        {
            if (gameObject == null) yield break;

            Transform transform = gameObject.GetComponent<Transform>();

            //주어진 스케일(n)에 따라 n배 커지는 좌표
            Vector3 tarScale = new Vector3(transform.localScale.x * _scale, transform.localScale.y * _scale, transform.localScale.z * _scale);

            float currentTime = 0f;
            while (currentTime < _seconds)
            {
                currentTime += Time.deltaTime * Time.timeScale;

                // On the last frame currentTime/_seconds is at least 1, and Vector3.Lerp clamps
                // it, so the object lands exactly on the target without a separate snap.
                if (transform != null) { transform.localScale = Vector3.Lerp(transform.localScale, tarScale, currentTime / _seconds); }

                yield return null;
            }
        }
        static public IEnumerator MotionEffect_3(GameObject gameObject, int _count = 0, float _seconds = 0.5f, float _speed = 1.0f)
        {
            if (gameObject == null) yield break;


            Transform transform = gameObject.GetComponent<Transform>();

            List<Transform> listTransform = new List<Transform>();

            Transform t1;
            t1 = new GameObject().transform;
            for (int i = 0; i < 2; i++)
            {
                t1.localPosition = Vector3.zero;
                t1.localRotation = Quaternion.Euler(Vector3.zero);
                t1.localScale = Vector3.zero;
                listTransform.Add(t1);
            }

            bool isLoop = false;
            float currentTime = 0f;

            // A _count of 0 loops until the coroutine is stopped externally, while a negative
            // count ends at once.
            if (_count == 0)
            {
                // 무한 루프.
                isLoop = true;
                while (isLoop)
                {
                    for (int i = 0; i < listTransform.Count; i++)
                    {
                        while (currentTime < _seconds / listTransform.Count)
                        {
                            currentTime += Time.deltaTime * Time.timeScale * _speed;

                            yield return null;
                        }

                        currentTime = 0f;
                    }
                }
            }
            else if (_count > 0)
            {
                // 유한 반복.
                for (int j = 0; j < _count; j++)
                {
                    for (int i = 0; i < listTransform.Count; i++)
                    {
                        while (currentTime < _seconds / listTransform.Count)
                        {
                            currentTime += Time.deltaTime * Time.timeScale * _speed;

                            yield return null;
                        }

                        currentTime = 0f;
                    }
                }
            }
        }
    }
}
