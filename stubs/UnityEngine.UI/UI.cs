// Stand-ins for Unity's UI components. Button, Toggle and Slider raise their events as Unity's do;
// Click is what a tap on the control does (nothing when it is not interactable, disabled or inactive).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Only keeps a colour here; Unity's Graphic also draws itself on a canvas.
    /// </summary>
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;

        internal bool CanBeClicked
        {
            get { return interactable && isActiveAndEnabled; }
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [NonSerialized] private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return _onClick; }
        }

        public bool Click()
        {
            if (!CanBeClicked)
            {
                return false;
            }
            _onClick.Invoke();
            return true;
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [NonSerialized] private ToggleEvent _onValueChanged = new ToggleEvent();
        private bool _isOn;

        public ToggleEvent onValueChanged
        {
            get { return _onValueChanged; }
        }

        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn != value)
                {
                    _isOn = value;
                    _onValueChanged.Invoke(value);
                }
            }
        }

        public bool Click()
        {
            if (!CanBeClicked)
            {
                return false;
            }
            isOn = !isOn;
            return true;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        [NonSerialized] private SliderEvent _onValueChanged = new SliderEvent();
        private float _value;

        public SliderEvent onValueChanged
        {
            get { return _onValueChanged; }
        }

        /// <summary>
        /// The value is stored as given, with no clamping, unlike Unity's Slider, which clamps it
        /// between its minimum and maximum (0 to 1 by default).
        /// </summary>
        public float value
        {
            get { return _value; }
            set
            {
                if (_value != value)
                {
                    _value = value;
                    _onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class Scrollbar : Selectable
    {
    }

    public class ScrollRect : Behaviour
    {
    }

    public class CanvasScaler : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;
    }

    public class RectMask2D : Behaviour
    {
    }
}
