/*
 * Builds a notification about a friend whose title and message depend on the friend's online
 * status. Viewing it opens the Friends tab of the info book.
 */
using LoE.Shared.DataTypes;
using UnityEngine;

public class FriendNotification : Notification
{
    public FriendStatus Friend; 

    public FriendNotification(FriendStatus f)
    {
        Friend = f;
        
        Icon = (Texture2D)Resources.Load("img/notif/icons/friends");

        // Only Requested, Online and Offline set Title and Message; any other status leaves them
        // at whatever Notification defaults to.
        switch (f.OnlineStatus)
        {
            case OnlineStatus.Requested:
                Title = "Friend Request";
                Message = f.FriendUserName + " has friended you.";
                break;
            case OnlineStatus.Online:
                Title = "Friend Online";
                Message = f.FriendUserName + " is online.";
                break;
            case OnlineStatus.Offline:
                Title = "Friend Offline";
                Message = f.FriendUserName + " is offline.";
                break;
        }

        OnView = () => { InfoBook.Book.Instance.OpenTab(typeof(InfoBook.Friends)); };
    }
}
