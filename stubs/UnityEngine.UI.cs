// Stand-in for Unity's UI slider: the members the scripts call, its value kept within 0 and 1.
using System;

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        float v;
        public bool interactable = true;

        public float value
        {
            get => v;
            // There is no minValue or maxValue: the range is fixed at Unity's default of 0 to 1.
            set => v = Math.Clamp(value, 0f, 1f);
        }
    }
}
