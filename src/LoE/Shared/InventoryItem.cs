using Lidgren.Network;
using LoE.Data;
using PNet;

namespace LoE.Shared
{
	/// <summary>A stack of one item in an inventory slot, a shop or a trade. Wire: Int32 ItemID, Int32 Amount.</summary>
	public class InventoryItem : INetSerializable
	{
		public int ItemID;
		/// <summary>How many; negative in a trade offer that takes items back.</summary>
		public int Amount;

		/// <summary>The item's definition from StaticData.Items, null if unknown.</summary>
		public Item Item
		{
			get
			{
				Item item;
				return StaticData.Items != null && StaticData.Items.TryGetValue(ItemID, out item) ? item : null;
			}
		}

		public void OnSerialize(NetOutgoingMessage message)
		{
			message.Write(ItemID);
			message.Write(Amount);
		}

		public void OnDeserialize(NetIncomingMessage message)
		{
			ItemID = message.ReadInt32();
			Amount = message.ReadInt32();
		}
	}
}
