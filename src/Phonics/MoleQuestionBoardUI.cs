/*
 * Builds and drives the quiz board for one mole question. OnMoleShowNextQuestion clears the board,
 * splits the Korean sentence into segments and starts OnAddText. OnAddText creates one scroll item
 * per question word, then wraps the items into line containers by measuring their laid-out widths
 * frame by frame. Smash events are passed to the items in order, and the first item that accepts
 * one may move the yellow highlight to the next segment. Korean segment i and scroll item i are
 * treated as the same part of the question. Entering MoleSceneStateEnter or showing a new question
 * resets everything through Clear.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class MoleQuestionBoardUI : MonoBehaviour
    {
        [SerializeField]
        private GameObject _textScrollItemPrefab;
        [SerializeField]
        private GameObject _lineParentTemplete;
        [SerializeField]
        private Transform _scrollItemParent;

        //이펙트를 출력하기 위해 위치를 구해야할 대상
        [SerializeField]
        private Transform _panel;

        [SerializeField]
        private ScrollRect _scrollRect;

        [SerializeField]
        private Text _originalText;

        //이 Line들에 의해서 TextScrollItem이 행을 바꾸는 위치가 정해진다.
        private List<MoleQuestionBoardTextScrollItem> _textScrollItemList;
        /// <summary>
        /// Line containers in creation order. New items always go into the last one, and Clear
        /// hands each to DestroyGameObject.
        /// </summary>
        private List<Transform> _listParentList;

        //한글 문장
        private List<string> _korea;

        //질문에 Scroll 중일 경우 다시 이동을 할 상황이 왔을 때,
        //기존에 Scroll이던 것을 멈추어야만 새로운 Scroll을 할 수 있다.
        private Coroutine _scrollCoroutine;

        //최초 한 번만 채색을 보장하고 그 이후엔 그렇지 않게 만들어주기 위해 사용하는 변수이다.
        private bool _isSetColorCurrentQuestion;

        private void Awake()
        {
            _textScrollItemList = new List<MoleQuestionBoardTextScrollItem>();
            _listParentList = new List<Transform>();

            _korea = new List<string>();

            _originalText.text = "";

            DirectEvent.OnMoleChangeSceneStateEnter += OnMoleChangeSceneStateEnter;
            DirectEvent.OnMoleSmashQuestion += OnMoleSmashQuestion;
            DirectEvent.OnMoleShowResultQuestion += OnMoleShowResultQuestion;
            DirectEvent.OnMoleShowNextQuestion += OnMoleShowNextQuestion;
        }

        private void OnDestroy()
        {
            DirectEvent.OnMoleChangeSceneStateEnter -= OnMoleChangeSceneStateEnter;
            DirectEvent.OnMoleSmashQuestion -= OnMoleSmashQuestion;
            DirectEvent.OnMoleShowResultQuestion -= OnMoleShowResultQuestion;
            DirectEvent.OnMoleShowNextQuestion -= OnMoleShowNextQuestion;
        }

        private void Clear()
        {
            // Stopping any running scroll first keeps it from writing to the ScrollRect while the
            // board is rebuilt.
            if (_scrollCoroutine != null)
            {
                StopCoroutine(_scrollCoroutine);
                _scrollCoroutine = null;
            }

            _korea.Clear();

            _originalText.text = "";
            _isSetColorCurrentQuestion = false;

            if (_textScrollItemList != null)
            {
                // Only references are dropped here; the item objects are children of the line
                // containers handed to DestroyGameObject below.
                _textScrollItemList.Clear();
            }

            if (_listParentList != null)
            {
                foreach (var listParent in _listParentList)
                {
                    UtilLogics.instance.DestroyGameObject(listParent.gameObject);
                }

                _listParentList.Clear();
            }
        }

        //지금 풀고있는 문장을 강조하여 표시할 것이다.
        private void SetColorCurrentQuestion(int currentQuestionIndex)
        {
            // Rebuilds the whole Korean line with a color tag around the current segment and " / "
            // between segments. Example: segments A, B, C with index 1 give "A /
            // <color=yellow>B</color> / C". An index past the end highlights nothing and resets
            // every item to its normal color.
            StringBuilder builder = new StringBuilder();

            for (int i = 0; i < _korea.Count; ++i)
            {
                if (i == currentQuestionIndex)
                {
                    builder.Append(string.Format("<color=yellow>{0}</color>", _korea[i]));

                    // The bounds check allows more segments than items; the extra segments only
                    // change the text.
                    if (i < _textScrollItemList.Count)
                    {
                        _textScrollItemList[i].SetQuestionColor(true);
                    }
                }
                else
                {
                    builder.Append(_korea[i]);

                    if (i < _textScrollItemList.Count)
                    {
                        _textScrollItemList[i].SetQuestionColor(false);
                    }
                }

                if (i + 1 < _korea.Count)
                {
                    builder.Append(" / ");
                }
            }

            _originalText.text = builder.ToString();
        }

        /// <summary>
        /// Runs as a coroutine. Everything before the first yield executes inside the
        /// StartCoroutine call, so all items already exist when OnMoleShowNextQuestion applies the
        /// first highlight.
        /// </summary>
        private IEnumerator OnAddText(DataMoleOption.Quesion quesion)
        {
            //#1. Q가 3일 이상이면 Decoration이 출력되어도 되는지를 체크한다 : 만약 행이 바뀐다면, 사각형 박스를 그어준다.
            bool isShowColor = (MoleManager.Instance.CurrentLevel >= DataMoleOption.MIN_SHOW_MOLE_DIFFERENT_COLOR_LEVEL); 

            //#2. Q가 5일 이상이면 몰려오는 문항이 10문항 이상인가를 체크힌다 : 만약 10문항 이상이라면 Count로 몰려오는 문항을 계산하고
            bool isShowNumber = (MoleManager.Instance.CurrentLevel >= DataMoleOption.MIN_SHOW_NUMBER_LEVEL); 


            //#3. ScrollParent가 소유한 Line parent가 하나도 없다면, 첫 번째 Line을 하나 생성해준다.
            if (_listParentList.Count == 0)
            {
                // Items are always added to the last line container, so one must exist before the
                // loop.
                AddLineParent(isShowColor);
            }

            //#4. 그리는 문장을 출력할 Scroll Item을 생성
            foreach (var item in quesion.questionWordList)
            {
                // The color type enum is cast to the index that SetData uses to pick the badge.
                AddTextScrollItem(item.questionWord, item.isDisplayWord, isShowColor, isShowNumber, (int)(item.colorType), item.maxHitPoint);
            }

            //#5. 강제로 초기화해준다.
            yield return null;

            // The frame wait above lets layout size the items before their corners are measured.
            // An item whose right edge reaches the last line's right edge starts a new line, and
            // it and every later item move there. Another frame then lays out again before the
            // next item is checked. Example: if the last line ends at x 800 and item 4 ends at
            // 820, items 4 onward move to a new line.
            for (int i = 0; i < _textScrollItemList.Count; ++i)
            {
                //하나 한 개를 가지고 온다.
                GameObject item = _textScrollItemList[i].gameObject;

                if (IsNeedNewLineParent(item) == false)
                {
                    continue;
                }

                //기존의 맨 처음 한 개는 모든 문장의 상단에 놓여지게 된다. -> 두 번째 줄부터 보여지기 시작한다.
                Transform lineParent = AddLineParent(isShowColor);

                for (int lineIndex = i; lineIndex < _textScrollItemList.Count; ++lineIndex)
                {
                    _textScrollItemList[lineIndex].transform.SetParent(lineParent);
                }

                //강제로 초기화해준다.
                yield return null;
            }

            // The board always ends scrolled to the bottom-left. A running ScrollToTarget is
            // stopped first so it cannot move the view back.
            if (_scrollCoroutine != null)
            {
                StopCoroutine(_scrollCoroutine);
                _scrollCoroutine = null;
            }

            //Scroll이 가장 아래에서 시작부터 보이게 만든다
            _scrollRect.normalizedPosition = Vector2.zero;
        }

        private Transform AddLineParent(bool isShowDecoration)
        {
            //새로 생성하고 대입한다.
            GameObject lineParentGO = Instantiate(_lineParentTemplete);
            // The copy is activated explicitly, so it shows even if the template object is
            // inactive.
            lineParentGO.SetActive(true);

            Transform lineParent = lineParentGO.transform;
            lineParent.SetParent(_scrollItemParent);
            // SetParent keeps the world transform by default, so the local scale is reset to one
            // to match the scroll content.
            lineParent.localScale = Vector3.one;

            if (isShowDecoration)
            {
                RectTransform rectTransform = lineParentGO.GetComponent<RectTransform>();
                // Decorated lines get a fixed height of 130 and keep the template's width.
                rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, 130f);
            }

            _listParentList.Add(lineParent);

            return lineParent;
        }

        private void AddTextScrollItem(string content, bool isShowWord, bool isShowColor, bool isShowNumber, int colorIndex, int maxHitPoint)
        {
            // The item goes under the newest line container; OnAddText may move it later.
            MoleQuestionBoardTextScrollItem textScrollItem = UtilLogics.instance.CreateUIGameObject(
                _textScrollItemPrefab, _listParentList[_listParentList.Count - 1], true).GetComponent<MoleQuestionBoardTextScrollItem>();

            textScrollItem.SetData(content, isShowWord, isShowColor, isShowNumber, colorIndex, maxHitPoint);

            _textScrollItemList.Add(textScrollItem);
        }

        /// <summary>
        /// Returns true when the item's top-right world corner is at or to the right of the last
        /// line's top-right corner. GetWorldCorners orders corners bottom-left, top-left,
        /// top-right, bottom-right, so index 2 is top-right. With no line at all it also returns
        /// true.
        /// </summary>
        private bool IsNeedNewLineParent(GameObject textScrollItemGO)
        {
            if (_listParentList.Count == 0)
            {
                return true;
            }

            RectTransform lineParentRectTransform = _listParentList[_listParentList.Count - 1].GetComponent<RectTransform>();
            RectTransform textScrollItemRectTransform = textScrollItemGO.GetComponent<RectTransform>();

            Vector3[] lineParentCorners = new Vector3[4];
            lineParentRectTransform.GetWorldCorners(lineParentCorners);

            Vector3[] textScrollItemCorners = new Vector3[4];
            textScrollItemRectTransform.GetWorldCorners(textScrollItemCorners);

            return (textScrollItemCorners[2].x >= lineParentCorners[2].x);
        }

        public IEnumerator ScrollToTarget(RectTransform targetRectTransform)
        {
            RectTransform content = _scrollRect.content;

            Vector3[] targetCorners = new Vector3[4];
            targetRectTransform.GetWorldCorners(targetCorners);

            // The target's top-right corner is converted into the content's local space with no
            // camera, then into 0..1 fractions of the content rect. Example: yMin -1000, height
            // 1000 and local y -250 give 0.75.
            Vector3 targetPoint = targetCorners[2];
            Vector2 targetLocalPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(content, targetPoint, null, out targetLocalPoint);

            Vector2 normalizedPosition = new Vector2(Mathf.Clamp01((targetLocalPoint.x - content.rect.xMin) / content.rect.width),
                                                     Mathf.Clamp01((targetLocalPoint.y - content.rect.yMin) / content.rect.height));

            Vector2 oldNormalizedPosition = _scrollRect.normalizedPosition;
            float deltaTime = 0f;

            // Only the vertical position animates, over 0.5 seconds. Mathf.Lerp clamps its factor,
            // so a last frame that overshoots still lands exactly on the target.
            while (deltaTime < 0.5f)
            {
                yield return null;
                deltaTime += Time.deltaTime;

                float y = Mathf.Lerp(oldNormalizedPosition.y, normalizedPosition.y, deltaTime / 0.5f);
                _scrollRect.normalizedPosition = new Vector2(_scrollRect.normalizedPosition.x, y);
            }

            // Cleared when the scroll finishes, so the other methods see no running scroll.
            _scrollCoroutine = null;
        }

        private void OnMoleChangeSceneStateEnter(System.Type stateType)
        {
            // Other scene states leave the board untouched.
            if (stateType == typeof(MoleSceneStateEnter))
            {
                Clear();
            }
        }

        private void OnMoleSmashQuestion(DataMoleOption.QuesionWord quesionWord)
        {
            // Items are checked in order, and only the first that accepts the word is used. If
            // highlighting is off, the loop just stops there; otherwise the highlight moves to
            // segment i + 1. Example: with three segments, a smash accepted by item 0 highlights
            // segment 1, and one accepted by item 2 clears every highlight.
            for (int i = 0; i < _textScrollItemList.Count; ++i)
            {
                if (_textScrollItemList[i].CheckMoleSmashQuestion(quesionWord) == false)
                {
                    continue;
                }

                if (_isSetColorCurrentQuestion == false)
                {
                    break;
                }                

                SetColorCurrentQuestion(i + 1);
                break;
            }
        }

        private void OnMoleShowResultQuestion()
        {
            GameObject effect = null;

            // Any wrong smash gives Good or Great at even odds, because the int Random.Range
            // excludes its maximum. No wrong smash gives Perfect. The same sound plays in every
            // case.
            if (MoleManager.Instance.HaveWrongSmash == true)
            {
                //Good
                if (Random.Range(0, 2) == 0)
                {
                    //Good Effect
                    effect = ResourceManager.Instance.LoadResouce("mole/effect/prefab/ef_good");
                    SoundManager.instance.OnEffectSoundPlay("adjective", 1);
                }
                //Great
                else
                {
                    effect = ResourceManager.Instance.LoadResouce("mole/effect/prefab/ef_great");
                    SoundManager.instance.OnEffectSoundPlay("adjective", 1);
                }
            }
            //Perfect
            else
            {
                effect = ResourceManager.Instance.LoadResouce("mole/effect/prefab/ef_perfect");
                SoundManager.instance.OnEffectSoundPlay("adjective", 1);
            }

            if (effect != null)
            {
                
                // The effect is centered on the panel's rect in world space.
                RectTransform rectTransform = _panel.GetComponent<RectTransform>();
                effect.transform.position = rectTransform.TransformPoint(rectTransform.rect.center);
            }
        }

        //DataMole.Quesion 하나에 같은 의미를 가진 질문항목들이 들어있다.
        private void OnMoleShowNextQuestion(DataMoleOption.Quesion quesion)
        {
            // Clear runs first, so the previous question's items, segments and scroll are gone
            // before the new ones are built.
            Clear();

            //#1. "*/*"를 구분자로 텍스트를 구분해준다.
            string[] sentence = quesion.korean.Split(new string[] { "*/*" }, System.StringSplitOptions.None);

            //하나씩 쪼갠 배열의 값을 List<string>형 _korea에 집어넣는다.
            foreach (var item in sentence)
            {
                // StringSplitOptions.None keeps empty segments, so there is always one more
                // segment than there are separators.
                _korea.Add(item);
            }

            //#2. 질문 제시하기 Q1.text (한국어)
            _originalText.text = quesion.korean;

            GameObject effect = ResourceManager.Instance.LoadResouce("mole/effect/prefab/nova_blue");
            if (effect != null)
            {
                RectTransform rectTransform = _panel.GetComponent<RectTransform>();
                effect.transform.position = rectTransform.TransformPoint(rectTransform.rect.center);
            }

            // The coroutine runs up to its first yield here, creating every scroll item before the
            // highlight below is applied.
            StartCoroutine(OnAddText(quesion));

            //지금 풀고자 하는 문항이 강조되어야 하는지 여부를 전달해준다.
            _isSetColorCurrentQuestion = quesion.isSetColorCurrentQuestion;

            // The flag is stored for OnMoleSmashQuestion as well. When it is on, segment 0 starts
            // highlighted, replacing the plain Korean text set above.
            if (_isSetColorCurrentQuestion == true)
            {
                SetColorCurrentQuestion(0);
            }
        }
    }
}
