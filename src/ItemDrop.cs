using System.Collections.Generic;
using UnityEngine;
using PNet;
using PNetU;
using LoE.Shared;
using Lidgren.Network;

/// <summary>
/// Holds the item list of a drop, offers a "Take" option per item in its menu and sends take requests
/// for single slots to the server.
/// </summary>
class ItemDrop : NetBehaviour
{
	InventoryItem[] _items;
	readonly List<InteractActionReturn> _takeOptions = new List<InteractActionReturn>();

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

		// One "Take" option per item, in place of the options of an earlier inventory.
		RightInteractBehaviour interact = GetComponent<RightInteractBehaviour>();
		if (!interact) return;
		interact.GetMenuOptions().RemoveAll(_takeOptions.Contains);
		_takeOptions.Clear();
		for (int i = 0; i < _items.Length; i++)
		{
			if (_items[i] == null) continue;
			byte slot = (byte)i;
			_takeOptions.Add(new InteractActionReturn { Title = "Take " + _items[i].Item.Name, OnClick = () => TakeItem(slot) });
		}
		interact.AddMenuOption(_takeOptions.ToArray());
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
