/*
 * Shakes a set of Transforms by nudging each one toward its recorded rest position plus a random
 * offset, then puts them back. Awake records world and local positions for every target. Shake
 * picks one of two coroutines by group type, while ShakeHorizontal first re-records positions when
 * idle. Each coroutine counts down the remaining time every frame; whenever the pulse timer runs
 * out, it shrinks the amplitude, draws one random vector and lerps each target toward origin plus
 * that vector. When time runs out, EndOfShaking restores the targets and clears the shaking flag
 * so a later call can start a new coroutine.
 */
using UnityEngine;
using System.Collections;

namespace Util
{
    public class CameraShaker : MonoBehaviour
    {

        [SerializeField]
        private float _shakeDuration = 0.6f;
        [SerializeField]
        private float _shakeAmount = 1.0f;
        /// <summary>
        /// Lerp factor applied on each pulse: 0.08 moves a target 8% of the way from where it is
        /// toward origin plus offset, so small values give soft, lagging motion.
        /// </summary>
        [SerializeField]
        private float _toughness = 0.08f;
        /// <summary>
        /// Seconds between random offsets; at 60 fps a frame lasts about 0.0167 s, which is longer
        /// than the default 0.01, so a new offset is drawn every frame.
        /// </summary>
        [SerializeField]
        private float _pulse = 0.01f;
        /// <summary>
        /// Multiplied into the amplitude on every pulse before the offset is drawn: starting at 1.0
        /// with 0.95, the offsets use 0.95, then 0.9025, and so on.
        /// </summary>
        [SerializeField]
        private float _decreaseFactor = 0.95f;
        [SerializeField]
        private SPACE_TYPE _spaceType;
        [SerializeField]
        private GROUP_TYPE _groupType;
        [SerializeField]
        private SHAKE_TYPE _shakeType;
        [SerializeField]
        private Transform[] _targets;

        /// <summary>
        /// The full position, z included, is captured, and EndOfShaking restores it.
        /// </summary>
        private Vector3[] _originPosition;
        /// <summary>
        /// Indexed like _targets and filled in Awake, so both origin arrays must keep the same
        /// length as the target array.
        /// </summary>
        private Vector3[] _originLocalPosition;

        /// <summary>
        /// Seconds still to shake; set from shakeDuration by Shake and ShakeHorizontal, decremented
        /// by the running coroutine and zeroed by EndOfShaking.
        /// </summary>
        private float _shakeDurationValue;
        private float _crntShakeAmount;
        /// <summary>
        /// Starts at 0, so the first frame of the first shake already fires a pulse.
        /// </summary>
        private float _remainPulse;

        /// <summary>
        /// Each coroutine exits on entry while this is set, so at most one shake loop runs at a
        /// time.
        /// </summary>
        private bool _isShaking;

        public SPACE_TYPE spaceType
        {
            get { return _spaceType; }
            set { _spaceType = value; }
        }

        public GROUP_TYPE groupType
        {
            get { return _groupType; }
            set { _groupType = value; }
        }

        public SHAKE_TYPE shakeType
        {
            get { return _shakeType; }
            set { _shakeType = value; }
        }

        public float shakeDuration
        {
            get { return _shakeDuration; }
            set { _shakeDuration = value; }
        }

        public float shakeAmount
        {
            get { return _shakeAmount; }
            set { _shakeAmount = value; }
        }

        /** 물건의 경도 */
        public float toughness
        {
            get { return _toughness; }
            set { _toughness = value; }
        }

        public float pulse
        {
            get { return _pulse; }
            set { _pulse = value; }
        }

        /** 진폭의 감소 계수 */
        public float decreaseFactor
        {
            get { return _decreaseFactor; }
            set { _decreaseFactor = value; }
        }

        public Transform[] targets
        {
            get { return _targets; }
            set { _targets = value; }
        }

        public bool isShaking
        {
            get { return _isShaking; }
        }


        /// <summary>
        /// Clears and re-records the rest positions from where the targets are now, so a horizontal
        /// shake centres on their current placement.
        /// </summary>
        private void Init()
        {
            _originPosition = null;
            _originLocalPosition = null;
            Awake();
        }

        public void ShakeHorizontal()
        {
            // Skipped while a shake is running, because the targets are displaced then and
            // recording them would shift the rest positions.
            if (!_isShaking) Init();
            _shakeDurationValue = _shakeDuration;
            _crntShakeAmount = shakeAmount;
            // The coroutine is started by name, so renaming ShakingHorizontal breaks this call
            // only at run time. If a shake is already running, the new coroutine exits at once,
            // and the duration and amplitude reset above extend the running one instead.
            StartCoroutine("ShakingHorizontal");
        }

        /// <summary>
        /// Records positions for every target when the component loads; targets assigned later
        /// through the property are not recorded until Init runs.
        /// </summary>
        private void Awake()
        {
            _originPosition = new Vector3[targets.Length];
            _originLocalPosition = new Vector3[targets.Length];

            for (int i = 0; i < targets.Length; i++)
            {
                _originPosition[i] = targets[i].position;
                _originLocalPosition[i] = targets[i].localPosition;
            }

        }

