/*
 * Toggles NotificationBox.Instance open or closed on a left click and keeps a label showing the
 * queued notification count, refreshed on every QueueChanged event.
 */
using UnityEngine;
using System.Collections;

public class NotificationsButton : MonoBehaviour
{
    [SerializeField] private dfButton _button;
    [SerializeField] private dfLabel _countDisplay;

    private void Awake()
    {
        _button.Click += ButtonOnClick;
        NotificationQueue.QueueChanged += QueueChanged;
    }
    private void OnDestroy()
    {
        // The event is static, so this object stays subscribed after destruction unless it removes
        // the handler here.
        NotificationQueue.QueueChanged -= QueueChanged;
    }

    private void QueueChanged()
    {
        _countDisplay.Text = NotificationQueue.Queue.Length.ToString();
    }

    private void ButtonOnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (mouseEvent.Buttons != dfMouseButtons.Left)
            return;
        mouseEvent.Use();
        NotificationBox.Instance.IsOpen = !NotificationBox.Instance.IsOpen;
    }
}
