/*
 * Holds the state of one mole-smashing round as a scene singleton: option values copied from
 * App.Inst.dataMgr.dataMoleOption, the time left, the score, coin and combo counters, the current
 * question index and the last smash flags. The scene states and UI reach it through Instance, and
 * each counter change is broadcast through a DirectEvent notification so the display can redraw.
 * Questions advance through PrepareNextQuestion, called directly by the Enter state or through the
 * delayed ReserveProgressnextQuestion coroutine. Reset rewinds everything, stops pending
 * coroutines and restarts the state machine at MoleSceneStateEnter.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Phonics
{
    public class MoleManager : MonoBehaviour
    {
        public enum HammerType
        {
            BBONG,
            IRON,
            TREE,
        }

        public const string V_MODE_DELIMITER = "*/*";
        public const int MAX_LEVEL_VISIBLE_HIDE_MOLE = 2;

        /// <summary>
        /// Assigned in Awake; the scene states read it directly, so it must be set before the state
        /// machine runs.
        /// </summary>
        public static MoleManager Instance;

        [SerializeField] private Canvas _canvas;
        [SerializeField] private MoleStage _moleStage;

        private MoleSceneFsm _moleSceneFsm;
        private HammerType _currentHammerType = HammerType.BBONG;
        private float _playLeftTime;
        private int _currentQuestionIndex = -1;
        private int _currentScore;
        private int _currentCoin;
        public int ResultAddedCoin;
        private int _currentComboCount;
        private Coroutine _reserveNextQuestionCoroutine;
        private Coroutine _slowMotionCoroutine;

        public Canvas Canvas => _canvas;
        public MoleStage MoleStage => _moleStage;
        public MoleSceneFsm MoleSceneFsm => _moleSceneFsm;

        public HammerType CurrentHammerType
        {
            get => _currentHammerType;
            set
            {
                _currentHammerType = value;

                DirectEvent.MoleHammerChanged(_currentHammerType);
            }
        }

        public float CurrentPlaySpeed { get; set; }
        public float PlayTime { get; private set; }

        /// <summary>
        /// The stored value is clamped to the range 0 to PlayTime; with PlayTime 60, assigning 65
        /// stores 60 and assigning -2 stores 0.
        /// </summary>
        public float PlayLeftTime
        {
            get => _playLeftTime;
            set
            {
                _playLeftTime = value;

                if (_playLeftTime < 0f)
                {
                    _playLeftTime = 0f;
                }
                else if (_playLeftTime > PlayTime)
                {
                    _playLeftTime = PlayTime;
                }
            }
        }

        public int CurrentScore => _currentScore;
        public int CurrentCoin => _currentCoin;
        public int CurrentComboCount => _currentComboCount;
        public int CurrentQuestionIndex => _currentQuestionIndex;

        public int CurrentLevel { get; set; }

        public bool HaveWrongSmash { get; set; }
        public Vector2 HammerHeadPosition { get; set; }

        public bool IsSmashedMole { get; set; }
        public Vector2 SmashedHammerHeadPosition { get; set; }
        /// <summary>
        /// Instance and the option values are set before the state machine is added and created, so
        /// state code reading MoleManager.Instance finds them ready.
        /// </summary>
        private void Awake()
        {
            Instance = this;

            ApplyMoleOption();

            _moleSceneFsm = gameObject.AddComponent<MoleSceneFsm>();
            _moleSceneFsm.Create();
        }

        private void OnDestroy()
        {
            if (_moleSceneFsm != null)
            {
                _moleSceneFsm.Delete();
                _moleSceneFsm = null;
            }
        }

        /// <summary>
        /// Restarts a round. Both pending coroutines are stopped so a queued question advance or
        /// slow-motion restore from the previous round cannot fire later. The index returns to -1
        /// so the Enter state's PrepareNextQuestion lands on question 0.
        /// </summary>
        public void Reset()
        {
            ApplyMoleOption();
            App.Inst.dataMgr.dataMoleOption.ResetData();

            _currentScore = 0;
            _currentCoin = 0;
            _currentComboCount = 0;
            _currentQuestionIndex = -1;

            IsSmashedMole = false;
            HaveWrongSmash = false;
            SmashedHammerHeadPosition = Vector2.zero;

            if (_reserveNextQuestionCoroutine != null)
            {
                StopCoroutine(_reserveNextQuestionCoroutine);
                _reserveNextQuestionCoroutine = null;
            }

            if (_slowMotionCoroutine != null)
            {
                StopCoroutine(_slowMotionCoroutine);
                _slowMotionCoroutine = null;
            }

            MoleSceneFsm.ChangeState<MoleSceneStateEnter>();
        }

        /// <summary>
        /// PlayTime is assigned before PlayLeftTime because that setter clamps against PlayTime; in
        /// the other order a longer new round would be cut to the old limit.
        /// </summary>
        private void ApplyMoleOption()
        {
            DataMoleOption dataMoleOption = App.Inst.dataMgr.dataMoleOption;

            CurrentPlaySpeed = dataMoleOption.CurrentPlaySpeed;
            PlayTime = dataMoleOption.PlayTime;
            PlayLeftTime = dataMoleOption.PlayTime;
            CurrentLevel = dataMoleOption.Level;
        }

        /// <summary>
        /// Positive scores get the current combo count as a bonus and negative ones do not, and the
        /// total is floored at 0. With combo 3, adding 10 adds 13, while adding -5 to a score of 3
        /// leaves 0.
        /// </summary>
        public void SetAddCurrentScore(int score)
        {
            if (score > 0)
            {
                score += _currentComboCount;
            }

            _currentScore += score;
            if (_currentScore < 0)
            {
                _currentScore = 0;
            }

            DirectEvent.MoleNotifyCurrentScore(_currentScore);
        }

        public void SetAddCurrentCoin(int coin)
        {
            _currentCoin += coin;
            if (_currentCoin < 0)
            {
                _currentCoin = 0;
            }

            DirectEvent.MoleNotifyCurrentCoin(_currentCoin);
        }

        public void SetAddCurrentComboCount()
        {
            ++_currentComboCount;

            DirectEvent.MoleNotifyCurrentComboCount(_currentComboCount);
        }

        public void SetClearCurrentComboCount()
        {
            _currentComboCount = 0;

            DirectEvent.MoleNotifyCurrentComboCount(_currentComboCount);
        }

        /// <summary>
        /// Returns the first word that is not a display word and still has hit points left. It
        /// returns null when the index is out of range or every such word is finished.
        /// </summary>
        public DataMoleOption.QuesionWord FindCurrentQuestionWord()
        {
            if (CurrentQuestionIndex < 0 || CurrentQuestionIndex >= App.Inst.dataMgr.dataMoleOption.QuestionList.Count)
            {
                return null;
            }

            DataMoleOption.Quesion quesion = App.Inst.dataMgr.dataMoleOption.QuestionList[CurrentQuestionIndex];
            DataMoleOption.QuesionWord find = null;
            foreach (DataMoleOption.QuesionWord item in quesion.questionWordList)
            {
                if (item.isDisplayWord == false && item.currentHitPoint < item.maxHitPoint)
                {
                    find = item;
                    break;
                }
            }

            return find;
        }

        /// <summary>
        /// Chooses the BGM by where CurrentPlaySpeed sits in PlaySpeedArray: index 0 plays the
        /// first track, 1 or 2 the middle one, and later indices the last. The match uses exact
        /// float equality, so a speed missing from the array leaves the current music playing.
        /// </summary>
        public void PlayBGM()
        {
            float[] playSpeedArray = App.Inst.dataMgr.dataMoleOption.PlaySpeedArray;
            for (int i = 0; i < playSpeedArray.Length; ++i)
            {
                if (CurrentPlaySpeed == playSpeedArray[i])
                {
                    if (i == 0)
                    {
                        SoundManager.instance.PlayBGM("mole/bgm/bg_tempo_1");
                    }
                    else if (i <= 2)
                    {
                        SoundManager.instance.PlayBGM("mole/bgm/bg_tempo_1_5");
                    }
                    else
                    {
                        SoundManager.instance.PlayBGM("mole/bgm/bg_tempo_2");
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Uses the same unfinished-word test as FindCurrentQuestionWord. An out-of-range index
        /// counts as not all right, and a question with no unfinished words counts as all right.
        /// </summary>
        public bool IsCurrentQuestionIsAllRight()
        {
            DataMoleOption dataMoleOption = App.Inst.dataMgr.dataMoleOption;

            if (_currentQuestionIndex < 0 || _currentQuestionIndex >= dataMoleOption.QuestionList.Count)
            {
                return false;
            }

            foreach (DataMoleOption.QuesionWord questionWord in dataMoleOption.QuestionList[_currentQuestionIndex].questionWordList)
            {
                if (questionWord.isDisplayWord == false && questionWord.currentHitPoint < questionWord.maxHitPoint)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Finishes every open word at once. The combo is raised first and then counted twice, once
        /// in the formula and again inside SetAddCurrentScore. With 3 words left and combo 2, combo
        /// becomes 3, addedScore is 3*5+3+20 = 38, and the score grows by 41.
        /// </summary>
        public void SetAllQuestionIsRight()
        {
            DataMoleOption dataMoleOption = App.Inst.dataMgr.dataMoleOption;

            if (_currentQuestionIndex < 0 || _currentQuestionIndex >= dataMoleOption.QuestionList.Count)
            {
                return;
            }

            int totalCount = 0;
            foreach (DataMoleOption.QuesionWord questionWord in dataMoleOption.QuestionList[_currentQuestionIndex].questionWordList)
            {
                if (questionWord.isDisplayWord == false && questionWord.currentHitPoint < questionWord.maxHitPoint)
                {
                    questionWord.currentHitPoint = questionWord.maxHitPoint;
                    ++totalCount;
                }
            }

            SetAddCurrentComboCount();
            int addedScore = totalCount * 5 + CurrentComboCount + 20;
            SetAddCurrentScore(addedScore);
        }

        /// <summary>
        /// Clears the outgoing question's present list, then steps the index, wrapping to 0 after
        /// the last question. It resets every word's hit points and builds the new present list.
        /// QuestionList needs at least one entry, because the wrapped index is used without a
        /// check.
        /// </summary>
        public void PrepareNextQuestion()
        {
            DataMoleOption dataMoleOption = App.Inst.dataMgr.dataMoleOption;
            if (0 <= _currentQuestionIndex && _currentQuestionIndex < dataMoleOption.QuestionList.Count)
            {
                dataMoleOption.QuestionList[_currentQuestionIndex].ClearPresentQuestionWordList();
            }

            ++_currentQuestionIndex;
            if (_currentQuestionIndex >= dataMoleOption.QuestionList.Count)
            {
                _currentQuestionIndex = 0;
            }

            DataMoleOption.Quesion nextQuestion = dataMoleOption.QuestionList[_currentQuestionIndex];
            foreach (DataMoleOption.QuesionWord questionWord in nextQuestion.questionWordList)
            {
                questionWord.currentHitPoint = 0;
            }

            nextQuestion.BuildPresentQuestionWordList();
        }

        /// <summary>
        /// Only one advance can be pending; further calls are ignored until the coroutine finishes
        /// and clears its handle.
        /// </summary>
        public void ReserveProgressnextQuestion()
        {
            if (_reserveNextQuestionCoroutine != null)
            {
                return;
            }

            _reserveNextQuestionCoroutine = StartCoroutine(OnReserveProgressnextQuestion());
        }

        private IEnumerator OnReserveProgressnextQuestion()
        {
            // WaitForSeconds follows Time.timeScale, so during slow motion at 0.1 this delay lasts
            // about one real second.
            yield return new WaitForSeconds(0.1f);

            DirectEvent.MoleShowResultQuestion();

            IsSmashedMole = false;
            HaveWrongSmash = false;
            SmashedHammerHeadPosition = Vector2.zero;

            PrepareNextQuestion();
            DirectEvent.MoleShowNextQuestion(App.Inst.dataMgr.dataMoleOption.QuestionList[CurrentQuestionIndex]);

            _reserveNextQuestionCoroutine = null;
        }

        /// <summary>
        /// Ignored while a slow motion is running, so overlapping calls do not stack.
        /// </summary>
        public void SlowMotion()
        {
            if (_slowMotionCoroutine != null)
            {
                return;
            }

            _slowMotionCoroutine = StartCoroutine(OnSlowMotion());
        }

        /// <summary>
        /// The wait uses real time because the scaled clock is slowed to a tenth. Afterwards the
        /// scale is set to CurrentPlaySpeed, not to the value it had before.
        /// </summary>
        private IEnumerator OnSlowMotion()
        {
            Time.timeScale = 0.1f;
            yield return new WaitForSecondsRealtime(1f);
            Time.timeScale = CurrentPlaySpeed;

            _slowMotionCoroutine = null;
        }
    }
}
