// Stand-in for Unity's UnityEngine.UI and TextMeshPro: the widgets' state and events, with no drawing.
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color;
    }

    public class Image : Graphic
    {
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
        public Graphic targetGraphic;
    }

    public class ToggleGroup : MonoBehaviour
    {
        internal Toggle active;
    }

    public class Toggle : MonoBehaviour
    {
        bool on;

        public ToggleGroup group;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        /// <summary>
        /// Turning one on in a group first turns the group's other one off, so listeners see False, then True.
        /// </summary>
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value)
                    return;
                // Only turning a toggle on involves the group here, so a grouped toggle can always
                // be turned off. In Unity, a group without allowSwitchOff keeps its last toggle
                // on.
                if (value && group != null)
                {
                    if (group.active && group.active != this)
                        group.active.isOn = false;
                    group.active = this;
                }
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : MonoBehaviour
    {
        float min, max = 1, current;
        bool whole;

        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float minValue
        {
            get { return min; }
            set { min = value; this.value = current; }
        }

        public float maxValue
        {
            get { return max; }
            set { max = value; this.value = current; }
        }

        public bool wholeNumbers
        {
            get { return whole; }
            set { whole = value; this.value = current; }
        }

        /// <summary>
        /// Clamped to the range and rounded when wholeNumbers; a change calls onValueChanged.
        /// </summary>
        public float value
        {
            get { return current; }
            set
            {
                var clamped = Math.Max(min, Math.Min(max, value));
                if (whole)
                    clamped = (float)Math.Round(clamped);
                if (clamped == current)
                    return;
                current = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text = "";
    }
}
