using System;
using Lidgren.Network;
using PNet;

namespace LoE.Shared
{
	/// <summary>
	/// A chat line. CharacterId is the sending player's character, or -1 for text that no player
	/// wrote: a message the client builds itself keeps -1, so the chat filter leaves it alone.
	/// Time is when this client got or made the message.
	/// Wire: UInt16 chatType, String name, String text, Int32 CharacterId, Int32 accessLevel.
	/// </summary>
	public class ChatMessage : INetSerializable
	{
		public ChatType chatType;
		public string name = string.Empty;
		public string text = string.Empty;
		public int CharacterId = -1;
		public int accessLevel;
		public DateTime Time = DateTime.Now;

		public void OnSerialize(NetOutgoingMessage message)
		{
			message.Write((ushort)chatType);
			message.Write(name);
			message.Write(text);
			message.Write(CharacterId);
			message.Write(accessLevel);
		}

		public void OnDeserialize(NetIncomingMessage message)
		{
			chatType = (ChatType)message.ReadUInt16();
			name = message.ReadString();
			text = message.ReadString();
			CharacterId = message.ReadInt32();
			accessLevel = message.ReadInt32();
		}
	}
}
