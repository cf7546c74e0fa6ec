// Stand-in for Unity's UI (UnityEngine.UI) and its events (UnityEngine.Events): only what the dashboard's scripts call.
// A change of Toggle.isOn or Dropdown.value fires onValueChanged, as in Unity.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public class UnityEvent<T0>
    {
        event Action<T0> listeners;
        public void AddListener(Action<T0> call) => listeners += call;
        public void Invoke(T0 arg0) => listeners?.Invoke(arg0);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour { public Color color = new Color(1, 1, 1, 1); }
    public class Image : Graphic { public Sprite sprite; }
    public class Text : Graphic { public string text = ""; }
    public class Selectable : Behaviour { public bool interactable = true; }
    public class Button : Selectable { }
    public class Scrollbar : Selectable { }

    public class Toggle : Selectable
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        bool bIsOn = true;

        public bool isOn
        {
            get => bIsOn;
            set
            {
                if (value == bIsOn) return;
                bIsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        int iValue;

        /// <summary>
        /// Unity clamps a new value to the range of the options; this stub keeps any int, even when
        /// there are no options.
        /// </summary>
        public int value
        {
            get => iValue;
            set
            {
                if (value == iValue) return;
                iValue = value;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// Unity also resets value to 0 here, or to -1 with a placeholder; this stub leaves value
        /// unchanged.
        /// </summary>
        public void ClearOptions() => options.Clear();

        //Nothing is drawn: the selected option is options[value]
        public void RefreshShownValue() { }
    }
}
