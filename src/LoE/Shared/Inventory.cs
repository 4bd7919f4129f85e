using Lidgren.Network;
using LoE.Data;
using PNet;

namespace LoE.Shared
{
	/// <summary>
	/// A player's inventory: item slots, worn items by worn slot, and money.
	/// Wire: Int32 Bits, Int32 MaxSize, the Items as an ObjectArraySerializer of InventoryItem, then
	/// the WornItems as an ItemArraySerializer.
	/// </summary>
	public class Inventory : INetSerializable
	{
		public InventoryItem[] Items = new InventoryItem[0];
		public Item[] WornItems = new Item[0];
		public int Bits;
		/// <summary>How many of the item slots the player may use.</summary>
		public int MaxSize;

		public void OnSerialize(NetOutgoingMessage message)
		{
			message.Write(Bits);
			message.Write(MaxSize);
			new ObjectArraySerializer<InventoryItem>(Items).OnSerialize(message);
			new ItemArraySerializer { Items = WornItems }.OnSerialize(message);
		}

		/// <summary>Replaces the whole inventory with the one in the message.</summary>
		public void OnDeserialize(NetIncomingMessage message)
		{
			Bits = message.ReadInt32();
			MaxSize = message.ReadInt32();
			var items = new ObjectArraySerializer<InventoryItem>();
			items.OnDeserialize(message);
			Items = items.items;
			var worn = new ItemArraySerializer();
			worn.OnDeserialize(message);
			WornItems = worn.Items;
		}
	}
}
