/*
 * Runs the end-of-round result panel. When the Result scene state fires MoleShowResult, it shows
 * the panel with a firework effect, fills in scores and coins from DataMoleOption and MoleManager,
 * and plays the frame tween. Retry hides the panel and opens the mole setting popup, close goes to
 * the UnitList scene, and entering MoleSceneStateEnter hides the panel for a new round.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class MoleResultUI : MonoBehaviour
    {
        [SerializeField] private GameObject _panel;
        [SerializeField] private DOTweenAnimation _frameTween;
        [SerializeField] private ImageNumber _oldTopScoreNumber;
        [SerializeField] private ImageNumber _newTopScoreNumber;
        [SerializeField] private ImageNumber _playScoreNumber;
        [SerializeField] private ImageNumber _coinNumber;
        [SerializeField] private ImageNumber _totalCoinNumber;
        [SerializeField] private Button _retryButton;
        [SerializeField] private Button _closeButton;

        private GameObject _resultEffect;

        private void Awake()
        {
            _retryButton.onClick.AddListener(OnClickRetryButton);
            _closeButton.onClick.AddListener(OnClickCloseButton);
            DirectEvent.OnMoleChangeSceneStateEnter += OnMoleChangeSceneStateEnter;

            DirectEvent.OnMoleShowResult += OnMoleShowResult;
        }

        private void OnDestroy()
        {
            DirectEvent.OnMoleChangeSceneStateEnter -= OnMoleChangeSceneStateEnter;
            DirectEvent.OnMoleShowResult -= OnMoleShowResult;
        }

        /// <summary>
        /// The popup takes unit and lesson numbers one higher than the stored start indices. A
        /// callback number below 1 brings the result panel back.
        /// </summary>
        private void OnClickRetryButton()
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch");
            ShowResultPanel(false);

            DataMoleOption dataMoleOption = App.Inst.dataMgr.dataMoleOption;
            PopupMngr.DrawStepMoleSettingPopup(false, dataMoleOption.StartUnitIndex + 1, dataMoleOption.StartLessonIndex + 1, CallbackMoleSettingPopup);
        }

        /// <summary>
        /// Showing loads the firework effect once and keeps it until the panel is hidden, when it
        /// is destroyed. The delay coroutine is restarted so an earlier timer cannot reveal the
        /// buttons early.
        /// </summary>
        private void ShowResultPanel(bool isShow)
        {
            _panel.SetActive(isShow);
            if (isShow)
            {
                if (_resultEffect == null)
                {
                    _resultEffect = ResourceManager.Instance.LoadResouce("mole/effect/prefab/result_firework_01");
                }

                StopAllCoroutines();
                StartCoroutine(OnShow());
            }
            else
            {
                DestroyImmediate(_resultEffect);
                _resultEffect = null;
            }
        }

        private IEnumerator OnShow()
        {
            _retryButton.gameObject.SetActive(false);
            _closeButton.gameObject.SetActive(false);

            // Buttons stay hidden for 2 seconds of scaled time; the Result state sets
            // Time.timeScale to 1, so this is 2 real seconds.
            yield return new WaitForSeconds(2f);

            _retryButton.gameObject.SetActive(true);
            _closeButton.gameObject.SetActive(true);
        }

        private void CallbackMoleSettingPopup(int s_callbackNo)
        {
            if (s_callbackNo < 1)
            {
                ShowResultPanel(true);
            }
        }

        private void OnClickCloseButton()
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch");
            ShowResultPanel(false);

            Time.timeScale = 1f;
            DirectEvent.ChangeScene("UnitList");
        }

        private void OnMoleChangeSceneStateEnter(System.Type stateType)
        {
            if (stateType == typeof(MoleSceneStateEnter))
            {
                ShowResultPanel(false);
            }
        }

        /// <summary>
        /// The panel is shown before the numbers are set. The frame is shrunk to half size and
        /// rewound before playing so its tween starts from the same pose each time.
        /// </summary>
        private void OnMoleShowResult(bool isShow)
        {
            ShowResultPanel(isShow);

            if (!isShow)
            {
                return;
            }

            _oldTopScoreNumber.SetNumber(App.Inst.dataMgr.dataMoleOption.OldTopScore);
            _newTopScoreNumber.SetNumber(App.Inst.dataMgr.dataMoleOption.TopScore);
            _playScoreNumber.SetNumber(MoleManager.Instance.CurrentScore);
            _coinNumber.SetNumber(MoleManager.Instance.ResultAddedCoin);
            _totalCoinNumber.SetNumber(App.Inst.dataMgr.dataMoleOption.TotalClingCoin);

            _frameTween.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
            _frameTween.DORewind();
            _frameTween.DOPlay();
        }
    }
}
