/*
 * Extends the Unity Toggle with a label Text whose color follows the selection state, an optional
 * mode that hides the toggle's image while it is on, and a parameterless onClick event. Awake
 * syncs the image with the starting isOn value and then subscribes to onValueChanged, so later
 * changes keep it in sync. Each pointer click that reaches OnPointerClick runs the base handling,
 * makes this object the EventSystem selection and then raises onClick.
 */
namespace CL.CLIENT
{
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;

    public class ToggleWithText : Toggle
    {
        public class ToggleClickEvent : UnityEvent
        { }
        [SerializeField] private Text _text;

        [SerializeField] public Color normalColor = Color.white;
        [SerializeField] public Color highlightColor = Color.white;
        [SerializeField] public Color pressedColor = Color.white;
        [SerializeField] public Color selectedColor = Color.white;
        [SerializeField] public Color disabledColor = Color.white;
        [SerializeField] public bool enableChangeColor;

        public ToggleClickEvent onClick = new ToggleClickEvent();

        [SerializeField] private bool _isToggleOffImage = false;

        public Text Text { get { return _text; } set { _text = value; } }
        public bool IsToggleOffImage { get { return _isToggleOffImage; } set { _isToggleOffImage = value; } }

        protected override void Awake()
        {
            base.Awake();

            // This is applied by hand before subscribing, because onValueChanged fires only on
            // later changes and the image would otherwise keep its initial enabled state
            // regardless of isOn.
            OnValueChanged(isOn);
            onValueChanged.AddListener(OnValueChanged);
        }
        public void SetText(string message)
        {
            if (_text != null)
            {
                _text.text = message;                
            }
        }

        /// <summary>
        /// This only acts when _isToggleOffImage is set: the image is shown while the toggle is off
        /// and hidden while it is on, so isOn true gives image.enabled false.
        /// </summary>
        void OnValueChanged(bool isOn)
        {
            if(_isToggleOffImage)
            {
                if(image != null)
                {
                    image.enabled = !isOn;
                }
            }
        }
        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            {
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
                onClick.Invoke();
            }
        }
        protected override void DoStateTransition(SelectionState state, bool instant)
        {
            base.DoStateTransition(state, instant);

            // Text color changes only when enableChangeColor is set, and then _text must be
            // assigned, because unlike SetText this path does not check for null.
            if (!enableChangeColor) return;           

            switch (state)
            {
                case SelectionState.Normal:
                    _text.color = normalColor;
                    break;
                case SelectionState.Highlighted:
                    _text.color = highlightColor;
                    break;
                case SelectionState.Pressed:
                    _text.color = pressedColor;
                    break;
                case SelectionState.Selected:
                    _text.color = selectedColor;
                    break;
                case SelectionState.Disabled:
                    _text.color = disabledColor;
                    break;
                default:
                    break;
            }
        }
    }
}