        public void Shake()
        {
            // Unlike ShakeHorizontal, this does not re-record rest positions, so the shake centres
            // on the positions taken in Awake or in the last Init.
            _shakeDurationValue = shakeDuration;
            _crntShakeAmount = shakeAmount;

            // WITH selects the all-axis coroutine; any other group type selects the x-only one.
            // Calling this mid-shake resets the timer and amplitude of the running coroutine.
            if (_groupType.Equals(GROUP_TYPE.WITH))
                StartCoroutine("ShakingWith");
            else
                StartCoroutine("ShakingAlone");
        }

        /** 진동 하는 중 */
        private IEnumerator ShakingWith()
        {
            if (_isShaking) yield break;
            _isShaking = true;

            while (_shakeDurationValue > 0)
            {

                // The duration is checked before it is decremented, so a positive value runs at
                // least one frame, and a zero or negative value goes straight to EndOfShaking.
                _shakeDurationValue -= Time.deltaTime;
                _remainPulse -= Time.deltaTime;

                if (_remainPulse <= 0)
                {
                    _crntShakeAmount *= _decreaseFactor;

                    // One offset is drawn per pulse and added to every target, so all targets move
                    // the same amount in the same direction.
                    Vector3 rand = Random.insideUnitSphere * _crntShakeAmount;

                    for (int i = 0; i < _targets.Length; i++)
                    {
                        if (_spaceType.Equals(SPACE_TYPE.LOCAL))
                        {
                            // Lerping from the current position instead of jumping makes each
                            // target drift; with toughness 0.08 and a 1.0 offset, a target moves
                            // 0.08 units on that pulse.
                            _targets[i].localPosition = Vector3.Lerp(_targets[i].localPosition, _originLocalPosition[i] + rand, _toughness);
                        }
                        else
                        {
                            _targets[i].position = Vector3.Lerp(_targets[i].position, _originPosition[i] + rand, _toughness);
                        }
                    }

                    // Reset to a full interval instead of carrying the overshoot, so at most one
                    // pulse fires per frame.
                    _remainPulse = this.pulse;
                }

                yield return null;
            }

            EndOfShaking();
            Debug.Log("CameraShaker.ShakingWith.2  end");
        }

        /** 각자 별로 흔들림 */
        private IEnumerator ShakingAlone()
        {
            if (_isShaking) yield break;
            _isShaking = true;

            while (_shakeDurationValue > 0)
            {

                _shakeDurationValue -= Time.deltaTime;
                _remainPulse -= Time.deltaTime;

                if (_remainPulse <= 0)
                {
                    _crntShakeAmount *= _decreaseFactor;

                    Vector3 rand = Random.insideUnitSphere * _crntShakeAmount;
                    // Zeroing y and z keeps the motion on the x axis; the offset's size is then at
                    // most the amplitude and often less.
                    rand.y = 0;
                    rand.z = 0;

                    for (int i = 0; i < _targets.Length; i++)
                    {
                        if (_spaceType.Equals(SPACE_TYPE.LOCAL))
                        {
                            _targets[i].localPosition = Vector3.Lerp(_targets[i].localPosition, _originLocalPosition[i] + rand, _toughness);
                        }
                        else
                        {
                            _targets[i].position = Vector3.Lerp(_targets[i].position, _originPosition[i] + rand, _toughness);
                        }
                    }

                    _remainPulse = this.pulse;
                }

                yield return null;
            }

            EndOfShaking();
        }

        /** 각자 별로 좌우 흔들림 */
        private IEnumerator ShakingHorizontal()
        {
            if (_isShaking) yield break;
            _isShaking = true;

            while (_shakeDurationValue > 0)
            {

                _shakeDurationValue -= Time.deltaTime;
                _remainPulse -= Time.deltaTime;

                if (_remainPulse <= 0)
                {
                    _crntShakeAmount *= _decreaseFactor;

                    Vector3 rand = Random.insideUnitSphere * _crntShakeAmount;
                    rand.y = 0;
                    rand.z = 0;

                    for (int i = 0; i < _targets.Length; i++)
                    {
                        if (_spaceType.Equals(SPACE_TYPE.LOCAL))
                        {
                            _targets[i].localPosition = Vector3.Lerp(_targets[i].localPosition, _originLocalPosition[i] + rand, _toughness);
                        }
                        else
                        {
                            _targets[i].position = Vector3.Lerp(_targets[i].position, _originPosition[i] + rand, _toughness);
                        }
                    }

                    _remainPulse = this.pulse;
                }

                yield return null;
            }

            EndOfShaking();
        }

        /** 흔들림 끝 */
        private void EndOfShaking()
        {
            // World position is written first and local position last, so the local write decides
            // where each target ends up.
            for (int i = 0; i < _targets.Length; i++)
            {
                _targets[i].position = _originPosition[i];
                _targets[i].localPosition = _originLocalPosition[i];
            }
            // Zeroing the timer and clearing the flag let the next call start a fresh coroutine.
            _shakeDurationValue = 0;
            _isShaking = false;
        }
    }
}
