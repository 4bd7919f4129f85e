// Replacement of the Messenger event-bus script (community helper, see README): listeners by event
// name, called by Broadcast with the argument (src's Callback<T> delegates).
using System;
using System.Collections.Generic;

public static class Messenger
{
    static readonly Dictionary<string, Delegate> listeners = new Dictionary<string, Delegate>();

    public static void AddListener<T>(string eventType, Callback<T> handler)
    {
        Delegate d;
        listeners.TryGetValue(eventType, out d);
        if (d != null && !(d is Callback<T>))
            throw new InvalidOperationException("Listener for \"" + eventType + "\" has signature " + d.GetType().Name + ", not " + handler.GetType().Name + ".");
        listeners[eventType] = Delegate.Combine(d, handler);
    }

    public static void RemoveListener<T>(string eventType, Callback<T> handler)
    {
        Delegate d;
        if (!listeners.TryGetValue(eventType, out d)) return;
        d = Delegate.Remove(d, handler);
        if (d == null) listeners.Remove(eventType);
        else listeners[eventType] = d;
    }

    public static void Broadcast<T>(string eventType, T arg)
    {
        Delegate d;
        // With no listener this stub returns quietly, while Messenger by default throws a
        // BroadcastException.
        if (!listeners.TryGetValue(eventType, out d)) return;
        var callback = d as Callback<T>;
        if (callback == null) throw new InvalidOperationException("Broadcast of \"" + eventType + "\" with the wrong argument type " + typeof(T).Name + ".");
        callback(arg);
    }
}
