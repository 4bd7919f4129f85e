/*
 * Checks the message paths. The over-head chat bubble shows a message until it expires and then
 * only the name. The notification queue's tests cover its newest entry, popup time, change calls
 * and ids, and console output must reach the game log.
 */
using UnityEngine;
using Xunit;

public class MessagesTests : Scene
{
    [Fact]
    public void ChatBubbleShowsMessagesUntilTheyExpire()
    {
        OverHeadTextHandler handler = null;
        TextMesh text = null;
        Load(() =>
        {
            var bubble = new GameObject("Bubble");
            text = bubble.AddComponent<TextMesh>();
            var pony = new GameObject("Pony");
            handler = pony.AddComponent<OverHeadTextHandler>();
            Set(handler, "speechBubbleObject", bubble);
            Set(handler, "speechBubbleRenderer", bubble.AddComponent<MeshRenderer>());
        });
        handler.SetName("Pip");
        handler.AddMessage("hello");
        Host.RunFrames(1);
        // The bubble shows the bracketed name and then the message; after Frames(8.1f) only the
        // plain name is left.
        Assert.Equal("[Pip]:\nhello\n", text.text);

        Frames(8.1f);
        Assert.Equal("Pip", text.text);
    }

    class Notice : Notification { }

    [Fact]
    public void NotificationQueueKeepsTheNewestWithinItsPopupTime()
    {
        var first = new Notice();
        var second = new Notice { PopupTime = 60 };
        int changes = 0;
        NotificationQueue.QueueChanged = () => changes++;
        NotificationQueue.Add(first, second);
        // The newest notice has a popup time, so it is Last; after its removal the older one does
        // not take its place.
        Assert.Same(second, NotificationQueue.Last);

        NotificationQueue.Remove(second);
        Assert.Null(NotificationQueue.Last);
        Assert.Equal(new Notification[] { first }, NotificationQueue.Queue);

        var expired = new Notice { PopupTime = 0 };
        NotificationQueue.Add(expired);
        // A notice with a popup time of 0 never becomes Last.
        Assert.Null(NotificationQueue.Last);
        NotificationQueue.Remove(first, expired);
        // Four calls changed the queue (one two-item Add, one Remove, one Add, one two-item
        // Remove), so QueueChanged fires once per call, not once per notice.
        Assert.Equal(4, changes);
        // Ids rise by one per notice added, and expired came right after second.
        Assert.Equal(second.Id + 1, expired.Id);
    }

    [Fact]
    public void ConsoleOutputGoesToTheGameLogFromStartUp()
    {
        Load(() => { });
        System.Console.WriteLine("from the console");
        Assert.Contains("from the console", Host.Log);
    }
}
