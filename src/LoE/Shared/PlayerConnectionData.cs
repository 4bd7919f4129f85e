using Lidgren.Network;
using PNet;

namespace LoE.Shared
{
	/// <summary>The hail a client connects with. Wire: String UserName, String SessionKey.</summary>
	public class PlayerConnectionData : INetSerializable
	{
		public string UserName = string.Empty;
		public string SessionKey = string.Empty;

		public void OnSerialize(NetOutgoingMessage message)
		{
			message.Write(UserName);
			message.Write(SessionKey);
		}

		public void OnDeserialize(NetIncomingMessage message)
		{
			UserName = message.ReadString();
			SessionKey = message.ReadString();
		}
	}
}
