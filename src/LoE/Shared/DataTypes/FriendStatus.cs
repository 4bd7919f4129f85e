using Lidgren.Network;
using PNet;

namespace LoE.Shared.DataTypes
{
	public enum OnlineStatus : byte
	{
		Offline = 0,
		Online = 1,
		NotifyOnlineRequest = 2,
		BlockCharacter = 3,
		Requested = 4,
		Friended = 5,
		UnFriended = 6,
	}

	/// <summary>
	/// A friend entry or a change to one. PlayerId is the friend's player while online, 0 offline.
	/// Wire: Byte OnlineStatus, String FriendUserName, String FriendCharacterName, UInt16 PlayerId,
	/// Int32 DatabaseID.
	/// </summary>
	public class FriendStatus : INetSerializable
	{
		public OnlineStatus OnlineStatus;
		public string FriendUserName = string.Empty;
		public string FriendCharacterName = string.Empty;
		public ushort PlayerId;
		public int DatabaseID;

		public void OnSerialize(NetOutgoingMessage message)
		{
			message.Write((byte)OnlineStatus);
			message.Write(FriendUserName);
			message.Write(FriendCharacterName);
			message.Write(PlayerId);
			message.Write(DatabaseID);
		}

		public void OnDeserialize(NetIncomingMessage message)
		{
			OnlineStatus = (OnlineStatus)message.ReadByte();
			FriendUserName = message.ReadString();
			FriendCharacterName = message.ReadString();
			PlayerId = message.ReadUInt16();
			DatabaseID = message.ReadInt32();
		}
	}
}
