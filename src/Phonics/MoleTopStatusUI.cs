/*
 * Draws the top bar of the mole game: best score, current score, coins and combo as image numbers,
 * plus a time bar, a pause button and three hammer toggles. Score and combo follow MoleManager's
 * notify events, the bar is recomputed from the time left every frame, and the values reset when
 * the scene enters MoleSceneStateEnter. The toggles write the chosen hammer into
 * MoleManager.CurrentHammerType.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class MoleTopStatusUI : MonoBehaviour
    {
        [SerializeField] private ImageNumber _topScore;
        [SerializeField] private ImageNumber _playScore;
        [SerializeField] private ImageNumber _coin;
        [SerializeField] private ImageNumber _comboCount;
        [SerializeField] private Slider _timeSlider;
        [SerializeField] private Sprite[] _timeSliderSprite;
        [SerializeField] private Button _pauseButton;
        [SerializeField] private Toggle _bbongHammerToggle;
        [SerializeField] private Toggle _ironHammerToggle;
        [SerializeField] private Toggle _treeHammerToggle;

        /// <summary>
        /// Displays start at 0 until the first state or score event arrives.
        /// </summary>
        private void Awake()
        {
            _topScore.SetNumber(0);
            _playScore.SetNumber(0);
            _coin.SetNumber(0);
            _comboCount.SetNumber(0);

            _pauseButton.onClick.AddListener(OnClickPause);
            _bbongHammerToggle.onValueChanged.AddListener(OnChangedBbongHammer);
            _ironHammerToggle.onValueChanged.AddListener(OnChangedIronHammer);
            _treeHammerToggle.onValueChanged.AddListener(OnChangedTreeHammer);

            DirectEvent.OnMoleChangeSceneStateEnter += OnMoleChangeSceneStateEnter;
            DirectEvent.OnMoleNotifyCurrentScore += OnMoleNotifyCurrentScore;
            DirectEvent.OnMoleNotifyCurrentComboCount += OnMoleNotifyCurrentComboCount;
        }

        private void OnDestroy()
        {
            DirectEvent.OnMoleChangeSceneStateEnter -= OnMoleChangeSceneStateEnter;
            DirectEvent.OnMoleNotifyCurrentScore -= OnMoleNotifyCurrentScore;
            DirectEvent.OnMoleNotifyCurrentComboCount -= OnMoleNotifyCurrentComboCount;
        }

        private void Update()
        {
            // The fill is the fraction of time left, and its sprite follows the same quarter
            // thresholds the Playing state uses for auto speed. For example, 30 of 60 seconds
            // gives 0.5 and sprite 1, and _timeSliderSprite needs four entries.
            _timeSlider.value = MoleManager.Instance.PlayLeftTime / MoleManager.Instance.PlayTime;
            if (_timeSlider.value >= 0.75f)
            {
                _timeSlider.image.sprite = _timeSliderSprite[0];
            }
            else if (_timeSlider.value >= 0.50f)
            {
                _timeSlider.image.sprite = _timeSliderSprite[1];
            }
            else if (_timeSlider.value >= 0.25f)
            {
                _timeSlider.image.sprite = _timeSliderSprite[2];
            }
            else
            {
                _timeSlider.image.sprite = _timeSliderSprite[3];
            }
        }

        /// <summary>
        /// Pausing goes through a DirectEvent, which MolePauseUI handles by freezing time and
        /// showing its panel.
        /// </summary>
        private void OnClickPause()
        {
            SoundManager.instance.OnEffectSoundPlay("eff_menu_touch");
            DirectEvent.Pause(isPause: true);
        }

        /// <summary>
        /// Only turning a toggle on sets the hammer; turning one off changes nothing.
        /// </summary>
        private void OnChangedBbongHammer(bool isOn)
        {
            if (isOn)
            {
                MoleManager.Instance.CurrentHammerType = MoleManager.HammerType.BBONG;
            }
        }

        private void OnChangedIronHammer(bool isOn)
        {
            if (isOn)
            {
                MoleManager.Instance.CurrentHammerType = MoleManager.HammerType.IRON;
            }
        }

        private void OnChangedTreeHammer(bool isOn)
        {
            if (isOn)
            {
                MoleManager.Instance.CurrentHammerType = MoleManager.HammerType.TREE;
            }
        }

        private void OnMoleNotifyCurrentScore(int currentScore)
        {
            _playScore.SetNumber(currentScore);
        }

        /// <summary>
        /// Entering the Enter state starts a fresh round on screen: play score and combo go to 0,
        /// while the best score and coin total come from DataMoleOption.
        /// </summary>
        private void OnMoleChangeSceneStateEnter(System.Type stateType)
        {
            if (stateType == typeof(MoleSceneStateEnter))
            {
                _topScore.SetNumber(App.Inst.dataMgr.dataMoleOption.TopScore);
                _playScore.SetNumber(0);
                _coin.SetNumber(App.Inst.dataMgr.dataMoleOption.TotalClingCoin);
                _comboCount.SetNumber(0);
            }
        }

        private void OnMoleNotifyCurrentComboCount(int currentComboCount)
        {
            _comboCount.SetNumber(currentComboCount);
        }
    }
}
