// Stand-in for the Unity engine's pointer events (UnityEngine.EventSystems): event data, handler
// interfaces and EventTrigger. Unity can't run here; this plain replacement lets the host send the
// pointer events its commands make (Host.Click, PointerDown, Drag, PointerUp).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.EventSystems;

/// <summary>
/// Built with no arguments here; Unity's BaseEventData and PointerEventData take the current
/// EventSystem in their constructors.
/// </summary>
public class BaseEventData { }

public class PointerEventData : BaseEventData
{
    public Vector2 position { get; set; }
    public Camera pressEventCamera { get; set; }
}

public interface IEventSystemHandler { }
public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

/// <summary>
/// Only four kinds exist here; Unity's enum also has others, such as PointerEnter, Drop and Scroll,
/// and its EventTrigger answers those as well.
/// </summary>
public enum EventTriggerType { PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5 }

public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IDragHandler
{
    public class TriggerEvent : UnityEvent<BaseEventData> { }

    public class Entry
    {
        public EventTriggerType eventID = EventTriggerType.PointerClick;
        public TriggerEvent callback = new TriggerEvent();
    }

    public List<Entry> triggers { get; set; } = new List<Entry>();

    void Fire(EventTriggerType id, BaseEventData data)
    {
        foreach (var e in triggers.ToArray())
            if (e.eventID == id) e.callback?.Invoke(data);
    }

    public virtual void OnPointerDown(PointerEventData eventData) => Fire(EventTriggerType.PointerDown, eventData);
    public virtual void OnPointerUp(PointerEventData eventData) => Fire(EventTriggerType.PointerUp, eventData);
    public virtual void OnPointerClick(PointerEventData eventData) => Fire(EventTriggerType.PointerClick, eventData);
    public virtual void OnDrag(PointerEventData eventData) => Fire(EventTriggerType.Drag, eventData);

    internal override void CopyState(Component src, Func<Object, Object> map)
    {
        base.CopyState(src, map);
        triggers = ((EventTrigger)src).triggers.Select(e => new Entry
        {
            eventID = e.eventID,
            callback = (TriggerEvent)e.callback?.Clone(map),
        }).ToList();
    }
}
