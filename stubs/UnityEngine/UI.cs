// A stand-in for Unity's engine: the UI components the game's panels use.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
        public TextAnchor alignment;
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    /// <summary>value is always kept between minValue and maxValue.</summary>
    public class Slider : MonoBehaviour
    {
        [SerializeField] float min, max = 1, current;

        public float minValue { get => min; set { min = value; this.value = current; } }
        public float maxValue { get => max; set { max = value; this.value = current; } }
        public float value { get => current; set => current = Math.Min(Math.Max(value, min), max); }
    }

    /// <summary>A new value of isOn invokes onValueChanged.</summary>
    public class Toggle : MonoBehaviour
    {
        [SerializeField] bool on;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get => on;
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
