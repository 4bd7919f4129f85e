/*
 * Draws notifications from NotificationQueue with Unity's immediate-mode GUI, in two modes chosen
 * by IsOpen. When closed, only NotificationQueue.Last is drawn as a single card in the top-right
 * corner. When open, a textured window lists every queued entry in a scroll view. DrawNotification
 * lays out one card and reports which button was pressed, and OnDraw acts on that report by
 * calling OnView and removing the entry. NotifGfx supplies screen-relative rectangles, recomputed
 * on each access, and textures loaded on first use.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NotificationBox : HUDWindow
{
    /// <summary>
    /// Set in Awake, so callers such as the notifications button reach the window through it.
    /// </summary>
    public static NotificationBox Instance;

    public static class NotifGfx
    {
        private static Texture2D bg;
        private static Texture2D fg;
        private static Texture2D individualBg;

        /// <summary>
        /// The window is 60% of screen width and 90% of screen height, so every rect below follows
        /// resolution changes; a 1000x800 screen gives W 600 and H 720.
        /// </summary>
        private static float W { get { return Screen.width * .6f; } }
        private static float H { get { return Screen.height * .9f; } }

        /// <summary>
        /// Anchored to the right edge: with W 600 on a 1000-wide screen it starts at x 400.
        /// </summary>
        public static Rect WindowRect { get { return new Rect(Screen.width - W, 0f, W, H); } }
        public static Rect WindowSizeRect { get { return new Rect(0f, 0f, W, H); } }

        /// <summary>
        /// Same size as InnerRectRelative but at the origin, so it can serve as the scroll view's
        /// rect inside the group that InnerRectRelative positions.
        /// </summary>
        public static Rect InnerSizeRect
        {
            get
            {
                var x = .2781457f * W;
                var secondX = .7350993f * W;
                var y = .024752475f * H;
                var secondY = .7953795f * H;
                var width = secondX - x;
                var height = secondY - y;
                return new Rect(0f, 0f, width, height);
            }
        }
        public static Rect InnerRectRelative
        {
            get
            {
                // With W 600, x is about 166.9 and secondX about 441.1, giving a width near 274.2.
                var x = .2781457f * W;
                var secondX = .7350993f * W;
                var y = .024752475f * H;
                var secondY = .7953795f * H;
                var width = secondX - x;
                var height = secondY - y;
                return new Rect(x, y, width, height);
            }
        }
        /// <summary>
        /// Cards are a fixed 150 pixels tall; only their width follows the screen.
        /// </summary>
        public static Rect NotificationRect { get { return new Rect(0f, 0f, InnerRectRelative.width, 150f); } }

        /// <summary>
        /// Each texture is loaded from Resources on first access and cached; a null result leaves
        /// the field null, so the load is tried again on the next access.
        /// </summary>
        public static Texture2D Bg { get { return bg ?? (bg = (Texture2D)Resources.Load("img/notif/window_bg")); } }
        public static Texture2D Fg { get { return fg ?? (fg = (Texture2D)Resources.Load("img/notif/window_fg")); } }
        public static Texture2D IndividualBg { get { return individualBg ?? (individualBg = (Texture2D)Resources.Load("img/notif/individual_bg")); } }
    }
    private enum NotifResponse
    {
        View,
        Dismiss,
        Nothing
    }

    private bool _isOpen;
    /// <summary>
    /// Opening the window also switches CInput off, and closing it switches CInput back on.
    /// </summary>
    public bool IsOpen { get { return _isOpen; } set { _isOpen = value; if (_isOpen)CInput.DisableAll(); else CInput.EnableAll(); } }

    public Vector2 ScrollPos; 

    public override void Awake()
    {
        skin = GUIManager.Instance.dialogSkin;
        Instance = this;
        hudIsActive = false;
        hudWindowName = "Notifications";
    }
    /// <summary>
    /// Draws one card inside rect and returns the button pressed this frame; OnDismiss runs here,
    /// while OnView is left to the caller.
    /// </summary>
    private NotifResponse DrawNotification(Notification n, Rect rect)
    {
        var response = NotifResponse.Nothing;
        GUI.BeginGroup(rect);
        //background
        GUI.DrawTexture(new Rect(0f, 0f, rect.width, rect.height), NotifGfx.IndividualBg);
        //icon
        var iconW = 0f;
        // With an icon, the text starts 70 pixels in (64 plus a 6-pixel gap); without one it
        // starts at 0.
        if (n.Icon != null)
        {
            iconW = 64f + 6;
            GUI.DrawTexture(new Rect(0f, 0f, 64f, 64f), n.Icon);
        }
        //text
        GUI.Label(new Rect(iconW, 0f, rect.width * .95f - iconW, rect.height * 1f / 5f), n.Start.ToShortTimeString() + ": " + n.Title);
        // The card height is split in fifths: the title takes the first, the message the next two,
        // the buttons the last two; a 150-high card gives rows of 30, 60 and 60.
        GUI.Label(new Rect(iconW, rect.height * 1f / 5f, rect.width * .95f - iconW, rect.height * 2f / 5f), n.Message);
        //buttons

        var startY = rect.height * (3f / 5f);
        GUI.BeginGroup(new Rect(0f, startY, rect.width, rect.height * (2f / 5f)));
        var h = rect.height * 2f / 5f;
        var w = rect.width * .95f;
        var x = 0f;

        // With a view action the row is split in half, with the view button on the left and
        // Dismiss at x = w; a 300-wide card gives two 150-wide buttons. Otherwise Dismiss alone
        // spans 95% of the width from x 0.
        if (n.OnView != null)
        {
            w = rect.width / 2f;
            x = w;
            if (GUI.Button(new Rect(0f, 0f, w, h), n.ButtonTitle))
                response = NotifResponse.View;
        }

        if (GUI.Button(new Rect(x, 0f, w, h), "Dismiss"))
        {
            response = NotifResponse.Dismiss;
            if (n.OnDismiss != null)
                n.OnDismiss();
        }

        GUI.EndGroup();
        GUI.EndGroup();
        return response;
    }
    public override void OnDraw()
    {
        GUI.skin = skin;

        if (!IsOpen)
        {
            if (NotificationQueue.Last == null) //no notifs
                return;

            // While closed, the card is 1.5 times the notification width and sits flush with the
            // right edge.
            var rect = new Rect(Screen.width - NotifGfx.NotificationRect.width * 1.5f, 0f, NotifGfx.NotificationRect.width * 1.5f, NotifGfx.NotificationRect.height);
            var response = DrawNotification(NotificationQueue.Last, rect);

            if (response == NotifResponse.Dismiss)
                NotificationQueue.Remove(NotificationQueue.Last);
            else if(response == NotifResponse.View)
            {
                NotificationQueue.Last.OnView();
                NotificationQueue.Remove(NotificationQueue.Last);
            }
            return;
        }

        GUI.BeginGroup(NotifGfx.WindowRect);
        // The count is cached and kept in step by hand whenever a view or a dismissal removes an
        // entry.
        var n = NotificationQueue.Queue.Length;
        GUI.DrawTexture(NotifGfx.WindowSizeRect, NotifGfx.Bg);

        GUI.BeginGroup(NotifGfx.InnerRectRelative);
        // Content height is 160 per entry (a 150 card plus a 10 gap), so 3 entries give 480, and
        // the list scrolls once that exceeds the inner height.
        ScrollPos = GUI.BeginScrollView(NotifGfx.InnerSizeRect, ScrollPos, new Rect(0f, 0f, NotifGfx.InnerRectRelative.width, (NotifGfx.NotificationRect.height + 10f) * n));

        var sy = 0f;
        for (var i = 0; i < n; i++)
        {
            var notif = NotificationQueue.Queue[i];
            var r = new Rect(0f, sy, NotifGfx.NotificationRect.width - 20f, NotifGfx.NotificationRect.height);
            sy += NotifGfx.NotificationRect.height + 10f;

            var response = DrawNotification(notif, r);
            switch (response)
            {
                case NotifResponse.View:
                    // Closing the window re-enables CInput before the view action runs.
                    IsOpen = false;

                    notif.OnView();
                    NotificationQueue.Remove(notif);
                    n--;
                    // Stepping i back makes the next pass read the same index again, where the
                    // entry after the removed one is expected to sit.
                    i--;
                    break;
                case NotifResponse.Dismiss:
                    NotificationQueue.Remove(notif);
                    n--;
                    i--;
                    break;
            }
        }


        GUI.EndScrollView();
        GUI.EndGroup();


        // Drawn after the scroll view so the foreground overlays the listed cards.
        GUI.DrawTexture(NotifGfx.WindowSizeRect, NotifGfx.Fg);

        GUI.EndGroup();
    }

    protected override void OnHUD()
    {
    }
}
