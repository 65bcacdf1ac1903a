using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    /// <summary>
    /// 망치 3가지 BBONG (삑삑이) IRON (쇠) TREE (나무)
    /// 망치 타입별 오브젝트 교체 및 마우스 위치 추적, 가격 연출 
    /// </summary>
    public class MoleHammer : MonoBehaviour
    {
        /// <summary>
        /// bbong hammer
        /// </summary>
        [SerializeField]
        private RectTransform _hammer1;
        /// <summary>
        /// bbong hammer - head
        /// </summary>
        [SerializeField]
        private RectTransform _hammerHead1;

        /// <summary>
        /// iron hammer
        /// </summary>
        [SerializeField]
        private RectTransform _hammer2;
        /// <summary>
        /// iron hammer - head
        /// </summary>
        [SerializeField]
        private RectTransform _hammerHead2;

        /// <summary>
        /// tree hammer
        /// </summary>
        [SerializeField]
        private RectTransform _hammer3;
        /// <summary>
        /// tree hammer - head
        /// </summary>
        [SerializeField]
        private RectTransform _hammerHead3;

        /// <summary>
        /// These stay null until the first valid SetHammer.
        /// </summary>
        private RectTransform _currentHammer;
        private RectTransform _currentHammerHead;

        private Coroutine _headHitCoroutine;

        private void Awake()
        {
            // The pivot near the top-left is the point placed on the pointer, and the 45-degree
            // swing rotates around it.
            _hammer1.pivot = new Vector2(0.2f, 0.8f);
            _hammer2.pivot = new Vector2(0.2f, 0.8f);
            _hammer3.pivot = new Vector2(0.2f, 0.8f);

            // MoleManager.Instance must exist before this Awake runs.
            SetHammer(MoleManager.Instance.CurrentHammerType);
            // Subscriptions live from Awake to OnDestroy, not OnEnable/OnDisable, so a hidden
            // hammer still receives the show event that reactivates it.
            DirectEvent.OnMoleChangeSceneStateEnter += OnMoleChangeSceneStateEnter;
            DirectEvent.OnMoleHammerShow += OnMoleHammerShow;
            DirectEvent.OnMoleHammerChanged += OnMoleHammerChanged;
        }

        private void OnDestroy()
        {
            DirectEvent.OnMoleChangeSceneStateEnter -= OnMoleChangeSceneStateEnter;
            DirectEvent.OnMoleHammerShow -= OnMoleHammerShow;
            DirectEvent.OnMoleHammerChanged -= OnMoleHammerChanged;
        }

        /// <summary>
        /// 가격 연출 정지 / 망치 반투명 처리
        /// </summary>
        private void StopHammerInitCoroutine()
        {
            if (_headHitCoroutine != null)
            {
                StopCoroutine(_headHitCoroutine);
                _headHitCoroutine = null;
            }
            // The hammer is semi-transparent whenever it is not mid-swing.
            SetHammerTransparency(true);
        }

        /// <summary>
        /// 망치 타입 교체 / 망치 활성화
        /// </summary>
        /// <param name="hammerType"></param>
        private void SetHammer(MoleManager.HammerType hammerType)
        {
            // 교체 중에 이전 타입 망치 비활성화
            if (_currentHammer != null)
            {
                _currentHammer.gameObject.SetActive(false);
            }


            switch (hammerType)
            {
                case MoleManager.HammerType.BBONG:
                    _currentHammer = _hammer1;
                    _currentHammerHead = _hammerHead1;
                    break;
                case MoleManager.HammerType.IRON:
                    _currentHammer = _hammer2;
                    _currentHammerHead = _hammerHead2;
                    break;
                case MoleManager.HammerType.TREE:
                    _currentHammer = _hammer3;
                    _currentHammerHead = _hammerHead3;
                    break;
                default:
                    Debug.LogError("Not deal with HammerType : " + hammerType);
                    break;
            }

            _currentHammer.gameObject.SetActive(true);
        }

        /// <summary>
        /// 해당 화면 좌표를 기준으로  UI Canvas 를 참고로 해당 필드 좌표로 변경
        /// </summary>
        /// <param name="position"></param>
        private void UpdateHammerPosition(Vector2 position)
        {
            Vector2 localPoint;
            var isConvert = RectTransformUtility.ScreenPointToLocalPointInRectangle(MoleManager.Instance.Canvas.transform as RectTransform, position, MoleManager.Instance.Canvas.worldCamera, out localPoint);
            if (isConvert)
            {
                _currentHammer.anchoredPosition = localPoint;
            }
        }

        /// <summary>
        /// 망치 반투명 여부 설정, 0.5f 는 반투명 
        /// </summary>
        /// <param name="isTransparency"></param>
        private void SetHammerTransparency(bool isTransparency)
        {
            if (_currentHammer == null)
            {
                return;
            }

            // Only alpha changes, and the image's RGB is kept.
            Image image = _currentHammer.GetComponent<Image>();
            if (image == null)
            {
                return;
            }

            if (isTransparency)
            {
                image.color = new Color(image.color.r, image.color.g, image.color.b, 0.5f);
            }
            else
            {
                image.color = new Color(image.color.r, image.color.g, image.color.b, 1f);
            }
        }

        /// <summary>
        /// 마우스 포인터 위치 갱신 및 클릭 처리 
        /// </summary>
        private void Update()
        {
            // The hammer follows the pointer every frame except during a swing.
            var position = (Vector2)Input.mousePosition;
            OnPointerMove(position);

            // 마우스 클릭 
            if (Input.GetMouseButtonDown(0))
            {
                OnPointerDown(position);
            }
        }

        /// <summary>
        /// 마우스 클릭 이벤트 처리 
        /// </summary>
        public void OnPointerDown(Vector2 position)
        {
            // Clicks are ignored while paused. The scaled WaitForSeconds would never finish at
            // timeScale 0.
            if (Time.timeScale == 0)
            {
                return;
            }

            // A new click cancels the previous swing, so rapid clicks restart the 0.5s timer.
            StopHammerInitCoroutine();

            UpdateHammerPosition(position);
            // The hammer is tilted before the head position is read, so effects spawn at the
            // tilted head.
            _currentHammer.transform.localEulerAngles = new Vector3(0, 0, 45);
            
            MoleManager.Instance.HammerHeadPosition = _currentHammerHead.transform.position;
            // Outside the playing state the head position is still stored, but the hammer snaps
            // upright and no smash is sent.
            if (MoleManager.Instance.MoleSceneFsm.ActivatedState is MoleSceneStatePlaying == false)
            {
                _currentHammer.transform.localEulerAngles = new Vector3(0, 0, 0);
                return;
            }

            _currentHammer.transform.localEulerAngles = new Vector3(0, 0, 45);
            // Canvas.worldCamera is dereferenced here, so it must not be null.
            DirectEvent.MoleHammerSmash(MoleManager.Instance.Canvas.worldCamera.WorldToScreenPoint(_currentHammerHead.transform.position), _currentHammerHead);

            // The hammer is fully opaque during the swing.
            SetHammerTransparency(false);

            // StartCoroutine is only called while the GameObject is active.
            if (gameObject.activeSelf == true)
            {
                _headHitCoroutine = StartCoroutine(OnHammerHit());
            }
        }

        /// <summary>
        /// 가격 연출 중이 아닐 때 마우스 포인터 움직임 이벤트 처리 
        /// </summary>
        /// <param name="position"></param>
        public void OnPointerMove(Vector2 position)
        {
            if (_headHitCoroutine == null)
            {
                // 망치 위치 잡는 부분 
                UpdateHammerPosition(position);
            }
        }

        /// <summary>
        /// 가격 후 망치 각도와 반투명 0.5f 를 초기화하는 연출 
        /// </summary>
        private IEnumerator OnHammerHit()
        {
            // This uses scaled time, so the swing lasts 0.5s of game time.
            yield return new WaitForSeconds(0.5f);
            // 망치 각도 변경 부분(툭!)
            _currentHammer.transform.localEulerAngles = new Vector3(0, 0, 0);

            SetHammerTransparency(true);
            // Clearing the handle lets OnPointerMove follow the pointer again.
            _headHitCoroutine = null;
        }

        private void OnMoleChangeSceneStateEnter(System.Type stateType)
        {
            if (stateType == typeof(MoleSceneStatePlaying))
            {
                StopHammerInitCoroutine();
            }
        }

        private void OnMoleHammerShow(bool isShow)
        {
            if (isShow == false)
            {
                // The swing is stopped explicitly because deactivation would halt the coroutine
                // but leave the handle non-null, which would freeze pointer-following after the
                // hammer is shown again.
                StopHammerInitCoroutine();
            }

            gameObject.SetActive(isShow);
        }

        /// <summary>
        /// 망치 타입 변경 
        /// </summary>
        /// <param name="hammerType"></param>
        private void OnMoleHammerChanged(MoleManager.HammerType hammerType)
        {
            SetHammer(hammerType);
        }
    }
}
