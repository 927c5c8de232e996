// Stand-in for Unity's UI package (UnityEngine.UI): not the engine.
// Graphics only store what they would draw; controls keep their values and fire their events.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        Color graphicColor = Color.white;
        public virtual Color color { get => graphicColor; set => graphicColor = value; }
        public virtual Material material { get; set; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        float fill = 1f;
        public Sprite sprite { get; set; }
        public bool preserveAspect { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Mask : UIBehaviour
    {
        public bool showMaskGraphic { get; set; } = true;
    }

    public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler
    {
        bool isInteractable = true;
        public bool interactable
        {
            get => isInteractable;
            set
            {
                if (isInteractable == value) return;
                isInteractable = value;
                // As in Unity, a control that stops being interactable loses the selection.
                var es = EventSystem.current;
                if (!value && es != null && es.currentSelectedGameObject == gameObject) es.SetSelectedGameObject(null);
            }
        }
        /// <summary>
        /// Only the control's own flag counts here, while Unity's Selectable also gives false when
        /// a parent CanvasGroup disallows interaction.
        /// </summary>
        public virtual bool IsInteractable() => isInteractable;
        public virtual void Select()
        {
            var es = EventSystem.current;
            if (es == null || es.alreadySelecting) return;
            es.SetSelectedGameObject(gameObject);
        }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
        protected bool Usable => IsActive() && IsInteractable();
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        // Host: OnSubmit(null) / OnPointerClick(null) click as a player would (only when active and interactable).
        public virtual void OnPointerClick(PointerEventData eventData) => Press();
        public virtual void OnSubmit(BaseEventData eventData) => Press();
        void Press() { if (Usable) onClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on;
        public bool isOn { get => on; set => Set(value, true); }
        public void SetIsOnWithoutNotify(bool value) => Set(value, false);
        void Set(bool value, bool notify)
        {
            if (on == value) return;
            on = value;
            if (notify) onValueChanged.Invoke(on);
        }
        /// <summary>
        /// As in Button here, the pointer button is not checked; Unity's Toggle flips only on a
        /// left click.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) => Flip();
        public virtual void OnSubmit(BaseEventData eventData) => Flip();
        void Flip() { if (Usable) isOn = !isOn; }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        float min, max = 1f, current;
        bool whole;
        public float minValue { get => min; set { if (min != value) { min = value; Set(current, true); } } }
        public float maxValue { get => max; set { if (max != value) { max = value; Set(current, true); } } }
        public bool wholeNumbers { get => whole; set { if (whole != value) { whole = value; Set(current, true); } } }
        public virtual float value { get => whole ? Mathf.Round(current) : current; set => Set(value, true); }
        public virtual void SetValueWithoutNotify(float input) => Set(input, false);
        protected virtual void Set(float input, bool notify)
        {
            float v = Mathf.Clamp(input, min, max);
            if (whole) v = Mathf.Round(v);
            if (current == v) return;
            current = v;
            if (notify) onValueChanged.Invoke(v);
        }
    }

    // Keeps only the scroll position (0..1; vertical 1 is the top); nothing moves.
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        float x, y = 1f;
        public float horizontalNormalizedPosition { get => x; set => x = Mathf.Clamp01(value); }
        public float verticalNormalizedPosition { get => y; set => y = Mathf.Clamp01(value); }
    }
}

// Only named by `using` directives in src/; the namespaces must exist.
namespace UnityEngine.UIElements { internal static class NamespaceMarker { } }
namespace UnityEngine.TextCore { internal static class NamespaceMarker { } }
