/*
 * Drives one whack-a-mole character through a cycle of nested state objects. HideState waits in
 * the hole, StandingState plays the shared DOTween rise forward, StandState shows a decoration for
 * a fixed time, and HidingState plays the same tween backwards before returning to HideState. A
 * hammer hit enters through Smash, which only counts while the character is in StandState and then
 * branches into DamageState or FailState; each of those returns to HidingState after half a
 * second. Every transition goes through ChangeState, so the outgoing state's OnLeave runs before
 * the next OnEnter. Text decorations are judged against the current question held by MoleManager,
 * while other decorations apply time, coin, score or question effects in DirectSmash.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    /// <summary>
    /// 두더지 쎄끼 캐릭터 
    /// Idle/ Move/ Steady/ ... 애니메이션 설정 
    /// State 패턴 적용 
    /// </summary>
    public class MoleCharacter : MonoBehaviour
    {
        /// <summary>
        /// 두더지 쎄끼 몸 이미지
        /// </summary>
        [SerializeField]
        private Sprite[] _moleBodySprite;
        /// <summary>
        /// 두더지 쎄끼 망치 이미지
        /// </summary>
        [SerializeField]
        private Sprite[] _moleHandSprite;
        /// <summary>
        /// 구멍에서 숨어 있을 때 보이는 쎄끼 이미지
        /// </summary>
        [SerializeField]
        private Sprite[] _holeStandSprite;
        /// <summary>
        /// 구멍에서 숨어 있을 때 보이는 구멍 카드 이미지 
        /// </summary>
        [SerializeField]
        private Sprite[] _holeStandFrontSprite;

        /// <summary>
        /// 두더지 쎄끼가 올라오거나 직접 내려가는 동작을 구현되어 있음 
        /// </summary>
        [SerializeField]
        private DOTweenAnimation _tween;
        /// <summary>
        /// 두더지 쎄끼 망치 Game object 
        /// </summary>
        [SerializeField]
        private GameObject _hand;
        /// <summary>
        /// 두더지 쎄끼 몸 Game object 
        /// </summary>
        [SerializeField]
        private RectTransform _body;
        /// <summary>
        /// 텍스트 출력은 있는 프리팹 Game object 
        /// </summary>
        [SerializeField]
        private Text _message;
        /// <summary>
        /// HoleStand 감싸고 있는 Game object 
        /// </summary>
        [SerializeField]
        private GameObject[] _holeHide;
        /// <summary>
        /// HoleStand Game object
        /// </summary>
        [SerializeField]
        private GameObject[] _holeStand;

        /// <summary>
        /// 텍스트 출력이 들어가 있는 컨테이너 Game object
        /// </summary>
        [SerializeField]
        private GameObject _messageParent;
        /// <summary>
        /// 두더지 쎄끼의 기본 얼굴  Game object
        /// </summary>
        [SerializeField]
        private GameObject _faceIdle;
        /// <summary>
        /// 두더지 쎄끼가 웃는 표정 Game object
        /// </summary>
        [SerializeField]
        private GameObject _faceRight;
        /// <summary>
        /// 두더지 쎄끼가 실패한 표정  Game object
        /// </summary>
        [SerializeField]
        private GameObject _faceWrong;
        /// <summary>
        /// 시간 증가 장식물 Game object
        /// </summary>
        [SerializeField]
        private GameObject _timePlus;
        /// <summary>
        /// 시간 감소 장식물 Game object
        /// </summary>
        [SerializeField]
        private GameObject _timeMinus;
        /// <summary>
        /// 정답 처리 장식물 Game object
        /// </summary>
        [SerializeField]
        private GameObject _magicStick;
        /// <summary>
        /// 코인 증가 장식물 Game object
        /// </summary>
        [SerializeField]
        private GameObject _coinPlus;
        /// <summary>
        /// 코인 감소 장식물 Game object
        /// </summary>
        [SerializeField]
        private GameObject _coinMinus;
        /// <summary>
        /// 오답 처리 장식물 Game object
        /// </summary>
        [SerializeField]
        private GameObject _helmet;

        /// <summary>
        /// Active state object. It is null before InitState, after ChangeState(null) and after
        /// OnDestroy, and Smash ignores hits unless it is a StandState.
        /// </summary>
        private State _state;

        /// <summary>
        /// 현재 스타일
        /// </summary>
        private MoleType _moleType;
        /// <summary>
        /// 현재 장식물 
        /// </summary>
        private DecorationType _decorationType;
        /// <summary>
        /// 두더지 쎄끼가 올라오거나 직접 내려가는 동작을 구현되어 있음 
        /// </summary>
        public DOTweenAnimation Tween => _tween;
        /// <summary>
        /// 두더지 쎄끼 망치 Game object 
        /// </summary>
        public GameObject Hand => _hand;
        /// <summary>
        /// 두더지 쎄끼 몸 Game object 
        /// </summary>
        public RectTransform Body => _body;
        /// <summary>
        /// 텍스트 출력은 있는 프리팹 Game object 
        /// </summary>
        public Text Message => _message;
        /// <summary>
        /// 현재 장식물
        /// </summary>
        public DecorationType CurrentDecorationType => _decorationType;

        /// <summary>
        /// 현재 몸에 맞은 횟수
        /// </summary>
        public int CurrentHitPoint { get; set; }
        /// <summary>
        /// 몸에 맞아야하는 최대 수치
        /// </summary>
        public int MaxHitPoint { get; set; }

        /// <summary>
        /// 스크립트 파괴되면 현재 상태 정지
        /// </summary>
        private void OnDestroy()
        {
            // Runs the active state's OnLeave, so its coroutine stops and any listener it added to
            // the shared tween is removed when the object goes away.
            StopState();
        }

        /// <summary>
        /// 쎄끼 상탯값 초기화 
        /// </summary>
        public void InitState()
        {
            // Entering HideState registers this character with the stage as hiding and picks its
            // color and decoration, so this has to run before the first RequestStading for the
            // character to rise with a valid look.
            HideState state = new HideState(this);
            ChangeState(state);
        }

        /// <summary>
        /// 쎄끼 객체 화면에 보이는 Rect 영역 계산 
        /// 화면 디버그 계산시 아래 좌표 사용 할때 편함
        /// 1 ---- 2
        /// |      |
        /// |      |
        /// 0 ---- 3
        /// </summary>
        /// <param name="rt"></param>
        /// <returns></returns>
        private Rect GetWorldRect(RectTransform rt)
        {
            // GetWorldCorners fills the corners in the order bottom-left, top-left, top-right,
            // bottom-right, so index 0 and index 2 are opposite corners.
            var corners = new Vector3[4];
            rt.GetWorldCorners(corners);

            var bottomLeft = (Vector2)corners[0];
            var topRight = (Vector2)corners[2];
            // Size is the difference of the two corners. For example, corners (10,20) and (110,70)
            // give a Rect at (10,20) of size 100×50. The result is axis-aligned in world space, so
            // both rects compared in Smash share one coordinate system.
            return new Rect(bottomLeft, topRight - bottomLeft);
        }

        /// <summary>
        /// 망치가 쎄끼를 가격한 경우 호출 
        /// 쎄끼의 Rect 영역과 망치의 Rect 영역이 겹치는지 확인 
        /// </summary>
        /// <param name="hammerRectTransform"></param>
        /// <returns></returns>
        public bool Smash(RectTransform hammerRectTransform)
        {
            // Smash returns false only when the hammer misses the body or the character is not
            // standing. Every other path returns true, meaning this character consumed the hit
            // even if it was wrong or ignored.
            Rect moleCharacterRect = GetWorldRect(_body);
            Rect hammerRect = GetWorldRect(hammerRectTransform);
            if (moleCharacterRect.Overlaps(hammerRect) == false)
            {
                return false;
            }
            // check StandState
            if (_state == null || _state is StandState == false)
            {
                // Only a fully risen character can be hit. After the first scoring hit the state
                // becomes DamageState or FailState, so the same rise cannot be scored twice.
                return false;
            }

            // 망치 두들기는 소리
            PlayHammerEffect("mole/effect/prefab/mole_hit");

            // 두더지 문자 가져오기
            if (_decorationType == DecorationType.TEXT)
            {
                // 만약 현재 문제 두더지에 모두 소진된 경우 
                // 동일 두더지 문자 무시 
                if (CurrentHitPoint >= MaxHitPoint)
                {
                    // This character's word has already taken all its hits, so further hits only
                    // play the wrong sound and change no state or score.
                    SoundManager.instance.OnEffectSoundPlay("incorrect_answer_2");
                    return true;
                }

                var currentQuestionWord = MoleManager.Instance.FindCurrentQuestionWord();
                if (currentQuestionWord == null)
                {
                    // With no current question word there is nothing to compare against, so the
                    // hit is swallowed with the wrong sound.
                    SoundManager.instance.OnEffectSoundPlay("incorrect_answer_2");
                    return true;
                }

                // The question is fetched before any hit-point change so its word list can be
                // rebuilt below once a word is completed.
                var currentQuestion = App.Inst.dataMgr.dataMoleOption.QuestionList[MoleManager.Instance.CurrentQuestionIndex];
                // Both the text and the color must match. The right word on a Red character fails
                // when the question word's colorType is Blue. Colors are compared by integer
                // value, so colorType's numbering has to follow MoleType's order.
                if (string.Equals(_message.text, currentQuestionWord.questionWord) == false ||
                    (int)currentQuestionWord.colorType != (int)_moleType)
                {
                    // FailState calls DirectFail at once (score −5, combo cleared) and hides the
                    // character after 0.5 seconds.
                    FailState state = new FailState(this);
                    ChangeState(state);
                    return true;
                }

                // Hits accumulate during one rise, because a partial hit leaves the state
                // unchanged. ShowDecoration resets CurrentHitPoint to 0 and takes MaxHitPoint from
                // the chosen word. A word with maxHitPoint 3 plays the hammer sound on hits one
                // and two and is completed on hit three.
                CurrentHitPoint++;
                if (CurrentHitPoint >= MaxHitPoint)
                {
                    // The question word keeps its own counter, so the same word is completed only
                    // once even if several characters show it. A character that reaches its max
                    // after that only plays the hammer sound.
                    if (currentQuestionWord.currentHitPoint < currentQuestionWord.maxHitPoint)
                    {
                        // The word is marked fully hit before the state change, which keeps any
                        // later hit on the same word out of this branch.
                        currentQuestionWord.currentHitPoint = currentQuestionWord.maxHitPoint;

                        // DamageState runs DirectSmash, which for a TEXT decoration shows the
                        // correct effect and adds +1 combo and +5 score.
                        DamageState state = new DamageState(this);
                        ChangeState(state);

                        DirectEvent.MoleSmashQuestion(currentQuestionWord);

                        // 만약 모든 문제를 맞췄다면 게임 진행 상황 
                        currentQuestion.BuildPresentQuestionWordList();
                        // MoleManager reserves the move to the next question only when every word
                        // of the current question is done.
                        if (MoleManager.Instance.IsCurrentQuestionIsAllRight())
                        {
                            MoleManager.Instance.ReserveProgressnextQuestion();
                        }
                    }
                    else
                    {
                        PlayHammerSound();
                    }
                }
                else
                {
                    // After a partial hit on a correct word, the character stays in StandState and
                    // can be hit again before its timer ends.
                    PlayHammerSound();
                }
                return true;
            }

            // 그밖에 입체 장식물 
            DamageState state1 = new DamageState(this);
            ChangeState(state1);

            return true;
        }

        /// <summary>
        /// 이동하기 상태 요청
        /// </summary>
        public void RequestStading()
        {
            // Nothing checks the current state, so calling this during another state cuts that
            // state short through ChangeState.
            StandingState state = new StandingState(this);
            ChangeState(state);
        }

        /// <summary>
        /// 상태 변경
        /// </summary>
        /// <param name="nextQuizState"></param>
        public void ChangeState(State nextQuizState)
        {
            // The old state leaves first because all states share one tween and one coroutine
            // host. Its OnLeave detaches its tween listener and stops its coroutine before the new
            // state attaches its own.
            StopState();
            // Passing null only stops the current state and leaves the character with none, so
            // Smash ignores it.
            if (nextQuizState == null)
            {
                return;
            }

            _state = nextQuizState;
            // _state is set before OnEnter, so any code reached from OnEnter, such as Smash checks
            // or nested transitions, sees the new state.
            _state.OnEnter();
        }

        /// <summary>
        /// 현재 상태 정지
        /// </summary>
        private void StopState()
        {
            if (_state != null)
            {
                // The base OnLeave stops the state's coroutine, and StandingState and HidingState
                // also detach their tween listeners here.
                _state.OnLeave();
                _state = null;
            }
        }

        /// <summary>
        /// 구멍 표시
        /// </summary>
        /// <param name="isActive"></param>
        public void ShowHoleStand(bool isActive)
        {
            // The wrapper objects are always set opposite to the stand objects: showing the stand
            // hides the wrappers and hiding it shows them. Null arrays and null entries are
            // skipped.
            if (_holeHide != null)
            {
                foreach (var holeHide in _holeHide)
                {
                    if (holeHide != null)
                    {
                        holeHide.SetActive(!isActive);
                    }
                }
            }

            if (_holeStand != null)
            {
                foreach (var holeStand in _holeStand)
                {
                    if (holeStand != null)
                    {
                        holeStand.SetActive(isActive);
                    }
                }
            }
        }

        /// <summary>
        /// 쎄끼 종류 변경
        /// </summary>
        /// <param name="moleType"></param>
        public void SetMoleCharacter(MoleType moleType)
        {

            // Count and CorrectColor share value 4, so both are rejected here along with any
            // larger value. HideState replaces them before calling this method.
            if (moleType >= MoleType.Count)
            {
                Debug.LogError("Invalid MoleType : " + moleType);
                return;
            }

            var handImage = _hand.GetComponent<Image>();
            var bodyImage = _body.GetComponent<Image>();
            // Index 0 is the stand image and index 1 its front card, so _holeStand needs at least
            // two entries.
            var standImage = _holeStand[0].GetComponent<Image>();
            var standFrontImage = _holeStand[1].GetComponent<Image>();
            // If any Image is missing, nothing changes, and _moleType keeps its previous color.
            if (handImage == null || bodyImage == null || standImage == null || standFrontImage == null)
            {
                Debug.LogError("mole character image component is null");
                return;
            }

            _moleType = moleType;
            // Every sprite array is indexed by the MoleType value, so each needs one sprite per
            // color in the enum order Blue, Red, Yellow, Purple.
            handImage.sprite = _moleHandSprite[(int)_moleType];
            bodyImage.sprite = _moleBodySprite[(int)_moleType];
            standImage.sprite = _holeStandSprite[(int)_moleType];
            standFrontImage.sprite = _holeStandFrontSprite[(int)_moleType];
        }

        /// <summary>
        /// 표정 변경
        /// </summary>
        /// <param name="face"></param>
        public void SetFace(Face face)
        {
            // For a known face, exactly one of the three face objects stays active. An unknown
            // value only logs and leaves the faces as they were.
            switch (face)
            {
                case Face.IDLE:
                    _faceIdle.SetActive(true);
                    _faceRight.SetActive(false);
                    _faceWrong.SetActive(false);
                    break;
                case Face.SMILE:
                    _faceIdle.SetActive(false);
                    _faceRight.SetActive(true);
                    _faceWrong.SetActive(false);
                    break;
                case Face.FAIL:
                    _faceIdle.SetActive(false);
                    _faceRight.SetActive(false);
                    _faceWrong.SetActive(true);
                    break;
                default:
                    Debug.LogError("Not deal with face type : " + face);
                    break;
            }
        }

        /// <summary>
        /// 현재 단계에 맞는 장식물 랜덤 추출 
        /// </summary>
        public void UpdateDecorationType()
        {
            // Only Purple characters get special decorations; every other color shows a word.
            if (_moleType != MoleType.Purple)
            {
                _decorationType = DecorationType.TEXT;
                return;
            }
            // The weight table returns a joker number for the current level, and it is cast
            // straight to DecorationType. Its values therefore have to follow that enum's order,
            // from TEXT = 0 to HELMET = 6.
            var decorationType = App.Inst.tableMgr.Find<mole_joker_weight_table>().RandomJokerType(MoleManager.Instance.CurrentLevel);
            _decorationType = (DecorationType)decorationType;
        }

        /// <summary>
        /// 장식물  표시/상실
        /// </summary>
        /// <param name="isShow"></param>
        public void ShowDecoration(bool isShow)
        {
            // Everything is switched off first, so at most one decoration is shown and
            // ShowDecoration(false) acts as a plain reset.
            _messageParent.SetActive(false);
            _timePlus.SetActive(false);
            _timeMinus.SetActive(false);
            _magicStick.SetActive(false);
            _coinPlus.SetActive(false);
            _coinMinus.SetActive(false);
            _helmet.SetActive(false);
            if (isShow == false)
            {
                return;
            }

            switch (_decorationType)
            {
                case DecorationType.TEXT:
                    {
                        var currentQuestion = App.Inst.dataMgr.dataMoleOption.QuestionList[MoleManager.Instance.CurrentQuestionIndex];
                        var currentLevel = MoleManager.Instance.CurrentLevel;
                        // Integer Random.Range excludes its upper bound, so pickRange runs from 0
                        // to 99.
                        var pickRange = UnityEngine.Random.Range(0, 100);
                        var isWrongWord = false;

                        // 2, 4, 6 단계 Wrong Word 출력 30% chance
                        if (currentLevel == 2 || currentLevel == 4 || currentLevel == 6)
                        {
                            // The values 70 to 99 are 30 of the 100 outcomes, which gives the 30%
                            // chance. On other levels this roll is not used.
                            if (pickRange >= 70)
                            {
                                // wrongWordList must be non-empty on these levels. A wrong word
                                // restarts the hit count so the first hit is judged as wrong.
                                pickRange = UnityEngine.Random.Range(0, currentQuestion.wrongWordList.Count);
                                _message.text = currentQuestion.wrongWordList[pickRange];
                                CurrentHitPoint = 0;
                                MaxHitPoint = 1;
                                isWrongWord = true;
                            }
                        }

                        // 출력 할 텍스트 선택 (0,1 필드)
                        if (isWrongWord == false)
                        {
                            // A coin flip: 0 takes the first present word directly, and 1 draws
                            // any word, the first included. With four words, the first shows with
                            // probability 0.5 + 0.5/4 = 0.625 and each other word with 0.125.
                            pickRange = UnityEngine.Random.Range(0, 2);
                            if (pickRange > 0)
                            {
                                pickRange = UnityEngine.Random.Range(0, currentQuestion.presentQuestionWordList.Count);
                            }
                            // presentQuestionWordList has to be non-empty here, or the index
                            // throws.
                            _message.text = currentQuestion.presentQuestionWordList[pickRange].questionWord;
                            CurrentHitPoint = 0;
                            // Each rise starts with a fresh hit count, and the chosen word's
                            // maxHitPoint decides how many hits it needs.
                            MaxHitPoint = currentQuestion.presentQuestionWordList[pickRange].maxHitPoint;
                        }

                        // The text container is made visible only after the text and hit counts
                        // are set.
                        _messageParent.SetActive(true);
                        break;
                    }
                case DecorationType.TIME_PLUS:
                    _timePlus.SetActive(true);
                    break;
                case DecorationType.TIME_MINUS:
                    _timeMinus.SetActive(true);
                    break;
                case DecorationType.MAGIC_STICK:
                    _magicStick.SetActive(true);
                    break;
                case DecorationType.COIN_PLUS:
                    _coinPlus.SetActive(true);
                    break;
                case DecorationType.COIN_MINUS:
                    _coinMinus.SetActive(true);
                    break;
                case DecorationType.HELMET:
                    {
                        RectTransform rt = null;
                        // Any tilt left from a previous helmet hit in DirectSmash is cleared, so a
                        // new rise shows the helmet upright.
                        rt = _helmet.GetComponent<RectTransform>();
                        if (rt != null)
                        {
                            rt.localEulerAngles = Vector3.zero;
                        }
                        _helmet.SetActive(true);
                        break;
                    }
                default:
                    Debug.LogError("Not deal with DecorationType : " + _decorationType);
                    break;
            }
        }

        /// <summary>
        /// 정답 처리
        /// 굳이 Fsm 을 사용한다면, State 정의 필요
        /// </summary>
        public void DirectSmash()
        {
            // Called from DamageState.OnEnter. HELMET, TIME_MINUS and COIN_MINUS set
            // HaveWrongSmash, and a TEXT decoration falls through to default.
            switch (_decorationType)
            {
                case DecorationType.HELMET:
                    SetFace(Face.SMILE);
                    // The helmet stays visible and is tilted −15 degrees instead of being hidden.
                    // The hit costs 20 score and clears the combo while the face is set to SMILE.
                    if (_helmet != null)
                    {
                        RectTransform rt = null;
                        rt = _helmet.GetComponent<RectTransform>();
                        if (rt != null)
                        {
                            rt.localEulerAngles = new Vector3(0, 0, -15);
                        }
                    }
                    MoleManager.Instance.HaveWrongSmash = true;
                    MoleManager.Instance.SetAddCurrentScore(-20);
                    MoleManager.Instance.SetClearCurrentComboCount();
                    SoundManager.instance.OnEffectSoundPlay("hard_hat");
                    break;
                case DecorationType.TIME_PLUS:
                    SetFace(Face.SMILE);
                    ShowDecoration(false);
                    // Adds 5 to the remaining play time; TIME_MINUS below subtracts the same 5.
                    MoleManager.Instance.PlayLeftTime += 5;
                    SoundManager.instance.OnEffectSoundPlay("time_plus");
                    PlayHammerEffect("mole/effect/prefab/time+5");
                    break;
                case DecorationType.TIME_MINUS:
                    SetFace(Face.FAIL);
                    ShowDecoration(false);
                    MoleManager.Instance.HaveWrongSmash = true;
                    MoleManager.Instance.PlayLeftTime -= 5;
                    SoundManager.instance.OnEffectSoundPlay("time_minus");
                    PlayHammerEffect("mole/effect/prefab/time-5");
                    break;
                case DecorationType.MAGIC_STICK:
                    SetFace(Face.SMILE);
                    ShowDecoration(false);
                    SoundManager.instance.OnEffectSoundPlay("wand");
                    DirectEvent.MoleHammerMagic();
                    // Marks every word of the current question as right and reserves the next
                    // question at once, bypassing the per-word counting done in Smash.
                    MoleManager.Instance.SetAllQuestionIsRight();
                    MoleManager.Instance.ReserveProgressnextQuestion();
                    PlayHammerEffect("mole/effect/prefab/ef_wand");
                    MoleManager.Instance.SlowMotion();
                    break;
                case DecorationType.COIN_PLUS:
                    SetFace(Face.SMILE);
                    ShowDecoration(false);
                    MoleManager.Instance.SetAddCurrentCoin(10);
                    SoundManager.instance.OnEffectSoundPlay("coin_plus");
                    PlayHammerEffect("mole/effect/prefab/coin+10");
                    // Two effects spawn at the hammer head: the +10 label and a separate coin
                    // effect.
                    PlayHammerEffect("mole/effect/prefab/coin");
                    break;
                case DecorationType.COIN_MINUS:
                    SetFace(Face.FAIL);
                    ShowDecoration(false);
                    MoleManager.Instance.HaveWrongSmash = true;
                    // Subtracts 20 coins, twice the 10 that COIN_PLUS adds.
                    MoleManager.Instance.SetAddCurrentCoin(-20);
                    MoleManager.Instance.SetClearCurrentComboCount();
                    SoundManager.instance.OnEffectSoundPlay("coin_minus");
                    PlayHammerEffect("mole/effect/prefab/coin-20");
                    break;
                default:
                    SetFace(Face.SMILE);
                    ShowDecoration(false);
                    PlayHammerSound();
                    // The ordinary correct hit on a word: hammer sound and correct effect, +1
                    // combo and +5 score.
                    PlayHammerEffect("mole/effect/prefab/correct_1");
                    MoleManager.Instance.SetAddCurrentComboCount();
                    MoleManager.Instance.SetAddCurrentScore(5);
                    break;
            }
        }

        /// <summary>
        /// 오답 처리 
        /// </summary>
        public void DirectFail()
        {
            // The penalty is always the same: fail face, decoration cleared, combo cleared and −5
            // score.
            SetFace(Face.FAIL);
            ShowDecoration(false);

            PlayHammerEffect("mole/effect/prefab/wrong_1");
            SoundManager.instance.OnEffectSoundPlay("incorrect_answer_2");
            MoleManager.Instance.SetClearCurrentComboCount();
            MoleManager.Instance.SetAddCurrentScore(-5);
        }

        /// <summary>
        /// 망치 머리 부분에서 파티클이 나타남
        /// </summary>
        /// <param name="effectName"></param>
        private void PlayHammerEffect(string effectName)
        {
            // The effect is placed at MoleManager.HammerHeadPosition, a world position set
            // elsewhere. If loading returns null, nothing appears and no error is logged.
            var go = ResourceManager.Instance.LoadResouce(effectName);
            if (go == null)
            {
                return;
            }
            go.transform.position = MoleManager.Instance.HammerHeadPosition;
        }

        private void PlayHammerSound()
        {
            // The hit sound depends on the current hammer type. An unknown type logs an error and
            // plays nothing.
            switch (MoleManager.Instance.CurrentHammerType)
            {
                case MoleManager.HammerType.BBONG:
                    SoundManager.instance.OnEffectSoundPlay("toy_hammer");
                    break;
                case MoleManager.HammerType.IRON:
                    SoundManager.instance.OnEffectSoundPlay("metal_hammer");
                    break;
                case MoleManager.HammerType.TREE:
                    SoundManager.instance.OnEffectSoundPlay("wood_hammer");
                    break;
                default:
                    Debug.LogError("No sound with hammer type : " + MoleManager.Instance.CurrentHammerType);
                    break;
            }
        }
        /// <summary>
        /// 쎄끼 능력, 행동을 추상화 
        /// 모든 상태에서 공통으로 사용할 기능을 클래스에 작성한다. 
        /// 코루틴 함수를 상태별로 하나씩 정의(Sequence 함수를 재정의)해서 처리한다.
        /// </summary>
        public abstract class State
        {
            /// <summary>
            /// Handle of the running Sequence coroutine. State is not a MonoBehaviour, so its
            /// coroutines are started and stopped on the owning MoleCharacter.
            /// </summary>
            private Coroutine _corSequence;
            public MoleCharacter _moleCharacter;

            public virtual void OnEnter()
            {
            }

            public virtual void OnLeave()
            {
                // Each state stops its own coroutine when it leaves, so a pending timer cannot
                // change state after another state has taken over.
                StopSequence();
            }

            protected State(MoleCharacter moleCharacter)
            {
                _moleCharacter = moleCharacter;
            }

            protected void StartSequence()
            {
                // Stopping first keeps at most one Sequence running per state object.
                StopSequence();
                _corSequence = _moleCharacter.StartCoroutine(Sequence());
            }

            protected void StopSequence()
            {
                if (_corSequence != null)
                {
                    _moleCharacter.StopCoroutine(_corSequence);
                    _corSequence = null;
                }
            }

            /// <summary>
            /// 시간차 
            /// </summary>
            /// <returns></returns>
            protected virtual IEnumerator Sequence()
            {
                // The default sequence only waits one frame and triggers nothing, so HideState
                // lasts until RequestStading is called.
                yield return null;
            }
        }

        /// <summary>
        /// 기본상태, 쎄끼가 구멍에 숨어있을 때
        /// </summary>
        public class HideState : State
        {
            public HideState(MoleCharacter moleCharacter) : base(moleCharacter)
            {
            }

            public override void OnEnter()
            {
                base.OnEnter();
                // 숨어 있는 쎄끼로 등록
                MoleManager.Instance.MoleStage.RegisterHidingMode(_moleCharacter);

                // During the result screen the character is still registered as hiding, but it
                // keeps its old look and starts no sequence.
                if (MoleManager.Instance.MoleSceneFsm.ActivatedState is MoleSceneStateResult)
                {
                    return;
                }

                var currentLevel = MoleManager.Instance.CurrentLevel;

                // 2 단계 이하에서만 두더지 몸 이미지 출력
                if (currentLevel <= MoleManager.MAX_LEVEL_VISIBLE_HIDE_MOLE)
                {
                    // Hidden bodies stay visible only up to MAX_LEVEL_VISIBLE_HIDE_MOLE; above
                    // that level the body is switched off while in the hole.
                    _moleCharacter.Body.gameObject.SetActive(true);
                }
                else
                {
                    _moleCharacter.Body.gameObject.SetActive(false);
                }

                // 모든 조건 일 때 색이 정해진다. 
                var moleType = (MoleType)App.Inst.tableMgr.Find<mole_weight_table>().RandomColorType(MoleManager.Instance.CurrentLevel);
                // A table result of Count or above, such as CorrectColor, takes the current
                // question word's color instead. If no word exists, Blue is used.
                if (moleType >= MoleType.Count)
                {
                    var test = MoleManager.Instance.FindCurrentQuestionWord();
                    if (test == null)
                    {
                        moleType = MoleType.Blue;
                    }
                    else
                    {
                        moleType = (MoleType)test.colorType;
                    }
                }
                _moleCharacter.SetMoleCharacter(moleType);

                _moleCharacter.SetFace(Face.IDLE);
                _moleCharacter.ShowDecoration(false);
                // UpdateDecorationType reads _moleType, so it has to run after SetMoleCharacter.
                // Only the choice is made here; StandState later shows it with
                // ShowDecoration(true).
                _moleCharacter.UpdateDecorationType();

                StartSequence();
            }
        }

        /// <summary>
        /// 쎄끼가 구멍에서 올라오는 이동 중 상태 
        /// </summary>
        public class StandingState : State
        {
            public StandingState(MoleCharacter moleCharacter) : base(moleCharacter)
            {
            }

            public override void OnEnter()
            {
                base.OnEnter();
                
                // The character leaves the hiding list as soon as its rise starts, and HideState
                // adds it back.
                MoleManager.Instance.MoleStage.UnregisterHidingMode(_moleCharacter);
                
                _moleCharacter.ShowHoleStand(true);
                _moleCharacter.Body.gameObject.SetActive(true);

                // start animation
                _moleCharacter.Tween.onComplete.AddListener(OnTweenPlayComplete);
                // The listener is attached on every entry and detached in OnLeave. Without that
                // removal, handlers would pile up on the shared tween and fire extra StandState
                // transitions on later rises. DORestart replays the rise from its start.
                _moleCharacter.Tween.DORestart();
            }

            public override void OnLeave()
            {
                base.OnLeave();
                _moleCharacter.Tween.onComplete.RemoveListener(OnTweenPlayComplete);
            }

            private void OnTweenPlayComplete()
            {
                StandState state = new StandState(_moleCharacter);
                // Reaching StandState only when the rise finishes is what allows Smash to count
                // hits.
                _moleCharacter.ChangeState(state);
            }
        }

        /// <summary>
        /// 쎄끼 와 장식물 표시 후 연출 (마법봉 1초, 그 외 2초)
        /// </summary>
        public class StandState : State
        {
            public StandState(MoleCharacter moleCharacter) : base(moleCharacter)
            {
            }

            public override void OnEnter()
            {
                base.OnEnter();
                // The hammer hand is shown only while standing; HidingState switches it off again.
                _moleCharacter.Hand.SetActive(true);

                _moleCharacter.ShowDecoration(true);
                StartSequence();
            }

            protected override IEnumerator Sequence()
            {
                // A magic stick stays up for 1 second and everything else for 2 seconds. The
                // character then hides, unless a hit already changed the state and stopped this
                // coroutine.
                if (_moleCharacter.CurrentDecorationType == DecorationType.MAGIC_STICK)
                {
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    yield return new WaitForSeconds(2f);
                }

                HidingState nextQuizState = new HidingState(_moleCharacter);
                _moleCharacter.ChangeState(nextQuizState);
            }
        }

        /// <summary>
        /// 유저가 직접 쎄끼를 가격 할 경우 연출   
        /// </summary>
        public class DamageState : State
        {
            public DamageState(MoleCharacter moleCharacter) : base(moleCharacter)
            {
            }

            public override void OnEnter()
            {
                base.OnEnter();
                // The smash effect is applied once on entry, and the half-second wait lets the
                // reaction show before the character hides.
                _moleCharacter.DirectSmash();
                StartSequence();
            }

            protected override IEnumerator Sequence()
            {
                yield return new WaitForSeconds(0.5f);

                HidingState nextQuizState = new HidingState(_moleCharacter);
                _moleCharacter.ChangeState(nextQuizState);
            }
        }

        /// <summary>
        /// 유저가 오답 쎄끼를 가격 할 경우 연출   
        /// </summary>
        public class FailState : State
        {
            public FailState(MoleCharacter moleCharacter) : base(moleCharacter)
            {
            }

            public override void OnEnter()
            {
                base.OnEnter();
                // The penalty is applied once on entry, followed by the same 0.5 second pause as
                // DamageState.
                _moleCharacter.DirectFail();
                StartSequence();
            }

            protected override IEnumerator Sequence()
            {
                yield return new WaitForSeconds(0.5f);

                HidingState nextQuizState = new HidingState(_moleCharacter);
                _moleCharacter.ChangeState(nextQuizState);
            }
        }

        /// <summary>
        /// 쎄끼가 구멍에 숨을 때 연출 
        /// </summary>
        public class HidingState : State
        {
            public HidingState(MoleCharacter moleCharacter) : base(moleCharacter)
            {
            }

            public override void OnEnter()
            {
                base.OnEnter();

                _moleCharacter.Hand.SetActive(false);
                // The hole stand is swapped back to its wrapper objects before the tween runs
                // backwards.
                _moleCharacter.ShowHoleStand(false);
                _moleCharacter.ShowDecoration(false);

                // start animation
                _moleCharacter.Tween.onRewind.AddListener(OnTweenRewindComplete);
                // The same tween plays in reverse. onRewind fires when it reaches its start, and
                // that moves the character to HideState.
                _moleCharacter.Tween.DOPlayBackwards();
            }

            public override void OnLeave()
            {
                base.OnLeave();
                _moleCharacter.Tween.onRewind.RemoveListener(OnTweenRewindComplete);
            }

            private void OnTweenRewindComplete()
            {
                // Closes the loop: HideState registers the character as hiding again and picks a
                // new color and decoration.
                HideState state = new HideState(_moleCharacter);
                _moleCharacter.ChangeState(state);
            }
        }

        /// <summary>
        /// 표정 타입 
        /// </summary>
        public enum Face
        {
            IDLE,
            SMILE,
            FAIL
        }

        /// <summary>
        /// 쎄끼 종류 
        /// </summary>
        public enum MoleType
        {
            Blue,
            Red,
            Yellow,
            Purple,

            /// <summary>
            /// 쎄끼 종류 수량
            /// </summary>
            Count,

            /// <summary>
            /// CorrectColor is an alias of Count (value 4), not a fifth color with its own sprites.
            /// </summary>
            CorrectColor = Count
        }

        /// <summary>
        /// 장식 종류
        /// </summary>
        public enum DecorationType
        {
            /// <summary>
            /// TEXT is the only decoration given to characters that are not Purple.
            /// </summary>
            TEXT,
            TIME_PLUS,
            TIME_MINUS,
            MAGIC_STICK,
            COIN_PLUS,
            COIN_MINUS,
            HELMET
        }
    }
}
