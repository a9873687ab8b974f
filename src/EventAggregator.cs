using System;
using System.Collections.Generic;

/// <summary>
/// Global event bus: listeners are called in the order they were added, and one removed while an
/// event is being raised is not called any more.
/// </summary>
public static class EventAggregator
{
    static Dictionary<ESlotEvent, List<Action<EventMessage>>> listeners = new Dictionary<ESlotEvent, List<Action<EventMessage>>>();

    public static void AddListener(ESlotEvent e, Action<EventMessage> listener)
    {
        List<Action<EventMessage>> list;
        if (!listeners.TryGetValue(e, out list))
        {
            list = new List<Action<EventMessage>>();
            listeners.Add(e, list);
        }
        list.Add(listener);
    }

    public static void RemoveListener(ESlotEvent e, Action<EventMessage> listener)
    {
        List<Action<EventMessage>> list;
        if (listeners.TryGetValue(e, out list))
            list.Remove(listener);
    }

    public static void CallEvent(ESlotEvent e, EventMessage mes = null)
    {
        List<Action<EventMessage>> list;
        if (!listeners.TryGetValue(e, out list))
            return;
        foreach (var listener in list.ToArray())
        {
            if (list.Contains(listener))
                listener(mes);
        }
    }
}
