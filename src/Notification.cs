/*
 * The base for pop-up notifications. Each instance takes a sequential id from a static per-session
 * counter as it is constructed.
 */
using System;
using UnityEngine;

public abstract class Notification
{
	public string Title;
	public string Message;
	public string ButtonTitle = "View";
	public Action OnView;
	public Action OnDismiss;
	public Texture2D Icon;
	public float PopupTime = 5f;
	/// <summary>
	/// Captured when the instance is created.
	/// </summary>
	public DateTime Start = DateTime.Now;

    static int notificationsThisSession = 0;
    private int id;
	public int Id { get { return id; } } 
    public static int NotificationsThisSession { get { return notificationsThisSession; } }

    static void initID(Notification n)
    {
        // The first notification gets id 0 and the next gets 1, because the counter is read before
        // it is incremented.
        n.id = NotificationsThisSession;
        notificationsThisSession++;
    }

    public Notification()
    {
        initID(this);
    }
}
