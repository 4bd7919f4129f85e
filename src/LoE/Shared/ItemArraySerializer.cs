using System;
using Lidgren.Network;
using LoE.Data;
using PNet;

namespace LoE.Shared
{
	/// <summary>
	/// An array of item definitions (a player's worn items). Wire: Int32 count, then for each slot a
	/// presence bit and, when present, the Int32 item ID, resolved through StaticData.Items when read
	/// (an unknown ID reads as empty).
	/// </summary>
	public class ItemArraySerializer : INetSerializable
	{
		public Item[] Items = new Item[0];

		public void OnSerialize(NetOutgoingMessage message)
		{
			message.Write(Items.Length);
			foreach (Item item in Items)
			{
				message.Write(item != null);
				if (item != null)
					message.Write(item.ID);
			}
		}

		public void OnDeserialize(NetIncomingMessage message)
		{
			int count = message.ReadInt32();
			if (count < 0 || count > message.RemainingBits)
				throw new InvalidOperationException("Bad item count " + count);
			Items = new Item[count];
			for (int i = 0; i < count; i++)
			{
				Item item = null;
				if (message.ReadBoolean())
					StaticData.Items.TryGetValue(message.ReadInt32(), out item);
				Items[i] = item;
			}
		}
	}
}
