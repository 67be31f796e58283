// Stands in for uGUI's controls: Selectable, Button, Toggle, Slider, Scrollbar, Dropdown,
// InputField and ScrollRect. Setting InputField.text to a new value sends onValueChanged, as in Unity.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        public virtual bool IsInteractable()
        {
            return interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent clicked = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return clicked; }
            set { clicked = value; }
        }

        // A tap: only the left button of an active, interactable button sends onClick.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>
        /// Setting isOn sends no onValueChanged here; Unity's setter sends the new value when it
        /// changes.
        /// </summary>
        public bool isOn { get; set; }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged = new SliderEvent();

        /// <summary>
        /// This is a plain property here, with no clamp to a range and no onValueChanged; Unity's
        /// Slider setter does both.
        /// </summary>
        public virtual float value { get; set; }
    }

    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        public ScrollEvent onValueChanged = new ScrollEvent();

        /// <summary>
        /// Not clamped to [0, 1] and not sent through onValueChanged here, unlike Unity's
        /// Scrollbar.
        /// </summary>
        public float value { get; set; }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        public DropdownEvent onValueChanged = new DropdownEvent();

        /// <summary>
        /// Unity's Dropdown clamps this to its options and sends onValueChanged; this stub does
        /// neither.
        /// </summary>
        public int value { get; set; }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        private string content = "";

        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        // Never null; a change sends onValueChanged (the end of an edit is the host's onEndEdit).
        public string text
        {
            get { return content; }
            set
            {
                string next = value ?? "";
                if (content != next)
                {
                    content = next;
                    onValueChanged.Invoke(content);
                }
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        public Vector2 normalizedPosition { get; set; }
    }
}
