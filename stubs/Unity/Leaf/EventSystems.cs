// Stand-in for Unity's UnityEngine.EventSystems (UIBehaviour, EventSystem, pointer event data; headless).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components; its messages are protected virtuals that subclasses override.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }

        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    /// <summary>The scene's input hub: `current` is the first enabled EventSystem; it keeps the selected object.</summary>
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> enabledSystems = new List<EventSystem>();

        GameObject selected;

        public static EventSystem current { get { return enabledSystems.Count > 0 ? enabledSystems[0] : null; } }

        public GameObject currentSelectedGameObject { get { return selected; } }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) { this.selected = selected; }
        public void SetSelectedGameObject(GameObject selected) { this.selected = selected; }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!enabledSystems.Contains(this)) enabledSystems.Add(this);
        }

        protected override void OnDisable()
        {
            enabledSystems.Remove(this);
            base.OnDisable();
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public InputButton button = InputButton.Left;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler
    {
    }

    /// <summary>Receives a click (the command reader's `click` calls it on Buttons and Toggles).</summary>
    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
