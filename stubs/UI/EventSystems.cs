// Stand-in for Unity's event system (UnityEngine.EventSystems): not the engine.
// Keeps the current selection and sends select/deselect/submit/click to the handler components; no raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
        public EventSystem eventSystem { get; }
        public bool used { get; private set; }
        public void Use() => used = true;
        public GameObject selectedObject => eventSystem?.currentSelectedGameObject;
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public InputButton button { get; set; }
        public Vector2 position { get; set; }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        GameObject selected;

        /// <summary>The most recently enabled EventSystem.</summary>
        public static EventSystem current
        {
            get { systems.RemoveAll(s => s == null); return systems.Count > 0 ? systems[systems.Count - 1] : null; }
            // A system that is not in the list is added and made current here, unlike Unity, which
            // logs an error and leaves the list as it was.
            set { if (value == null) return; systems.Remove(value); systems.Add(value); }
        }
        public GameObject currentSelectedGameObject => selected;
        public bool alreadySelecting { get; private set; }

        /// <summary>
        /// Enabling a system makes it current here, unlike Unity, where the first enabled system
        /// stays current and later ones are only added to the list behind it.
        /// </summary>
        protected void OnEnable() => current = this;
        protected void OnDisable() => systems.Remove(this);

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (alreadySelecting) { Debug.LogError("Attempting to select " + selected + " while already selecting an object."); return; }
            alreadySelecting = true;
            try
            {
                if (selected == this.selected) return;
                Execute<IDeselectHandler>(this.selected, h => h.OnDeselect(pointer), false);
                this.selected = selected;
                Execute<ISelectHandler>(selected, h => h.OnSelect(pointer), false);
            }
            finally { alreadySelecting = false; }
        }

        // Host helpers, standing in for an input module: submit to the selection, or click an object
        // (as Unity does, the event goes up to the nearest parent that handles it).
        public void Submit() => Execute<ISubmitHandler>(selected, h => h.OnSubmit(new BaseEventData(this)), true);
        public void Click(GameObject target) =>
            Execute<IPointerClickHandler>(target, h => h.OnPointerClick(new PointerEventData(this)), true);

        internal static bool Execute<T>(GameObject go, Action<T> call, bool upHierarchy) where T : class
        {
            for (Transform t = go != null ? go.transform : null; t != null; t = upHierarchy ? t.parent : null)
            {
                bool handled = false;
                foreach (var c in t.GetComponents<Component>())
                {
                    if (!(c is T h) || (c is Behaviour b && !b.isActiveAndEnabled)) continue;
                    handled = true;
                    try { call(h); } catch (Exception e) { Debug.LogException(e); }
                }
                if (handled) return true;
            }
            return false;
        }
    }
}
