using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Static queue of on-screen notices. Views subscribe to QueueChanged, which fires after every Add
/// and Remove.
/// </summary>
public static class NotificationQueue
{
    private static Notification last; //hack for now to make last notification accessible via dot notation
    private static List<Notification> queue = new List<Notification>(); //added to and popped from only through methods below to allow for view updates

    public static Action QueueChanged;

    /// <summary>
    /// Returns a copy, so callers can iterate it while calling Remove, as
    /// TradingController.ReceiveFailure does.
    /// </summary>
    public static Notification[] Queue {
        get { return queue.ToArray(); }
    }

    public static void Add(params Notification[] notifs) {
        foreach (var notif in notifs) {
            queue.Add(notif);
        }

        // At least one notification must be passed; Last() throws on an empty array.
        last = notifs.Last();

        if (QueueChanged != null) QueueChanged();
    }

    public static void Remove(params Notification[] notifs) {
        foreach (var notif in notifs) {
            if (!queue.Contains(notif)) {
                Debug.LogError("Attempted to remove notification that was not in queue.");
            } else {
                queue.Remove(notif);
            }
        }

        // Fires even when none of the given notifications was in the queue.
        if (QueueChanged != null) QueueChanged();
    }

    /// <summary>
    /// Null once the last notice's popup time has elapsed or it has left the queue. The stale
    /// reference is dropped then.
    /// </summary>
    public static Notification Last {
        get {
            if (last == null || (DateTime.Now - last.Start).TotalSeconds >= last.PopupTime || !queue.Contains(last)) {
                last = null;
            }
            return last;
        }
    }
}
