/*
 * Client network front end, kept as a lazily created singleton whose setup hooks the hail message,
 * room changes, RPCs and connection events on Net and builds two byte-keyed handler tables.
 * UpdateAllData picks a per-server cache folder and requests six data files. Once every callback
 * has arrived, LoadStaticData loads the static data, falling back to the bundled defaults, and
 * then calls AwakeAfterAuthentication, which connects with the stored credentials. Incoming static
 * RPCs are dispatched by id to handlers that decode the message and update dialog, chat, friend,
 * trading, navigation and other state. Disconnect and DisconnectMessageboxCallback end the session
 * and return to the main menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using Lidgren.Network;
using PNet;
using LoE.Shared;
using LoE.Shared.DataTypes;
using PNetU;
using UnityStandardAssets.ImageEffects;
using System.Xml.Serialization;
using CommandList = System.Collections.Generic.Dictionary<string, System.Func<LoE.Shared.CommandProcessor, string>>;
using Athena;

public class NetworkMenu
{
	static NetworkMenu instance;

	public bool enabled = true;

	/// <summary>
	/// Counts the CharNameStatus batches handled so far; zero marks the first batch, which seeds
	/// LastFriendStatuses instead of raising notifications.
	/// </summary>
	public static int FriendUpdateCount = 0;
	public static Dictionary<string, LoE.Shared.DataTypes.OnlineStatus> LastFriendStatuses = new Dictionary<string, LoE.Shared.DataTypes.OnlineStatus>();

	/// <summary>
	/// Closes whichever "Downloading" or "Connecting" box is open at the moment; UpdateAllData and
	/// AwakeAfterAuthentication each replace it.
	/// </summary>
	MessageBox.CloseAction closeConnectingInfo;

	/// <summary>
	/// LoadStaticData callbacks seen since UpdateAllData reset it; reaching 6 means every requested
	/// file has reported.
	/// </summary>
	int loadCounts = 0;
	/// <summary>
	/// Stored by AwakeAfterAuthentication and written into the hail message when Net connects.
	/// </summary>
	string _username, _sessionKey;

	/// <summary>
	/// NetworkMenu is not a MonoBehaviour, so nothing else calls Awake; the getter runs it once on
	/// creation, and the Net event handlers are subscribed only for that single instance.
	/// </summary>
	public static NetworkMenu Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new NetworkMenu();
				instance.Awake();
			}
			return instance;
		}
	}

	/// <summary>
	/// The first table maps top-level static RPC ids; the second maps the sub-id that ProcessUtils
	/// reads from the first byte of a Utility RPC.
	/// </summary>
	Dictionary<byte, Action<NetIncomingMessage>> _staticRPCProcessors,
		_staticUtilRPCProcessors;

	void Awake()
	{
		// The hook has to be in place before Net.Connect, so the username and session key go out
		// with the connection request.
		PNetU.Net.WriteHailMessage = WriteHailMessage;
		Net.OnRoomChange += NetworkLoadLevel.LoadLevel;
		Net.ProcessRPC += ProcessRPC;
		Net.OnDisconnectedFromServer += () =>
		{
			MessageBox.OneButton("Disconnected", Net.StatusReason, "Return to Menu", Disconnect);
		};
		// A failure whose reason is "disconnecting" shows no box, so a deliberate disconnect
		// raises no error.
		Net.OnFailedToConnect += (reason) =>
		{
			if (reason != "disconnecting")
			{
				MessageBox.OneButton("Failed to connect", reason, "Return to Menu", Disconnect);
			}
		};
		Net.OnConnectedToServer += () =>
		{
			if (closeConnectingInfo != null)
				closeConnectingInfo();
		};

		EmoteData.LoadEmoteData();

		// setup static rpc handling
		_staticRPCProcessors = new Dictionary<byte, Action<NetIncomingMessage>>()
		{
			{(byte)ReceiveRPCs.LetCharacterSelect, GetPonies},
			{(byte)ReceiveRPCs.Chat, ChatMessage},
			{(byte)ReceiveRPCs.Announcement, Announcement},
			{(byte)ReceiveRPCs.Rename, Rename},
			{(byte)ReceiveRPCs.Teleport, Teleport},
			{(byte)ReceiveRPCs.BeginDialog, BeginDialog},
			{(byte)ReceiveRPCs.SetDialogMessage, SetDialogMessage},
			{(byte)ReceiveRPCs.SetDialogOptions, SetDialogOptions},
			{(byte)ReceiveRPCs.EndDialog, EndDialog},
			{(byte)ReceiveRPCs.Error, Error},
			{(byte)ReceiveRPCs.TimeFromServer, TimeFromServer},
			{(byte)ReceiveRPCs.Utility, ProcessUtils},
			{(byte)ReceiveRPCs.Journal, ProcessJournals},
			{(byte)ReceiveRPCs.Group, ProcessGroupRPC},
			{(byte)GlobalRPCs.TradingSystem,TradingRpcs}
		};

		// ProcessUtils consumes the sub-id byte before calling these, so each handler starts at
		// its own payload.
		_staticUtilRPCProcessors = new Dictionary<byte, Action<NetIncomingMessage>>()
		{
			{(byte)UtilRPCs.Nav, ReceiveFullNav },
			{(byte)UtilRPCs.NavNode, AddNavNode },
			{(byte)UtilRPCs.NavPath, GotNavPath },
			{(byte)UtilRPCs.PBT, ReceiveFullPBT },
			{(byte)UtilRPCs.PBTTypes, ReceivePBTTypes },
			{(byte)UtilRPCs.ResoucePBT, ReceiveResourcePBTs },
			{(byte)UtilRPCs.Bound, ReceiveRoomBounds }
		};
	}
	
	public void UpdateAllData(string hostname)
	{
		Uri baseUri = new Uri("http://" + hostname + "/");
		string inputString = baseUri.Authority;
		using (var md5 = MD5.Create())
		{
			byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(inputString);

			byte[] hash = md5.ComputeHash(inputBytes);
			var sb = new StringBuilder();
			foreach (var b in hash)
			{
				sb.Append(b.ToString("x2"));
			}
			string SERVER_PREFIX = sb.ToString().Substring(0, 16);
			WebDataLoader.DRIVE_DATA_LOCATION = System.IO.Path.GetFullPath(System.IO.Path.Combine(Application.persistentDataPath, SERVER_PREFIX));
		}
		// Cutie mark images are fetched from the same host as the data files.
		CutieMarkManager.WEB_IMAGE_LOCATION = new Uri(baseUri, "cutiemarks/").ToString();

		closeConnectingInfo = MessageBox.Cancel("Legends of Equestria", "Downloading files from the private Legends of Equestria server...", DisconnectMessageboxCallback);
		// The counter is reset before the six requests below; each completion calls
		// LoadStaticData, and only the sixth one goes on to load.
		loadCounts = 0;
		var dataUri = new Uri(baseUri, "data/");
		WebDataLoader.Update(new Uri(dataUri, "CutieMarks.xml").ToString(), LoadStaticData);
		WebDataLoader.Update(new Uri(dataUri, "Items.xml").ToString(), LoadStaticData);
		WebDataLoader.Update(new Uri(dataUri, "Skills.json").ToString(), LoadStaticData);
		WebDataLoader.Update(new Uri(dataUri, "Stats.xml").ToString(), LoadStaticData);
		WebDataLoader.Update(new Uri(dataUri, "Recipes.xml").ToString(), LoadStaticData);
		WebDataLoader.Update(new Uri(dataUri, "Atlas.png").ToString(), LoadStaticData);
	}

	void AddNavNode(NetIncomingMessage netIncomingMessage)
	{
	}

	void GotNavPath(NetIncomingMessage netIncomingMessage)
	{
		// The path arrives as an array of serialized vectors and is unwrapped into plain Vector3
		// nodes for the nav scene.
		var path = new ObjectArraySerializer<Vector3Serializer>();
		path.OnDeserialize(netIncomingMessage);

		Vector3[] nodes = path.items.Select(p=>p.vector3).ToArray();

		NavMeshScene.Instance.SetNavigationPath(nodes);
	}

	/// <summary>
	/// Callbacks are ignored unless the status is "Downloading files" or "Loading local files".
	/// After the sixth callback, the data in the "data" folder is loaded, along with Atlas.png if
	/// that file exists, and the client then connects.
	/// </summary>
	void LoadStaticData()
	{
		if (TwilightSparkle.Status != "Downloading files" && TwilightSparkle.Status != "Loading local files")
			return;

		++loadCounts;
		if (loadCounts >= 6)
		{
			var rootDirectory = System.IO.Path.Combine(WebDataLoader.DRIVE_DATA_LOCATION, "data");
			LoE.Data.StaticData.Load(rootDirectory);

			var atlasFile = System.IO.Path.Combine(rootDirectory, "Atlas.png");
			if (System.IO.File.Exists(atlasFile))
			{
				var atlasData = System.IO.File.ReadAllBytes(atlasFile);
				var texture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
				texture.LoadImage(atlasData);
				if (texture.width != 8) // ensure valid image load
				{
					InventoryBehaviour.ItemAtlas = texture;
				}
			}

			// If downloading did not finish, the data location is pointed at the bundled "default"
			// folder and the method runs again. loadCounts is still at least 6 and the status is
			// now "Loading local files", so the rerun loads at once and connects. The return stops
			// the outer call from connecting a second time.
			if (TwilightSparkle.Status == "Downloading files" && TwilightSparkle.FinishedDownloadingData() == false)
			{ //tries to get local files
				TwilightSparkle.Status = "Loading local files";
				Debug.Log("Couldn't download files, using default data");
				WebDataLoader.DRIVE_DATA_LOCATION = System.IO.Path.Combine(Application.dataPath, "default");
				LoadStaticData();
				return;
			}

			if (closeConnectingInfo != null)
			{
				closeConnectingInfo();
				closeConnectingInfo = null;
			}
			loadCounts = 0;

			var logData = TwilightSparkle.logdata;
			// Connects to the first entry of the login server list, using the stored username and
			// session key.
			var selectedServer = logData.serverList[0];
			AwakeAfterAuthentication(selectedServer.Location, selectedServer.Port, logData.username, logData.sessionkey);
		}
	}

	/// <summary>
	/// Outside debug mode, it returns false while the data is unfinished or the connection is not
	/// Disconnected. In debug mode, unfinished data is forced to load by setting loadCounts to 6,
	/// which LoadStaticData raises to 7 and so passes its threshold. A true result only means a
	/// connect was started; the outcome arrives through the Net events hooked in Awake.
	/// </summary>
	public bool AwakeAfterAuthentication(string server, int port, string username, string sessionKey)
	{
		if (!TwilightSparkle.IsDebug)
		{
			if (TwilightSparkle.FinishedDownloadingData() == false)
				return false;

			if (PNetU.Net.Status != NetConnectionStatus.Disconnected)
				return false;
		} else if (!TwilightSparkle.FinishedDownloadingData())
		{
			loadCounts = 6;
			LoadStaticData();
		}
		

		_username = username;
		_sessionKey = sessionKey;

		var config = new PNetC.ClientConfiguration(server, port);
        Net.Connect(config);

		this.enabled = true;
		// Cancelling this box calls DisconnectMessageboxCallback; OnConnectedToServer closes it on
		// success.
		closeConnectingInfo = MessageBox.Cancel("Legends of Equestria", "Connecting to the private Legends of Equestria server...", DisconnectMessageboxCallback);
		return true;
	}

	void WriteHailMessage(NetOutgoingMessage msg)
	{
		var data = new PlayerConnectionData()
		{
			UserName = _username,
			SessionKey = _sessionKey
		};
		data.OnSerialize(msg);
	}

	/// <summary>
	/// An unknown id is only logged, and its message is left unread.
	/// </summary>
	void ProcessRPC(byte id, NetIncomingMessage msg)
	{
		Action<NetIncomingMessage> proc;
		if (_staticRPCProcessors.TryGetValue(id, out proc))
		{
			proc(msg);
		}
		else
		{
			Debug.Log("Unknown static RPC " + id);
		}
	}

	void ProcessUtils(NetIncomingMessage msg)
	{
		byte id = msg.ReadByte();
		Action<NetIncomingMessage> proc;
		if (_staticUtilRPCProcessors.TryGetValue(id, out proc))
		{
			proc(msg);
		}
		else
		{
			Debug.Log("Unknown util RPC " + id);
		}
	}

	/// <summary>
	/// The payload is two vectors, min corner first and max corner second, read through one reused
	/// serializer.
	/// </summary>
	void ReceiveRoomBounds(NetIncomingMessage msg)
	{
		var s = new Vector3Serializer();

		s.OnDeserialize(msg);
		var minCorner = s.vector3;
		s.OnDeserialize(msg);
		var maxCorner = s.vector3;

		var bounds = new Bounds() { min = minCorner, max = maxCorner };
		
		PositionRotationSynchronization.RoomBounds = bounds;
	}

	void ReceiveFullNav(NetIncomingMessage netIncomingMessage)
	{
		Debug.Log("received full nav mesh");

		// The length prefix must lie between zero and the bytes left; for example, 200 with 100
		// bytes remaining drops the message.
		var len = netIncomingMessage.ReadInt32();
		if (len < 0 || len > netIncomingMessage.RemainingBits / 8) return;
		var bytes = netIncomingMessage.ReadBytes(len);

		NavMeshScene.Instance.nav = Athena.NavMesh.Load(new MemoryStream(bytes));
	}
	
	void ReceiveFullPBT(NetIncomingMessage netIncomingMessage)
	{
		PBTEditor.Instance.ReceiveFullPBT(netIncomingMessage);
	}

	void ReceivePBTTypes(NetIncomingMessage netIncomingMessage)
	{
		PBTEditor.Instance.ReceivePBTTypes(netIncomingMessage);
	}

	void ReceiveResourcePBTs(NetIncomingMessage netIncomingMessage)
	{
		PBTEditor.Instance.ReceiveResourcePBTs(netIncomingMessage);
	}

	void TimeFromServer(NetIncomingMessage msg)
	{
		DayNightController.Instance.SetOffset(msg.ReadTime(false));
		Debug.Log("Updated time. Time is now " + DayNightController.Time);
	}

	void Error(NetIncomingMessage msg)
	{
		// Any busy indicator of the character creator is closed first, so the error box is not
		// left behind it.
		CharacterCreator.CloseBusyInfo();
		var errorMsg = msg.ReadString();

		MessageBox.OK("Error", errorMsg);
	}

	void EndDialog(NetIncomingMessage msg)
	{
		DialogBox.Instance.ServerEndedDialog();
	}

	void SetDialogOptions(NetIncomingMessage msg)
	{
		if (Debug.isDebugBuild)
		{
			Debug.Log("dialog options");
		}
		var options = new ObjectArraySerializer<StringSerializer>();
		options.OnDeserialize(msg);

		DialogBox.Instance.SetDialogOptions(options.items.Select(s => s.Value).ToArray());
	}

	/// <summary>
	/// Fields are read in order: message, sender, an optional NPC view, then the emotion as a
	/// ushort. The view is looked up only when exactly 32 bits remain, and a failed lookup leaves
	/// it null.
	/// </summary>
	void SetDialogMessage(NetIncomingMessage msg)
	{
		if (Debug.isDebugBuild)
		{
			Debug.Log("dialog message");
		}
		var message = msg.ReadString();
		var sender = msg.ReadString();
		PNetU.NetworkView npcView = null;
		if (msg.RemainingBits == 32 && PNetU.NetworkView.Find(ref msg, out npcView) == false)
		{
			npcView = null;
		}
		var emotion = (Emotions)msg.ReadUInt16();

		DialogBox.Instance.SetDialogMessage(message, sender, emotion, npcView);
	}

	void BeginDialog(NetIncomingMessage msg)
	{
		if (Debug.isDebugBuild)
		{
			Debug.Log("begin dialog");
		}

		DialogBox.Instance.BeginDialog();
	}

	void Teleport(NetIncomingMessage msg)
	{
		var v = new Vector3Serializer();
		v.OnDeserialize(msg);

		Player.local.trans.position = v.vector3;
	}

	void Rename(NetIncomingMessage msg)
	{
		var old = msg.ReadString();
		var newName = msg.ReadString();

		ChatMessage chatMsg = new ChatMessage()
		{
			chatType = ChatType.Admin,
			name = "[Rename]",
			text = "[Rename]" + ": " + old + " to " + newName
		};
		ChatBox.Instance.OnReceiveMessage(chatMsg);
	}

	/// <summary>
	/// In the "Characters" scene, only the text is read and shown in a modal box. Elsewhere, a
	/// float display time follows the text, and the announcement is also echoed to chat.
	/// </summary>
	void Announcement(NetIncomingMessage msg)
	{
		if (Application.loadedLevelName == "Characters")
		{
			CharacterCreator.CloseBusyInfo();
			var announcement = msg.ReadString();
			MessageBox.OK("Info", announcement);
			return;
		}
		else
		{
			var announcement = msg.ReadString();
			float timer = msg.ReadFloat();
			GUIManager.Announce(announcement, timer);
		   
			ChatMessage chatMsg = new ChatMessage()
			{
				chatType = ChatType.Admin,
				name = "[Announcement]",
				text = "[Announcement]" + ": " + announcement
			};
			ChatBox.Instance.OnReceiveMessage(chatMsg);
		}
	}

	/// <summary>
	/// Entries are merged by key, so journals absent from this message keep their earlier values.
	/// </summary>
	void ProcessJournals(NetIncomingMessage msg)
	{
		var questData = new QuestData();
		questData.OnDeserialize(msg);

		foreach (var journal in questData.Journals)
		{
			InfoBook.Journal.JournalEntries[journal.Key] = journal.Value;
		}
	}

	void TradingRpcs(NetIncomingMessage msg)
	{
		// The first byte picks the trade sub-type; unlisted types are ignored, and TRADE_ENDED
		// carries no further payload.
		byte tradeType = msg.ReadByte();
		switch (tradeType)
		{
			case ((byte)TradingType.INCOMING_REQUEST):
			{
					// Another player has requested a trade with the Player.local
					var request = new TradingRequest(msg);
					Debug.Log("IncomingTradeRequest:[" + request + "];");
					TradingController.ReceiveRequest(request);
			}
				break;
			case ((byte)TradingType.FAILED):
			{
				{
					var request = new TradingRequest(msg);
					Debug.Log("Incoming Trade Failure:[" + request + "];");
					TradingController.ReceiveFailure(request);
				}
			}
				break;
			case ((byte)TradingType.REFRESH_TRADE):
				{
					var request = new TradeInProgress(msg);
					TradingController.RefreshTrade(request);
				}
				break;
			case ((byte)TradingType.TRADE_ENDED):
				{
					TradingController.Finish();
				}
				break;
		}

	}

	void IncomingTradeRequest(NetIncomingMessage msg)
	{

	}

	void TradeUpdate(NetIncomingMessage msg)
	{

	}

	void TradeFailed(NetIncomingMessage msg)
	{
		var request = new TradingRequest(msg);
		Debug.Log("TradeFailed:[" + request + "]");
		TradingController.ReceiveFailure(request);
	}

	void ProcessGroupRPC(NetIncomingMessage msg)
	{
		// The first byte is the group sub-command; AddFriend and unlisted values consume nothing
		// more.
		GroupRPCs rpc = (GroupRPCs)msg.ReadByte();
		switch (rpc)
		{
			case GroupRPCs.CharNameStatus:
				var statuses = new ObjectArraySerializer<FriendStatus>();
				statuses.OnDeserialize(msg);
				foreach (var _friend in statuses.items)
				{
					var friend = _friend;
					switch (friend.OnlineStatus)
					{
						case OnlineStatus.Offline:
						case OnlineStatus.Online:
						case OnlineStatus.NotifyOnlineRequest:
							// During the first batch, a status is only recorded, and the inner
							// break skips notification, except for NotifyOnlineRequest, which
							// still falls through to notify.
							if (FriendUpdateCount == 0)
							{
								LastFriendStatuses[friend.FriendUserName] = friend.OnlineStatus;
								if (friend.OnlineStatus != OnlineStatus.NotifyOnlineRequest)
									break;
							}
							var n = new FriendNotification(friend);
							// On later batches, a notification is queued when the name is new or
							// its status changed. For example, stored Online followed by incoming
							// Offline notifies, while Online followed by Online does not.
							if (FriendUpdateCount == 0 && friend.OnlineStatus == OnlineStatus.NotifyOnlineRequest ||
								!LastFriendStatuses.ContainsKey(friend.FriendUserName) || LastFriendStatuses[friend.FriendUserName] != friend.OnlineStatus)
							{
								NotificationQueue.Add(n);
							}
							break;
						case OnlineStatus.BlockCharacter: // we have blocked someone
							InfoBook.Friends.OnlineFriends.Remove(friend.PlayerId);
							InfoBook.Friends.ByDatabase.Remove(friend.DatabaseID);
							break;
					}
					// Recorded after the check, so the next batch compares against this status.
					LastFriendStatuses[friend.FriendUserName] = friend.OnlineStatus;
					// A PlayerId of 0 marks a friend who is not online; only the database-keyed
					// list is touched then.
					if (friend.PlayerId == 0)
					{
						//offline player updated
						if (friend.OnlineStatus != OnlineStatus.BlockCharacter)
						{
							InfoBook.Friends.ByDatabase[friend.DatabaseID] = friend;
						}
						else
						{
							InfoBook.Friends.ByDatabase.Remove(friend.DatabaseID);
						}
					}
					else
					{
						if (friend.OnlineStatus != OnlineStatus.BlockCharacter)
						{
							InfoBook.Friends.OnlineFriends[friend.PlayerId] = friend;
							InfoBook.Friends.ByDatabase[friend.DatabaseID] = friend;
						}

						// A player currently in the scene whose network owner id matches gets the
						// new state.
						var playerFriend = Player.Players.FirstOrDefault(p => p.ncc.netview.OwnerId == friend.PlayerId);
						if (playerFriend != null)
						{
							playerFriend.ncc.SetFriendState(friend.OnlineStatus);
						}
					}
				}
				FriendUpdateCount++;
				break;
			case GroupRPCs.AddFriend:
				break;
			case GroupRPCs.Party_Invite:
				// The invite carries the party id and the inviter's name. Accepting sends
				// Party_Join with both, and declining sends Party_Decline with the name only.
				var partyID = msg.ReadInt32();
				var inviter = msg.ReadString();

				MessageBox.YesNo("Party Invite", inviter +" has invited you to their party.\nDo you accept their invitation?", delegate
				{
					Net.RPC((byte)GroupRPCs.Group, new ByteSerializer((byte)GroupRPCs.Party_Join),
						new IntSerializer(partyID), new StringSerializer(inviter));
					ChatBox.Instance.AddMessage("You have joined " + inviter + "'s party.", "", ChatType.Admin);
				}, delegate
				{
					ChatBox.Instance.AddMessage("You have declined " + inviter + "'s party invitation.", "", ChatType.Admin);
					Net.RPC((byte)GroupRPCs.Group, new ByteSerializer((byte)GroupRPCs.Party_Decline),
						new StringSerializer(inviter));
				});
				break;
			case GroupRPCs.Party_Owner:
				ChatBox.Instance.AddMessage("Set Owner: " + msg.ReadInt32(), "", ChatType.Admin);
				break;
			case GroupRPCs.Party_Join:
				ChatBox.Instance.AddMessage("Join Party: " + msg.ReadInt32() + " - Owner: " + msg.ReadBoolean(), "", ChatType.Admin);
				break;
			case GroupRPCs.Party_Leave:
				ChatBox.Instance.AddMessage("Leave Party: " + msg.ReadInt32(), "", ChatType.Admin);
				break;
		}
	}

	void ChatMessage(NetIncomingMessage msg)
	{
		if (ChatBox.Instance != null)
		{
			var message = new ChatMessage();
			message.OnDeserialize(msg);

			ChatBox.Instance.OnReceiveMessage(message);
		}
	}

	void GetPonies(NetIncomingMessage msg)
	{
		var count = msg.ReadInt32();
		// A negative count or one above the bytes left drops the message before any allocation;
		// otherwise the list replaces the character creator's list.
		if (count < 0 || count > msg.RemainingBits / 8) return;
		Debug.Log("got " + count + " ponies");
		var ponies = new PonyData[count];
		for (int i = 0; i < count; ++i)
		{
			ponies[i] = new PonyData();
			ponies[i].OnDeserialize(msg);
		}
		CharacterCreator.netCharacters = ponies;
	}

	/// <summary>
	/// Besides tearing the session down, this closes any open status box and clears both friend
	/// lists.
	/// </summary>
	public void Disconnect()
	{
		enabled = false;
		TwilightSparkle.RemoveOldWebAuth();
		CharacterCreator.netCharacters = null;
		if (closeConnectingInfo != null)
			closeConnectingInfo();

		Net.Disconnect();
		NetworkLoadLevel.GoToMainMenu();
		InfoBook.Friends.OnlineFriends.Clear();
		InfoBook.Friends.ByDatabase.Clear();
	}

	/// <summary>
	/// Used as the cancel action of the status boxes, so it does not close a box itself. Unlike
	/// Disconnect, it sets the status to "Disconnected".
	/// </summary>
	public void DisconnectMessageboxCallback()
	{
		enabled = false;
		TwilightSparkle.RemoveOldWebAuth();
		TwilightSparkle.Status = "Disconnected";
		CharacterCreator.netCharacters = null;

		Net.Disconnect();
		NetworkLoadLevel.GoToMainMenu();
		InfoBook.Friends.OnlineFriends.Clear();
		InfoBook.Friends.ByDatabase.Clear();
	}
}
