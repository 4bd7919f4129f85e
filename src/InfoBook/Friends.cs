/*
 * Friends page of the info book and the client-side friend store. ByDatabase feeds both the
 * /listfriends chat command and the page's rows. Accept, decline, remove and new requests are all
 * sent as the same group AddFriend RPC, with the FriendStatus's OnlineStatus carrying the intent.
 * The page never changes the dictionaries itself.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LoE.Shared;
using LoE.Shared.DataTypes;
using PNet;
using PNetU;
using UnityEngine;

namespace InfoBook
{
    public class Friends : BookSection
    {
        /// <summary>
        /// Kept in two indexes; only ByDatabase is read in this class.
        /// </summary>
        public static Dictionary<ushort, FriendStatus> OnlineFriends = new Dictionary<ushort, FriendStatus>();
        public static Dictionary<int, FriendStatus> ByDatabase = new Dictionary<int, FriendStatus>();

        static Friends()
        {
            // Registered once, in the static constructor, when the Friends type is first used.
            CommandHandler.Register("/listfriends", args =>
            {
                if (ByDatabase.Values.Count > 0)
                {
                    var str = new StringBuilder();
                    foreach (var f in ByDatabase.Values)
                    {
                        str.AppendFormat("{0} ({1}): {2}\n", f.FriendCharacterName, f.FriendUserName, f.OnlineStatus);
                    }

                    return str.ToString();
                }

                return "You have no friends.";
            });
        }

        private string _userNameSearch = string.Empty;
        private string _charNameSearch = string.Empty;

        public override bool DrawPage(Rect pageArea, int pageNumber)
        {
            GUILayout.BeginArea(pageArea);

            GUILayout.Label("Friends");
            GUILayout.Space(15);

            // One row per friend: user name, character name and status, then buttons that depend
            // on the status.
            foreach (var friendStatus in ByDatabase)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label(friendStatus.Value.FriendUserName);
                GUILayout.FlexibleSpace();
                GUILayout.Label(friendStatus.Value.FriendCharacterName);
                GUILayout.FlexibleSpace();
                GUILayout.Label("\t" + friendStatus.Value.OnlineStatus);
                GUILayout.FlexibleSpace();
                // A pending request offers Accept and Decline; any other status offers a remove
                // button.
                if (friendStatus.Value.OnlineStatus == OnlineStatus.Requested)
                {
                    var clear = false;
                    if (GUILayout.Button("Accept"))
                    {
                        // Accepting sends the names with status Friended and no DatabaseID; a
                        // request typed into the search fields below is sent the same way.
                        Net.RPC((byte)GroupRPCs.Group, new ByteSerializer((byte)GroupRPCs.AddFriend),
                            new FriendStatus
                            {
                                FriendUserName = friendStatus.Value.FriendUserName,
                                FriendCharacterName = friendStatus.Value.FriendCharacterName,
                                OnlineStatus = OnlineStatus.Friended
                            });
                        clear = true;
                    }

                    if (GUILayout.Button("Decline"))
                    {
                        // Copied for use in the initializer, mirroring the copy taken for the
                        // remove callback.
                        var status = friendStatus;
                        Net.RPC((byte)GroupRPCs.Group, new ByteSerializer((byte)GroupRPCs.AddFriend),
                            new FriendStatus
                            {
                                OnlineStatus = OnlineStatus.UnFriended,
                                DatabaseID = status.Value.DatabaseID,
                                FriendCharacterName = status.Value.FriendCharacterName,
                                FriendUserName = status.Value.FriendUserName
                            });
                        clear = true;
                    }

                    // Removes every queued FriendNotification for this user name once either
                    // button is pressed. ToArray evaluates the filter right away, while the row is
                    // current.
                    if (clear)
                    {
                        NotificationQueue.Remove(
                            NotificationQueue.Queue.OfType<FriendNotification>()
                                .Where(fn => fn.Friend.FriendUserName == friendStatus.Value.FriendUserName)
                                .ToArray());
                    }
                }
                else
                {
                    if (GUILayout.Button("X", Skin.label))
                    {
                        var statuse = friendStatus;
                        // The Yes callback runs later, outside this loop, so it uses the captured
                        // copy statuse rather than the loop variable.
                        MessageBox.YesNo("Remove friend",
                            "Are you sure you want to remove " + friendStatus.Value.FriendCharacterName +
                            " from your friends?", () =>
                            {
                                Net.RPC((byte)GroupRPCs.Group, new ByteSerializer((byte)GroupRPCs.AddFriend),
                                    new FriendStatus
                                    {
                                        OnlineStatus = OnlineStatus.UnFriended,
                                        DatabaseID = statuse.Value.DatabaseID,
                                        FriendCharacterName = statuse.Value.FriendCharacterName,
                                        FriendUserName = statuse.Value.FriendUserName
                                    });
                            });
                    }
                }

                GUILayout.EndHorizontal();
            }

            GUILayout.FlexibleSpace();

            GUILayout.BeginHorizontal();
            GUILayout.BeginVertical();
            GUILayout.Label("Player Name");
            _userNameSearch = GUILayout.TextField(_userNameSearch);
            GUILayout.EndVertical();
            GUILayout.BeginVertical();
            GUILayout.Label("Character Name");
            _charNameSearch = GUILayout.TextField(_charNameSearch);
            GUILayout.EndVertical();
            GUILayout.EndHorizontal();

            // Sends the current field contents as they are, including when either field is empty.
            if (GUILayout.Button("Send Friend Request"))
            {
                Net.RPC((byte)GroupRPCs.Group, new ByteSerializer((byte)GroupRPCs.AddFriend),
                    new FriendStatus
                    {
                        FriendUserName = _userNameSearch,
                        FriendCharacterName = _charNameSearch,
                        OnlineStatus = OnlineStatus.Friended
                    }
                );
            }

            GUILayout.Space(15);

            GUILayout.EndArea();

            // Always false: this section never requests a page turn.
            return false;
        }
    }
}
