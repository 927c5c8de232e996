// Stand-in for the TextMeshPro package (TMPro): not the engine.
// Text components keep their string and report changes; input fields and dropdowns keep values and fire events.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        /// <summary>Raised whenever any text component's text changes to a new value (host: print what shows on screen).</summary>
        public static event Action<TMP_Text, string> TextChanged;
        string shown = "";
        public virtual string text
        {
            get => shown;
            set { if (shown == value) return; shown = value; TextChanged?.Invoke(this, value); }
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }

    public class TMP_InputField : Selectable, ISubmitHandler
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class SelectionEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public SubmitEvent onSubmit = new SubmitEvent();
        public SelectionEvent onSelect = new SelectionEvent();
        public SelectionEvent onDeselect = new SelectionEvent();
        public TMP_Text textComponent;
        string content = "";
        bool focused;

        public string text { get => content; set => SetText(value, true); }
        public void SetTextWithoutNotify(string input) => SetText(input, false);
        void SetText(string input, bool notify)
        {
            input ??= "";
            if (content == input) return;
            content = input;
            if (textComponent != null) textComponent.text = input;
            if (notify) onValueChanged.Invoke(input);
        }

        public bool isFocused => focused;
        public void ActivateInputField() { if (Usable) focused = true; }
        public void DeactivateInputField()
        {
            if (!focused) return;
            focused = false;
            onEndEdit.Invoke(content);
        }
        public override void OnSelect(BaseEventData eventData) { onSelect.Invoke(content); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); onDeselect.Invoke(content); }
        // Submit on a field not being edited starts editing, as in Unity.
        public virtual void OnSubmit(BaseEventData eventData) { if (!focused) ActivateInputField(); }

        /// <summary>Host: the Enter key while editing: fires onSubmit, then ends editing (onEndEdit).</summary>
        public void SubmitText()
        {
            if (!focused) return;
            onSubmit.Invoke(content);
            DeactivateInputField();
        }
    }

    public class TMP_Dropdown : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public Sprite image;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        public DropdownEvent onValueChanged = new DropdownEvent();
        public RectTransform template;
        public TMP_Text captionText, itemText;
        public List<OptionData> options = new List<OptionData>();
        int current;
        GameObject list;
        readonly List<Toggle> items = new List<Toggle>();

        public int value { get => current; set => SetValue(value, true); }
        public void SetValueWithoutNotify(int input) => SetValue(input, false);
        void SetValue(int input, bool notify)
        {
            if (input == current || options.Count == 0) return;
            current = Mathf.Clamp(input, 0, options.Count - 1);
            RefreshShownValue();
            if (notify) onValueChanged.Invoke(current);
        }

        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = current >= 0 && current < options.Count ? options[current].text : "";
        }
        public void AddOptions(List<string> labels) { foreach (var l in labels) options.Add(new OptionData(l)); RefreshShownValue(); }
        public void AddOptions(List<OptionData> data) { options.AddRange(data); RefreshShownValue(); }
        public void ClearOptions() { options.Clear(); current = 0; RefreshShownValue(); }

        public bool IsExpanded => list != null;
        public virtual void OnPointerClick(PointerEventData eventData) => Show();
        public virtual void OnSubmit(BaseEventData eventData) => Show();

        /// <summary>
        /// Opens the list as Unity does: a copy of the template named "Dropdown List" beside it, with one copy of the
        /// template's item (the Toggle holding itemText) per option. Host: set an item Toggle's isOn, or OnSubmit it, to choose.
        /// </summary>
        public void Show()
        {
            if (IsExpanded || !Usable || template == null) return;
            Toggle itemTemplate = itemText != null ? itemText.GetComponentInParent<Toggle>() : template.GetComponentInChildren<Toggle>(true);
            var templateToggles = new List<Toggle>(template.GetComponentsInChildren<Toggle>(true));
            int itemIndex = templateToggles.IndexOf(itemTemplate);
            int textIndex = itemTemplate != null && itemText != null ? Array.IndexOf(itemTemplate.GetComponentsInChildren<TMP_Text>(true), itemText) : -1;

            // No blocker object is made behind the list, so a click outside it does not close it
            // as it would in Unity; only choosing an item or calling Hide closes it.
            list = Instantiate(template.gameObject, template.parent, false);
            list.name = "Dropdown List";
            list.SetActive(true);
            items.Clear();
            if (itemIndex < 0) return;
            Toggle source = list.GetComponentsInChildren<Toggle>(true)[itemIndex];
            source.gameObject.SetActive(true);
            for (int i = 0; i < options.Count; i++)
            {
                Toggle item = Instantiate(source, source.transform.parent, false);
                item.name = "Item " + i + ": " + options[i].text;
                item.gameObject.SetActive(true);
                var texts = item.GetComponentsInChildren<TMP_Text>(true);
                if (textIndex >= 0 && textIndex < texts.Length) texts[textIndex].text = options[i].text;
                item.isOn = current == i;
                item.onValueChanged.AddListener(_ => OnSelectItem(item));
                if (item.isOn) item.Select();
                items.Add(item);
            }
            source.gameObject.SetActive(false);
        }

        void OnSelectItem(Toggle item)
        {
            if (!item.isOn) item.SetIsOnWithoutNotify(true);
            int i = items.IndexOf(item);
            if (i >= 0) value = i;
            Hide();
        }

        public void Hide()
        {
            // The list goes at once, with no fade, so IsExpanded is false as soon as Hide returns;
            // Unity's TMP_Dropdown fades the list out and destroys it after a short delay.
            if (list != null) Destroy(list);
            list = null;
            items.Clear();
            Select();
        }
    }
}
