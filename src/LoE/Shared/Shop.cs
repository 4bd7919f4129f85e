/*
 * Writes a shop's title, a count and each ware's two Int32s, and on reading rebuilds the ware
 * table keyed by ItemID.
 */
using System.Collections.Generic;
using Lidgren.Network;
using PNet;

namespace LoE.Shared
{
	/// <summary>A shop's title and wares by item ID. Wire: String Name, Int32 count, then each InventoryItem.</summary>
	public class Shop : INetSerializable
	{
		public string Name = string.Empty;
		public Dictionary<int, InventoryItem> Items = new Dictionary<int, InventoryItem>();

		public void OnSerialize(NetOutgoingMessage message)
		{
			message.Write(Name);
			message.Write(Items.Count);
			foreach (InventoryItem item in Items.Values)
				item.OnSerialize(message);
		}

		public void OnDeserialize(NetIncomingMessage message)
		{
			Name = message.ReadString();
			int count = message.ReadInt32();
			Items = new Dictionary<int, InventoryItem>();
			// Each ware takes 64 bits (two Int32s), so a count above the wares actually sent stops
			// the loop rather than reading past the end.
			for (int i = 0; i < count && message.RemainingBits >= 64; i++)
			{
				var item = new InventoryItem();
				item.OnDeserialize(message);
				// A repeated ItemID replaces the earlier entry, leaving fewer wares than count.
				Items[item.ItemID] = item;
			}
		}
	}
}
