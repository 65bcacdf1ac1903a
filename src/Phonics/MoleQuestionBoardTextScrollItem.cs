/*
 * Shows one word of a mole quiz board. The word is either visible, or a near-transparent
 * placeholder with an underline, an optional colored badge and optional hit-point numbers. SetData
 * sets the first look. CheckMoleSmashQuestion later reveals the word when a matching smash
 * arrives, and the hammer-magic event reveals any still-hidden word at once. The text alpha is the
 * shared state: exactly 1f means revealed, so every reveal path writes 1f and the hidden state
 * uses 0.01f. SetQuestionColor changes only the RGB, so highlighting never reveals a hidden word.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    public class MoleQuestionBoardTextScrollItem : MonoBehaviour
    {
        [SerializeField]
        private Text _text;

        //moleQuestionBoardUI의 Text의 밑에 표시되는 언더라인 상태를 표시할 것이다.
        [SerializeField]
        private Image _textUnderLine;

        /// <summary>
        /// Every label in this array gets the same maxHitPoint text and is shown or hidden
        /// together.
        /// </summary>
        [SerializeField]
        private Text[] _number;

        /// <summary>
        /// At most one of the three backgrounds is active. SetData picks it from colorIndex 0, 1 or
        /// 2, and CheckMoleSmashQuestion reads activeSelf to decide whether a smash of that color
        /// counts.
        /// </summary>
        [SerializeField]
        private GameObject _numberBackgroundBlue;
        [SerializeField]
        private GameObject _numberBackgroundRed;
        [SerializeField]
        private GameObject _numberBackgroundYellow;

        /// <summary>
        /// Captured in Awake before SetData changes the alpha. SetQuestionColor uses it to restore
        /// the RGB after a yellow highlight.
        /// </summary>
        private Color _textOriginalColor;
        /// <summary>
        /// Kept from SetData because CheckMoleSmashQuestion uses it to choose between revealing at
        /// once and matching by color.
        /// </summary>
        private bool _isShowNumber;

        private void Awake()
        {
            _textOriginalColor = _text.color;
            // Every item subscribes, so one hammer-magic event reveals all hidden words on the
            // board together. OnDestroy removes the handler so the static event stops calling this
            // item once it is gone.
            DirectEvent.OnMoleHammerMagic += OnMoleHammerMagic;
        }

        private void OnDestroy()
        {
            DirectEvent.OnMoleHammerMagic -= OnMoleHammerMagic;
        }

        //draw code : 나는 처음에 text만 이미지로 깔려지면, 보여지지 않는 이미지로 출력하다가 smash question에 맞으면 눈으로 보이게 할 것이다.
        public void SetData(string content, bool isShowWord, bool isShowColor, bool isShowNumber, int colorIndex, int maxHitPoint)
        {
            _text.text = content;
            _isShowNumber = isShowNumber;

            if (isShowWord == true)
            {
                // A visible word turns every badge off; the number labels are not touched in this
                // branch.
                _text.color = new Color(_text.color.r, _text.color.g, _text.color.b, 1f);

                //_textUnderLine은 false
                _textUnderLine.gameObject.SetActive(false);

                //숫자 배경은 false
                _numberBackgroundBlue.SetActive(false);
                _numberBackgroundRed.SetActive(false);
                _numberBackgroundYellow.SetActive(false);
            }
            else
            {
                // Any alpha other than 1f counts as unrevealed in the check and magic methods, so
                // 0.01 keeps the word hidden while it is barely drawn.
                _text.color = new Color(_text.color.r, _text.color.g, _text.color.b, 0.01f);

                //_textUnderLine은 true
                _textUnderLine.gameObject.SetActive(true);

                if (isShowColor == true)
                {
                    // Index 0, 1 and 2 select blue, red and yellow; any other index leaves all
                    // three off.
                    _numberBackgroundBlue.SetActive(colorIndex == 0);
                    _numberBackgroundRed.SetActive(colorIndex == 1);
                    _numberBackgroundYellow.SetActive(colorIndex == 2);
                }
                else
                {
                    _numberBackgroundBlue.SetActive(false);
                    _numberBackgroundRed.SetActive(false);
                    _numberBackgroundYellow.SetActive(false);
                }

                if (isShowNumber == true)
                {
                    foreach (var number in _number)
                    {
                        number.text = maxHitPoint.ToString();
                        number.gameObject.SetActive(true);
                    }
                }
                else
                {
                    foreach (var number in _number)
                    {
                        number.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the smashed word equals this item's text and the item is still hidden,
        /// and false for a different word or an already revealed one. Example: with numbers shown,
        /// a blue-badged word smashed with a Red color type returns true but stays hidden, because
        /// no color branch below matches.
        /// </summary>
        public bool CheckMoleSmashQuestion(DataMoleOption.QuesionWord quesionWord)
        {
            //#1. 이전과 단어가 다르다.
            if (string.Equals(quesionWord.questionWord, _text.text) == false)
            {
                return false;
            }

            //#2. 이전과 단어가 같지만, 이미 정답을 맞혀서 글씨가 보인다.
            if (_text.color.a == 1f)
            {
                return false;
            }

            //#3. 몰려오는 문항이 10문항 이하인가.
            if (_isShowNumber == false)
            {
                // Without hit-point numbers, any matching smash reveals the word and clears the
                // badges.
                _text.color = new Color(_text.color.r, _text.color.g, _text.color.b, 1f);

                _numberBackgroundBlue.SetActive(false);
                _numberBackgroundRed.SetActive(false);
                _numberBackgroundYellow.SetActive(false);

                return true;
            }

            //#4. 몰려오는 문항이 11문항 이상이고, 2색으로 나뉜다.
            if (quesionWord.colorType == DataMoleOption.ColorType.Blue && _numberBackgroundBlue.activeSelf == true)
            {
                _text.color = new Color(_text.color.r, _text.color.g, _text.color.b, 1f);
                _numberBackgroundBlue.SetActive(false);
            }
            else if (quesionWord.colorType == DataMoleOption.ColorType.Red && _numberBackgroundRed.activeSelf == true)
            {
                _text.color = new Color(_text.color.r, _text.color.g, _text.color.b, 1f);
                _numberBackgroundRed.SetActive(false);
            }
            else if (quesionWord.colorType == DataMoleOption.ColorType.Yellow && _numberBackgroundYellow.activeSelf == true)
            {
                _text.color = new Color(_text.color.r, _text.color.g, _text.color.b, 1f);
                _numberBackgroundYellow.SetActive(false);
            }

            // This true is returned whether or not a color branch revealed the word, so the board
            // stops at this item either way.
            return true;
        }

        public void SetQuestionColor(bool enable)
        {
            if (enable == true)
            {
                // Only the RGB changes; the current alpha is kept, so a hidden word stays hidden
                // while highlighted.
                _text.color = new Color(Color.yellow.r, Color.yellow.g, Color.yellow.b, _text.color.a);
                _textUnderLine.color = Color.yellow;
            }
            else
            {
                _text.color = new Color(_textOriginalColor.r, _textOriginalColor.g, _textOriginalColor.b, _text.color.a);
                _textUnderLine.color = Color.white;
            }
        }

        private void OnMoleHammerMagic()
        {
            // Words that are already revealed are skipped, so the effect plays only where a word
            // newly appears.
            if (_text.color.a == 1f)
            {
                return;
            }

            _text.color = new Color(_text.color.r, _text.color.g, _text.color.b, 1f);

            //이펙트 출력하기
            GameObject effect = ResourceManager.Instance.LoadResouce("mole/effect/prefab/ef_wand_2");

            if (effect != null)
            {
                RectTransform rectTransform = _text.GetComponent<RectTransform>();
                // The effect is placed at the world position of the text rect's center, whatever
                // the rect's pivot is.
                effect.transform.position = rectTransform.TransformPoint(rectTransform.rect.center);
            }
        }
    }
}
