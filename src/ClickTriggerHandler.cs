using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Calls the callbacks of its trigger entries when the pointer goes down on, up on or off its
/// GameObject; GUILiteButton registers its press, release and exit this way.
/// </summary>
public class ClickTriggerHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public enum ClickTriggerType
    {
        PointerDown,
        PointerUp,
        PointerExit
    }

    [Serializable]
    public class TriggerEvent : UnityEvent<BaseEventData>
    {
    }

    [Serializable]
    public class Entry
    {
        public ClickTriggerType eventID = ClickTriggerType.PointerDown;
        public TriggerEvent callback = new TriggerEvent();
    }

    public List<Entry> triggers = new List<Entry>();

    private void Execute(ClickTriggerType type, BaseEventData eventData)
    {
        foreach (Entry entry in triggers.ToArray())
        {
            if (entry.eventID == type && entry.callback != null)
            {
                entry.callback.Invoke(eventData);
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Execute(ClickTriggerType.PointerDown, eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Execute(ClickTriggerType.PointerUp, eventData);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Execute(ClickTriggerType.PointerExit, eventData);
    }
}
