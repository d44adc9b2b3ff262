// Stand-in for the Unity engine's UI: labels, images, the dropdown and the toggle with their change
// events, and the event system. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    /// <summary>
    /// Plain fields hold the UI state, and only the setters of Dropdown.value and Toggle.isOn raise
    /// onValueChanged, and only on a change; unlike Unity's Dropdown, a value outside the options
    /// is stored unclamped.
    /// </summary>
    public class UnityEvent<T0>
    {
        private Action<T0> listeners;

        public void AddListener(Action<T0> call)
        {
            listeners += call;
        }

        public void Invoke(T0 arg0)
        {
            if (listeners != null)
            {
                listeners(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        public void SetNativeSize()
        {
        }
    }

    public class Dropdown : MonoBehaviour
    {
        public class OptionData
        {
            public string text;
        }

        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        private int current;

        // Setting another value raises the change event.
        public int value
        {
            get { return current; }
            set
            {
                if (current != value)
                {
                    current = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public void AddOptions(List<string> options)
        {
            foreach (string text in options)
            {
                OptionData option = new OptionData();
                option.text = text;
                this.options.Add(option);
            }
        }
    }

    public class Toggle : MonoBehaviour
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        private bool on = true;

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on != value)
                {
                    on = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();

        // No UI element takes a press here: the host turns button presses into method calls.
        public bool IsPointerOverGameObject()
        {
            return false;
        }
    }
}
