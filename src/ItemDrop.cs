using UnityEngine;
using PNet;
using PNetU;
using LoE.Shared;
using Lidgren.Network;

/// <summary>
/// Holds the item list of a drop and sends take requests for single slots to the server.
/// </summary>
class ItemDrop : NetBehaviour
{
	InventoryItem[] _items;

	public InventoryItem[] Items { get { return _items; } private set { _items = value; } }

	void Awake()
	{
		// Starts empty so Items is never null before the server sends an inventory.
		_items = new InventoryItem[0];
	}

	[Rpc((byte)ItemDropRPCs.ProcessInventory)]
	void ProcessInventory(NetIncomingMessage msg)
	{
		ObjectArraySerializer<InventoryItem> serializer = new ObjectArraySerializer<InventoryItem>();
		serializer.OnDeserialize(msg);
		_items = serializer.items;
	}

	public void TakeItem(byte inventorySlot)
	{
		if (_items[inventorySlot] != null)
		{
			// The slot is cleared locally before the request goes out, so a second take of the
			// same slot sends nothing.
			_items[inventorySlot] = null;
			netView.RPC((byte)ItemDropAcceptorRPCs.TakeItem, UnityEngine.RPCMode.Server, new ByteSerializer(inventorySlot));
		}
	}
}
