// Stand-in for the Unity engine's UI (UnityEngine.UI: Text, Image, Button, Slider, Toggle). Unity
// can't run here; this plain replacement keeps each control's state and answers the host's pointer
// events; nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

public abstract class Graphic : Behaviour
{
    public RectTransform rectTransform => transform as RectTransform;
}

public class Text : Graphic
{
    public string text { get; set; } = "";

    internal override void CopyState(Component src, Func<Object, Object> map)
    {
        base.CopyState(src, map);
        text = ((Text)src).text;
    }
}

public class Image : Graphic
{
    float _fill = 1f;
    public Sprite sprite { get; set; }
    public float fillAmount { get => _fill; set => _fill = Mathf.Clamp01(value); }

    internal override void CopyState(Component src, Func<Object, Object> map)
    {
        base.CopyState(src, map);
        var i = (Image)src;
        (sprite, _fill) = (i.sprite, i._fill);
    }
}

public class Selectable : Behaviour
{
    public bool interactable { get; set; } = true;
    public Image image => GetComponent<Image>(); // here: the Image on the same object
    internal bool usable => isActiveAndEnabled && interactable;

    internal override void CopyState(Component src, Func<Object, Object> map)
    {
        base.CopyState(src, map);
        interactable = ((Selectable)src).interactable;
    }
}

public class Button : Selectable, IPointerClickHandler
{
    public UnityEvent onClick { get; set; } = new UnityEvent();

    public void OnPointerClick(PointerEventData eventData)
    {
        // The event data is ignored, so a click from any pointer button invokes onClick; Unity's
        // Button only answers the left button.
        if (usable) onClick.Invoke();
    }

    internal override void CopyState(Component src, Func<Object, Object> map)
    {
        base.CopyState(src, map);
        onClick = (UnityEvent)((Button)src).onClick.Clone(map);
    }
}

public class Slider : Selectable
{
    float _min, _max = 1, _value;
    bool _whole;

    public UnityEvent<float> onValueChanged { get; set; } = new UnityEvent<float>();
    public float minValue { get => _min; set { _min = value; Set(_value); } }
    public float maxValue { get => _max; set { _max = value; Set(_value); } }
    public bool wholeNumbers { get => _whole; set { _whole = value; Set(_value); } }
    public float value { get => _value; set => Set(value); }

    // Clamped (and rounded for whole numbers); a change invokes onValueChanged.
    void Set(float v)
    {
        v = Mathf.Clamp(v, _min, _max);
        if (_whole) v = Mathf.Round(v);
        if (v == _value) return;
        _value = v;
        onValueChanged.Invoke(v);
    }

    internal override void CopyState(Component src, Func<Object, Object> map)
    {
        base.CopyState(src, map);
        var s = (Slider)src;
        (_min, _max, _whole, _value) = (s._min, s._max, s._whole, s._value);
        onValueChanged = (UnityEvent<float>)s.onValueChanged.Clone(map);
    }
}

public class Toggle : Selectable, IPointerClickHandler
{
    bool _on;

    public UnityEvent<bool> onValueChanged { get; set; } = new UnityEvent<bool>();

    public bool isOn
    {
        get => _on;
        set
        {
            if (_on == value) return;
            _on = value;
            onValueChanged.Invoke(value);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // As with Button, the pointer button is not checked here, whereas Unity's Toggle only
        // flips on a left click.
        if (usable) isOn = !isOn;
    }

    internal override void CopyState(Component src, Func<Object, Object> map)
    {
        base.CopyState(src, map);
        var t = (Toggle)src;
        _on = t._on;
        onValueChanged = (UnityEvent<bool>)t.onValueChanged.Clone(map);
    }
}
