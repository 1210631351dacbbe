// Stands in for Unity's UnityEngine.UI controls (Selectable, Button, Toggle, Slider, Scrollbar, InputField, Dropdown, ScrollRect): state and UnityEvents, no drawing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        public bool interactable { get; set; } = true;
        public Transition transition { get; set; } = Transition.ColorTint;
        public Graphic targetGraphic { get; set; }
        public Animator animator => GetComponent<Animator>();

        public virtual bool IsInteractable() => interactable;
        /// <summary>
        /// Does nothing in this stub, whereas Unity's Select makes this object the EventSystem's
        /// selected object.
        /// </summary>
        public virtual void Select() { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>A left click on an active, interactable button invokes onClick.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        private bool on;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value)
                {
                    return;
                }
                on = value;
                onValueChanged.Invoke(on);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        private float current;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public RectTransform handleRect { get; set; }
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;

        public float value
        {
            get => current;
            set
            {
                var clamped = Mathf.Clamp(value, minValue, maxValue);
                if (current == clamped)
                {
                    return;
                }
                // Only the value changes and the event fires here; handleRect is never moved,
                // whereas Unity's Slider also moves its handle and fill to match the new value.
                current = clamped;
                onValueChanged.Invoke(current);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        private float length = 0.2f;

        public float size { get => length; set => length = Mathf.Clamp01(value); }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        private string current = string.Empty;
        private bool focused;

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public ContentType contentType { get; set; }

        /// <summary>Number fields keep only the characters a number may have, as typing would.</summary>
        public string text
        {
            get => current;
            set
            {
                var validated = Validate(value ?? string.Empty);
                if (current == validated)
                {
                    return;
                }
                current = validated;
                onValueChanged.Invoke(current);
            }
        }

        private string Validate(string input)
        {
            if (contentType != ContentType.IntegerNumber && contentType != ContentType.DecimalNumber)
            {
                return input;
            }
            var result = new System.Text.StringBuilder();
            foreach (var c in input)
            {
                if (char.IsDigit(c) || (c == '-' && result.Length == 0)
                    || (c == '.' && contentType == ContentType.DecimalNumber && !result.ToString().Contains('.')))
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }

        public void ActivateInputField()
        {
            // Focus takes effect at once in this stub; Unity's InputField only records the request
            // and activates the field on its next update.
            focused = IsActive() && IsInteractable();
        }

        /// <summary>Leaving the field ends the edit, which reports the text through onEndEdit.</summary>
        public void DeactivateInputField()
        {
            if (!focused)
            {
                return;
            }
            focused = false;
            onEndEdit.Invoke(current);
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [Serializable]
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }

            public string text { get; set; }
        }

        private int current;

        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public Text captionText { get; set; }

        /// <summary>The selected option's index, kept within the options; a change is reported through onValueChanged.</summary>
        public int value
        {
            get => current;
            set
            {
                if (value == current || options.Count == 0)
                {
                    return;
                }
                current = Mathf.Clamp(value, 0, options.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(current);
            }
        }

        public void AddOptions(List<string> texts)
        {
            AddOptions(texts.Select(t => new OptionData(t)).ToList());
        }

        public void AddOptions(List<OptionData> added)
        {
            options.AddRange(added);
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            options.Clear();
            current = 0;
            RefreshShownValue();
        }

        /// <summary>Writes the selected option's text into the caption.</summary>
        public void RefreshShownValue()
        {
            if (captionText != null)
            {
                // An index past the end of the list shows an empty caption here, and an option
                // with null text writes null; Unity clamps the index to the last option and writes
                // an empty string when the text is missing.
                captionText.text = current < options.Count ? options[current].text : string.Empty;
            }
        }

        /// <summary>Closes the option list; the stand-in never shows one.</summary>
        public void Hide() { }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        private Vector2 dragStartPointer;
        private Vector3 dragStartContent;

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public float scrollSensitivity { get; set; } = 1f;
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        private RectTransform ViewRect => viewport != null ? viewport : (RectTransform)transform;

        /// <summary>0 shows the content's left/bottom edge, 1 its right/top edge, on each axis.</summary>
        public Vector2 normalizedPosition
        {
            get => new Vector2(GetNormalized(0), GetNormalized(1));
            set
            {
                SetNormalized(0, value.x);
                SetNormalized(1, value.y);
            }
        }

        public float horizontalNormalizedPosition { get => GetNormalized(0); set => SetNormalized(0, value); }
        public float verticalNormalizedPosition { get => GetNormalized(1); set => SetNormalized(1, value); }

        // The content's lower edge and the length it overhangs the view, in the view's space.
        private (float viewMin, float contentMin, float hidden) Bounds(int axis)
        {
            var view = ViewRect.rect;
            var contentMin = ViewRect.InverseTransformPoint(content.TransformPoint(content.rect.min));
            var contentMax = ViewRect.InverseTransformPoint(content.TransformPoint(content.rect.max));
            return (view.min[axis], contentMin[axis], (contentMax[axis] - contentMin[axis]) - view.size[axis]);
        }

        private float GetNormalized(int axis)
        {
            if (content == null)
            {
                return 0f;
            }
            var (viewMin, contentMin, hidden) = Bounds(axis);
            if (hidden <= 0f)
            {
                return viewMin > contentMin ? 1f : 0f;
            }
            return (viewMin - contentMin) / hidden;
        }

        private void SetNormalized(int axis, float value)
        {
            if (content == null)
            {
                return;
            }
            var (viewMin, contentMin, hidden) = Bounds(axis);
            var offset = viewMin - value * hidden - contentMin;
            if (Mathf.Abs(offset) < 0.01f)
            {
                return;
            }
            var position = content.localPosition;
            position[axis] += offset;
            content.localPosition = position;
            // The change is reported at once in this stub; Unity's ScrollRect reports position
            // changes from its LateUpdate, once per frame.
            onValueChanged.Invoke(normalizedPosition);
        }

        public void StopMovement()
        {
            velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null)
            {
                return;
            }
            velocity = Vector2.zero;
            dragStartPointer = eventData.position;
            dragStartContent = content.localPosition;
        }

        /// <summary>Moves the content with the pointer on the scrolling axes; a clamped rect keeps the content over the view.</summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null)
            {
                return;
            }
            var moved = eventData.position - dragStartPointer;
            var position = dragStartContent + new Vector3(horizontal ? moved.x : 0f, vertical ? moved.y : 0f, 0f);
            var before = content.localPosition;
            content.localPosition = position;
            // Only Clamped limits a drag here, and the pointer's move is taken in screen pixels;
            // in Unity the move is measured in the view's local space, and an Elastic rect also
            // resists a drag past the content's edges.
            if (movementType == MovementType.Clamped)
            {
                normalizedPosition = new Vector2(Mathf.Clamp01(GetNormalized(0)), Mathf.Clamp01(GetNormalized(1)));
            }
            // The content's speed over the last frame, as the list moves with the pointer.
            var step = content.localPosition - before;
            velocity = Time.unscaledDeltaTime > 0f ? new Vector2(step.x, step.y) / Time.unscaledDeltaTime : Vector2.zero;
            onValueChanged.Invoke(normalizedPosition);
        }

        /// <summary>
        /// Nothing follows a drag in this stub; Unity's ScrollRect keeps the content moving by
        /// inertia and springs an Elastic rect back during its LateUpdate.
        /// </summary>
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }
}
