using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Phonics
{
    /// <summary>
    /// Spawns one mole per position, keeps the list of hiding moles, and runs the loop that decides
    /// how many moles are out at once.
    /// </summary>
    public class MoleStage : MonoBehaviour
    {
        public const string MOLE_CHARACTER_PREFAB = "mole/character/prefab/mole_character";
        public const string EFFECT_MOLE_HIT = "mole/effect/prefab/mole_hit";
        public const string EFFECT_MOLE_MISS = "mole/effect/prefab/ef_miss";
        public const string EFFECT_TIME_PLUS = "mole/effect/prefab/time+5";
        public const string EFFECT_TIME_MINUS = "mole/effect/prefab/time-5";
        public const string EFFECT_MAGIC_STICK = "mole/effect/prefab/ef_wand";
        public const string EFFECT_MAGIC_STICK_FOR_WORD = "mole/effect/prefab/ef_wand_2";
        public const string EFFECT_COIN_PLUS = "mole/effect/prefab/coin+10";
        public const string EFFECT_COIN_PLUS2 = "mole/effect/prefab/coin";
        public const string EFFECT_COIN_MINUS = "mole/effect/prefab/coin-20";
        public const string EFFECT_NEXT_QUESTION = "mole/effect/prefab/nova_blue";
        public const string EFFECT_RESULT = "mole/effect/prefab/result_firework_01";
        public const string EFFECT_GOOD = "mole/effect/prefab/ef_good";
        public const string EFFECT_GREAT = "mole/effect/prefab/ef_great";
        public const string EFFECT_PERFECT = "mole/effect/prefab/ef_perfect";
        public const string EFFECT_CORRECT_ANSWER = "mole/effect/prefab/correct_1";
        public const string EFFECT_WRONG_ANSWER = "mole/effect/prefab/wrong_1";

        // mole character가 몇개 나올지 모르기 때문에 레벨에 따라 몇개 나오는지는 게임 매니저에서 처리함
        [SerializeField]
        Transform[] _molePositionList;
        List<MoleCharacter> _moleCharacterList = new List<MoleCharacter>();

        // 게임 동안 두더지 활동 가능한 상태 목록
        public List<MoleCharacter> MoleHidingList => _moleHidingList;
        List<MoleCharacter> _moleHidingList = new List<MoleCharacter>();

        // 게임 동안 두더지 활동 간격 조절용
        // 이 코루틴이 null이면 두더지가 나오지 않는 상태
        Coroutine _coroutineMoleStandingAction;

        private void Start()
        {
            // 두더지 때리기 이벤트 리스너 등록
            DirectEvent.OnMoleHammerSmash += OnMoleHammerSmash;
        }
        private void OnDestroy()
        {
            // 두더지 때리기 이벤트 리스너 해제
            DirectEvent.OnMoleHammerSmash -= OnMoleHammerSmash;

            // 두더지 활성화 코루틴이 진행 중이라면 정지
            EndMoleStaingAction();

            // 두더지 더이상 보이지 않도록 모두 삭제
            foreach(var moleCharacter in _moleCharacterList)
            {
                GameObject.DestroyImmediate(moleCharacter.gameObject);
            }
            _moleCharacterList.Clear();
        }

        #region Mole
        public void PrepareStage()
        {
            // 몇개의 두더지가 나올지는 게임 매니저에서 처리
            // 이미 소환됐다면 회피
            if (_moleCharacterList.Count > 0)
            {
                return;
            }

            // 이동 가능한 위치에 두더지 생성
            foreach (Transform positionTransform in _molePositionList)
            {
                var moleCharacter = ResourceManager.Instance.LoadResouce<MoleCharacter>(MOLE_CHARACTER_PREFAB, positionTransform);
                if (moleCharacter == null)
                {
                    // A position whose prefab fails to load gets no mole, so the mole list can be
                    // shorter than the position list.
                    continue;
                }

                // 두더지 등록
                _moleCharacterList.Add(moleCharacter);
            }

            // 이펙트용 프리팹 preload
            ResourceManager.Instance.PreLoadPrepab(EFFECT_MOLE_HIT);
        }

        public void InitMoles()
        {
            // 게임 내 두더지 활동 영역 안에 나온 두더지들을 모두 가리고 기본 상태로 초기화
            foreach (MoleCharacter moleCharacter in _moleCharacterList)
            {
                moleCharacter.InitState();
            }
        }
        #endregion

        #region Play Game
        // 활동 영역 안의 두더지를 활성화하는 코루틴
        // 난이도에 따라서 동시에 활동하는 두더지를 1~3마리 또는 3~4마리로 제한함
        public void StartMoleStandingAction()
        {
            // A non-null handle means the loop is already running, and a second loop would work
            // over the same lists at the same time.
            if (_coroutineMoleStandingAction != null)
            {
                return;
            }

            // 두더지 활동 시작
            _coroutineMoleStandingAction = StartCoroutine(OnMakeStandingMole());
        }

        public void EndMoleStaingAction()
        {
            if (_coroutineMoleStandingAction == null)
            {
                return;
            }

            // 두더지 활동 종료
            StopCoroutine(_coroutineMoleStandingAction);
            _coroutineMoleStandingAction = null;
        }

        /// <summary>
        /// This runs until it is stopped. Levels up to 2 keep between 1 and 3 moles out, and higher
        /// levels keep between 3 and 4. For example, at level 1 with two moles out, 2 lies within
        /// 1..3, so one more rises after 0.5–1 s and makes 3. From then on the loop waits frame by
        /// frame.
        /// </summary>
        IEnumerator OnMakeStandingMole()
        {
            while (true)
            {
                int min = 0;
                int max = 0;

                // 맞추기 규칙이 다르므로 나오는 두더지 개수도 별도로 처리해야 함
                if (MoleManager.Instance.CurrentLevel <= 2)
                {
                    // 그래서 결론은 레벨 3 이하
                    min = 1;
                    max = 3;
                }
                else
                {
                    // 그래서 결론은 레벨 4 이상
                    min = 3;
                    max = 4;
                }

                // 활동중인 두더지 개수
                int numActive = _moleCharacterList.Count - _moleHidingList.Count;
                
                // 활동중인 두더지가 max 이상이면 대기
                if (numActive >= max)
                {
                    yield return null;
                }
                // 활동중인 두더지 min보다 적으면 강제로 하나를 활동 상태로 바꾸기
                else if (numActive < min)
                {             
                    int randomIndex = UnityEngine.Random.Range(0, _moleHidingList.Count);
                    _moleHidingList[randomIndex].RequestStading();
                }
                // min 이상, max 미만이면 일정 시간 대기 후 활동할 두더지 선정하기
                else
                {
                    // 레벨 3 이하는 한 번에 한마리씩 나오게끔 대기 시간을 넉넉하게 할당
                    if (MoleManager.Instance.CurrentLevel <= 2)
                    {
                        yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 1f));
                    }
                    // 레벨 4 이상은 한 번에 세마리 또는 네마리 나오게끔 대기 시간을 충분하지 않게 할당
                    else
                    {
                        yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));
                    }

                    // 난수 하나 추출
                    int randomIndex = UnityEngine.Random.Range(0, _moleHidingList.Count);

                    // 해당 인덱스에 숨어 있는 두더지한테 활동 명령 내리기
                    _moleHidingList[randomIndex].RequestStading();
                }
            }
        }
        #endregion

        #region Mole Container
        public void RegisterHidingMode(MoleCharacter moleCharacter)
        {
            // Find returns the matching mole, and Unity's object-to-bool conversion is true only
            // for a live match, so each mole is listed at most once.
            if (_moleHidingList.Find(x => x == moleCharacter))
            {
                return;
            }

            _moleHidingList.Add(moleCharacter);
        }

        public void UnregisterHidingMode(MoleCharacter moleCharacter)
        {
            _moleHidingList.Remove(moleCharacter);
        }
        #endregion

        #region Mole View
        /// <summary>
        // 두더지가 나왔는지 확인
        // screenPosition   : 두더지 때리기 이펙트를 출력할 위치
        // hammerRectTransform : 때릴 부분
        /// </summary>
        private void OnMoleHammerSmash(Vector2 screenPosition, RectTransform hammerRectTransform)
        {
            // 나와있는 두더지를 순회
            foreach (var moleCharacter in _moleCharacterList)
            {
                // 만약 나와있는 두더지를 정확하게 때렸다면
                if (moleCharacter.Smash(hammerRectTransform) == true)
                {
                    // 정답을 보리기
                    MoleManager.Instance.IsSmashedMole = true;

                    // 이펙트를  출력할 위치를 전달한다
                    MoleManager.Instance.SmashedHammerHeadPosition = screenPosition;
                    return;
                }
            }

            // 두더지 때리기에 실패 했다는 연출 보이ㅣ기
            MoleManager.Instance.IsSmashedMole = false;
            MoleManager.Instance.HaveWrongSmash = true;

            MoleManager.Instance.SmashedHammerHeadPosition = Vector2.zero;

            SoundManager.instance.OnEffectSoundPlay("incorrect_answer_2", 1f);

            // 두더지를 때렸는데 MISS 이펙트를 추가한다
            var go = ResourceManager.Instance.LoadResouce(EFFECT_MOLE_MISS);
            if (go != null)
            {
                go.transform.position = MoleManager.Instance.HammerHeadPosition;
            }
        }
        #endregion
    }
}
