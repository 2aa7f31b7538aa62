// Stand-in for UnityEngine.UI: Canvas, Graphic, Image, Text, Selectable, Button, Toggle, Slider, Dropdown and InputField, holding their state and raising their events.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material;
        public RectTransform rectTransform => transform as RectTransform;
        /// <summary>
        /// Does nothing here, while Unity marks the graphic's layout, vertices and material for
        /// rebuild.
        /// </summary>
        public void SetAllDirty() { }
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public Sprite sprite;
        public Type type;
        public FillMethod fillMethod = FillMethod.Radial360;
        public enum Origin360 { Bottom, Right, Top, Left }
        public float fillAmount = 1f;
        public int fillOrigin;
        public bool fillClockwise = true;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        /// <summary>
        /// This stub never invokes onClick from pointer or submit input, as Unity's Button does;
        /// callers must invoke it themselves.
        /// </summary>
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on = true;
        public bool isOn { get => on; set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue, maxValue = 1f;
        float val;
        public float value { get => val; set { value = Mathf.Clamp(value, minValue, maxValue); if (val == value) return; val = value; onValueChanged.Invoke(value); } }
    }

    public class Dropdown : Selectable
    {
        public class OptionData { public string text; public Sprite image; }
        public class DropdownEvent : UnityEvent<int> { }
        public DropdownEvent onValueChanged = new DropdownEvent();
        public List<OptionData> options = new List<OptionData>();
        public Text captionText;
        int val;
        public int value
        {
            get => val;
            set { if (options.Count == 0) return; value = Mathf.Clamp(value, 0, options.Count - 1); if (val == value) return; val = value; RefreshShownValue(); onValueChanged.Invoke(value); }
        }
        public void ClearOptions() { options.Clear(); val = 0; RefreshShownValue(); }
        public void AddOptions(List<OptionData> add) { options.AddRange(add); RefreshShownValue(); }
        public void AddOptions(List<string> add) { foreach (var s in add) options.Add(new OptionData { text = s }); RefreshShownValue(); }
        public void RefreshShownValue() { if (captionText != null) captionText.text = options.Count > val ? options[val].text : ""; }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public Text textComponent;
        string val = "";
        public string text
        {
            get => val;
            set
            {
                if (val == (value ??= "")) return;
                val = value;
                if (textComponent != null) textComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
