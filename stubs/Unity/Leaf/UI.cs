// Stand-in for Unity's UnityEngine.UI widgets (Graphic, Image, Text, Selectable, Button, Toggle, ToggleGroup, Dropdown, InputField, Slider, ScrollRect, CanvasScaler; headless).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Base of everything drawn on a canvas: a colour and the object's RectTransform.</summary>
    public abstract class Graphic : UIBehaviour
    {
        Color crntColor = Color.white;
        Material crntMaterial;

        public virtual Color color { get { return crntColor; } set { crntColor = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        /// <summary>Unity gives every graphic a default material; here one is made on first use.</summary>
        public virtual Material material
        {
            get { if (crntMaterial == null) crntMaterial = new Material(); return crntMaterial; }
            set { crntMaterial = value; }
        }
    }

    public class Image : Graphic
    {
        float crntFill = 1f;

        public Sprite sprite { get; set; }

        /// <summary>Clamped to [0, 1], as in Unity.</summary>
        public float fillAmount { get { return crntFill; } set { crntFill = Mathf.Clamp01(value); } }

        /// <summary>The sprite's size in pixels (one pixel per unit); 0 without a sprite.</summary>
        public float preferredWidth { get { return sprite == null ? 0f : sprite.rect.width; } }
        public float preferredHeight { get { return sprite == null ? 0f : sprite.rect.height; } }

        /// <summary>Sizes the rect to the sprite's pixel size (anchors collapse to anchorMin, as in Unity).</summary>
        public void SetNativeSize()
        {
            if (sprite == null) return;
            RectTransform t_rt = rectTransform;
            t_rt.anchorMax = t_rt.anchorMin;
            t_rt.sizeDelta = new Vector2(preferredWidth, preferredHeight);
        }
    }

    /// <summary>
    /// A label. Layout sizes come from a fixed metric, so they repeat on every machine: a
    /// Hangul/CJK character is fontSize wide, any other character half of it, a line is 1.15 ×
    /// fontSize high. Rich-text tags don't count. preferredHeight wraps words at the rect's width.
    /// </summary>
    public class Text : Graphic
    {
        const float LINE_HEIGHT = 1.15f;
        static readonly Regex richTag = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>");

        string crntText = "";

        public int fontSize = 14;

        public virtual string text { get { return crntText; } set { crntText = value ?? ""; } }

        public float preferredWidth
        {
            get
            {
                float t_max = 0f;
                foreach (string t_line in Plain().Split('\n')) t_max = Math.Max(t_max, Measure(t_line));
                return t_max;
            }
        }

        public float preferredHeight
        {
            get
            {
                if (crntText.Length == 0) return 0f;
                RectTransform t_rt = rectTransform;
                float t_wrapW = t_rt != null ? t_rt.rect.width : 0f;
                int t_lines = 0;
                foreach (string t_line in Plain().Split('\n')) t_lines += WrappedLines(t_line, t_wrapW);
                return t_lines * fontSize * LINE_HEIGHT;
            }
        }

        string Plain() { return richTag.Replace(crntText, ""); }

        float CharWidth(char c) { return (c >= 0x1100 ? 1f : 0.5f) * fontSize; }

        float Measure(string s)
        {
            float w = 0f;
            foreach (char c in s) w += CharWidth(c);
            return w;
        }

        int WrappedLines(string s_line, float s_wrapW)
        {
            if (s_wrapW <= 0f) return 1;
            int t_lines = 1;
            float t_x = 0f;
            float t_space = CharWidth(' ');
            foreach (string t_word in s_line.Split(' '))
            {
                float t_w = Measure(t_word);
                float t_need = t_x == 0f ? t_w : t_x + t_space + t_w;
                if (t_x > 0f && t_need > s_wrapW) { t_lines++; t_x = t_w; }
                else t_x = t_need;
            }
            return t_lines;
        }
    }

    /// <summary>Base of the interactive widgets: interactable, a target graphic and selection states.</summary>
    public class Selectable : UIBehaviour
    {
        protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }

        bool isInteractable = true;
        Graphic crntTargetGraphic;

        public bool interactable
        {
            get { return isInteractable; }
            set
            {
                if (isInteractable == value) return;
                isInteractable = value;
                DoStateTransition(value ? SelectionState.Normal : SelectionState.Disabled, false);
            }
        }

        /// <summary>The graphic the states tint; without one set, the object's own Image.</summary>
        public Graphic targetGraphic
        {
            get { if (crntTargetGraphic == null) crntTargetGraphic = GetComponent<Image>(); return crntTargetGraphic; }
            set { crntTargetGraphic = value; }
        }

        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }

        public virtual bool IsInteractable() { return isInteractable; }

        /// <summary>Makes this the EventSystem's selected object (nothing happens without an EventSystem, as in Unity).</summary>
        public virtual void Select()
        {
            if (EventSystem.current == null) return;
            EventSystem.current.SetSelectedGameObject(gameObject);
            DoStateTransition(SelectionState.Selected, false);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            DoStateTransition(isInteractable ? SelectionState.Normal : SelectionState.Disabled, true);
        }

        /// <summary>Unity tints or swaps the target graphic here; there is nothing to draw headless.</summary>
        protected virtual void DoStateTransition(SelectionState state, bool instant) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent crntOnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return crntOnClick; } set { crntOnClick = value; } }

        /// <summary>A left click on an active, interactable button invokes onClick.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        ToggleGroup crntGroup;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get { return crntGroup; }
            set { crntGroup?.m_Toggles.Remove(this); crntGroup = value; crntGroup?.m_Toggles.Add(this); }
        }

        /// <summary>Setting a different value invokes onValueChanged; setting the same one does nothing.</summary>
        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }

        public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

        /// <summary>In a group, turning on turns the others off, and the only one on stays on.</summary>
        void Set(bool s_value, bool s_notify)
        {
            if (m_IsOn == s_value) return;
            if (!s_value && crntGroup != null && !crntGroup.m_Toggles.Exists(t => t != this && t.m_IsOn)) return;
            m_IsOn = s_value;
            if (s_value && crntGroup != null)
                foreach (Toggle t in crntGroup.m_Toggles.ToArray())
                    if (t != this && t.m_IsOn) { t.m_IsOn = false; if (s_notify) t.onValueChanged.Invoke(false); }
            if (s_notify) onValueChanged.Invoke(m_IsOn);
        }

        /// <summary>A left click on an active, interactable toggle flips isOn.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    /// <summary>The toggles that are one choice (Toggle.group), one of them always on.</summary>
    public class ToggleGroup : UIBehaviour
    {
        internal List<Toggle> m_Toggles = new List<Toggle>();
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
        }

        public class DropdownEvent : UnityEvent<int> { }

        List<OptionData> crntOptions = new List<OptionData>();
        int crntValue;
        Text crntCaption;

        public DropdownEvent onValueChanged = new DropdownEvent();

        public List<OptionData> options { get { return crntOptions; } set { crntOptions = value; RefreshShownValue(); } }

        /// <summary>The caption label: the child "Label" (made when missing), showing the chosen option's text.</summary>
        public Text captionText
        {
            get
            {
                if (crntCaption == null)
                {
                    Transform t_label = transform.Find("Label");
                    if (t_label == null)
                    {
                        GameObject t_obj = new GameObject("Label");
                        t_obj.transform.SetParent(transform);
                        t_label = t_obj.transform;
                    }
                    crntCaption = t_label.GetComponent<Text>();
                    if (crntCaption == null) crntCaption = t_label.gameObject.AddComponent<Text>();
                }
                return crntCaption;
            }
        }

        /// <summary>Clamped to the options; a different value invokes onValueChanged.</summary>
        public int value { get { return crntValue; } set { Set(value, true); } }

        public void SetValueWithoutNotify(int input) { Set(input, false); }

        void Set(int s_value, bool s_notify)
        {
            int t_value = crntOptions.Count == 0 ? 0 : Math.Clamp(s_value, 0, crntOptions.Count - 1);
            if (t_value == crntValue) return;
            crntValue = t_value;
            RefreshShownValue();
            if (s_notify) onValueChanged.Invoke(crntValue);
        }

        public void ClearOptions()
        {
            crntOptions.Clear();
            crntValue = 0;
            RefreshShownValue();
        }

        public void AddOptions(List<OptionData> options)
        {
            crntOptions.AddRange(options);
            RefreshShownValue();
        }

        void RefreshShownValue()
        {
            captionText.text = crntValue < crntOptions.Count && crntOptions[crntValue] != null ? crntOptions[crntValue].text : "";
        }
    }

    public class InputField : Selectable
    {
        string crntText = "";
        int selectedFrame = int.MaxValue;

        public string text { get { return crntText; } set { crntText = value ?? ""; } }

        public override void Select()
        {
            base.Select();
            selectedFrame = Time.frameCount;
        }

        /// <summary>
        /// True while this field is the EventSystem's selected object, from the frame after Select (Unity
        /// activates a selected field on its next update).
        /// </summary>
        public bool isFocused
        {
            get { return EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject && IsActive() && Time.frameCount > selectedFrame; }
        }
    }

    public class Slider : Selectable
    {
        float crntValue;

        /// <summary>Clamped to [0, 1] (the default range).</summary>
        public float value { get { return crntValue; } set { crntValue = Mathf.Clamp01(value); } }
    }

    /// <summary>Vertical scrolling by normalizedPosition alone: no dragging, inertia or elasticity.</summary>
    public class ScrollRect : UIBehaviour
    {
        RectTransform crntViewport;
        RectTransform crntContent;
        Vector2 crntPosition;

        /// <summary>
        /// Reads back what was set, with y kept within [0, 1] as Unity's content ends up inside its bounds.
        /// Setting y moves the content as Unity's does: 1 shows its top, 0 its bottom, at
        /// localPosition.y = (1 - y) x (content height - viewport height).
        /// </summary>
        public Vector2 normalizedPosition
        {
            get { return crntPosition; }
            set
            {
                crntPosition = new Vector2(value.x, Mathf.Clamp01(value.y));
                float t_hidden = Mathf.Max(0f, content.rect.height - viewport.rect.height);
                content.localPosition = new Vector3(content.localPosition.x, (1f - crntPosition.y) * t_hidden, content.localPosition.z);
            }
        }

        /// <summary>Unity's default Scroll View holds Viewport/Content; those children are used here.</summary>
        RectTransform viewport
        {
            get { if (crntViewport == null) crntViewport = transform.Find("Viewport") as RectTransform; return crntViewport; }
        }

        public RectTransform content
        {
            get { if (crntContent == null && viewport != null) crntContent = viewport.Find("Content") as RectTransform; return crntContent; }
            set { crntContent = value; }
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800f, 600f);
        public float matchWidthOrHeight;
    }
}
